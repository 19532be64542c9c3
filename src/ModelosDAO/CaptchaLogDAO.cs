/*
 * Reads and writes rows of the captcha_log table in MySQL and maps them to and from CaptchaLog
 * objects. Each method builds its own connection from DB.ConexaoDB, runs one command, and closes
 * the connection in a finally block, so no connection is shared between calls. The schema name
 * comes from AppInfo.Configuracao.Db_nome and is formatted into the SQL text. The audit columns
 * are stamped from AppInfo.UsuarioLogado and the local clock. Failures are logged through
 * Utilitario.Log and never rethrown, so callers get default(T) or an empty list instead. Inserir
 * writes the row and then reloads it through Selecionar, which this class hands to the base DAO.
 */
using MySql.Data.MySqlClient;
using DalneBex.Modelos;
using DalneBex.Padrao;
using DalneBex.Utilitarios;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Overrides the CRUD and listing methods of ModeloPadraoDAO for captcha_log; the dmlSQL text
    /// it assigns is not declared here, so it comes from the base type.
    /// </summary>
    public class CaptchaLogDAO : ModeloPadraoDAO
    {
        /// <summary>
        /// Unfiltered query used by both listing methods; {0} takes the schema name. The two LEFT
        /// JOINs keep a log row even when an audit user id is null. Each CONCAT yields a display
        /// string such as "7 - login", and the listing methods read that string back by its alias.
        /// </summary>
        public const string consulta = "SELECT " +
            " texto_captcha, " +
            " imagem_captcha, " +
            " mensagem_erro, " +
            " chave_acesso_consultada, " +
            " empresa_cnpj, " +
            " dfe_baixado, " +
            " captcha_log.id, " +
            " captcha_log.usuario_inclusao_id, " +
            " captcha_log.usuario_alteracao_id, " +
            " captcha_log.data_inclusao, " +
            " captcha_log.data_alteracao, " +
            " captcha_log.inativo, " +
            " captcha_log.observacao, " +
            " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
            " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
            " FROM {0}.captcha_log " +
            " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = captcha_log.usuario_inclusao_id " +
            " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = captcha_log.usuario_alteracao_id ";

        /// <summary>
        /// Same column list and joins as consulta but ending in WHERE, so the caller's filter is
        /// appended as a bare condition without the keyword, e.g. "captcha_log.id = 5". Any change
        /// to one query's columns must be mirrored in the other.
        /// </summary>
        public const string consultaFiltro = "SELECT " +
            " texto_captcha, " +
            " imagem_captcha, " +
            " mensagem_erro, " +
            " chave_acesso_consultada, " +
            " empresa_cnpj, " +
            " dfe_baixado, " +
            " captcha_log.id, " +
            " captcha_log.usuario_inclusao_id, " +
            " captcha_log.usuario_alteracao_id, " +
            " captcha_log.data_inclusao, " +
            " captcha_log.data_alteracao, " +
            " captcha_log.inativo, " +
            " captcha_log.observacao, " +
            " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
            " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
            " FROM {0}.captcha_log " +
            " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = captcha_log.usuario_inclusao_id " +
            " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = captcha_log.usuario_alteracao_id " +
            " WHERE ";

        public CaptchaLogDAO() : base()
        {
        }

        /// <summary>
        /// Serve para inserir no banco de dados do sistema.
        /// </summary>
        /// <param name="modelo">Entidade a ser inserida.</param>
        public override T Inserir<T>(T modelo)
        {
            // A fresh connection per call; it is opened only after the command is built and is
            // always closed in the finally block.
            MySqlConnection conexao = new DB.ConexaoDB().Conexao;
            
            try 
            {
                // The as cast gives null when modelo is not a CaptchaLog; the first property read
                // then throws, and the catch below logs it and returns default(T).
                CaptchaLog objeto = modelo as CaptchaLog;
                MySqlCommand objetoInserir = new MySqlCommand();

                objetoInserir.Connection = conexao;
                // Only the schema name is formatted into the text; every value travels as a
                // ?-prefixed parameter bound by name.
                objetoInserir.CommandText = string.Format("INSERT INTO {0}.captcha_log(" +
                    " texto_captcha, " +
                    " imagem_captcha, " +
                    " mensagem_erro, " +
                    " chave_acesso_consultada, " +
                    " empresa_cnpj, " +
                    " dfe_baixado, " +
                    " usuario_inclusao_id, " +
                    " usuario_alteracao_id, " +
                    " data_inclusao, " +
                    " data_alteracao, " +
                    " inativo, " +
                    " observacao) " +
                    " VALUES(" +
                    " ?texto_captcha, " +
                    " ?imagem_captcha, " +
                    " ?mensagem_erro, " +
                    " ?chave_acesso_consultada, " +
                    " ?empresa_cnpj, " +
                    " ?dfe_baixado, " +
                    " ?usuario_inclusao_id, " +
                    " ?usuario_alteracao_id, " +
                    " ?data_inclusao, " +
                    " ?data_alteracao, " +
                    " ?inativo, " +
                    " ?observacao);", AppInfo.Configuracao.Db_nome);
                // Parameters are matched by name, so their Add order need not follow the VALUES
                // list (inativo and observacao are added before the audit ids). The sizes follow
                // the column types, e.g. 20 for empresa_cnpj.
                objetoInserir.Parameters.Add("?texto_captcha", MySqlDbType.VarChar, 255, "texto_captcha").Value = objeto.TextoCaptcha;
                objetoInserir.Parameters.Add("?imagem_captcha", MySqlDbType.LongBlob, int.MaxValue, "imagem_captcha").Value = objeto.ImagemCaptcha;
                objetoInserir.Parameters.Add("?mensagem_erro", MySqlDbType.Text, int.MaxValue, "mensagem_erro").Value = objeto.MensagemErro;
                objetoInserir.Parameters.Add("?chave_acesso_consultada", MySqlDbType.VarChar, 255, "chave_acesso_consultada").Value = objeto.ChaveAcessoConsultada;
                objetoInserir.Parameters.Add("?empresa_cnpj", MySqlDbType.VarChar, 20, "empresa_cnpj").Value = objeto.EmpresaCnpj;
                objetoInserir.Parameters.Add("?dfe_baixado", MySqlDbType.Bit, 1, "dfe_baixado").Value = objeto.DfeBaixado;
                objetoInserir.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = objeto.Inativo;
                objetoInserir.Parameters.Add("?observacao", MySqlDbType.Text, int.MaxValue, "observacao").Value = objeto.Observacao;
                // The inclusion user and time are filled on insert, while the alteration pair
                // starts as DBNull and is only set by Atualizar.
                objetoInserir.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                objetoInserir.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                objetoInserir.Parameters.Add("?data_inclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                objetoInserir.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;

                // The connection is opened late, so a failure while building parameters never
                // leaves an open connection; the finally block closes it either way.
                conexao.Open();

                objetoInserir.ExecuteNonQuery();

                // LastInsertedId is a long and is narrowed to int to match the model's Id.
                objeto.Id = (int)objetoInserir.LastInsertedId;
                objeto.UsuarioInclusao = AppInfo.UsuarioLogado;
                objeto.DataInclusao = DateTime.Now;

                objetoInserir.Dispose();

                // Returns the row as re-read from the database rather than the object passed in.
                // With Id 42 the filter is " <nome_tabela_banco_dados>.id = 42".
                // Convert.ChangeType hands back a non-IConvertible value only when its type equals
                // T exactly, so T must be CaptchaLog; any other T throws here and ends in the
                // catch.
                return (T)Convert.ChangeType(this.Selecionar<CaptchaLog>(string.Format(" {0}.id = {1}", objeto.nome_tabela_banco_dados, objeto.Id)), typeof(T));
            }
            catch (Exception ex)
            {
                // The exception goes only to the log; callers learn of the failure only through
                // the default(T) return, which is null for class types.
                Utilitario.Log(string.Format("Ocorreu um problema ao inserir o log do captcha. Detalhes: {0}", ex.ToString()),  true);
                return default(T);
            }
            finally
            {
                // Runs on both the success and the failure path, so every early return still
                // releases the connection.
                conexao.Close();
            }
        }

        /// <summary>
        /// Serve para atualizar o objeto em questao no banco de dados.
        /// </summary>
        /// <param name="modelo">Entidade a ser atualizada.</param>
        public override T Atualizar<T>(T modelo)
        {
            MySqlConnection conexao = new DB.ConexaoDB().Conexao;

            try
            {
                // Same cast rule as in Inserir: a modelo that is not a CaptchaLog fails on the
                // first property read and returns default(T).
                CaptchaLog objeto = modelo as CaptchaLog;
                MySqlCommand objetoAtualizar = new MySqlCommand();

                objetoAtualizar.Connection = conexao;
                // Rewrites every editable column of the row matching id, leaving
                // usuario_inclusao_id and data_inclusao untouched. An id that matches no row
                // updates nothing and raises no error.
                objetoAtualizar.CommandText = string.Format("UPDATE {0}.captcha_log SET " +
                    " texto_captcha = ?texto_captcha, " +
                    " imagem_captcha = ?imagem_captcha, " +
                    " mensagem_erro = ?mensagem_erro, " +
                    " chave_acesso_consultada = ?chave_acesso_consultada, " +
                    " empresa_cnpj = ?empresa_cnpj, " +
                    " dfe_baixado = ?dfe_baixado, " +
                    " inativo = ?inativo, " +
                    " observacao = ?observacao, " +
                    " usuario_alteracao_id = ?usuario_alteracao_id, " +
                    "  data_alteracao = ?data_alteracao " +
                    " WHERE id = ?id; ", AppInfo.Configuracao.Db_nome);
                objetoAtualizar.Parameters.Add("?texto_captcha", MySqlDbType.VarChar, 255, "texto_captcha").Value = objeto.TextoCaptcha;
                objetoAtualizar.Parameters.Add("?imagem_captcha", MySqlDbType.LongBlob, int.MaxValue, "imagem_captcha").Value = objeto.ImagemCaptcha;
                objetoAtualizar.Parameters.Add("?mensagem_erro", MySqlDbType.Text, int.MaxValue, "mensagem_erro").Value = objeto.MensagemErro;
                objetoAtualizar.Parameters.Add("?chave_acesso_consultada", MySqlDbType.VarChar, 255, "chave_acesso_consultada").Value = objeto.ChaveAcessoConsultada;
                objetoAtualizar.Parameters.Add("?empresa_cnpj", MySqlDbType.VarChar, 20, "empresa_cnpj").Value = objeto.EmpresaCnpj;
                objetoAtualizar.Parameters.Add("?dfe_baixado", MySqlDbType.Bit, 1, "dfe_baixado").Value = objeto.DfeBaixado;
                objetoAtualizar.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = objeto.Inativo;
                objetoAtualizar.Parameters.Add("?observacao", MySqlDbType.Text, int.MaxValue, "observacao").Value = objeto.Observacao;
                // The alteration audit pair is stamped from the logged-in user and the local clock
                // on every update, whatever the model holds.
                objetoAtualizar.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                objetoAtualizar.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;
                objetoAtualizar.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = objeto.Id;

                conexao.Open();

                objetoAtualizar.ExecuteNonQuery();

                // The same audit values are mirrored onto the instance in memory, because this
                // method returns that instance instead of re-reading the row.
                objeto.UsuarioAlteracao = AppInfo.UsuarioLogado;
                objeto.DataAlteracao = DateTime.Now;

                objetoAtualizar.Dispose();

                // Returns the caller's own object; ChangeType succeeds when T is exactly
                // CaptchaLog, as in Inserir.
                return (T)Convert.ChangeType(objeto, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao atualizar o log do captcha. Detalhes: {0}", ex.ToString()),  true);
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Serve para deletar o objeto em questao no banco de dados.
        /// </summary>
        /// <param name="modelo">Entidade a ser deletada.</param>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            MySqlConnection conexao = new DB.ConexaoDB().Conexao;

            try
            {
                CaptchaLog objeto = modelo as CaptchaLog;

                // The placeholders are numbered out of order: {1} takes the schema and {0} the
                // integer Id. Id 42 gives "DELETE FROM <schema>.captcha_log WHERE Id = 42".
                dmlSQL = string.Format("DELETE FROM {1}.captcha_log WHERE Id = {0}", objeto.Id, AppInfo.Configuracao.Db_nome);

                conexao.Open();

                // The command is created after Open, unlike Inserir; either order works because
                // execution happens only later.
                MySqlCommand objetoDelete = new MySqlCommand(dmlSQL, conexao);

                objetoDelete.ExecuteNonQuery();

                objetoDelete.Dispose();

                // The value returned is whatever the base Selecionar yields for an empty filter,
                // not the deleted instance.
                objeto = this.Selecionar<CaptchaLog>(string.Empty);

                return (T)Convert.ChangeType(objeto, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao deletar o log do captcha. Detalhes: {0}", ex.ToString()),  true);
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Hands off entirely to ModeloPadraoDAO; Inserir and Deletar both reach the database
        /// through this call.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
        }

        /// <summary>
        /// Lista todos os objetos do banco de dados conforme o filtro aplicado.
        /// </summary>
        /// <param name="filtro">Filtro a ser aplicado.</param>
        public override List<T> Listar<T>(string filtro)
        {
            MySqlConnection conexao = new DB.ConexaoDB().Conexao;

            try
            {
                // Opened before the query is chosen; the reader below needs the connection open
                // until it is disposed.
                conexao.Open();

                // Held through the non-generic IList so a CaptchaLog can be added to a List<T>. If
                // T cannot accept a CaptchaLog, Add throws and the catch returns an empty list.
                IList objeto = new List<T>();

                MySqlCommand objetoSelect = null;

                #region Criando os filtros

                // A null or empty filter selects every row; any other text is appended after
                // WHERE.
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);

                    objetoSelect = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);

                    // The filter is concatenated verbatim, so "captcha_log.inativo = 0" yields
                    // "... WHERE captcha_log.inativo = 0". Columns such as id must be qualified
                    // because usuario is joined twice.
                    objetoSelect = new MySqlCommand(dmlSQL + filtro, conexao);
                }

                #endregion

                MySqlDataReader dr = objetoSelect.ExecuteReader();

                while (dr.Read())
                {
                    CaptchaLog objetoTemp = new CaptchaLog();

                    objetoTemp.Id = dr.GetInt32("Id");
                    objetoTemp.TextoCaptcha = ObjectUtil.GetSafeString(dr["texto_captcha"]);
                    // A null image blob maps to a null array; otherwise the column value is cast
                    // straight to byte[].
                    objetoTemp.ImagemCaptcha = (dr["imagem_captcha"] != null && dr["imagem_captcha"] != DBNull.Value ? (byte[])dr["imagem_captcha"] : null);
                    objetoTemp.MensagemErro = ObjectUtil.GetSafeString(dr["mensagem_erro"]);
                    objetoTemp.ChaveAcessoConsultada = ObjectUtil.GetSafeString(dr["chave_acesso_consultada"]);
                    objetoTemp.EmpresaCnpj = ObjectUtil.GetSafeString(dr["empresa_cnpj"]);
                    // dfe_baixado and inativo are BIT(1) columns, so they are converted to bool by
                    // the helper rather than read with GetBoolean.
                    objetoTemp.DfeBaixado = ObjectUtil.ToBoolean(dr["dfe_baixado"]);

                    objetoTemp.DataInclusao = ObjectUtil.GetDateTimeDB(dr["data_inclusao"]);
                    objetoTemp.DataAlteracao = ObjectUtil.GetDateTimeDB(dr["data_alteracao"]);
                    // These are the CONCAT display strings, not ids. In MySQL, CONCAT gives NULL
                    // when the joined user is missing, as for a row never altered.
                    objetoTemp.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dr["usuario_inclusao"]);
                    objetoTemp.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dr["usuario_alteracao"]);
                    objetoTemp.Observacao = ObjectUtil.GetSafeString(dr["observacao"]);

                    objetoTemp.Inativo = ObjectUtil.ToBoolean(dr["inativo"]);

                    objeto.Add(objetoTemp);
                }

                // The reader and command are disposed before the finally block closes the
                // connection; an exception skips these calls and leaves only the Close.
                dr.Dispose();
                objetoSelect.Dispose();

                // OfType keeps the elements that are T, which after the Add above is every
                // element.
                return objeto.OfType<T>().ToList();
            }
            catch (Exception ex)
            {
                // An empty list here cannot be told apart from a query that matched no rows; only
                // the log records the error.
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o log do captcha. Detalhes: {0}", ex.ToString()),  true);
                return new List<T>();
            }
            finally
            {
                conexao.Close();
            }
        }
        
        /// <summary>
        /// Lista todos os objetos do banco de dados conforme o filtro aplicado.
        /// </summary>
        /// <param name="filtro">Filtro a ser aplicado.</param>
        public override List<object> ListarObjetos(string filtro)
        {
            // Same queries and column mapping as Listar, but built on a concrete CaptchaLog list
            // and returned as objects, so it takes no type argument; mapping changes must be made
            // in both methods.
            MySqlConnection conexao = new DB.ConexaoDB().Conexao;

            try
            {
                conexao.Open();

                IList<CaptchaLog> objeto = new List<CaptchaLog>();

                MySqlCommand objetoSelect = null;

                #region Criando os filtros

                // Same filter rule as Listar: null or empty selects everything, otherwise the text
                // follows WHERE.
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);

                    objetoSelect = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);

                    objetoSelect = new MySqlCommand(dmlSQL + filtro, conexao);
                }

                #endregion

                // Columns are read by name, so they must keep the names or aliases given in
                // consulta and consultaFiltro.
                MySqlDataReader dr = objetoSelect.ExecuteReader();

                while (dr.Read())
                {
                    CaptchaLog objetoTemp = new CaptchaLog();

                    objetoTemp.Id = dr.GetInt32("Id");
                    objetoTemp.TextoCaptcha = ObjectUtil.GetSafeString(dr["texto_captcha"]);
                    objetoTemp.ImagemCaptcha = (dr["imagem_captcha"] != null && dr["imagem_captcha"] != DBNull.Value ? (byte[])dr["imagem_captcha"] : null);
                    objetoTemp.MensagemErro = ObjectUtil.GetSafeString(dr["mensagem_erro"]);
                    objetoTemp.ChaveAcessoConsultada = ObjectUtil.GetSafeString(dr["chave_acesso_consultada"]);
                    objetoTemp.EmpresaCnpj = ObjectUtil.GetSafeString(dr["empresa_cnpj"]);
                    objetoTemp.DfeBaixado = ObjectUtil.ToBoolean(dr["dfe_baixado"]);
                    
                    objetoTemp.DataInclusao = ObjectUtil.GetDateTimeDB(dr["data_inclusao"]);
                    objetoTemp.DataAlteracao = ObjectUtil.GetDateTimeDB( dr["data_alteracao"]);
                    objetoTemp.LoginUsuarioInlcusao = ObjectUtil.GetSafeString( dr["usuario_inclusao"]);
                    objetoTemp.LoginUsuarioAlteracao = ObjectUtil.GetSafeString( dr["usuario_alteracao"]);
                    objetoTemp.Observacao = ObjectUtil.GetSafeString(dr["observacao"]);

                    objetoTemp.Inativo = ObjectUtil.ToBoolean(dr["inativo"]);
                    
                    objeto.Add(objetoTemp);
                }

                dr.Dispose();
                objetoSelect.Dispose();

                // Every element is a non-null CaptchaLog, so OfType<object> keeps all of them and
                // only changes the list's element type.
                return objeto.OfType<object>().ToList();
            }
            catch (Exception ex)
            {
                // As in Listar, failure is reported only through the log, and the caller receives
                // an empty list.
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o log do captcha. Detalhes: {0}", ex.ToString()),  true);
                return new List<object>();
            }
            finally
            {
                conexao.Close();
            }
        }
    }
}
