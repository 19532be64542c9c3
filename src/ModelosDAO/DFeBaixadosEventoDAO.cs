/*
 * Stores and reads rows of a downloaded DF-e event table in MySQL, mapping each row to and from a
 * DFeBaixadosEvento model. Every method opens its own connection from ConexaoDB and closes it in a
 * finally block. The database name comes from AppInfo.Configuracao.Db_nome and fills the {0} slot
 * of each statement. Inserir and Atualizar stamp audit columns with AppInfo.UsuarioLogado and the
 * current time, and Inserir reads the new row back through Selecionar. Failures are logged through
 * Utilitario.Log and turned into default(T) or an empty list instead of being rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MySql.Data.MySqlClient;
using DalneBex.Modelos;
using DalneBex.Padrao;
using DalneBex.DB;
using DalneBex.Utilitarios;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Data-access object for downloaded DF-e events; each operation receives the model as the
    /// generic T and casts it with as, so passing any other type leaves a null model whose first
    /// member access throws inside the try and ends in a logged failure and default(T).
    /// </summary>
    public class DFeBaixadosEventoDAO: ModeloPadraoDAO
    {
        /// <summary>
        /// Unfiltered select used when the filter is null or empty; both LEFT JOINs keep events
        /// whose audit user ids have no match, and CONCAT then yields NULL for that label, while a
        /// match gives labels such as user 7 with login adm becoming "7 - adm".
        /// </summary>
        private const string consulta =
            "SELECT " +
            " data_hora_evento, " +
            " tipo_evento, " +
            " mensagem_retorno, " +
            " chave_acesso, " +
            " xml_retorno, " +
            " dfe_baixado_id, " +
            " dfe_baixado_eventos.id, " +
            " dfe_baixado_eventos.usuario_inclusao_id, " +
            " dfe_baixado_eventos.usuario_alteracao_id, " +
            " dfe_baixado_eventos.data_inclusao, " +
            " dfe_baixado_eventos.data_alteracao, " +
            " dfe_baixado_eventos.inativo, " +
            " dfe_baixado_eventos.observacao, " +
            " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
            " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
            " FROM {0}.dfe_baixado_eventos " +
            " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = dfe_baixado_eventos.usuario_inclusao_id " +
            " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = dfe_baixado_eventos.usuario_alteracao_id ";
        
        /// <summary>
        /// Same column list as consulta but ending in WHERE, so the caller's filter is appended
        /// verbatim as the SQL condition; the usuario table is not prefixed with {0}, so it
        /// resolves in the connection's default database.
        /// </summary>
        private const string consultaFiltro =
            "SELECT " +
            " data_hora_evento, " +
            " tipo_evento, " +
            " mensagem_retorno, " +
            " chave_acesso, " +
            " xml_retorno, " +
            " dfe_baixado_id, " +
            " dfe_baixado_eventos.id, " +
            " dfe_baixado_eventos.usuario_inclusao_id, " +
            " dfe_baixado_eventos.usuario_alteracao_id, " +
            " dfe_baixado_eventos.data_inclusao, " +
            " dfe_baixado_eventos.data_alteracao, " +
            " dfe_baixado_eventos.inativo, " +
            " dfe_baixado_eventos.observacao, " +
            " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
            " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
            " FROM {0}.dfe_baixado_eventos " +
            " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = dfe_baixado_eventos.usuario_inclusao_id " +
            " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = dfe_baixado_eventos.usuario_alteracao_id " +
            " WHERE ";


        //metodo responsavel pela insercao dos dados na base
        public override T Inserir<T>(T modelo)
        {
            // A fresh connection per call; it is only opened just before execution, and the
            // finally block closes it on both success and failure paths.
            ConexaoDB conexaoDB = new ConexaoDB();
            MySqlConnection conexao = conexaoDB.Conexao;
            try
            {
                DFeBaixadosEvento dfeBaixadosEvento = modelo as DFeBaixadosEvento;

                MySqlCommand comando = new MySqlCommand();
                comando.Connection = conexao;

                // Column list and VALUES list must stay in the same order, but the parameters
                // below are bound by name, so the order in which they are added does not matter.
                comando.CommandText =
                        string.Format(
                        "INSERT INTO {0}.dfe_baixado_eventos" +
                        "(" +
                        " data_hora_evento, " +
                        " tipo_evento, " +
                        " mensagem_retorno, " +
                        " chave_acesso, " +
                        " xml_retorno, " +
                        " dfe_baixado_id, " +
                        " usuario_inclusao_id," +
                        " usuario_alteracao_id," +
                        " data_inclusao," +
                        " data_alteracao," +
                        " inativo," +
                        " observacao" +
                        ") " +
                        "VALUES(" +
                        " ?data_hora_evento, " +
                        " ?tipo_evento, " +
                        " ?mensagem_retorno, " +
                        " ?chave_acesso, " +
                        " ?xml_retorno, " +
                        " ?dfe_baixado_id, " +
                        " ?usuario_inclusao_id," +
                        " ?usuario_alteracao_id," +
                        " ?data_inclusao," +
                        " ?data_alteracao," +
                        " ?inativo," +
                        " ?observacao);"
                        , AppInfo.Configuracao.Db_nome
                        );

                // Each parameter carries a type, a size and a source column name; the sizes bound
                // the value sent, for example 20 for tipo_evento and 50 for chave_acesso.
                comando.Parameters.Add("?data_hora_evento", MySqlDbType.DateTime, 20, "data_hora_evento").Value = dfeBaixadosEvento.DataHoraEvento;
                comando.Parameters.Add("?tipo_evento", MySqlDbType.String, 20, "tipo_evento").Value = dfeBaixadosEvento.TipoEvento;
                comando.Parameters.Add("?mensagem_retorno", MySqlDbType.String, 100, "mensagem_retorno").Value = dfeBaixadosEvento.MensagemRetorno;
                comando.Parameters.Add("?chave_acesso", MySqlDbType.String, 50, "chave_acesso").Value = dfeBaixadosEvento.ChaveAcesso;
                comando.Parameters.Add("?xml_retorno", MySqlDbType.LongText, int.MaxValue, "xml_retorno").Value = dfeBaixadosEvento.XmlRetorno;
                
                // A missing DFeBaixado is stored as SQL NULL rather than throwing on .Id, so an
                // event can be saved without its parent document.
                if (dfeBaixadosEvento.DFeBaixado != null)
                    comando.Parameters.Add("?dfe_baixado_id", MySqlDbType.Int32, 11, "dfe_baixado_id").Value = dfeBaixadosEvento.DFeBaixado.Id;
                else
                    comando.Parameters.Add("?dfe_baixado_id", MySqlDbType.Int32, 11, "dfe_baixado_id").Value = DBNull.Value;
                
                // Inativo is sent as a one-bit flag; Listar turns it back into a bool with
                // ObjectUtil.ToBoolean.
                comando.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = dfeBaixadosEvento.Inativo;
                comando.Parameters.Add("?observacao", MySqlDbType.LongText, int.MaxValue, "observacao").Value = dfeBaixadosEvento.Observacao;

                // On insert only the inclusion audit pair is filled, from the logged user and the
                // current clock, while the alteration pair starts as NULL until Atualizar sets it.
                comando.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                comando.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                comando.Parameters.Add("?data_inclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                comando.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;

                // Opening here, after the command is fully built, keeps the connection open only
                // for the execute and the read-back below.
                conexao.Open();
                comando.ExecuteNonQuery();
                dfeBaixadosEvento.Id = (int)comando.LastInsertedId;
                // These assignments change the caller's own object; the value actually returned is
                // the fresh row read back below.
                dfeBaixadosEvento.UsuarioInclusao = AppInfo.UsuarioLogado;
                dfeBaixadosEvento.DataInclusao = DateTime.Now;

                //libera os recursos usados na conexao
                comando.Dispose();
                // Reads the new row back with a filter built from the model's table-name member
                // and the new id, for example table T and id 42 give " T.id = 42";
                // Convert.ChangeType then returns the object unchanged when T is its exact type.
                return (T)Convert.ChangeType(this.Selecionar<DFeBaixadosEvento>(
                    string.Format(" {0}.id = {1}", dfeBaixadosEvento.nome_tabela_banco_dados, dfeBaixadosEvento.Id)
                    ), typeof(T));
            }
            catch (Exception ex)
            {
                // Any failure, including a failed cast or a database error, is only logged; the
                // caller sees default(T), which is null for a reference type, and must check for
                // it.
                Utilitario.Log(
                    string.Format("Ocorreu um problema ao inserir o Evento do DF-e Baixado. Detalhes: {0}",
                        ex.ToString()
                    ),
                    true
                );
            }
            finally
            {

                // Runs whether the try returned or threw, so the connection is released even when
                // the command was never disposed.
                conexao.Close();
            }
            // Reached only after the catch block, since the success path returns from inside the
            // try.
            return default(T);
        }

        //metodo responsavel pela atualizacao do registro na base
        public override T Atualizar<T>(T modelo)
        {
            // Same connection pattern as Inserir: created per call, opened just before execution
            // and closed in finally.
            ConexaoDB conexaoDB = new ConexaoDB();
            MySqlConnection conexao = conexaoDB.Conexao;
            try
            {
                DFeBaixadosEvento dfeBaixadosEvento = modelo as DFeBaixadosEvento;

                MySqlCommand comando = new MySqlCommand();
                comando.Connection = conexao;

                // Every editable column is rewritten from the model, so fields the caller left
                // empty overwrite stored values; the inclusion audit columns are left out and keep
                // their original values.
                comando.CommandText = string.Format(
                    "UPDATE {0}.dfe_baixado_eventos SET " +
                    " data_hora_evento = ?data_hora_evento, " +
                    " tipo_evento = ?tipo_evento, " +
                    " mensagem_retorno = ?mensagem_retorno, " +
                    " chave_acesso = ?chave_acesso, " +
                    " xml_retorno = ?xml_retorno, " +
                    " dfe_baixado_id = ?dfe_baixado_id, " +
                    " usuario_alteracao_id = ?usuario_alteracao_id," +
                    " data_alteracao = ?data_alteracao," +
                    " inativo = ?inativo," +
                    " observacao = ?observacao " +
                    " WHERE id = ?id; "
                    , AppInfo.Configuracao.Db_nome);

                comando.Parameters.Add("?data_hora_evento", MySqlDbType.DateTime, 20, "data_hora_evento").Value = dfeBaixadosEvento.DataHoraEvento;
                comando.Parameters.Add("?tipo_evento", MySqlDbType.String, 20, "tipo_evento").Value = dfeBaixadosEvento.TipoEvento;
                comando.Parameters.Add("?mensagem_retorno", MySqlDbType.String, 100, "mensagem_retorno").Value = dfeBaixadosEvento.MensagemRetorno;
                comando.Parameters.Add("?chave_acesso", MySqlDbType.String, 50, "chave_acesso").Value = dfeBaixadosEvento.ChaveAcesso;
                comando.Parameters.Add("?xml_retorno", MySqlDbType.LongText, int.MaxValue, "xml_retorno").Value = dfeBaixadosEvento.XmlRetorno;

                // As in Inserir, a null DFeBaixado clears the link to NULL instead of failing.
                if (dfeBaixadosEvento.DFeBaixado != null)
                    comando.Parameters.Add("?dfe_baixado_id", MySqlDbType.Int32, 11, "dfe_baixado_id").Value = dfeBaixadosEvento.DFeBaixado.Id;
                else
                    comando.Parameters.Add("?dfe_baixado_id", MySqlDbType.Int32, 11, "dfe_baixado_id").Value = DBNull.Value;
                
                comando.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = dfeBaixadosEvento.Inativo;
                comando.Parameters.Add("?observacao", MySqlDbType.LongText, int.MaxValue, "observacao").Value = dfeBaixadosEvento.Observacao;

                // The alteration audit pair is always refreshed with the logged user and the
                // current time on each update.
                comando.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                 comando.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;

                // The row is matched only by the model's Id, so the model must already carry the
                // key assigned at insert.
                comando.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = dfeBaixadosEvento.Id;
                conexao.Open();
                // The affected-row count is not read, so an Id with no matching row still reaches
                // the return below with the in-memory stamps applied.
                comando.ExecuteNonQuery();
                dfeBaixadosEvento.UsuarioAlteracao = AppInfo.UsuarioLogado;
                dfeBaixadosEvento.DataAlteracao = DateTime.Now;

                //libera os recursos usados na conexao
                comando.Dispose();
                // Returns the same model instance converted to T rather than re-reading it from
                // the database.
                return (T)Convert.ChangeType(dfeBaixadosEvento, typeof(T));
            }
            catch (Exception ex)
            {
                // Failures are logged and the method falls through to default(T).
                Utilitario.Log(
                    string.Format("Ocorreu um problema ao atualizar o Evento do DF-e Baixado. Detalhes: {0}",
                        ex.ToString()
                    ),
                    true
                );
            }
            finally
            {
                conexao.Close();
            }
            return default(T);
        }

        //metodo responsavel por excluir apenas um registro
        public override T Deletar<T>(T modelo, bool update = false)
        {
            // Same per-call connection pattern; the SQL is built by direct string formatting
            // instead of parameters.
            ConexaoDB conexaoDB = new ConexaoDB();
            MySqlConnection conexao = conexaoDB.Conexao;
            try
            {
                DFeBaixadosEvento itens = modelo as DFeBaixadosEvento;
                // Format slot {1} is the database name and {0} the model's Id, so Id 15 gives
                // "DELETE FROM <db>.dfe_baixado_eventos WHERE Id = 15"; dmlSQL is an inherited
                // member, so its value changes with each call.
                dmlSQL = string.Format(
                    "DELETE FROM {1}.dfe_baixado_eventos WHERE Id = {0}", itens.Id,
                    AppInfo.Configuracao.Db_nome
                    );

                conexao.Open();
                MySqlCommand cmd = new MySqlCommand(dmlSQL, conexao);
                cmd.ExecuteNonQuery();
                cmd.Dispose();

                // After deleting, the method returns whatever Selecionar yields for an empty
                // filter, converted to T, rather than the deleted model.
                itens = this.Selecionar<DFeBaixadosEvento>(string.Empty);
                return (T)Convert.ChangeType(itens, typeof(T));
            }
            catch (Exception ex)
            {
                // On failure the delete is only logged and default(T) is returned.
                Utilitario.Log(
                    string.Format("Ocorreu um problema ao deletar o Evento DF-e baixado. Detalhes: {0}",
                        ex.ToString()
                    ),
                    true
                );
            }
            finally
            {
                conexao.Close();
            }
            return default(T);
        }


        //metodo responsavel por selecionar um registro atraves de um filtro
        public override T Selecionar<T>(string filtro)
        {
            // Delegates entirely to the base implementation; the override changes no behaviour.
            return base.Selecionar<T>(filtro);
        }

        /// <summary>
        /// Runs consulta or consultaFiltro plus the raw filter text, maps each row into a
        /// DFeBaixadosEvento with its parent DFeBaixado loaded, and returns the items that are of
        /// type T.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            ConexaoDB conexaoDB = new ConexaoDB();
            MySqlConnection conexao = conexaoDB.Conexao;
            try
            {
                conexao.Open();
                IList itens = new List<T>();
                MySqlCommand comando = null;
                // A null or empty filter selects every row; otherwise the filter must be a valid
                // SQL condition because it is appended straight after WHERE.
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

                MySqlDataReader reader = comando.ExecuteReader();
                // Builds one model per row; the reader is consumed forward only, so each column is
                // read once per row.
                while (reader.Read())
                {
                    DFeBaixadosEvento item = new DFeBaixadosEvento();
                    item.Id = reader.GetInt32("Id");
                    // Nullable columns go through ObjectUtil helpers instead of typed reader
                    // getters, which would throw on DBNull.
                    item.DataHoraEvento = ObjectUtil.GetDateTimeDB(reader["data_hora_evento"]);
                    item.TipoEvento = ObjectUtil.GetSafeString(reader["tipo_evento"]);
                    item.MensagemRetorno = ObjectUtil.GetSafeString(reader["mensagem_retorno"]);
                    item.ChaveAcesso = ObjectUtil.GetSafeString(reader["chave_acesso"]);
                    item.XmlRetorno = ObjectUtil.GetSafeString(reader["xml_retorno"]);

                    //Monta o DF-e Baixado:
                    item.DFeBaixado = new DFeBaixadosDAO().SelecionarDFeBaixado(
                        string.Format(" dfe_baixado.id = {0}",
                            (reader["dfe_baixado_id"] != null && reader["dfe_baixado_id"] != DBNull.Value) ? reader.GetInt32("dfe_baixado_id") : -1
                        )
                    );

                    item.DataInclusao = ObjectUtil.GetDateTimeDB(reader["data_inclusao"]);
                    item.DataAlteracao = ObjectUtil.GetDateTimeDB(reader["data_alteracao"]);
                    // These read the CONCAT aliases from the query, so the labels have the "id -
                    // Login" shape, or NULL when the LEFT JOIN found no user.
                    item.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(reader["usuario_inclusao"]);
                    item.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(reader["usuario_alteracao"]);
                    item.Observacao = ObjectUtil.GetSafeString(reader["Observacao"]);
                    item.Inativo = ObjectUtil.ToBoolean(reader["inativo"]);

                    itens.Add(item);
                }

                reader.Dispose();
                comando.Dispose();
                // OfType keeps only items assignable to T, so a T unrelated to DFeBaixadosEvento
                // yields an empty list rather than an error.
                return itens.OfType<T>().ToList<T>();
            }
            catch (Exception ex)
            {
                // On failure the error is logged and an empty list is returned, so callers cannot
                // tell a failed query from one with no matches.
                Utilitario.Log(
                    string.Format("Ocorreu um problema ao selecionar os Eventos DF-e baixado. Detalhes: {0}",
                        ex.ToString()
                    ),
                    true
                );
                return new List<T>();
            }
            finally
            {
                // Closing the connection here also covers the early return from the catch block.
                conexao.Close();
            }
        }

        /// <summary>
        /// Same query and row mapping as Listar but returns plain objects and leaves DFeBaixado
        /// unset, so it makes no extra lookup per row.
        /// </summary>
        public override List<object> ListarObjetos(string filtro)
        {
            ConexaoDB conexaoDB = new ConexaoDB();
            MySqlConnection conexao = conexaoDB.Conexao;
            try
            {
                conexao.Open();
                IList itens = new List<object>();
                MySqlCommand comando = null;
                // Filter handling matches Listar: empty means no WHERE, otherwise the raw text
                // follows WHERE.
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

                MySqlDataReader reader = comando.ExecuteReader();
                while (reader.Read())
                {
                    DFeBaixadosEvento item = new DFeBaixadosEvento();
                    item.Id = reader.GetInt32("Id");
                    item.DataHoraEvento = ObjectUtil.GetDateTimeDB(reader["data_hora_evento"]);
                    item.TipoEvento = ObjectUtil.GetSafeString(reader["tipo_evento"]);
                    item.MensagemRetorno = ObjectUtil.GetSafeString(reader["mensagem_retorno"]);
                    item.ChaveAcesso = ObjectUtil.GetSafeString(reader["chave_acesso"]);
                    item.XmlRetorno = ObjectUtil.GetSafeString(reader["xml_retorno"]);
                    item.DataInclusao = ObjectUtil.GetDateTimeDB(reader["data_inclusao"]);
                    item.DataAlteracao = ObjectUtil.GetDateTimeDB(reader["data_alteracao"]);
                    item.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(reader["usuario_inclusao"]);
                    item.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(reader["usuario_alteracao"]);
                    item.Observacao = ObjectUtil.GetSafeString(reader["Observacao"]);
                    item.Inativo = ObjectUtil.ToBoolean(reader["inativo"]);

                    itens.Add(item);
                }

                reader.Dispose();
                comando.Dispose();
                // Every mapped item is an object, so OfType<object> keeps them all and only copies
                // them into a List<object>.
                return itens.OfType<object>().ToList<object>();
            }
            catch (Exception ex)
            {
                Utilitario.Log(
                    string.Format("Ocorreu um problema ao selecionar os Eventos DF-e baixado. Detalhes: {0}",
                        ex.ToString()
                    ),
                    true
                );
                // As in Listar, an error becomes an empty list after logging.
                return new List<object>();
            }
            finally
            {
                conexao.Close();
            }
        }
    }
}
