/*
 * Stores and loads certificate records in a MySQL table and maps each row to a Certificado object.
 * Inserir, Atualizar and Deletar send DML commands. Selecionar passes straight to the base class,
 * while SelecionarUltimoNSU, Listar and ListarObjetos run one of two SELECT templates that join
 * the usuario table twice for the audit logins. Each method opens its own connection from
 * ConexaoDB and closes it in a finally block. The {0} in every statement is filled with
 * AppInfo.Configuracao.Db_nome. Failures are logged through Utilitario.Log and turned into a
 * default value, null or an empty list, so exceptions do not reach callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MySql.Data;
using MySql.Data.MySqlClient;
using System.Linq;
using DalneBex.Padrao;
using DalneBex.DB;
using DalneBex.Modelos;
using DalneBex.Utilitarios;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Data-access class for the certificado table, built on ModeloPadraoDAO, whose dmlSQL field is
    /// written by several methods here before the command runs.
    /// </summary>
    public class CertificadoDAO : ModeloPadraoDAO
    {
        /// <summary>
        /// Unfiltered SELECT template with a {0} slot for the schema name. Both joins are LEFT
        /// JOINs, so a certificate with no inclusion or alteration user is still returned. For that
        /// row, CONCAT yields NULL for the matching alias. The aliases usuario_inclusao and
        /// usuario_alteracao are the names the readers below look up.
        /// </summary>
        private const string consulta = "SELECT "
                                       + " certificado.nome, cnpj, data_vencimento, data_ultima_verificacao, ultimo_nsu_consultado, e_mail_envio, "
                                       + " consultar_nfe, consultar_nfce, consultar_cte, senha_certificado, caminho_certificado, uf, "
                                       + " dias_retroagir, dias_aviso_antecedencia_venc_cert, "
                                       + " avisar_vencimento_certificado,  certificado.id, certificado.usuario_inclusao_id, certificado.usuario_alteracao_id, "
                                       + " certificado.data_inclusao, certificado.data_alteracao,  certificado.inativo, certificado.observacao, "
                                       + " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, "
                                       + " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao "
                                       + " FROM {0}.certificado "
                                       + " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = certificado.usuario_inclusao_id "
                                       + " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = certificado.usuario_alteracao_id ";

        /// <summary>
        /// Same columns and joins as consulta, but it ends in WHERE, so the caller's filter is
        /// appended directly. The filter must be a bare condition without the WHERE keyword.
        /// Because usuario also has an id column, filters on id must be qualified, for example
        /// "certificado.id = 5", or MySQL reports an ambiguous column.
        /// </summary>
        private const string consultaFiltro = "SELECT "
                                              + " certificado.nome, cnpj, data_vencimento, data_ultima_verificacao, ultimo_nsu_consultado, e_mail_envio, "
                                              + " consultar_nfe, consultar_nfce, consultar_cte, senha_certificado, caminho_certificado, uf, "
                                              + " dias_retroagir, dias_aviso_antecedencia_venc_cert, "
                                              + " avisar_vencimento_certificado,  certificado.id, certificado.usuario_inclusao_id, certificado.usuario_alteracao_id, "
                                              + " certificado.data_inclusao, certificado.data_alteracao,  certificado.inativo, certificado.observacao, "
                                              + " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, "
                                              + " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao "
                                              + " FROM {0}.certificado "
                                              + " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = certificado.usuario_inclusao_id "
                                              + " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = certificado.usuario_alteracao_id "
                                              + " WHERE ";

        /// <summary>
        /// Inserts the model as a new row, stamps the audit fields, then reloads the row through
        /// Selecionar. The result is that reloaded record converted to T, or default(T) if any step
        /// throws.
        /// </summary>
        public override T Inserir<T>(T modelo)
        {
            // A fresh connection per call. It is not opened until the command is fully built, and
            // the finally block closes it on every path.
            MySqlConnection conexao = new ConexaoDB().Conexao;
            try
            {

                // The as cast yields null for a model that is not a Certificado. The first
                // property read then throws, and the catch turns this into default(T). When the
                // cast succeeds, certificado is the caller's own instance, so the Id and audit
                // values set below are visible to the caller.
                var certificado = modelo as Modelos.Certificado;
                MySqlCommand comando = new MySqlCommand();
                comando.Connection = conexao;
                // The column list and the VALUES list must stay in the same order. Parameters are
                // matched by name, so the order of the Add calls below does not matter, but every
                // ?name in the text needs a matching Add.
                comando.CommandText = string.Format("INSERT INTO {0}.certificado(" 
                                                    +" nome, cnpj, data_vencimento, data_ultima_verificacao, ultimo_nsu_consultado, e_mail_envio, "
                                                    +" consultar_nfe, consultar_nfce, consultar_cte, senha_certificado, caminho_certificado, uf, "
                                                    +" dias_retroagir, avisar_vencimento_certificado, dias_aviso_antecedencia_venc_cert, "
                                                    +" usuario_inclusao_id, usuario_alteracao_id, data_inclusao, data_alteracao, inativo, observacao) "
                                                    +" VALUES("
                                                    +" ?nome, ?cnpj, ?data_vencimento, ?data_ultima_verificacao, ?ultimo_nsu_consultado, ?e_mail_envio, "
                                                    +" ?consultar_nfe, ?consultar_nfce, ?consultar_cte, ?senha_certificado, ?caminho_certificado, ?uf, "
                                                    +" ?dias_retroagir, ?avisar_vencimento_certificado, ?dias_aviso_antecedencia_venc_cert, "
                                                    +" ?usuario_inclusao_id, "
                                                    +" ?usuario_alteracao_id, "
                                                    +" ?data_inclusao, "
                                                    +" ?data_alteracao, "
                                                    +" ?inativo, "
                                                    +" ?observacao); ", AppInfo.Configuracao.Db_nome);
                // Each Add gives the MySQL type and size plus a source-column name. The command is
                // run directly rather than through a data adapter, so only the name, type and
                // Value take part here.
                comando.Parameters.Add("?nome", MySqlDbType.VarChar, 100, "nome").Value = certificado.Nome;
                comando.Parameters.Add("?cnpj", MySqlDbType.VarChar, 20, "cnpj").Value = certificado.Cnpj;
                comando.Parameters.Add("?data_vencimento", MySqlDbType.DateTime, 20, "data_vencimento").Value = certificado.DataVencimento;
                comando.Parameters.Add("?data_ultima_verificacao", MySqlDbType.DateTime, 100, "data_ultima_verificacao").Value = certificado.DataUltimaVerificacao;
                comando.Parameters.Add("?ultimo_nsu_consultado", MySqlDbType.VarChar, 20, "ultimo_nsu_consultado").Value = certificado.UltimoNsuConsultado;
                comando.Parameters.Add("?e_mail_envio", MySqlDbType.VarChar, 300, "e_mail_envio").Value = certificado.EmailEnvio;
                comando.Parameters.Add("?consultar_nfe", MySqlDbType.Bit, 1, "consultar_nfe").Value = certificado.ConsultarNFe;
                comando.Parameters.Add("?consultar_nfce", MySqlDbType.Bit, 1, "consultar_nfce").Value = certificado.ConsultarNFCe;
                comando.Parameters.Add("?consultar_cte", MySqlDbType.Bit, 1, "consultar_cte").Value = certificado.ConsultarCTe;
                comando.Parameters.Add("?senha_certificado", MySqlDbType.VarChar, 50, "senha_certificado").Value = certificado.SenhaCertificado;
                comando.Parameters.Add("?caminho_certificado", MySqlDbType.Text, int.MaxValue, "caminho_certificado").Value = certificado.CaminhoCertificado;
                comando.Parameters.Add("?uf", MySqlDbType.VarChar, 2, "uf").Value = certificado.UF;
                comando.Parameters.Add("?dias_retroagir", MySqlDbType.Int32, 11, "dias_retroagir").Value = certificado.DiasRetroagir;
                comando.Parameters.Add("?avisar_vencimento_certificado", MySqlDbType.Bit, 1, "avisar_vencimento_certificado").Value = certificado.AvisarVencimentoCertificado;
                comando.Parameters.Add("?dias_aviso_antecedencia_venc_cert", MySqlDbType.Int32, 11,"dias_aviso_antecedencia_venc_cert").Value = certificado.DiasAvisoAntecedenciaCertificado;
                comando.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = certificado.Inativo;
                comando.Parameters.Add("?observacao", MySqlDbType.Text, int.MaxValue, "observacao").Value = certificado.Observacao;
                // The inclusion audit comes from the logged-in user and the current clock. The
                // alteration user and date are written as NULL, because a new row has not been
                // altered yet.
                comando.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                comando.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                comando.Parameters.Add("?data_inclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                comando.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;

                // The connection is opened only here, after the command is fully built.
                conexao.Open();
                comando.ExecuteNonQuery();
                certificado.Id = (int)comando.LastInsertedId;
                // These assignments update only the caller's instance. The value returned below is
                // a separate object read back from the database.
                certificado.UsuarioInclusao = AppInfo.UsuarioLogado;
                certificado.DataInclusao = DateTime.Now;
                comando.Dispose();
                // The filter is built from the model's table name and new Id. For example, a table
                // name of certificado and Id 42 give " certificado.id = 42". The table prefix is
                // needed because the joined usuario table also has an id column.
                return (T)Convert.ChangeType(Selecionar<Certificado>(string.Format(" {0}.id = {1}", certificado.nome_tabela_banco_dados, certificado.Id)), typeof(T));
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log. default(T), which is null for class
                // types, is what callers must check to detect a failed insert.
                Utilitario.Log(string.Format("Ocorreu um problema ao inserir o Certificado. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                // Runs on success and on failure, so the connection opened per call is always
                // released.
                conexao.Close();
            }
        }

        /// <summary>
        /// Rewrites every editable column of the row whose id equals certificado.Id and stamps the
        /// alteration audit fields. It returns the same in-memory instance instead of re-reading
        /// it.
        /// </summary>
        public override T Atualizar<T>(T modelo)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;
            try
            {
                // A non-Certificado model gives null here. Reading its properties then throws, and
                // the catch returns default(T).
                var certificado = modelo as Modelos.Certificado;
                MySqlCommand comando = new MySqlCommand();
                comando.Connection = conexao;
                // The SET list leaves out usuario_inclusao_id and data_inclusao, so the original
                // creation audit stays as stored.
                comando.CommandText = string.Format("UPDATE {0}.certificado SET "
                                                    + " nome = ?nome, cnpj = ?cnpj, data_vencimento = ?data_vencimento, data_ultima_verificacao = ?data_ultima_verificacao, ultimo_nsu_consultado = ?ultimo_nsu_consultado, e_mail_envio = ?e_mail_envio, "
                                                    + " consultar_nfe = ?consultar_nfe, consultar_nfce = ?consultar_nfce, consultar_cte = ?consultar_cte, senha_certificado = ?senha_certificado, caminho_certificado = ?caminho_certificado, uf = ?uf, "
                                                    + " dias_retroagir = ?dias_retroagir, avisar_vencimento_certificado = ?avisar_vencimento_certificado, dias_aviso_antecedencia_venc_cert = ?dias_aviso_antecedencia_venc_cert, "
                                                    + " usuario_alteracao_id = ?usuario_alteracao_id, "
                                                    + " data_alteracao = ?data_alteracao, "
                                                    + " inativo = ?inativo, observacao = ?observacao "
                                                    + " WHERE id = ?id; ", AppInfo.Configuracao.Db_nome);

                comando.Parameters.Add("?nome", MySqlDbType.VarChar, 100, "nome").Value = certificado.Nome;
                comando.Parameters.Add("?cnpj", MySqlDbType.VarChar, 20, "cnpj").Value = certificado.Cnpj;
                comando.Parameters.Add("?data_vencimento", MySqlDbType.DateTime, 20, "data_vencimento").Value = certificado.DataVencimento;
                comando.Parameters.Add("?data_ultima_verificacao", MySqlDbType.DateTime, 100, "data_ultima_verificacao").Value = certificado.DataUltimaVerificacao;
                comando.Parameters.Add("?ultimo_nsu_consultado", MySqlDbType.VarChar, 20, "ultimo_nsu_consultado").Value = certificado.UltimoNsuConsultado;
                comando.Parameters.Add("?e_mail_envio", MySqlDbType.VarChar, 300, "e_mail_envio").Value = certificado.EmailEnvio;
                comando.Parameters.Add("?consultar_nfe", MySqlDbType.Bit, 1, "consultar_nfe").Value = certificado.ConsultarNFe;
                comando.Parameters.Add("?consultar_nfce", MySqlDbType.Bit, 1, "consultar_nfce").Value = certificado.ConsultarNFCe;
                comando.Parameters.Add("?consultar_cte", MySqlDbType.Bit, 1, "consultar_cte").Value = certificado.ConsultarCTe;
                comando.Parameters.Add("?senha_certificado", MySqlDbType.VarChar, 50, "senha_certificado").Value = certificado.SenhaCertificado;
                comando.Parameters.Add("?caminho_certificado", MySqlDbType.Text, int.MaxValue, "caminho_certificado").Value = certificado.CaminhoCertificado;
                comando.Parameters.Add("?uf", MySqlDbType.VarChar, 2, "uf").Value = certificado.UF;
                comando.Parameters.Add("?dias_retroagir", MySqlDbType.Int32, 11, "dias_retroagir").Value = certificado.DiasRetroagir;
                comando.Parameters.Add("?avisar_vencimento_certificado", MySqlDbType.Bit, 1, "avisar_vencimento_certificado").Value = certificado.AvisarVencimentoCertificado;
                comando.Parameters.Add("?dias_aviso_antecedencia_venc_cert", MySqlDbType.Int32, 11, "dias_aviso_antecedencia_venc_cert").Value = certificado.DiasAvisoAntecedenciaCertificado;
                comando.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = certificado.Inativo;
                comando.Parameters.Add("?observacao", MySqlDbType.Text, int.MaxValue, "observacao").Value = certificado.Observacao;
                // The alteration audit is set from the logged-in user and the current time,
                // overwriting any earlier alteration values.
                comando.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                comando.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;
                // This parameter feeds the WHERE clause. If no row has this Id, ExecuteNonQuery
                // affects zero rows, its count is not checked, and the method still returns the
                // model.
                comando.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = certificado.Id;

                conexao.Open();
                comando.ExecuteNonQuery();
                // The in-memory instance gets the same audit user and a time taken just after the
                // statement ran.
                certificado.UsuarioAlteracao = AppInfo.UsuarioLogado;
                certificado.DataAlteracao = DateTime.Now;
                comando.Dispose();
                // Because certificado is the caller's object, this hands back the caller's
                // instance converted to T.
                return (T)Convert.ChangeType(certificado, typeof(T));
            }
            catch (Exception ex)
            {
                // Any failure in building, opening or executing ends up here, gets logged, and
                // returns default(T).
                Utilitario.Log(string.Format("Ocorreu um problema ao atualizar o Certificado. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Removes the row whose Id matches the model. It then returns the result of Selecionar
        /// with an empty filter, converted to T, rather than the deleted instance. The update
        /// parameter is not read in the body.
        /// </summary>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;
            try
            {
                // A non-Certificado model gives null. Reading certificado.Id then throws, and the
                // catch returns default(T).
                var certificado = modelo as Certificado;

                // The format indexes are reversed relative to the argument order: {1} takes the
                // schema name and {0} takes the Id. With Id 7, the text becomes "DELETE FROM
                // <schema>.certificado WHERE Id = 7". The Id is written into the text rather than
                // passed as a parameter.
                dmlSQL = string.Format("DELETE FROM {1}.certificado WHERE Id = {0}", certificado.Id, AppInfo.Configuracao.Db_nome);

                // Unlike Inserir and Atualizar, the connection is opened before the command is
                // created. Either order works, because the command only needs it open at
                // execution.
                conexao.Open();
                MySqlCommand comando = new MySqlCommand(dmlSQL, conexao);

                comando.ExecuteNonQuery();
                comando.Dispose();

                // The value returned is whatever the base Selecionar yields for an empty filter,
                // not the deleted record.
                certificado = Selecionar<Certificado>(string.Empty);
                return (T)Convert.ChangeType(certificado, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao deletar o Certificado. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                // Closes the connection opened at the start of the try, whether the delete
                // succeeded or not.
                conexao.Close();
            }
        }

        /// <summary>
        /// Delegates to the base implementation unchanged. Inserir and Deletar both rely on it to
        /// read records back.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
        }

        /// <summary>
        /// Runs a single SELECT with caller-supplied ordering and row limit and returns one
        /// Certificado, or null. For example, ordenacao "ultimo_nsu_consultado desc" with
        /// qtdeRegistro 1 returns the row with the highest stored NSU text.
        /// </summary>
        public Certificado SelecionarUltimoNSU(string filtro, string ordenacao, int qtdeRegistro)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;
            // Stays null when the query returns no rows. That makes an empty result look the same
            // as a failure, which also returns null.
            Certificado certificado = null;

            try
            {
                // Opened before the query text is chosen. The finally block closes it on every
                // exit.
                conexao.Open();

                MySqlCommand comando = null;

                // An empty or null filter chooses the template without WHERE. Otherwise the filter
                // is spliced right after WHERE.
                if (string.IsNullOrEmpty(filtro))
                {
                    // ordenacao and qtdeRegistro are added as raw text. A qtdeRegistro of 0 gives
                    // "limit 0", so no rows come back and the method returns null.
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome) + "  order by " + ordenacao;
                    comando = new MySqlCommand(dmlSQL + " limit " + qtdeRegistro.ToString(), conexao);
                }
                else
                {
                    // The filter text is placed between WHERE and ORDER BY, so it must be a
                    // complete condition such as "certificado.inativo = 0".
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome) + filtro + "  order by " + ordenacao;
                    comando = new MySqlCommand(dmlSQL + " limit " + qtdeRegistro.ToString(), conexao);
                }

                MySqlDataReader dataReader = comando.ExecuteReader();

                // Each row replaces the previous object, so only the last row read is returned.
                // With a limit of 1 there is only one row.
                while (dataReader.Read())
                {
                    certificado = new Certificado();

                    certificado.Id = dataReader.GetInt32("Id");
                    certificado.Nome = ObjectUtil.GetSafeString(dataReader["nome"]);
                    // The CNPJ string is passed to StringExata with a length of 14, the digit
                    // count of a CNPJ, so the model holds the normalized text rather than the raw
                    // column.
                    certificado.Cnpj = ObjectUtil.StringExata(ObjectUtil.GetSafeString(dataReader["cnpj"]), 14, true);
                    certificado.DataVencimento = ObjectUtil.GetDateTimeDB(dataReader["data_vencimento"]);
                    certificado.DataUltimaVerificacao = ObjectUtil.GetDateTimeDB(dataReader["data_ultima_verificacao"]);
                    certificado.UltimoNsuConsultado = ObjectUtil.GetSafeString(dataReader["ultimo_nsu_consultado"]);
                    certificado.EmailEnvio = ObjectUtil.GetSafeString(dataReader["e_mail_envio"]);
                    certificado.ConsultarNFe = ObjectUtil.ToBoolean(dataReader["consultar_nfe"]);
                    certificado.ConsultarNFCe = ObjectUtil.ToBoolean(dataReader["consultar_nfce"]);
                    certificado.ConsultarCTe = ObjectUtil.ToBoolean(dataReader["consultar_cte"]);
                    certificado.SenhaCertificado = ObjectUtil.GetSafeString(dataReader["senha_certificado"]);
                    certificado.CaminhoCertificado = ObjectUtil.GetSafeString(dataReader["caminho_certificado"]);
                    // GetSafeInteger is used for the day counts, so a NULL in the column does not
                    // reach the model as DBNull.
                    certificado.DiasRetroagir = ObjectUtil.GetSafeInteger(dataReader["dias_retroagir"]);
                    certificado.UF = ObjectUtil.GetSafeString(dataReader["uf"]);
                    certificado.AvisarVencimentoCertificado = ObjectUtil.ToBoolean(dataReader["avisar_vencimento_certificado"]);
                    certificado.DiasAvisoAntecedenciaCertificado = ObjectUtil.GetSafeInteger(dataReader["dias_aviso_antecedencia_venc_cert"]);
                    certificado.DataInclusao = ObjectUtil.GetDateTimeDB(dataReader["data_inclusao"]);
                    certificado.DataAlteracao = ObjectUtil.GetDateTimeDB(dataReader["data_alteracao"]);
                    // These take the CONCAT aliases from the SELECT, in the form "id - Login", for
                    // example "3 - admin". No user objects are built, and a missing user yields
                    // whatever GetSafeString returns for NULL.
                    certificado.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dataReader["usuario_inclusao"]);
                    certificado.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dataReader["usuario_alteracao"]);
                    certificado.Observacao = ObjectUtil.GetSafeString(dataReader["Observacao"]);
                    certificado.Inativo = ObjectUtil.ToBoolean(dataReader["inativo"]);
                }
                // The reader is disposed before the command that produced it. The connection is
                // still closed by the finally block.
                dataReader.Dispose();
                comando.Dispose();
                return certificado;
            }
            catch (Exception ex)
            {
                // Errors are logged and mapped to null, the same value returned when no row
                // matched.
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o Certificado. Detalhes: {0}", ex.ToString()), true);
                return null;
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Returns every certificate matching the optional filter, one Certificado per row, as a
        /// List&lt;T&gt;.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;
            try
            {
                conexao.Open();

                // The list is typed as List<T> but used through the non-generic IList. IList.Add
                // checks the item's type, so if Certificado cannot be stored as T, the first Add
                // throws and the catch returns an empty list.
                IList lista = new List<T>();

                MySqlCommand comando = null;

                // With no filter, the plain template returns every row in the table. Otherwise the
                // filter is appended after WHERE.
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    comando = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    comando = new MySqlCommand(dmlSQL + filtro, conexao);
                }
                
                MySqlDataReader dataReader = comando.ExecuteReader();

                // A new object is created per row, so each list entry is independent. The field
                // mapping matches SelecionarUltimoNSU, and any change to the SELECT columns must
                // be mirrored in all three readers.
                while (dataReader.Read())
                {
                    Certificado certificado = new Certificado();
                    certificado.Id = dataReader.GetInt32("Id");
                    certificado.Nome = ObjectUtil.GetSafeString(dataReader["nome"]);
                    certificado.Cnpj = ObjectUtil.StringExata(ObjectUtil.GetSafeString(dataReader["cnpj"]), 14, true);
                    certificado.DataVencimento = ObjectUtil.GetDateTimeDB(dataReader["data_vencimento"]);
                    certificado.DataUltimaVerificacao = ObjectUtil.GetDateTimeDB(dataReader["data_ultima_verificacao"]);
                    certificado.UltimoNsuConsultado = ObjectUtil.GetSafeString(dataReader["ultimo_nsu_consultado"]);
                    certificado.EmailEnvio = ObjectUtil.GetSafeString(dataReader["e_mail_envio"]);
                    certificado.ConsultarNFe = ObjectUtil.ToBoolean(dataReader["consultar_nfe"]);
                    certificado.ConsultarNFCe = ObjectUtil.ToBoolean(dataReader["consultar_nfce"]);
                    certificado.ConsultarCTe = ObjectUtil.ToBoolean(dataReader["consultar_cte"]);
                    certificado.SenhaCertificado = ObjectUtil.GetSafeString(dataReader["senha_certificado"]);
                    certificado.CaminhoCertificado = ObjectUtil.GetSafeString(dataReader["caminho_certificado"]);
                    certificado.UF = ObjectUtil.GetSafeString(dataReader["uf"]);
                    certificado.DiasRetroagir = ObjectUtil.GetSafeInteger(dataReader["dias_retroagir"]);
                    certificado.AvisarVencimentoCertificado = ObjectUtil.ToBoolean(dataReader["avisar_vencimento_certificado"]);
                    certificado.DiasAvisoAntecedenciaCertificado = ObjectUtil.GetSafeInteger(dataReader["dias_aviso_antecedencia_venc_cert"]);
                    certificado.DataInclusao = ObjectUtil.GetDateTimeDB(dataReader["data_inclusao"]);
                    certificado.DataAlteracao = ObjectUtil.GetDateTimeDB(dataReader["data_alteracao"]);
                    certificado.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dataReader["usuario_inclusao"]);
                    certificado.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dataReader["usuario_alteracao"]);
                    certificado.Observacao = ObjectUtil.GetSafeString(dataReader["Observacao"]);
                    certificado.Inativo = ObjectUtil.ToBoolean(dataReader["inativo"]);
                    lista.Add(certificado);
                }
                dataReader.Dispose();
                comando.Dispose();
                // OfType copies the items into a new strongly typed List<T>. Items that passed Add
                // are already of type T, so none are dropped.
                return lista.OfType<T>().ToList();
            }
            catch (Exception ex)
            {
                // On error the caller gets an empty list, which looks the same as a query that
                // matched nothing.
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o certificado. Detalhes: {0}", ex.ToString()), true);
                return new List<T>();
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Same query and row mapping as Listar, but returns the Certificado objects as a
        /// List&lt;object&gt;, so there is no element-type check on Add.
        /// </summary>
        public override List<object> ListarObjetos(string filtro)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;
            try
            {
                conexao.Open();

                // A List<object> accepts any item, so the typed-Add failure described in Listar
                // cannot happen here.
                IList lista = new List<object>();

                MySqlCommand comando = null;

                // The filter works as in Listar: empty means every row, otherwise a bare condition
                // placed after WHERE.
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    comando = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    comando = new MySqlCommand(dmlSQL + filtro, conexao);
                }

                MySqlDataReader dataReader = comando.ExecuteReader();

                while (dataReader.Read())
                {
                    Certificado certificado = new Certificado();

                    // The Id is read by column name from the aliased certificado.id. The remaining
                    // columns are mapped exactly as in Listar.
                    certificado.Id = dataReader.GetInt32("Id");
                    certificado.Nome = ObjectUtil.GetSafeString(dataReader["nome"]);
                    certificado.Cnpj = ObjectUtil.StringExata(ObjectUtil.GetSafeString(dataReader["cnpj"]), 14, true);
                    certificado.DataVencimento = ObjectUtil.GetDateTimeDB(dataReader["data_vencimento"]);
                    certificado.DataUltimaVerificacao = ObjectUtil.GetDateTimeDB(dataReader["data_ultima_verificacao"]);
                    certificado.UltimoNsuConsultado = ObjectUtil.GetSafeString(dataReader["ultimo_nsu_consultado"]);
                    certificado.EmailEnvio = ObjectUtil.GetSafeString(dataReader["e_mail_envio"]);
                    certificado.ConsultarNFe = ObjectUtil.ToBoolean(dataReader["consultar_nfe"]);
                    certificado.ConsultarNFCe = ObjectUtil.ToBoolean(dataReader["consultar_nfce"]);
                    certificado.ConsultarCTe = ObjectUtil.ToBoolean(dataReader["consultar_cte"]);
                    certificado.SenhaCertificado = ObjectUtil.GetSafeString(dataReader["senha_certificado"]);
                    certificado.CaminhoCertificado = ObjectUtil.GetSafeString(dataReader["caminho_certificado"]);
                    certificado.UF = ObjectUtil.GetSafeString(dataReader["uf"]);
                    certificado.DiasRetroagir = ObjectUtil.GetSafeInteger(dataReader["dias_retroagir"]);
                    certificado.AvisarVencimentoCertificado = ObjectUtil.ToBoolean(dataReader["avisar_vencimento_certificado"]);
                    certificado.DiasAvisoAntecedenciaCertificado = ObjectUtil.GetSafeInteger(dataReader["dias_aviso_antecedencia_venc_cert"]);
                    certificado.DataInclusao = ObjectUtil.GetDateTimeDB(dataReader["data_inclusao"]);
                    certificado.DataAlteracao = ObjectUtil.GetDateTimeDB(dataReader["data_alteracao"]);
                    certificado.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dataReader["usuario_inclusao"]);
                    certificado.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dataReader["usuario_alteracao"]);
                    certificado.Observacao = ObjectUtil.GetSafeString(dataReader["Observacao"]);
                    certificado.Inativo = ObjectUtil.ToBoolean(dataReader["inativo"]);
                    lista.Add(certificado);
                }
                dataReader.Dispose();
                comando.Dispose();
                // Copies the untyped list into a new List<object> for the return value.
                return lista.OfType<object>().ToList();
            }
            catch (Exception ex)
            {
                // Failures are logged and produce an empty list, the same as a filter that matched
                // nothing.
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o certificado. Detalhes: {0}", ex.ToString()), true);
                return new List<object>();
            }
            finally
            {
                conexao.Close();
            }
        }
    }
}
