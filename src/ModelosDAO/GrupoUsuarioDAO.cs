/*
 * Reads and writes rows of the grupo_usuario table in the configured MySQL schema as GrupoUsuario
 * models. Each public method creates its own connection from ConexaoDB, runs one command, and
 * closes the connection in a finally block, so no connection is held between calls. Insert and
 * update fill the audit columns from AppInfo.UsuarioLogado and DateTime.Now. The reading methods
 * share one SELECT that left-joins usuario twice to build "id - Login" labels for who created and
 * who last changed a row, and Inserir reads its new row back through GetGrupoUsuario. Failures are
 * logged, or shown to the user for a duplicate insert, and become a default, null or empty result
 * rather than an exception.
 */
using MySql.Data.MySqlClient;
using DalneBex.DB;
using DalneBex.Modelos;
using DalneBex.Padrao;
using DalneBex.Utilitarios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Overrides the generic CRUD operations of ModeloPadraoDAO for GrupoUsuario; T is expected to
    /// be GrupoUsuario, since each method casts the model with as and casts its result back to T.
    /// </summary>
    public class GrupoUsuarioDAO : ModeloPadraoDAO
    {
        /// <summary>
        /// Base query with no WHERE clause; {0} becomes the schema name from
        /// AppInfo.Configuracao.Db_nome. The LEFT JOINs keep groups whose creator or editor id is
        /// NULL, and in that case MySQL's CONCAT yields NULL for that label. Only grupo_usuario is
        /// qualified with the schema, so usuario resolves in the connection's default schema.
        /// </summary>
        private const string consulta = @"SELECT  grupo_usuario.Nome,  grupo_usuario.id,  grupo_usuario.usuario_inclusao_id, grupo_usuario.usuario_alteracao_id, grupo_usuario.data_inclusao, grupo_usuario.data_alteracao, grupo_usuario.inativo, grupo_usuario.observacao,  CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao,  CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao  FROM {0}.grupo_usuario  LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = grupo_usuario.usuario_inclusao_id  LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = grupo_usuario.usuario_alteracao_id ";

        /// <summary>
        /// Same query ending in "WHERE ", so callers append a complete SQL condition directly after
        /// it.
        /// </summary>
        private const string consultaFiltro = @"SELECT  grupo_usuario.Nome,  grupo_usuario.id,  grupo_usuario.usuario_inclusao_id, grupo_usuario.usuario_alteracao_id, grupo_usuario.data_inclusao, grupo_usuario.data_alteracao, grupo_usuario.inativo, grupo_usuario.observacao,  CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao,  CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao  FROM {0}.grupo_usuario  LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = grupo_usuario.usuario_inclusao_id  LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = grupo_usuario.usuario_alteracao_id  WHERE ";

        public GrupoUsuarioDAO()
        {
        }

        /// <summary>
        /// Inserts the group with a parameterized INSERT, then reloads it by id so the returned
        /// object carries the joined login labels. Returns default(T), which is null for
        /// GrupoUsuario, when anything fails.
        /// </summary>
        public override T Inserir<T>(T modelo)
        {
            // A fresh connection per call; the finally block closes it even when the failure
            // happens before Open.
            var oConexao = new ConexaoDB().Conexao;

            try
            {
                // If modelo is not a GrupoUsuario, as yields null, the first property access
                // throws, and the catch logs it and returns default(T).
                GrupoUsuario grupoUsuario = modelo as GrupoUsuario;
                MySqlCommand oComando = new MySqlCommand();
                oComando.Connection = oConexao;

                //MySQL Command

                oComando.CommandText = String.Format(@"INSERT INTO {0}.grupo_usuario(
                                                        Nome, 
                                                        Inativo, 
                                                        Observacao, 
                                                        usuario_inclusao_id, 
                                                        usuario_alteracao_id, 
                                                        data_inclusao, 
                                                        data_alteracao
                                                      )
                                                      VALUES(
                                                        ?Nome, 
                                                        ?Inativo, 
                                                        ?Observacao, 
                                                        ?usuario_inclusao_id, 
                                                        ?usuario_alteracao_id, 
                                                        ?data_inclusao, 
                                                        ?data_alteracao
                                                      );", AppInfo.Configuracao.Db_nome);
                // Each parameter is typed and sized to its column: up to 255 characters for Nome,
                // one bit for Inativo, LongText for Observacao.
                oComando.Parameters.Add("?Nome", MySqlDbType.VarChar, 255, "Nome").Value = grupoUsuario.Nome;
                oComando.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = grupoUsuario.Inativo;
                oComando.Parameters.Add("?observacao", MySqlDbType.LongText, Int32.MaxValue, "observacao").Value = grupoUsuario.Observacao;
                // The creator id is the logged-in user when there is one; otherwise the model's
                // UsuarioInclusao, or NULL when that is also missing, so an insert made with no
                // one logged in can still proceed.
                if (AppInfo.UsuarioLogado == null)
                {
                    if (grupoUsuario.UsuarioInclusao != null)
                        oComando.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = grupoUsuario.UsuarioInclusao.Id;
                    else
                        oComando.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = DBNull.Value;
                }
                else
                    oComando.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                // A new row has never been changed, so the change user and change date start as
                // NULL.
                oComando.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                oComando.Parameters.Add("?data_inclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                oComando.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;
                //Abre conexão do comando
                oConexao.Open();
                // ExecuteNonQuery must run before LastInsertedId is read, because that id is the
                // auto-increment value produced by this command.
                oComando.ExecuteNonQuery();
                //ID Selecionado
                grupoUsuario.Id = (int)oComando.LastInsertedId;
                //LOGIN do usuário logado. Impede NullReferenceException (usuario.login)
                grupoUsuario.UsuarioInclusao = grupoUsuario.UsuarioInclusao == null ? AppInfo.UsuarioLogado : grupoUsuario.UsuarioInclusao;
                // The value returned next is not this model but a separate object loaded by
                // GetGrupoUsuario with a filter built from nome_tabela_banco_dados and the new id.
                // If that lookup finds nothing or fails it returns null, and ChangeType then gives
                // null as the result.
                grupoUsuario.DataInclusao = DateTime.Now;
                //Dispose MySqlCommand
                oComando.Dispose();
                //Retorno do modelo
                return (T)Convert.ChangeType(GetGrupoUsuario(String.Format(" {0}.id = {1}", grupoUsuario.nome_tabela_banco_dados, grupoUsuario.Id)), typeof(T));
            }
            catch (Exception ex)
            {
                // A MySQL error whose message contains "Duplicate entry", a unique key collision,
                // is shown to the user as an already registered group; any other error is written
                // to the log.
                if (ex.Message.ToUpper().Contains("DUPLICATE ENTRY"))
                {
                    Utilitario.Mensagem("Welletra - Grupo Usupario", "Grupo já cadastrado.",
                        Properties.Resources.information_bola_azul, DialogResult.OK);
                }
                else
                {
                    //Log
                    Utilitario.Log("Ocorreu um problema ao inserir o grupo de usuários. Detalhes: " + ex.ToString(), true);
                }
                // Both error paths return default(T), so callers must check the result for null.
                return default(T);
            }
            finally
            {
                oConexao.Close();
            }
        }

        /// <summary>
        /// Overwrites name, status and notes of the row with the model's Id and stamps the
        /// logged-in user and the current time as the last change. Returns the same instance
        /// updated in memory, not a reloaded row, so its LoginUsuarioAlteracao label keeps whatever
        /// value it had.
        /// </summary>
        public override T Atualizar<T>(T modelo)
        {
            var oConexao = new ConexaoDB().Conexao;

            try
            {
                GrupoUsuario grupoUsuario = modelo as GrupoUsuario;
                MySqlCommand oComando = new MySqlCommand();
                oComando.Connection = oConexao;
                //MySqlCommand
                oComando.CommandText = String.Format(@"UPDATE {0}.grupo_usuario SET 
                                                        Nome = ?nome, 
                                                        Inativo = ?inativo, 
                                                        Observacao = ?observacao, 
                                                        usuario_alteracao_id = ?usuario_alteracao_id, 
                                                        data_alteracao = ?data_alteracao 
                                                      WHERE Id = ?id ", AppInfo.Configuracao.Db_nome);
                oComando.Parameters.Add("?nome", MySqlDbType.VarChar, 255, "Nome").Value = grupoUsuario.Nome;
                oComando.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = grupoUsuario.Inativo;
                oComando.Parameters.Add("?observacao", MySqlDbType.LongText, Int32.MaxValue, "observacao").Value = grupoUsuario.Observacao;
                // Requires a logged-in user: with AppInfo.UsuarioLogado null this line throws
                // before the command runs, and the catch returns default(T) without touching the
                // row.
                oComando.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                oComando.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;
                // An Id that matches no row makes the UPDATE affect nothing; the method still
                // returns the model with its new audit values.
                oComando.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = grupoUsuario.Id;
                //Abrindo conexão
                oConexao.Open();
                //Executando o comando
                oComando.ExecuteNonQuery();
                grupoUsuario.UsuarioAlteracao = AppInfo.UsuarioLogado;
                // This time is taken separately from the one sent in ?data_alteracao, so the two
                // can differ slightly.
                grupoUsuario.DataAlteracao = DateTime.Now;
                oComando.Dispose();
                return (T)Convert.ChangeType(grupoUsuario, typeof(T));//Retorno do modelo
            }
            catch (Exception ex)
            {
                //Log
                Utilitario.Log("Ocorreu um problema ao atualizar o grupo de usuários. Detalhes: " + ex.ToString(), true);
                return default(T);
            }
            finally
            {
                oConexao.Close();
            }
        }

        /// <summary>
        /// Deletes the row whose Id matches the model. What it returns afterwards is the result of
        /// the inherited Selecionar with an empty filter, not the deleted model.
        /// </summary>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            var oConexao = new ConexaoDB().Conexao;

            try
            {
                // In the DELETE text the id fills placeholder {0} and the schema fills {1}. The
                // statement is kept in the inherited dmlSQL field, which every method of this
                // instance overwrites.
                GrupoUsuario grupoUsuario = modelo as GrupoUsuario;
                //SQL
                dmlSQL = String.Format(@"DELETE FROM {1}.grupo_usuario WHERE Id = {0}", grupoUsuario.Id, AppInfo.Configuracao.Db_nome);
                //Abre conexão
                oConexao.Open();

                MySqlCommand sqlComand = new MySqlCommand(dmlSQL, oConexao);
                sqlComand.ExecuteNonQuery();

                sqlComand.Dispose();

                // The local reference is replaced by the base lookup's result, and that result is
                // what the method returns.
                grupoUsuario = Selecionar<GrupoUsuario>(string.Empty);

                return (T)Convert.ChangeType(grupoUsuario, typeof(T));
            }
            catch (Exception ex)
            {
                //Log
                Utilitario.Log("Ocorreu um problema ao deletar o grupo de usuários. Detalhes: " + ex.ToString(), true);
                return default(T);
            }
            finally
            {
                oConexao.Close();
            }
        }

        /// <summary>
        /// Adds nothing to the inherited single-record lookup.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
        }

        /// <summary>
        /// Returns every group except the one named 'APLICAÇÃO', optionally narrowed by filtro,
        /// which is appended after AND and must be a complete SQL condition. On error it returns an
        /// empty list, so an empty result can mean no rows or a failure; the log tells them apart.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            var oConexao = new ConexaoDB().Conexao;

            try
            {
                oConexao.Open();
                var lstModelo = new List<T>();
                MySqlCommand sqlCommand = null;
                // Example: filtro "grupo_usuario.inativo = 0" yields "... WHERE
                // grupo_usuario.nome <> 'APLICAÇÃO' AND grupo_usuario.inativo = 0".
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = String.Format(consulta + " WHERE grupo_usuario.nome <> 'APLICAÇÃO' ", AppInfo.Configuracao.Db_nome);
                    sqlCommand = new MySqlCommand(dmlSQL, oConexao);
                }
                else
                {
                    dmlSQL = String.Format(consultaFiltro + " grupo_usuario.nome <> 'APLICAÇÃO' AND ", AppInfo.Configuracao.Db_nome);
                    sqlCommand = new MySqlCommand(dmlSQL + filtro, oConexao);
                }
                MySqlDataReader dados = sqlCommand.ExecuteReader();
                //Transforma em uma lista e retorna de forma genérica
                while (dados.Read())
                {
                    var grupoUsuario = new GrupoUsuario();

                    // Id, Nome and Inativo use typed getters, so a NULL in any of those columns
                    // throws and sends the whole listing to the catch. The other columns go
                    // through ObjectUtil helpers.
                    grupoUsuario.Id = dados.GetInt32("Id");
                    grupoUsuario.Nome = dados.GetString("Nome");
                    grupoUsuario.DataInclusao = ObjectUtil.GetDateTimeDB(dados["data_inclusao"]);
                    grupoUsuario.DataAlteracao = ObjectUtil.GetDateTimeDB(dados["data_alteracao"]);

                    // Labels come from the CONCAT aliases; a creator with id 3 and login admin
                    // gives "3 - admin".
                    grupoUsuario.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dados["usuario_inclusao"]);
                    grupoUsuario.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dados["usuario_alteracao"]);
                    grupoUsuario.DataInclusao = ObjectUtil.GetDateTimeDB(dados["data_inclusao"]);
                    grupoUsuario.DataAlteracao = ObjectUtil.GetDateTimeDB(dados["data_alteracao"]);
                    grupoUsuario.Observacao = ObjectUtil.GetSafeString(dados["Observacao"]);
                    grupoUsuario.Inativo = dados.GetBoolean("Inativo");

                    // The cast through Object lets a GrupoUsuario be stored as T; if T is not
                    // compatible it throws InvalidCastException, which the catch logs.
                    lstModelo.Add((T)(Object)grupoUsuario);
                }
                dados.Dispose();
                sqlCommand.Dispose();
                return lstModelo.OfType<T>().ToList();
            }
            catch (Exception ex)
            {
                //Log
                Utilitario.Log("Ocorreu um problema ao selecionar o grupo de usuário. Detalhes: " + ex.ToString(), true);
                return new List<T>();
            }
            finally
            {
                // Runs on success and on failure alike, so each call leaves no open connection
                // behind.
                oConexao.Close();
            }
        }

        /// <summary>
        /// Looks up a single group and returns the first matching row, or null when nothing matches
        /// or the query fails. Unlike Listar it does not exclude 'APLICAÇÃO', so that group can be
        /// fetched here. An empty filter reads the whole table and keeps only the first row.
        /// </summary>
        public GrupoUsuario GetGrupoUsuario(string filtro)
        {
            var oConexao = new ConexaoDB().Conexao;
            try
            {
                oConexao.Open();
                var lstModelo = new List<GrupoUsuario>();
                MySqlCommand sqlCommand = null;
                // Here the filter follows "WHERE " directly, as in Inserir's call, so it must be a
                // full condition with no leading AND.
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = String.Format(consulta, AppInfo.Configuracao.Db_nome);
                    sqlCommand = new MySqlCommand(dmlSQL, oConexao);
                }
                else
                {
                    dmlSQL = String.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    sqlCommand = new MySqlCommand(dmlSQL + filtro, oConexao);
                }
                MySqlDataReader dados = sqlCommand.ExecuteReader();
                //Transforma em uma lista e retorna de forma genérica
                while (dados.Read())
                {
                    var grupoUsuario = new GrupoUsuario();

                    grupoUsuario.Id = dados.GetInt32("Id");
                    grupoUsuario.Nome = dados.GetString("Nome");
                    grupoUsuario.DataInclusao = ObjectUtil.GetDateTimeDB(dados["data_inclusao"]);
                    grupoUsuario.DataAlteracao = ObjectUtil.GetDateTimeDB(dados["data_alteracao"]);

                    grupoUsuario.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dados["usuario_inclusao"]);
                    grupoUsuario.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dados["usuario_alteracao"]);
                    grupoUsuario.Observacao = ObjectUtil.GetSafeString(dados["Observacao"]);
                    grupoUsuario.Inativo = dados.GetBoolean("Inativo");

                    lstModelo.Add(grupoUsuario);
                }
                dados.Dispose();
                sqlCommand.Dispose();
                // FirstOrDefault gives null for an empty list. With several matches it keeps the
                // first in whatever order MySQL returned them, since the query has no ORDER BY.
                return lstModelo.OfType<GrupoUsuario>().ToList().FirstOrDefault();
            }
            catch (Exception ex)
            {
                //Log
                Utilitario.Log("Ocorreu um problema ao selecionar o grupo de usuário. Detalhes: " + ex.ToString(), true);
                return null;
            }
            finally
            {
                oConexao.Close();
            }
        }

        /// <summary>
        /// Same query and row mapping as Listar, but returns the groups as plain objects for
        /// callers that do not name the model type.
        /// </summary>
        public override List<object> ListarObjetos(string filtro)
        {
            var oConexao = new ConexaoDB().Conexao;

            try
            {
                oConexao.Open();
                var lstModelo = new List<object>();
                MySqlCommand sqlCommand = null;
                if (string.IsNullOrEmpty(filtro))
                {
                    // The 'APLICAÇÃO' exclusion matches Listar, so both listings return the same
                    // rows for the same filter.
                    dmlSQL = String.Format(consulta + " WHERE grupo_usuario.nome <> 'APLICAÇÃO'",
                        AppInfo.Configuracao.Db_nome);
                    sqlCommand = new MySqlCommand(dmlSQL, oConexao);
                }
                else
                {
                    dmlSQL = String.Format(consultaFiltro + " grupo_usuario.nome <> 'APLICAÇÃO' AND ",
                    AppInfo.Configuracao.Db_nome);
                    sqlCommand = new MySqlCommand(dmlSQL + filtro, oConexao);
                }
                MySqlDataReader dados = sqlCommand.ExecuteReader();
                //Transforma em uma lista e retorna de forma genérica
                while (dados.Read())
                {
                    var grupoUsuario = new GrupoUsuario();

                    grupoUsuario.Id = dados.GetInt32("Id");
                    grupoUsuario.Nome = dados.GetString("Nome");
                    grupoUsuario.DataInclusao = ObjectUtil.GetDateTimeDB(dados["data_inclusao"]);
                    grupoUsuario.DataAlteracao = ObjectUtil.GetDateTimeDB(dados["data_alteracao"]);

                    grupoUsuario.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dados["usuario_inclusao"]);
                    grupoUsuario.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dados["usuario_alteracao"]);
                    grupoUsuario.Observacao = ObjectUtil.GetSafeString(dados["Observacao"]);
                    grupoUsuario.Inativo = dados.GetBoolean("Inativo");

                    lstModelo.Add(grupoUsuario);
                }
                dados.Dispose();
                sqlCommand.Dispose();
                return lstModelo.OfType<object>().ToList();
            }
            catch (Exception ex)
            {
                //Log
                Utilitario.Log("Ocorreu um problema ao selecionar o grupo de usuário. Detalhes: " + ex.ToString(), true);
                // As in Listar, a failure returns an empty list after logging, never null.
                return new List<object>();
            }
            finally
            {
                oConexao.Close();
            }
        }
    }
}
