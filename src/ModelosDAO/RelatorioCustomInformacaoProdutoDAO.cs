/*
 * Reads and writes the product-information rows of a custom report, stored in the
 * relatorio_custom_infos_produto table of the database named in AppInfo.Configuracao.Db_nome.
 * Inserir and Atualizar send named ?-parameters built from a RelatorioCustomInformacaoProduto and
 * stamp the audit columns with AppInfo.UsuarioLogado and DateTime.Now. Listar and ListarObjetos
 * run one of the two query constants below and map each row back to a model. Every public method
 * opens its own connection and closes it in finally. Exceptions are logged through Utilitario.Log
 * and turned into default(T) or an empty list, so they never reach the caller. Inserir re-reads
 * the new row through Selecionar, and Listar resolves the parent report through RelatorioCustomDAO
 * once per row.
 */
using MySql.Data.MySqlClient;
using DalneBex.DB;
using DalneBex.Modelos;
using DalneBex.Padrao;
using DalneBex.Utilitarios;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DalneBex.ModelosDAO
{
    public class RelatorioCustomInformacaoProdutoDAO : ModeloPadraoDAO
    {
        /// <summary>
        /// The {0} placeholder receives the database name via String.Format. The table usuario is
        /// joined twice under two aliases, so the creating and the last-changing user can be
        /// labelled separately. CONCAT builds labels such as "12 - op" for id 12 and Login "op". In
        /// MySQL, CONCAT returns NULL when the LEFT JOIN finds no user, for example when
        /// usuario_alteracao_id is still NULL after an insert. The column list must keep every name
        /// that Listar and ListarObjetos read by name.
        /// </summary>
        private const string consulta = "SELECT " +
                                        "  campo_lvl_01, campo_lvl_02, campo_lvl_03, campo_lvl_04, " +
                                        " nome_campo, nome_coluna, formatacao_valor_fixo, ordem_id, valor_fixo, relatorio_custom_id, " +
                                        " relatorio_custom_infos_produto.id, relatorio_custom_infos_produto.usuario_inclusao_id, relatorio_custom_infos_produto.usuario_alteracao_id, relatorio_custom_infos_produto.data_inclusao, relatorio_custom_infos_produto.data_alteracao, relatorio_custom_infos_produto.inativo, relatorio_custom_infos_produto.observacao, " +
                                         "CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
                                        "CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao  " +
                                     "FROM {0}.relatorio_custom_infos_produto " +
                                     "LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = relatorio_custom_infos_produto.usuario_inclusao_id " +
                                     "LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = relatorio_custom_infos_produto.usuario_alteracao_id ";

        /// <summary>
        /// Same select as consulta, but it ends in " WHERE ", so the caller's filter is appended as
        /// a bare predicate. For example, " relatorio_custom_infos_produto.id = 5" completes the
        /// statement. Any change to the columns must be made in both constants.
        /// </summary>
        private const string consultaFiltro = "SELECT " +
                                              "  campo_lvl_01, campo_lvl_02, campo_lvl_03, campo_lvl_04, " +
                                        " nome_campo, nome_coluna, formatacao_valor_fixo, ordem_id, valor_fixo, relatorio_custom_id, " +
                                      " relatorio_custom_infos_produto.id, relatorio_custom_infos_produto.usuario_inclusao_id, relatorio_custom_infos_produto.usuario_alteracao_id, relatorio_custom_infos_produto.data_inclusao, relatorio_custom_infos_produto.data_alteracao, relatorio_custom_infos_produto.inativo, relatorio_custom_infos_produto.observacao, " +
                                       "CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
                                      "CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao  " +
                                   "FROM {0}.relatorio_custom_infos_produto " +
                                   "LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = relatorio_custom_infos_produto.usuario_inclusao_id " +
                                   "LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = relatorio_custom_infos_produto.usuario_alteracao_id  WHERE ";


        public RelatorioCustomInformacaoProdutoDAO()
        {
        }

        #region [Insert]

        /// <summary>
        /// Responsável por inserir a informação produto do relatório customizado
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns>RelatorioCustomInformacaoProduto</returns>
        public override T Inserir<T>(T modelo)
        {
            // A fresh connection per call; it is opened later and closed in the finally block
            // whether the insert succeeds or fails.
            MySqlConnection conn = new ConexaoDB().Conexao;
            try
            {
                #region [Definição]

                // Because of the as cast, a model of another type yields null here. The first
                // property access then throws, which is caught and logged, and default(T) is
                // returned.
                RelatorioCustomInformacaoProduto rep = modelo as RelatorioCustomInformacaoProduto;
                MySqlCommand cmd = new MySqlCommand();

                cmd.Connection = conn;

                // Each placeholder is bound by name through the Parameters.Add calls below, so the
                // order of those calls does not have to match the column order.
                cmd.CommandText = String.Format(@"INSERT INTO {0}.relatorio_custom_infos_produto(
                                                    campo_lvl_01, campo_lvl_02, campo_lvl_03, campo_lvl_04,
 nome_campo, nome_coluna, formatacao_valor_fixo, ordem_id, valor_fixo, relatorio_custom_id,
                                                    usuario_inclusao_id, usuario_alteracao_id, data_inclusao, data_alteracao, inativo, observacao)
                                                VALUES(
                                                    ?campo_lvl_01, ?campo_lvl_02, ?campo_lvl_03, ?campo_lvl_04,
 ?nome_campo, ?nome_coluna, ?formatacao_valor_fixo, ?ordem_id, ?valor_fixo, ?relatorio_custom_id,
                                                    ?usuario_inclusao_id, 
                                                    ?usuario_alteracao_id, 
                                                    ?data_inclusao, 
                                                    ?data_alteracao, 
                                                    ?inativo, 
                                                    ?observacao);",AppInfo.Configuracao.Db_nome);

                cmd.Parameters.Add("?campo_lvl_01", MySqlDbType.VarChar, 255, "campo_lvl_01").Value = rep.CampoLVL01;
                cmd.Parameters.Add("?campo_lvl_02", MySqlDbType.VarChar, 255, "campo_lvl_02").Value = rep.CampoLVL02;
                cmd.Parameters.Add("?campo_lvl_03", MySqlDbType.VarChar, 255, "campo_lvl_03").Value = rep.CampoLVL03;
                cmd.Parameters.Add("?campo_lvl_04", MySqlDbType.VarChar, 255, "campo_lvl_04").Value = rep.CampoLVL04;
                cmd.Parameters.Add("?nome_campo", MySqlDbType.VarChar, 255, "nome_campo").Value = rep.NomeCampo;
                cmd.Parameters.Add("?nome_coluna", MySqlDbType.VarChar, 100, "nome_coluna").Value = rep.NomeColuna;
                cmd.Parameters.Add("?formatacao_valor_fixo", MySqlDbType.VarChar, 100, "formatacao_valor_fixo").Value = rep.FormatacaoValorFixo;
                cmd.Parameters.Add("?ordem_id",MySqlDbType.Int32, 11, "ordem_id").Value = rep.OrdemID; 
                cmd.Parameters.Add("?valor_fixo",MySqlDbType.Bit , 1, "valor_fixo").Value= rep.ValorFixo; 
                // A model without a parent report stores SQL NULL in relatorio_custom_id;
                // otherwise the parent's Id is stored.
                if (rep.RelCustom == null)
                    cmd.Parameters.Add("?relatorio_custom_id", MySqlDbType.VarChar, 255, "relatorio_custom_id").Value = DBNull.Value;
                else
                    cmd.Parameters.Add("?relatorio_custom_id", MySqlDbType.VarChar, 255, "relatorio_custom_id").Value = rep.RelCustom.Id;
                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = rep.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.Text, Int32.MaxValue, "observacao").Value = rep.Observacao;


                // On insert only the creation audit is filled: the logged-in user and the current
                // time. The alteration user and date stay NULL until Atualizar runs.
                cmd.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                cmd.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                cmd.Parameters.Add("?data_inclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                cmd.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;

                #endregion

                conn.Open();
                cmd.ExecuteNonQuery();

                // LastInsertedId is the auto-increment key of this insert, returned as a long and
                // narrowed to int. rep is the caller's own instance, so the caller's object
                // receives the new Id and the audit values.
                rep.Id = (int)cmd.LastInsertedId;
                rep.UsuarioInclusao = AppInfo.UsuarioLogado;
                rep.DataInclusao = DateTime.Now;

                cmd.Dispose();

                // The returned object is a fresh read, not rep. With Id 42 the filter is "
                // <nome_tabela_banco_dados>.id = 42", so the result carries the joined login
                // labels. If the read yields null, ChangeType returns null. If T does not match
                // the returned object, ChangeType throws InvalidCastException, which is caught
                // below.
                return (T)Convert.ChangeType(Selecionar<RelatorioCustomInformacaoProduto>(String.Format(" {0}.id = {1}", rep.nome_tabela_banco_dados, rep.Id)), typeof(T));

            }
            catch (Exception ex)
            {
                // Callers detect failure only by getting default(T) back, which is null for class
                // types.
                Utilitario.Log(String.Format("Ocorreu um problema ao inserir o informação produto do relatório customizado. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                conn.Close();
            }
        }

        #endregion

        #region [Update]

        /// <summary>
        /// Responsável por atualizar a informação produto do relatório customizado
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns>RelatorioCustomInformacaoProduto</returns>
        public override T Atualizar<T>(T modelo)
        {
            MySqlConnection conn = new ConexaoDB().Conexao;
            try
            {
                #region [Definição]

                // Same cast rule as in Inserir: a model of another type ends in the catch block
                // and default(T) is returned.
                RelatorioCustomInformacaoProduto rep = modelo as RelatorioCustomInformacaoProduto;

                MySqlCommand cmd = new MySqlCommand();

                cmd.Connection = conn;

                // usuario_inclusao_id and data_inclusao are left out of the SET list, so the
                // creation audit written by Inserir is kept on every update.
                cmd.CommandText = String.Format(@"UPDATE {0}.relatorio_custom_infos_produto SET 
                                                   campo_lvl_01 = ?campo_lvl_01, campo_lvl_02 = ?campo_lvl_02, campo_lvl_03 = ?campo_lvl_03, campo_lvl_04 = ?campo_lvl_04, 
 nome_campo = ?nome_campo, nome_coluna = ?nome_coluna, formatacao_valor_fixo = ?formatacao_valor_fixo, ordem_id = ?ordem_id, valor_fixo = ?valor_fixo, relatorio_custom_id = ?relatorio_custom_id, 
                                                   usuario_alteracao_id = ?usuario_alteracao_id, 
                                                   data_alteracao = ?data_alteracao, 
                                                   inativo = ?inativo, observacao = ?observacao 
                                               WHERE id = ?id; ",AppInfo.Configuracao.Db_nome);

                cmd.Parameters.Add("?campo_lvl_01", MySqlDbType.VarChar, 255, "campo_lvl_01").Value = rep.CampoLVL01;
                cmd.Parameters.Add("?campo_lvl_02", MySqlDbType.VarChar, 255, "campo_lvl_02").Value = rep.CampoLVL02;
                cmd.Parameters.Add("?campo_lvl_03", MySqlDbType.VarChar, 255, "campo_lvl_03").Value = rep.CampoLVL03;
                cmd.Parameters.Add("?campo_lvl_04", MySqlDbType.VarChar, 255, "campo_lvl_04").Value = rep.CampoLVL04;
                cmd.Parameters.Add("?nome_campo", MySqlDbType.VarChar, 255, "nome_campo").Value = rep.NomeCampo;
                cmd.Parameters.Add("?nome_coluna", MySqlDbType.VarChar, 100, "nome_coluna").Value = rep.NomeColuna;
                cmd.Parameters.Add("?formatacao_valor_fixo", MySqlDbType.VarChar, 100, "formatacao_valor_fixo").Value = rep.FormatacaoValorFixo;
                cmd.Parameters.Add("?ordem_id", MySqlDbType.Int32, 11, "ordem_id").Value = rep.OrdemID;
                cmd.Parameters.Add("?valor_fixo", MySqlDbType.Bit, 1, "valor_fixo").Value = rep.ValorFixo;
                // A missing parent report clears the link to NULL, as in Inserir.
                if (rep.RelCustom == null)
                    cmd.Parameters.Add("?relatorio_custom_id", MySqlDbType.VarChar, 255, "relatorio_custom_id").Value = DBNull.Value;
                else
                    cmd.Parameters.Add("?relatorio_custom_id", MySqlDbType.VarChar, 255, "relatorio_custom_id").Value = rep.RelCustom.Id;
                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = rep.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.Text, Int32.MaxValue, "observacao").Value = rep.Observacao;

                // The alteration audit is overwritten on each update with the current user and
                // time.
                cmd.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                cmd.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;
                // The row is matched by rep.Id. If no row has that id, ExecuteNonQuery affects
                // zero rows without error, and the method still returns rep with the alteration
                // fields set.
                cmd.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = rep.Id;

                #endregion

                conn.Open();
                cmd.ExecuteNonQuery();

                // Only the in-memory instance is updated; the login labels (LoginUsuarioAlteracao)
                // are not refreshed, because no re-read happens here.
                rep.UsuarioAlteracao = AppInfo.UsuarioLogado;
                rep.DataAlteracao = DateTime.Now;

                cmd.Dispose();

                // Returns the same instance that was passed in, converted back to T.
                return (T)Convert.ChangeType(rep, typeof(T));

            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um problema ao atualizar o informação produto do relatório customizado. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                conn.Close();
            }
        }

        #endregion

        #region [Delete]

        /// <summary>
        /// Responsável por deletar a informação produto do relatório customizado
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns>RelatorioCustomInformacaoProduto</returns>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            MySqlConnection conn = new ConexaoDB().Conexao;
            try
            {
                #region [Definição]
                RelatorioCustomInformacaoProduto rep = modelo as RelatorioCustomInformacaoProduto;

                // The placeholders are used out of order: {1} is the database name and {0} is the
                // id. With database "x" and Id 42 the text is "DELETE FROM
                // x.relatorio_custom_infos_produto WHERE Id = 42". The statement is stored in the
                // inherited dmlSQL field, which each method on this instance overwrites.
                dmlSQL = String.Format("DELETE FROM {1}.relatorio_custom_infos_produto WHERE Id = {0}", rep.Id,AppInfo.Configuracao.Db_nome);

                conn.Open();

                MySqlCommand cmd = new MySqlCommand(dmlSQL, conn);

                cmd.ExecuteNonQuery();

                cmd.Dispose();

                // The return value is whatever Selecionar gives for an empty filter, not the
                // deleted instance.
                rep = Selecionar<RelatorioCustomInformacaoProduto>(String.Empty);

                return (T)Convert.ChangeType(rep, typeof(T));
                #endregion

            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um problema ao deletar a informação produto do relatório customizado. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                conn.Close();
            }
        }

        #endregion

        #region [Select]

        /// <summary>
        /// Passes straight to the base implementation. Inserir calls it to re-read a row after the
        /// insert, and Deletar calls it to build its return value.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
         }

        /// <summary>
        /// Builds a list of models from the same query as ListarObjetos and, for each row, also
        /// loads the parent custom report.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            MySqlConnection conn = new ConexaoDB().Conexao;
            try
            {
                #region [DEFINIÇÃO]
                conn.Open();
                // The list is created as List<T> but filled through the non-generic IList. For a T
                // that cannot hold RelatorioCustomInformacaoProduto, Add throws ArgumentException,
                // and the catch returns an empty list.
                IList objeto = new List<T>();
                MySqlDataReader myReader;
                MySqlCommand cmd;

                // A null or empty filter selects every row; otherwise the filter text is appended
                // after the WHERE at the end of consultaFiltro.
                if (String.IsNullOrEmpty(filtro))
                {
                    dmlSQL = String.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conn);

                }
                else
                {
                    dmlSQL = String.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, conn);

                }
                myReader = cmd.ExecuteReader();

                while (myReader.Read())
                {
                    RelatorioCustomInformacaoProduto rep = new RelatorioCustomInformacaoProduto();
                    // Id is read by name from relatorio_custom_infos_produto.id. The string
                    // columns are read through ObjectUtil so that NULL values are converted rather
                    // than cast directly.
                    rep.Id = myReader.GetInt32("Id");
                    rep.CampoLVL01 = ObjectUtil.GetSafeString(myReader["campo_lvl_01"]);
                    rep.CampoLVL02 = ObjectUtil.GetSafeString(myReader["campo_lvl_02"]);
                    rep.CampoLVL03 = ObjectUtil.GetSafeString(myReader["campo_lvl_03"]);
                    rep.CampoLVL04 = ObjectUtil.GetSafeString(myReader["campo_lvl_04"]);
                    rep.NomeCampo = ObjectUtil.GetSafeString(myReader["nome_campo"]);
                    rep.NomeColuna = ObjectUtil.GetSafeString(myReader["nome_coluna"]);
                    rep.FormatacaoValorFixo = ObjectUtil.GetSafeString(myReader["formatacao_valor_fixo"]);
                    rep.OrdemID = ObjectUtil.GetSafeInteger(myReader["ordem_id"]);
                    rep.ValorFixo = ObjectUtil.ToBoolean(myReader["valor_fixo"]);
                    // Runs one extra RelatorioCustomDAO lookup per row while this reader is still
                    // open. A NULL relatorio_custom_id becomes -1, so the lookup still runs, with
                    // the filter " relatorio_custom.id = -1".
                    rep.RelCustom = new RelatorioCustomDAO().SelecionarRelatorioCustom(string.Format(" relatorio_custom.id = {0}", (myReader["relatorio_custom_id"] != null && myReader["relatorio_custom_id"] != DBNull.Value) ? myReader.GetInt32("relatorio_custom_id") : -1));
                    rep.DataInclusao = ObjectUtil.GetDateTimeDB(myReader["data_inclusao"]);
                    rep.DataAlteracao = ObjectUtil.GetDateTimeDB(myReader["data_alteracao"]);
                    // These labels come from the CONCAT aliases in the query, for example "12 -
                    // op".
                    rep.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(myReader["usuario_inclusao"]);
                    rep.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(myReader["usuario_alteracao"]);
                    rep.Observacao = ObjectUtil.GetSafeString(myReader["Observacao"]);
                    rep.Inativo = ObjectUtil.ToBoolean(myReader["inativo"]);
                    ((IList)objeto).Add(rep);
                }
                myReader.Dispose();
                cmd.Dispose();
                // OfType<T>() followed by ToList() copies the collected rows into a new List<T>
                // for the return value.
                return objeto.OfType<T>().ToList();

                #endregion

            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um problema ao selecionar a informação produto do relatorio customizado. Detalhes: {0}", ex.ToString()), true);
                // An empty list is returned on any error, so callers cannot tell a failure from a
                // filter that matched no rows; the failure shows up only in the log.
                return new List<T>();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Maps the same columns as Listar into a List&lt;object&gt;, but never loads the parent
        /// report, so RelCustom is left at its default on each returned model.
        /// </summary>
        public override List<object> ListarObjetos(string filtro)
        {
            MySqlConnection conn = new ConexaoDB().Conexao;
            try
            {
                #region [DEFINIÇÃO]
                conn.Open();
                IList objeto = new List<object>();
                MySqlDataReader myReader;
                MySqlCommand cmd;

                // Uses the same filter rule as Listar: a null or empty filter reads all rows;
                // anything else is appended after WHERE.
                if (String.IsNullOrEmpty(filtro))
                {
                    dmlSQL = String.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conn);

                }
                else
                {
                    dmlSQL = String.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, conn);

                }
                myReader = cmd.ExecuteReader();

                while (myReader.Read())
                {
                    RelatorioCustomInformacaoProduto rep = new RelatorioCustomInformacaoProduto();
                    rep.Id = myReader.GetInt32("Id");
                    rep.CampoLVL01 = ObjectUtil.GetSafeString(myReader["campo_lvl_01"]);
                    rep.CampoLVL02 = ObjectUtil.GetSafeString(myReader["campo_lvl_02"]);
                    rep.CampoLVL03 = ObjectUtil.GetSafeString(myReader["campo_lvl_03"]);
                    rep.CampoLVL04 = ObjectUtil.GetSafeString(myReader["campo_lvl_04"]);
                    rep.NomeCampo = ObjectUtil.GetSafeString(myReader["nome_campo"]);
                    rep.NomeColuna = ObjectUtil.GetSafeString(myReader["nome_coluna"]);
                    rep.FormatacaoValorFixo = ObjectUtil.GetSafeString(myReader["formatacao_valor_fixo"]);
                    rep.OrdemID = ObjectUtil.GetSafeInteger(myReader["ordem_id"]);
                    // Unlike Listar, no RelatorioCustomDAO lookup runs per row, so this method
                    // issues only a single query.
                    rep.ValorFixo = ObjectUtil.ToBoolean(myReader["valor_fixo"]);
                    rep.DataInclusao = ObjectUtil.GetDateTimeDB(myReader["data_inclusao"]);
                    rep.DataAlteracao = ObjectUtil.GetDateTimeDB(myReader["data_alteracao"]);
                    rep.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(myReader["usuario_inclusao"]);
                    rep.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(myReader["usuario_alteracao"]);
                    rep.Observacao = ObjectUtil.GetSafeString(myReader["Observacao"]);
                    rep.Inativo = ObjectUtil.ToBoolean(myReader["inativo"]);
                    ((IList)objeto).Add(rep);
                }
                myReader.Dispose();
                cmd.Dispose();
                // The untyped list is copied into a new List<object> for the return value.
                return objeto.OfType<object>().ToList();

                #endregion

            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um problema ao selecionar a informação produto do relatório customizado. Detalhes: {0}", ex.ToString()), true);
                // As in Listar, errors are logged and end as an empty list rather than an
                // exception.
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
