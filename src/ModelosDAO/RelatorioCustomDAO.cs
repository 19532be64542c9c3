/*
 * Reads and writes custom report definitions in the relatorio_custom table of the configured MySQL
 * database. Each public method opens its own connection from ConexaoDB, runs one command and
 * closes the connection in finally, so callers don't manage connections. Every read path uses one
 * of the two query constants, formatted with AppInfo.Configuracao.Db_nome, and maps each row onto
 * a RelatorioCustom. Inserir and Atualizar stamp audit columns from AppInfo.UsuarioLogado and the
 * current clock. Failures never propagate: they are logged through Utilitario.Log and turned into
 * default(T), an empty list or null.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using DalneBex.DB;
using DalneBex.Modelos;
using DalneBex.Padrao;
using DalneBex.Utilitarios;

#endregion

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Data access object for RelatorioCustom, overriding the generic CRUD members of
    /// ModeloPadraoDAO; Selecionar alone is left to the base implementation.
    /// </summary>
    public class RelatorioCustomDAO : ModeloPadraoDAO
    {
		#region [ Queries ]
		/// <summary>
		/// Unfiltered read: {0} is replaced by the schema name, while the joined usuario table has
		/// no schema prefix and so resolves against the connection's default database. The LEFT
		/// JOINs keep report rows whose audit user ids are null, for example usuario_alteracao_id
		/// right after an insert; the CONCAT then yields NULL for that column instead of a text
		/// such as "7 - admin" for user 7 with login admin.
		/// </summary>
		private const string consulta = @"SELECT " + 
                                            "nome_relatorio, " +
                                            "nome_planilha_geral, " +
                                            "nome_planilha_produto, " +
											"listar_produto, " +
                                            "listar_produto_nova_planilha, " +
											"aplicar_estilo_rel_geral, " +
                                            "aplicar_estilo_rel_prod, " +
                                            "relatorio_custom.id, " +
											"relatorio_custom.usuario_inclusao_id, " +
											"relatorio_custom.usuario_alteracao_id, " +
											"relatorio_custom.data_inclusao, " +
											"relatorio_custom.data_alteracao, " +
											"relatorio_custom.inativo, " +
                                            "relatorio_custom.observacao, " +
											"CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
											"CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
											"FROM {0}.relatorio_custom " +
											"LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = relatorio_custom.usuario_inclusao_id " +
											"LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = relatorio_custom.usuario_alteracao_id ";

		/// <summary>
		/// Same column list and joins as consulta, but ending in "WHERE " so the caller's filter
		/// text can be appended directly. For example, the filter "relatorio_custom.inativo = 0"
		/// produces "... WHERE relatorio_custom.inativo = 0". Any change to the selected columns
		/// has to be made in both constants, because the readers below look up these column names.
		/// </summary>
		private const string consultaFiltro = @"SELECT " +
                                            "nome_relatorio, " +
                                            "nome_planilha_geral, " +
                                            "nome_planilha_produto, " +
                                            "listar_produto, " +
                                            "listar_produto_nova_planilha, " +
                                            "aplicar_estilo_rel_geral, " +
                                            "aplicar_estilo_rel_prod, " +
		                                    "relatorio_custom.id, " +
											"relatorio_custom.usuario_inclusao_id, " +
											"relatorio_custom.usuario_alteracao_id, " +
											"relatorio_custom.data_inclusao, " +
											"relatorio_custom.data_alteracao, " +
											"relatorio_custom.inativo, " +
                                            "relatorio_custom.observacao, " +
											"CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
											"CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
											"FROM {0}.relatorio_custom " +
											"LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = relatorio_custom.usuario_inclusao_id " +
											"LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = relatorio_custom.usuario_alteracao_id " +
											"WHERE ";
		#endregion

		#region [ Construtor ]
		public RelatorioCustomDAO()
        {
        }
		#endregion

		#region [ Metodos ]
		/// <summary>
		/// Inserts the given report and returns it as re-read through Selecionar, not the object
		/// that was passed in. If modelo is not a RelatorioCustom, info is null and the first
		/// property access throws, which ends in the catch and a default(T) result.
		/// </summary>
		public override T Inserir<T>(T modelo)
        {
            var conexao = new ConexaoDB().Conexao;
            try
            {
                var info = modelo as RelatorioCustom;
                var sqlCommandInsert = new MySqlCommand();
                sqlCommandInsert.Connection = conexao;

                // Named ?-parameters are bound by name, so the order of the Parameters.Add calls
                // below does not need to match the column order here.
                sqlCommandInsert.CommandText = string.Format(@"INSERT INTO {0}.relatorio_custom(" +
                                                             "nome_relatorio, " +
                                                             "nome_planilha_geral, " +
                                                             "nome_planilha_produto, " +
                                                             "listar_produto, " +
                                                             "listar_produto_nova_planilha, " +
                                                             "aplicar_estilo_rel_geral, " +
                                                             "aplicar_estilo_rel_prod, " +
                                                             "usuario_inclusao_id, " +
                                                             "usuario_alteracao_id, " +
                                                             "data_inclusao, " +
                                                             "data_alteracao, " +
                                                             "inativo, " +
                                                             "observacao) " +
                                                             "VALUES(" +
                                                             "?nome_relatorio, " +
                                                             "?nome_planilha_geral, " +
                                                             "?nome_planilha_produto, " +
                                                             "?listar_produto, " +
                                                             "?listar_produto_nova_planilha, " +
                                                             "?aplicar_estilo_rel_geral, " +
                                                             "?aplicar_estilo_rel_prod, " +
                                                             "?usuario_inclusao_id, " +
                                                             "?usuario_alteracao_id, " +
                                                             "?data_inclusao, " +
                                                             "?data_alteracao, " +
                                                             "?inativo, " +
                                                             "?observacao);",
                                                             AppInfo.Configuracao.Db_nome);
                
                sqlCommandInsert.Parameters.Add("?nome_relatorio", MySqlDbType.VarChar, 100, "nome_relatorio").Value = info.NomeRelatorio;
                sqlCommandInsert.Parameters.Add("?nome_planilha_geral", MySqlDbType.VarChar, 100, "nome_planilha_geral").Value = info.NomePlanilhaGeral;
                sqlCommandInsert.Parameters.Add("?nome_planilha_produto", MySqlDbType.VarChar, 100, "nome_planilha_produto").Value = info.NomePlanilhaProdutos;
                sqlCommandInsert.Parameters.Add("?listar_produto", MySqlDbType.Bit, 1, "listar_produto").Value = info.ListarProdutos;
                sqlCommandInsert.Parameters.Add("?listar_produto_nova_planilha", MySqlDbType.Bit, 1, "listar_produto_nova_planilha").Value = info.ListarProdutoNovaPlanilha;
                sqlCommandInsert.Parameters.Add("?aplicar_estilo_rel_geral", MySqlDbType.Bit, 1, "aplicar_estilo_rel_geral").Value = info.AplicarEstiloRelGeral;
                sqlCommandInsert.Parameters.Add("?aplicar_estilo_rel_prod", MySqlDbType.Bit, 1, "aplicar_estilo_rel_prod").Value = info.AplicarEstiloRelProd;
                sqlCommandInsert.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = info.Inativo;
                sqlCommandInsert.Parameters.Add("?observacao", MySqlDbType.Text, int.MaxValue, "observacao").Value = info.Observacao;
                // Creation is attributed to the logged-in user, while the alteration user and date
                // are stored as NULL. A row that has never been updated therefore has a null
                // alteration login when it is read back through the LEFT JOIN.
                sqlCommandInsert.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                sqlCommandInsert.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                sqlCommandInsert.Parameters.Add("?data_inclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                sqlCommandInsert.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;

                // The connection is opened only after the command is fully built; the finally
                // block closes it on both the success path and the failure path.
                conexao.Open();
                sqlCommandInsert.ExecuteNonQuery();
                // LastInsertedId is a long and is narrowed to int here. The id is written back
                // into the caller's object, because info and modelo are the same reference.
                info.Id = (int)sqlCommandInsert.LastInsertedId;

                info.UsuarioInclusao = AppInfo.UsuarioLogado;
                // This is a second DateTime.Now reading, taken after the insert, so it can differ
                // slightly from the data_inclusao value that was stored.
                info.DataInclusao = DateTime.Now;
                sqlCommandInsert.Dispose();

                // Reloads the new row with a filter such as " relatorio_custom.id = 42", assuming
                // nome_tabela_banco_dados holds that table name. When T is RelatorioCustom,
                // Convert.ChangeType returns the value unchanged. For any other T the value must
                // be IConvertible or the call throws, which is caught below.
                return (T)Convert.ChangeType(Selecionar<RelatorioCustom>(string.Format(" {0}.id = {1}", info.nome_tabela_banco_dados, info.Id)), typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao inserir o relatório customizado. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Overwrites every editable column of the row with the given id and returns the same
        /// object it received, updated in memory. The object is not re-read, so joined fields such
        /// as LoginUsuarioAlteracao keep whatever they held before the call.
        /// </summary>
        public override T Atualizar<T>(T modelo)
        {
            var conexao = new ConexaoDB().Conexao;
            try
            {
                var info = modelo as RelatorioCustom;
                var sqlCommandUpdate = new MySqlCommand();
                sqlCommandUpdate.Connection = conexao;

                // usuario_inclusao_id and data_inclusao are absent from the SET list, so the
                // creation audit columns survive every update. An id with no matching row updates
                // nothing and still returns the object without any error.
                sqlCommandUpdate.CommandText = string.Format(@"UPDATE {0}.relatorio_custom SET " +
                                                             "nome_relatorio = ?nome_relatorio, " +
                                                             "nome_planilha_geral = ?nome_planilha_geral, " +
                                                             "nome_planilha_produto = ?nome_planilha_produto, " +
                                                             "aplicar_estilo_rel_geral = ?aplicar_estilo_rel_geral, " +
                                                             "aplicar_estilo_rel_prod = ?aplicar_estilo_rel_prod, " +
                                                             "listar_produto = ?listar_produto, " +
                                                             "listar_produto_nova_planilha = ?listar_produto_nova_planilha, " +
                                                             "usuario_alteracao_id = ?usuario_alteracao_id, " +
                                                             "data_alteracao = ?data_alteracao, " +
                                                             "inativo = ?inativo, " +
                                                             "observacao = ?observacao " +
                                                             "WHERE id = ?id; ",
                    AppInfo.Configuracao.Db_nome);
                
                sqlCommandUpdate.Parameters.Add("?nome_relatorio", MySqlDbType.VarChar, 100, "nome_relatorio").Value = info.NomeRelatorio;
                sqlCommandUpdate.Parameters.Add("?nome_planilha_geral", MySqlDbType.VarChar, 100, "nome_planilha_geral").Value = info.NomePlanilhaGeral;
                sqlCommandUpdate.Parameters.Add("?nome_planilha_produto", MySqlDbType.VarChar, 100, "nome_planilha_produto").Value = info.NomePlanilhaProdutos;
                sqlCommandUpdate.Parameters.Add("?listar_produto", MySqlDbType.Bit, 1, "listar_produto").Value = info.ListarProdutos;
                sqlCommandUpdate.Parameters.Add("?listar_produto_nova_planilha", MySqlDbType.Bit, 1, "listar_produto_nova_planilha").Value = info.ListarProdutoNovaPlanilha;
                sqlCommandUpdate.Parameters.Add("?aplicar_estilo_rel_geral", MySqlDbType.Bit, 1, "aplicar_estilo_rel_geral").Value = info.AplicarEstiloRelGeral;
                sqlCommandUpdate.Parameters.Add("?aplicar_estilo_rel_prod", MySqlDbType.Bit, 1, "aplicar_estilo_rel_prod").Value = info.AplicarEstiloRelProd;
                sqlCommandUpdate.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = info.Inativo;
                sqlCommandUpdate.Parameters.Add("?observacao", MySqlDbType.Text, int.MaxValue, "observacao").Value = info.Observacao;
                // The current user and time become the alteration audit values. The same pair is
                // mirrored onto info after the command succeeds.
                sqlCommandUpdate.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                sqlCommandUpdate.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;
                sqlCommandUpdate.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = info.Id;

                conexao.Open();
                sqlCommandUpdate.ExecuteNonQuery();

                info.UsuarioAlteracao = AppInfo.UsuarioLogado;
                info.DataAlteracao = DateTime.Now;
                sqlCommandUpdate.Dispose();

                return (T)Convert.ChangeType(info, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao atualizar o relatório customizado. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Deletes the row whose Id matches the model. The update flag does not affect what this
        /// method does.
        /// </summary>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            var conexao = new ConexaoDB().Conexao;
            try
            {
                var info = modelo as RelatorioCustom;
                // The id is an int and is formatted straight into the statement text. Note the
                // placeholder order: {1} is the schema name and {0} is the id.
                dmlSQL = string.Format("DELETE FROM {1}.relatorio_custom WHERE Id = {0}", info.Id,
                    AppInfo.Configuracao.Db_nome);
                conexao.Open();
                var sqlCommand = new MySqlCommand(dmlSQL, conexao);
                sqlCommand.ExecuteNonQuery();
                sqlCommand.Dispose();
                // After the delete, the method returns whatever Selecionar yields for an empty
                // filter, converted to T, rather than the deleted model.
                info = Selecionar<RelatorioCustom>(string.Empty);
                return (T)Convert.ChangeType(info, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao deletar o relatório customizado. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Delegates to ModeloPadraoDAO; Inserir relies on this call to reload a newly inserted
        /// row.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
        }

        /// <summary>
        /// Returns every matching report together with its child collections. A null or empty
        /// filtro selects all rows; any other text is appended after "WHERE ". On any failure the
        /// error is logged and an empty list comes back, so callers cannot tell an error from no
        /// matches.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            var conexao = new ConexaoDB().Conexao;
            try
            {
                conexao.Open();
                // The list is built as List<T> but filled through the non-generic IList with
                // RelatorioCustom objects. OfType<T> at the end then drops any element that is not
                // a T, so a T unrelated to RelatorioCustom gives an empty list instead of an
                // exception.
                IList listaRetorno = new List<T>();
                MySqlCommand sqlCommand = null;
                if (string.IsNullOrEmpty(filtro))
                {
                    // dmlSQL is an inherited member that every query method here overwrites before
                    // running. It holds the text of the most recent statement.
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    sqlCommand = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    // The filter is concatenated as raw SQL, so it must be a complete condition
                    // that is valid against the joined query. Column names shared with usuario
                    // need the relatorio_custom prefix.
                    sqlCommand = new MySqlCommand(dmlSQL + filtro, conexao);
                }
                var dataReader = sqlCommand.ExecuteReader();
                while (dataReader.Read())
                {
                    var info = new RelatorioCustom();
                    info.Id = dataReader.GetInt32("Id");
                    info.NomeRelatorio = ObjectUtil.GetSafeString(dataReader["nome_relatorio"]);
                    info.NomePlanilhaGeral = ObjectUtil.GetSafeString(dataReader["nome_planilha_geral"]);
                    info.NomePlanilhaProdutos = ObjectUtil.GetSafeString(dataReader["nome_planilha_produto"]);
                    info.ListarProdutos = ObjectUtil.ToBoolean(dataReader["listar_produto"]);
                    info.ListarProdutoNovaPlanilha = ObjectUtil.ToBoolean(dataReader["listar_produto_nova_planilha"]);
                    info.AplicarEstiloRelGeral = ObjectUtil.ToBoolean(dataReader["aplicar_estilo_rel_geral"]);
                    info.AplicarEstiloRelProd = ObjectUtil.ToBoolean(dataReader["aplicar_estilo_rel_prod"]);

                    // For each report row, two more DAOs each run their own query for child items
                    // keyed by relatorio_custom_id. A list of N reports therefore costs 1 + 2N
                    // queries, and those queries run while this reader is still open.
                    info.InformacoesGerais =
                        new RelatorioCustomInformacaoGeralDAO().Listar<RelatorioCustomInformacaoGeral>(
                            string.Format("relatorio_custom_id = {0}", info.Id));
                    info.InformacoesProdutos =
                        new RelatorioCustomInformacaoProdutoDAO().Listar<RelatorioCustomInformacaoProduto>(
                            string.Format("relatorio_custom_id = {0}", info.Id));

                    // Dates go through GetDateTimeDB and text through GetSafeString, so NULL
                    // columns such as data_alteracao on a never-updated row do not fail the
                    // mapping.
                    info.DataInclusao = ObjectUtil.GetDateTimeDB(dataReader["data_inclusao"]);
                    info.DataAlteracao = ObjectUtil.GetDateTimeDB(dataReader["data_alteracao"]);
                    // These are the CONCAT columns built in the query, in the form "id - Login",
                    // not the numeric user ids.
                    info.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dataReader["usuario_inclusao"]);
                    info.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dataReader["usuario_alteracao"]);
                    info.Observacao = ObjectUtil.GetSafeString(dataReader["Observacao"]);
                    info.Inativo = ObjectUtil.ToBoolean(dataReader["inativo"]);
                    listaRetorno.Add(info);
                }
                dataReader.Dispose();
                sqlCommand.Dispose();
                // Reader and command are disposed before the list is returned; the connection
                // itself is closed in finally.
                return listaRetorno.OfType<T>().ToList();
            }
            catch (Exception ex)
            {
                Utilitario.Log(
                    string.Format("Ocorreu um problema ao selecionar o relatorio customizado. Detalhes: {0}", ex.ToString()),
                    true);
                return new List<T>();
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Uses the same query choice and row mapping as Listar but returns the rows as plain
        /// objects. It does not load InformacoesGerais or InformacoesProdutos, so each row costs no
        /// extra queries and those collections are left at whatever RelatorioCustom initialises
        /// them to.
        /// </summary>
        public override List<object> ListarObjetos(string filtro)
        {
            var conexao = new ConexaoDB().Conexao;
            try
            {
                conexao.Open();
                IList listaRetorno = new List<object>();
                MySqlCommand sqlCommand = null;
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    sqlCommand = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    sqlCommand = new MySqlCommand(dmlSQL + filtro, conexao);
                }
                var dataReader = sqlCommand.ExecuteReader();
                while (dataReader.Read())
                {
                    var info = new RelatorioCustom();
                    info.Id = dataReader.GetInt32("Id");
                    info.NomeRelatorio = ObjectUtil.GetSafeString(dataReader["nome_relatorio"]);
                    info.NomePlanilhaGeral = ObjectUtil.GetSafeString(dataReader["nome_planilha_geral"]);
                    info.NomePlanilhaProdutos = ObjectUtil.GetSafeString(dataReader["nome_planilha_produto"]);
                    info.ListarProdutos = ObjectUtil.ToBoolean(dataReader["listar_produto"]);
                    info.ListarProdutoNovaPlanilha = ObjectUtil.ToBoolean(dataReader["listar_produto_nova_planilha"]);
                    info.AplicarEstiloRelGeral = ObjectUtil.ToBoolean(dataReader["aplicar_estilo_rel_geral"]);
                    info.AplicarEstiloRelProd = ObjectUtil.ToBoolean(dataReader["aplicar_estilo_rel_prod"]);

                    info.DataInclusao = ObjectUtil.GetDateTimeDB(dataReader["data_inclusao"]);
                    info.DataAlteracao = ObjectUtil.GetDateTimeDB(dataReader["data_alteracao"]);
                    info.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dataReader["usuario_inclusao"]);
                    info.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dataReader["usuario_alteracao"]);
                    info.Observacao = ObjectUtil.GetSafeString(dataReader["Observacao"]);
                    info.Inativo = ObjectUtil.ToBoolean(dataReader["inativo"]);
                    listaRetorno.Add(info);
                }
                dataReader.Dispose();
                sqlCommand.Dispose();
                // OfType<object> keeps every non-null element, so this simply copies the untyped
                // IList into a List<object>.
                return listaRetorno.OfType<object>().ToList();
            }
            catch (Exception ex)
            {
                Utilitario.Log(
                    string.Format("Ocorreu um problema ao selecionar o relatório customizado. Detalhes: {0}", ex.ToString()),
                    true);
                return new List<object>();
            }
            finally
            {
                conexao.Close();
            }
        }

		/// <summary>
		/// Método criado para solução do problema de excesso de execuções do banco com a pesquisa por campo agrupado
		/// </summary>
		public RelatorioCustom SelecionarRelatorioCustom(string filtro)
		{
            // Reads the report matching filtro without loading its child collections. With no
            // matching row it returns null, and on an exception it also returns null after
            // logging, so null covers both cases.
            var conexao = new ConexaoDB().Conexao;
			try
			{
				conexao.Open();
				MySqlCommand sqlCommand = null;
				// An empty filter selects the whole table, and only the last row read is kept, so
				// passing no filter returns an arbitrary final row rather than failing.
				if (string.IsNullOrEmpty(filtro))
				{
					dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
					sqlCommand = new MySqlCommand(dmlSQL, conexao);
				}
				else
				{
					dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
					sqlCommand = new MySqlCommand(dmlSQL + filtro, conexao);
				}
				var dataReader = sqlCommand.ExecuteReader();
				RelatorioCustom info = null;
				// Each row replaces info with a fresh object, so when several rows match, only the
				// last one read is returned. For example, a filter matching ids 3 and 5 yields
				// whichever of the two the reader delivers last.
				while (dataReader.Read())
				{
					info = new RelatorioCustom();
					info.Id = dataReader.GetInt32("Id");
					info.NomeRelatorio = ObjectUtil.GetSafeString(dataReader["nome_relatorio"]);
					info.NomePlanilhaGeral = ObjectUtil.GetSafeString(dataReader["nome_planilha_geral"]);
					info.NomePlanilhaProdutos = ObjectUtil.GetSafeString(dataReader["nome_planilha_produto"]);
					info.ListarProdutos = ObjectUtil.ToBoolean(dataReader["listar_produto"]);
					info.ListarProdutoNovaPlanilha = ObjectUtil.ToBoolean(dataReader["listar_produto_nova_planilha"]);
					info.AplicarEstiloRelGeral = ObjectUtil.ToBoolean(dataReader["aplicar_estilo_rel_geral"]);
					info.AplicarEstiloRelProd = ObjectUtil.ToBoolean(dataReader["aplicar_estilo_rel_prod"]);

					info.DataInclusao = ObjectUtil.GetDateTimeDB(dataReader["data_inclusao"]);
					info.DataAlteracao = ObjectUtil.GetDateTimeDB(dataReader["data_alteracao"]);
					info.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dataReader["usuario_inclusao"]);
					info.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dataReader["usuario_alteracao"]);
					info.Observacao = ObjectUtil.GetSafeString(dataReader["Observacao"]);
					info.Inativo = ObjectUtil.ToBoolean(dataReader["inativo"]);
				}
				dataReader.Dispose();
				sqlCommand.Dispose();
				// Null here means the reader produced no rows at all; the catch path below returns
				// null for the same reason after logging.
				return info;
			}
			catch (Exception ex)
			{
				Utilitario.Log(
					string.Format("Ocorreu um problema ao selecionar o relatório customizado. Detalhes: {0}", ex.ToString()),
					true);
				return null;
			}
			finally
			{
				conexao.Close();
			}
		}
		#endregion
	}
}
