/*
 * Stores and reads rows of the relatorio_custom_infos_geral table in MySQL, mapping each row to a
 * RelatorioCustomInformacaoGeral model. Inserir, Atualizar and Deletar each open their own
 * connection, run one parameterized or formatted statement, and close the connection in a finally
 * block. Listar and ListarObjetos share one SELECT shape: the database name is formatted into it,
 * and a caller's raw SQL condition can be appended after WHERE. The statement text is kept in the
 * inherited dmlSQL member, so calls on one instance overwrite each other's text. Every failure is
 * logged rather than rethrown, and the caller gets default(T), an empty list, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneBex.Modelos;
using DalneBex.DB;
using System.Collections;
using MySql.Data.MySqlClient;
using DalneBex.Padrao;
using DalneBex.Utilitarios;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Data access for the general information entries of a custom report, built on
    /// ModeloPadraoDAO; the generic methods cast their argument to RelatorioCustomInformacaoGeral,
    /// so a different T fails inside the try and is logged.
    /// </summary>
    public class RelatorioCustomInformacaoGeralDAO : ModeloPadraoDAO
    {
        #region Atributos

        /// <summary>
        /// Unfiltered SELECT; {0} is replaced by AppInfo.Configuracao.Db_nome. The two LEFT JOINs
        /// keep rows whose inclusion or alteration user id is null, and the CONCAT aliases give the
        /// "id - Login" text read back into the login properties.
        /// </summary>
        private const string consulta = "SELECT "
            + " campo_lvl_01, campo_lvl_02, campo_lvl_03, campo_lvl_04, "
            + " nome_campo, nome_coluna, formatacao_valor_fixo, ordem_id, mostrar_aba_produto, valor_fixo, relatorio_custom_id, "
            + " relatorio_custom_infos_geral.id, relatorio_custom_infos_geral.usuario_inclusao_id, relatorio_custom_infos_geral.usuario_alteracao_id, relatorio_custom_infos_geral.data_inclusao, relatorio_custom_infos_geral.data_alteracao, relatorio_custom_infos_geral.inativo, relatorio_custom_infos_geral.observacao, "
            + " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, "
            + " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao "
            + " FROM {0}.relatorio_custom_infos_geral "
            + " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = relatorio_custom_infos_geral.usuario_inclusao_id "
            + " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = relatorio_custom_infos_geral.usuario_alteracao_id ";
        /// <summary>
        /// Same columns and joins as consulta, but it ends in "WHERE " so a caller's condition can
        /// be appended directly, e.g. " relatorio_custom_infos_geral.ativo = 0" after the trailing
        /// space.
        /// </summary>
        private const string consultaFiltro = "SELECT "
            + " campo_lvl_01, campo_lvl_02, campo_lvl_03, campo_lvl_04, "
            + " nome_campo, nome_coluna, formatacao_valor_fixo, ordem_id, mostrar_aba_produto, valor_fixo, relatorio_custom_id, "
            + " relatorio_custom_infos_geral.id, relatorio_custom_infos_geral.usuario_inclusao_id, relatorio_custom_infos_geral.usuario_alteracao_id, relatorio_custom_infos_geral.data_inclusao, relatorio_custom_infos_geral.data_alteracao, relatorio_custom_infos_geral.inativo, relatorio_custom_infos_geral.observacao, "
            + " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, "
            + " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao "
            + " FROM {0}.relatorio_custom_infos_geral "
            + " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = relatorio_custom_infos_geral.usuario_inclusao_id "
            + " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = relatorio_custom_infos_geral.usuario_alteracao_id "
            + " WHERE ";
        #endregion

        #region Construtores
        public RelatorioCustomInformacaoGeralDAO()
        {
        }
        #endregion

        #region Métodos ModeloDAO

        /// <summary>
        /// Inserts one row with the logged-in user as creator, then re-reads it through Selecionar
        /// by its new id; returns default(T) if anything throws.
        /// </summary>
        public override T Inserir<T>(T modelo)
        {
            MySqlConnection conn = null;
            // The connection is created before the try, so a failure here propagates to the caller
            // instead of being logged.
            conn = new DB.ConexaoDB().Conexao;
            try
            {
                // Double cast through object lets a generic T be treated as the concrete model; an
                // unrelated type throws InvalidCastException, which the catch below logs.
                RelatorioCustomInformacaoGeral objeto =
                (RelatorioCustomInformacaoGeral)(object)modelo;

                MySqlCommand cmd = new MySqlCommand();

                cmd.Connection = conn;

                // Only the schema name is formatted into the text; all values travel as ?-prefixed
                // parameters, which MySqlClient binds by name.
                cmd.CommandText = string.Format("INSERT INTO {0}.relatorio_custom_infos_geral("
                + " campo_lvl_01, campo_lvl_02, campo_lvl_03, campo_lvl_04, "
                + " nome_campo, nome_coluna, formatacao_valor_fixo, ordem_id, mostrar_aba_produto, valor_fixo, relatorio_custom_id, "
                + " usuario_inclusao_id, usuario_alteracao_id, data_inclusao, data_alteracao, inativo, observacao) "
                + " VALUES("
                + " ?campo_lvl_01, ?campo_lvl_02, ?campo_lvl_03, ?campo_lvl_04, "
                + " ?nome_campo, ?nome_coluna, ?formatacao_valor_fixo, ?ordem_id, ?mostrar_aba_produto, ?valor_fixo, ?relatorio_custom_id, "
                + " ?usuario_inclusao_id, "
                + " ?usuario_alteracao_id, "
                + " ?data_inclusao, "
                + " ?data_alteracao, "
                + " ?inativo, "
                + " ?observacao);", AppInfo.Configuracao.Db_nome);

                // Parameters are matched by name, so their order here need not follow the column
                // list in the INSERT.
                cmd.Parameters.Add("?campo_lvl_01", MySqlDbType.VarChar, 255, "campo_lvl_01").Value = objeto.CampoLVL01;
                cmd.Parameters.Add("?campo_lvl_02", MySqlDbType.VarChar, 255, "campo_lvl_02").Value = objeto.CampoLVL02;
                cmd.Parameters.Add("?campo_lvl_03", MySqlDbType.VarChar, 255, "campo_lvl_03").Value = objeto.CampoLVL03;
                cmd.Parameters.Add("?campo_lvl_04", MySqlDbType.VarChar, 255, "campo_lvl_04").Value = objeto.CampoLVL04;
                cmd.Parameters.Add("?nome_campo", MySqlDbType.VarChar, 255, "nome_campo").Value = objeto.NomeCampo;
                cmd.Parameters.Add("?nome_coluna", MySqlDbType.VarChar, 100, "nome_coluna").Value = objeto.NomeColuna;
                cmd.Parameters.Add("?formatacao_valor_fixo", MySqlDbType.VarChar, 100, "formatacao_valor_fixo").Value = objeto.FormatacaoValorFixo;
                cmd.Parameters.Add("?ordem_id", MySqlDbType.Int32, 11, "ordem_id").Value = objeto.OrdemID;
                cmd.Parameters.Add("?mostrar_aba_produto", MySqlDbType.Bit, 1, "mostrar_aba_produto").Value = objeto.MostrarAbaProduto;
                cmd.Parameters.Add("?valor_fixo", MySqlDbType.Bit, 1, "valor_fixo").Value = objeto.ValorFixo;
                // A missing RelCustom is stored as SQL NULL rather than dereferenced.
                if (objeto.RelCustom == null)
                    cmd.Parameters.Add("?relatorio_custom_id", MySqlDbType.VarChar, 255, "relatorio_custom_id").Value = DBNull.Value;
                else
                    cmd.Parameters.Add("?relatorio_custom_id", MySqlDbType.VarChar, 255, "relatorio_custom_id").Value = objeto.RelCustom.Id;
                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = objeto.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.LongText, int.MaxValue, "observacao").Value = objeto.Observacao;

                // Creation audit comes from AppInfo.UsuarioLogado and the local clock; the
                // alteration pair starts as NULL because the row has never been updated.
                cmd.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                cmd.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                cmd.Parameters.Add("?data_inclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                cmd.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;

                // Opened only after the command is fully built, keeping the connection open for
                // the single ExecuteNonQuery.
                conn.Open();

                cmd.ExecuteNonQuery();

                // LastInsertedId is a long holding the auto-increment key of this insert; it is
                // narrowed to int for the model.
                objeto.Id = (int)cmd.LastInsertedId;
                objeto.UsuarioInclusao = AppInfo.UsuarioLogado;
                // DateTime.Now is read again here, so the in-memory value can differ slightly from
                // the one written to data_inclusao.
                objeto.DataInclusao = DateTime.Now;
                cmd.Dispose();

                // Builds a filter like " relatorio_custom_infos_geral.id = 42" from the model's
                // table name and new id, and returns whatever Selecionar yields for it, converted
                // to T.
                return (T)Convert.ChangeType(this.Selecionar<RelatorioCustomInformacaoGeral>(string.Format(" {0}.id = {1}", objeto.nome_tabela_banco_dados, objeto.Id)), typeof(T));
            }
            catch (Exception ex)
            {
                // Any exception, including a failed cast or SQL error, is logged and the method
                // falls through to return default(T).
                Utilitarios.Utilitario.Log(string.Format("Ocorreu um problema ao inserir o informação geral do relatório customizado. Detalhes: {0}", ex.ToString()), true);
            }
            finally
            {
                conn.Close();
            }

            return default(T);
        }
        /// <summary>
        /// Updates every editable column of the row matching objeto.Id and stamps the alteration
        /// audit; the passed object itself is returned, not a re-read copy.
        /// </summary>
        public override T Atualizar<T>(T modelo)
        {
            MySqlConnection conn = null;
            conn = new DB.ConexaoDB().Conexao;
            try
            {
                RelatorioCustomInformacaoGeral objeto =
                (RelatorioCustomInformacaoGeral)(object)modelo;

                MySqlCommand cmd = new MySqlCommand();

                cmd.Connection = conn;

                // data_inclusao and usuario_inclusao_id are not in the SET list, so the creation
                // audit written by Inserir is preserved.
                cmd.CommandText = string.Format("UPDATE {0}.relatorio_custom_infos_geral SET "
                + " campo_lvl_01 = ?campo_lvl_01, campo_lvl_02 = ?campo_lvl_02, campo_lvl_03 = ?campo_lvl_03, campo_lvl_04 = ?campo_lvl_04, "
                + " nome_campo = ?nome_campo, nome_coluna = ?nome_coluna, formatacao_valor_fixo = ?formatacao_valor_fixo, ordem_id = ?ordem_id, mostrar_aba_produto = ?mostrar_aba_produto, valor_fixo = ?valor_fixo, relatorio_custom_id = ?relatorio_custom_id, "
                + " usuario_alteracao_id = ?usuario_alteracao_id, "
                + " data_alteracao = ?data_alteracao, "
                + " inativo = ?inativo, observacao = ?observacao "
                + " WHERE id = ?id; ", AppInfo.Configuracao.Db_nome);


                cmd.Parameters.Add("?campo_lvl_01", MySqlDbType.VarChar, 255, "campo_lvl_01").Value = objeto.CampoLVL01;
                cmd.Parameters.Add("?campo_lvl_02", MySqlDbType.VarChar, 255, "campo_lvl_02").Value = objeto.CampoLVL02;
                cmd.Parameters.Add("?campo_lvl_03", MySqlDbType.VarChar, 255, "campo_lvl_03").Value = objeto.CampoLVL03;
                cmd.Parameters.Add("?campo_lvl_04", MySqlDbType.VarChar, 255, "campo_lvl_04").Value = objeto.CampoLVL04;
                cmd.Parameters.Add("?nome_campo", MySqlDbType.VarChar, 255, "nome_campo").Value = objeto.NomeCampo;
                cmd.Parameters.Add("?nome_coluna", MySqlDbType.VarChar, 100, "nome_coluna").Value = objeto.NomeColuna;
                cmd.Parameters.Add("?formatacao_valor_fixo", MySqlDbType.VarChar, 100, "formatacao_valor_fixo").Value = objeto.FormatacaoValorFixo;
                cmd.Parameters.Add("?ordem_id", MySqlDbType.Int32, 11, "ordem_id").Value = objeto.OrdemID;
                cmd.Parameters.Add("?mostrar_aba_produto", MySqlDbType.Bit, 1, "mostrar_aba_produto").Value = objeto.MostrarAbaProduto;
                cmd.Parameters.Add("?valor_fixo", MySqlDbType.Bit, 1, "valor_fixo").Value = objeto.ValorFixo;
                if (objeto.RelCustom == null)
                    cmd.Parameters.Add("?relatorio_custom_id", MySqlDbType.VarChar, 255, "relatorio_custom_id").Value = DBNull.Value;
                else
                    cmd.Parameters.Add("?relatorio_custom_id", MySqlDbType.VarChar, 255, "relatorio_custom_id").Value = objeto.RelCustom.Id;
                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = objeto.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.LongText, int.MaxValue, "observacao").Value = objeto.Observacao;

                // Alteration audit always comes from the current logged-in user and local time,
                // overwriting whatever the model held.
                cmd.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                cmd.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;

                // If no row has this id, the UPDATE affects nothing and no error is raised; the
                // method still returns the object.
                cmd.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = objeto.Id;

                conn.Open();

                cmd.ExecuteNonQuery();

                objeto.UsuarioAlteracao = AppInfo.UsuarioLogado;
                objeto.DataAlteracao = DateTime.Now;
                cmd.Dispose();

                // The returned object carries the new UsuarioAlteracao and DataAlteracao set
                // above.
                return (T)Convert.ChangeType(objeto, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitarios.Utilitario.Log(string.Format("Ocorreu um problema ao atualizar o informação geral do relatório customizado. Detalhes: {0}", ex.ToString()), true);
            }
            finally
            {
                conn.Close();
            }

            return default(T);
        }
        /// <summary>
        /// Deletes the row by id with a formatted statement and returns the result of an unfiltered
        /// Selecionar, or default(T) on failure.
        /// </summary>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            MySqlConnection conn = null;
            conn = new DB.ConexaoDB().Conexao;
            try
            {
                RelatorioCustomInformacaoGeral objeto =
                    (RelatorioCustomInformacaoGeral)(object)modelo;

                // Argument {0} is the id and {1} the schema, so Id 12 gives "DELETE FROM
                // <db>.relatorio_custom_infos_geral WHERE Id = 12".
                dmlSQL = string.Format("DELETE FROM {1}.relatorio_custom_infos_geral WHERE Id = {0}", objeto.Id,
                  AppInfo.Configuracao.Db_nome);

                conn.Open();

                MySqlCommand cmd = new MySqlCommand(dmlSQL, conn);
                cmd.ExecuteNonQuery();
                cmd.Dispose();

                // The value returned comes from Selecionar with an empty filter, not from the
                // deleted object.
                objeto = this.Selecionar<RelatorioCustomInformacaoGeral>(string.Empty);

                return (T)Convert.ChangeType(objeto, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitarios.Utilitario.Log(string.Format("Ocorreu um problema ao deletar a informação geral do relatório customizado. Detalhes: {0}", ex.ToString()), true);
            }
            finally
            {
                conn.Close();
            }

            return default(T);
        }
        /// <summary>
        /// Delegates entirely to ModeloPadraoDAO; Inserir and Deletar rely on it for their return
        /// values.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
        }
        /// <summary>
        /// Runs the SELECT, optionally filtered, and builds one model per row, also loading its
        /// related custom report; returns an empty list on any failure.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            MySqlConnection conn = null;
            conn = new DB.ConexaoDB().Conexao;
            try
            {
                conn.Open();

                IList objetos = new List<T>();
                MySqlCommand cmd = null;

                #region Utilização do filtro
                // A null or empty filter uses the query without WHERE; otherwise the filter text
                // is appended as-is after "WHERE ".
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conn);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    // For filter " relatorio_custom_infos_geral.id = 5" the final text is
                    // consultaFiltro with the schema filled in, followed by that condition.
                    cmd = new MySqlCommand(dmlSQL + filtro, conn);
                }
                #endregion

                MySqlDataReader dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    RelatorioCustomInformacaoGeral objetoModelo = new RelatorioCustomInformacaoGeral();

                    // The id column is read by name as a non-null int; a NULL here would throw and
                    // be caught below.
                    objetoModelo.Id = dr.GetInt32("Id");

                    objetoModelo.CampoLVL01 = ObjectUtil.GetSafeString(dr["campo_lvl_01"]);
                    objetoModelo.CampoLVL02 = ObjectUtil.GetSafeString(dr["campo_lvl_02"]);
                    objetoModelo.CampoLVL03 = ObjectUtil.GetSafeString(dr["campo_lvl_03"]);
                    objetoModelo.CampoLVL04 = ObjectUtil.GetSafeString(dr["campo_lvl_04"]);
                    objetoModelo.NomeCampo = ObjectUtil.GetSafeString(dr["nome_campo"]);
                    objetoModelo.NomeColuna = ObjectUtil.GetSafeString(dr["nome_coluna"]);
                    objetoModelo.FormatacaoValorFixo = ObjectUtil.GetSafeString(dr["formatacao_valor_fixo"]);
                    objetoModelo.OrdemID = ObjectUtil.GetSafeInteger(dr["ordem_id"]);
                    objetoModelo.MostrarAbaProduto = ObjectUtil.ToBoolean(dr["mostrar_aba_produto"]);
                    objetoModelo.ValorFixo = ObjectUtil.ToBoolean(dr["valor_fixo"]);
                    // Runs a separate RelatorioCustomDAO query for every row: relatorio_custom_id
                    // 7 gives filter " relatorio_custom.id = 7", while NULL gives "
                    // relatorio_custom.id = -1".
                    objetoModelo.RelCustom = new RelatorioCustomDAO().SelecionarRelatorioCustom(string.Format(" relatorio_custom.id = {0}", (dr["relatorio_custom_id"] != null && dr["relatorio_custom_id"] != DBNull.Value) ? dr.GetInt32("relatorio_custom_id") : -1));

                    objetoModelo.DataInclusao = ObjectUtil.GetDateTimeDB(dr["data_inclusao"]);
                    objetoModelo.DataAlteracao = ObjectUtil.GetDateTimeDB(dr["data_alteracao"]);
                    objetoModelo.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dr["usuario_inclusao"]);
                    objetoModelo.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dr["usuario_alteracao"]);

                    // Reader column lookup uses "Observacao" while the SELECT returns observacao.
                    objetoModelo.Observacao = ObjectUtil.GetSafeString(dr["Observacao"]);
                    objetoModelo.Inativo = ObjectUtil.ToBoolean(dr["inativo"]);

                    objetos.Add(objetoModelo);
                }

                dr.Dispose();
                cmd.Dispose();

                // OfType keeps only the items that are a T, so calling with an unrelated T yields
                // an empty list rather than an exception.
                return objetos.OfType<T>().ToList();
            }
            catch (Exception ex)
            {
                Utilitarios.Utilitario.Log(string.Format("Ocorreu um problema ao selecionar a informação geral do relatorio customizado. Detalhes: {0}", ex.ToString()), true);

                // Query or mapping failures are logged and reported as an empty list, so callers
                // cannot distinguish them from zero matches.
                return new List<T>();
            }
            finally
            {
                conn.Close();
            }
        }
        /// <summary>
        /// Same query and mapping as Listar, returned as plain objects; RelCustom is left unset, so
        /// no per-row query for the related report is made.
        /// </summary>
        public override List<object> ListarObjetos(string filtro)
        {
            MySqlConnection conn = null;
            conn = new DB.ConexaoDB().Conexao;
            try
            {
                conn.Open();

                IList objetos = new List<object>();
                MySqlCommand cmd = null;

                #region Utilização do filtro
                // Same filter rule as Listar: empty means all rows, otherwise the raw condition
                // follows "WHERE ".
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conn);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, conn);
                }
                #endregion

                MySqlDataReader dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    RelatorioCustomInformacaoGeral objetoModelo = new RelatorioCustomInformacaoGeral();

                    objetoModelo.Id = dr.GetInt32("Id");

                    objetoModelo.CampoLVL01 = ObjectUtil.GetSafeString(dr["campo_lvl_01"]);
                    objetoModelo.CampoLVL02 = ObjectUtil.GetSafeString(dr["campo_lvl_02"]);
                    objetoModelo.CampoLVL03 = ObjectUtil.GetSafeString(dr["campo_lvl_03"]);
                    objetoModelo.CampoLVL04 = ObjectUtil.GetSafeString(dr["campo_lvl_04"]);
                    objetoModelo.NomeCampo = ObjectUtil.GetSafeString(dr["nome_campo"]);
                    objetoModelo.NomeColuna = ObjectUtil.GetSafeString(dr["nome_coluna"]);
                    objetoModelo.FormatacaoValorFixo = ObjectUtil.GetSafeString(dr["formatacao_valor_fixo"]);
                    objetoModelo.OrdemID = ObjectUtil.GetSafeInteger(dr["ordem_id"]);
                    objetoModelo.MostrarAbaProduto = ObjectUtil.ToBoolean(dr["mostrar_aba_produto"]);
                    objetoModelo.ValorFixo = ObjectUtil.ToBoolean(dr["valor_fixo"]);

                    objetoModelo.DataInclusao = ObjectUtil.GetDateTimeDB(dr["data_inclusao"]);
                    objetoModelo.DataAlteracao = ObjectUtil.GetDateTimeDB(dr["data_alteracao"]);
                    objetoModelo.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dr["usuario_inclusao"]);
                    objetoModelo.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dr["usuario_alteracao"]);

                    objetoModelo.Observacao = ObjectUtil.GetSafeString(dr["Observacao"]);
                    objetoModelo.Inativo = ObjectUtil.ToBoolean(dr["inativo"]);

                    objetos.Add(objetoModelo);
                }

                dr.Dispose();
                cmd.Dispose();

                // Every element is a RelatorioCustomInformacaoGeral, so OfType<object> keeps them
                // all and only copies them into a List<object>.
                return objetos.OfType<object>().ToList();
            }
            catch (Exception ex)
            {
                Utilitarios.Utilitario.Log(string.Format("Ocorreu um problema ao selecionar a informação geral do relatório customizado. Detalhes: {0}", ex.ToString()), true);

                // As in Listar, any exception becomes a logged message and an empty list.
                return new List<object>();
            }
            finally
            {
                conn.Close();
            }
        }

        #endregion
    }
}
