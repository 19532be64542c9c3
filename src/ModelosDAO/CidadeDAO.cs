/*
 * Reads and writes city records (name, state code, IBGE code, inactive flag, notes and audit data)
 * in a MySQL table, as one of the DAO classes built on ModeloPadraoDAO. Every method opens its own
 * connection from ConexaoDB and closes it in a finally block, and most of them catch any
 * exception, log it through Utilitario.Log and return a default value instead of rethrowing.
 * Inserir and Atualizar fill the audit columns from AppInfo.UsuarioLogado and the local clock.
 * Listar and ListarObjetos share the same SELECT text and map each row into a Cidade the same way.
 * The schema name always comes from AppInfo.Configuracao.Db_nome through the {0} placeholder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DalneBex.Modelos;
using MySql.Data.MySqlClient;
using DalneBex.DB;
using System.Data;
using DalneBex.Utilitarios;

namespace DalneBex.ModelosDAO
{
    public class CidadeDAO : Padrao.ModeloPadraoDAO
    {
        /// <summary>
        /// Base SELECT used when no filter is given; {0} becomes the schema name. The usuario joins
        /// carry no schema prefix, so MySQL resolves them against the connection's default
        /// database. The joins are LEFT so cities whose audit user ids are NULL still appear, and
        /// CONCAT then yields NULL for that login column.
        /// </summary>
        private const string consulta = "SELECT " +
                " cidade.nome, " +
                " codigo_ibge, " +
                " uf, " +
                " cidade.id, cidade.usuario_inclusao_id, cidade.usuario_alteracao_id, cidade.data_inclusao, cidade.data_alteracao, cidade.inativo, cidade.observacao, " +
                " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
                " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
                " FROM {0}.cidade " +
                " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = cidade.usuario_inclusao_id " +
                " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = cidade.usuario_alteracao_id ";

        /// <summary>
        /// Same projection as consulta but ending in WHERE, so the caller's filter text is appended
        /// directly; for example a filter of "uf = 'SP'" produces "... WHERE uf = 'SP'".
        /// </summary>
        private const string consultaFiltro = "SELECT  " +
                " cidade.nome, " +
                " codigo_ibge, " +
                " uf, " +
                " cidade.id, cidade.usuario_inclusao_id, cidade.usuario_alteracao_id, cidade.data_inclusao, cidade.data_alteracao, cidade.inativo, cidade.observacao, " +
                " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
                " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
                " FROM {0}.cidade " +
                " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = cidade.usuario_inclusao_id " +
                " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = cidade.usuario_alteracao_id " +
                " WHERE ";

        public CidadeDAO()
        {

        }

        /// <summary>
        /// Insere a cidade.
        /// </summary>
        /// <param name="modelo">Instância da classe Cidade</param>
        public override T Inserir<T>(T modelo)
        {
            // The connection is created outside the try so the finally block can always close it,
            // even when the insert fails.
            MySqlConnection conexaoDB = new ConexaoDB().Conexao;

            try
            {
                // The as cast gives null for a non-Cidade model, and the first member access then
                // throws into the catch below, which logs and returns default(T).
                Cidade item = modelo as Cidade;
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conexaoDB;

                cmd.CommandText = String.Format("INSERT INTO {0}.cidade( " +
                    " uf," +
                    " codigo_ibge," +
                    " nome," +
                    " inativo," +
                    " observacao," +
                    " usuario_inclusao_id," +
                    " usuario_alteracao_id," +
                    " data_inclusao," +
                    " data_alteracao)" +
                    " VALUES( " +
                    " ?uf," +
                    " ?codigo_ibge," +
                    " ?nome," +
                    " ?inativo," +
                    " ?observacao," +
                    " ?usuario_inclusao_id," +
                    " ?usuario_alteracao_id," +
                    " ?data_inclusao," +
                    " ?data_alteracao); ",
                    AppInfo.Configuracao.Db_nome);
                // The sizes given here (2 for uf, 11 for codigo_ibge, 255 for nome) are the
                // parameter sizes the command sends.
                cmd.Parameters.Add("?uf", MySqlDbType.VarChar, 2, "uf").Value = item.Uf;
                cmd.Parameters.Add("?codigo_ibge", MySqlDbType.VarChar, 11, "codigo_ibge").Value = item.CodigoIbge;
                cmd.Parameters.Add("?nome", MySqlDbType.VarChar, 255, "nome").Value = item.Nome;
                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = item.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.Text, Int32.MaxValue, "observacao").Value = item.Observacao;
                cmd.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                // A new record has no change audit yet, so the alteration user and date go in as
                // NULL until Atualizar fills them.
                cmd.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                cmd.Parameters.Add("?data_inclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                cmd.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;
                conexaoDB.Open();
                cmd.ExecuteNonQuery();

                // LastInsertedId is the auto-increment value MySQL generated for this INSERT on
                // this connection, narrowed to int for the model.
                item.Id = (int)cmd.LastInsertedId;
                item.UsuarioInclusao = AppInfo.UsuarioLogado;
                // This timestamp comes from a second DateTime.Now call, so it can differ by a few
                // milliseconds from the value stored in data_inclusao.
                item.DataInclusao = DateTime.Now;

                cmd.Dispose();

                // Reloads the row through Selecionar with a filter like " cidade.id = 42" when the
                // table name property is cidade and the new id is 42. Convert.ChangeType returns a
                // non-IConvertible object unchanged only when T is exactly its type, so T must be
                // Cidade or the cast throws and is logged.
                return (T)Convert.ChangeType(Selecionar<Cidade>(String.Format(" {0}.id = {1}", item.nome_tabela_banco_dados, item.Id)), typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um problema ao inserir a cidade. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                conexaoDB.Close();
            }
        }
        /// <summary>
        /// Atualiza a cidade.
        /// </summary>
        /// <param name="modelo">Instância da classe Cidade</param>
        public override T Atualizar<T>(T modelo)
        {
            MySqlConnection conexaoDB = new ConexaoDB().Conexao;

            try
            {
                Cidade item = modelo as Cidade;

                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conexaoDB;

                // Only the editable fields and the change audit are updated; usuario_inclusao_id
                // and data_inclusao are left as stored at insert time.
                cmd.CommandText = String.Format("UPDATE {0}.cidade SET " +
                    " uf = ?uf," +
                    " codigo_ibge = ?codigo_ibge," +
                    " nome = ?nome," +
                    " usuario_alteracao_id = ?usuario_alteracao_id," +
                    " data_alteracao = ?data_alteracao," +
                    " inativo = ?inativo, " +
                    " observacao = ?observacao" +
                    " WHERE id = ?id;", AppInfo.Configuracao.Db_nome);

                cmd.Parameters.Add("?uf", MySqlDbType.VarChar, 2, "uf").Value = item.Uf;
                cmd.Parameters.Add("?codigo_ibge", MySqlDbType.VarChar, 11, "codigo_ibge").Value = item.CodigoIbge;
                cmd.Parameters.Add("?nome", MySqlDbType.VarChar, 255, "nome").Value = item.Nome;
                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = item.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.Text, Int32.MaxValue, "observacao").Value = item.Observacao;
                cmd.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                cmd.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;
                cmd.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = item.Id;
                conexaoDB.Open();
                cmd.ExecuteNonQuery();

                // The returned model is the caller's instance with its change audit set locally,
                // not a row reread from the database, so LoginUsuarioAlteracao and similar
                // read-only fields keep their previous values.
                item.DataAlteracao = DateTime.Now;
                item.UsuarioAlteracao = AppInfo.UsuarioLogado;

                cmd.Dispose();
                return (T)Convert.ChangeType(item, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um problema ao atualizar a cidade. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                conexaoDB.Close();
            }
        }

        /// <summary>
        /// Deleta a cidade.
        /// </summary>
        /// <param name="modelo">Instância da classe Cidade</param>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            MySqlConnection conexaoDB = new ConexaoDB().Conexao;

            try
            {
                Cidade item = modelo as Cidade;

                // Builds the statement by formatting the id into the text and stores it in the
                // inherited dmlSQL field, which every query method here overwrites on each call.
                dmlSQL = String.Format("DELETE FROM {1}.cidade WHERE Id = {0}", item.Id, AppInfo.Configuracao.Db_nome);

                conexaoDB.Open();
                MySqlCommand cmd = new MySqlCommand(dmlSQL, conexaoDB);
                cmd.ExecuteNonQuery();
                cmd.Dispose();

                // The value returned to the caller is whatever the inherited Selecionar yields for
                // an empty filter, not the record that was just deleted.
                item = Selecionar<Cidade>(string.Empty);

                return (T)Convert.ChangeType(item, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um problema ao deletar o cidade. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                conexaoDB.Close();
            }
        }

        /// <summary>
        /// Delegates unchanged to the base implementation; Inserir and Deletar depend on it to
        /// build their return values.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
        }

        /// <summary>
        /// Lista os cidades.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            MySqlConnection conexaoDB = new ConexaoDB().Conexao;

            try
            {
                conexaoDB.Open();
                // Rows are collected as Cidade in an untyped IList and converted at the end, so
                // the generic T is never used while reading.
                IList result = new List<T>();
                MySqlCommand cmd = null;
                // A null or empty filter selects every city; any other text is appended after
                // WHERE exactly as given.
                if (String.IsNullOrEmpty(filtro))
                {
                    dmlSQL = String.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conexaoDB);
                }
                else
                {
                    dmlSQL = String.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, conexaoDB);
                }

                MySqlDataReader rs = cmd.ExecuteReader();

                while (rs.Read())
                {
                    Cidade obj = new Cidade();
                    // Columns are read by name; GetInt32, GetString and GetBoolean throw on a NULL
                    // value, so only the audit columns and observacao go through the ObjectUtil
                    // helpers.
                    obj.Id = rs.GetInt32("Id");
                    obj.Nome = rs.GetString("nome");
                    obj.Uf = rs.GetString("uf");
                    obj.CodigoIbge = rs.GetInt32("codigo_ibge");
                    obj.DataInclusao = ObjectUtil.GetDateTimeDB(rs["data_inclusao"]);
                    obj.DataAlteracao = ObjectUtil.GetDateTimeDB(rs["data_alteracao"]);
                    // These hold the "id - Login" strings built by CONCAT in the query, not user
                    // objects.
                    obj.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(rs["usuario_inclusao"]);
                    obj.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(rs["usuario_alteracao"]);
                    obj.Observacao = ObjectUtil.GetSafeString(rs["observacao"]);
                    obj.Inativo = rs.GetBoolean("inativo");
                    result.Add(obj);
                }

                rs.Dispose();
                cmd.Dispose();

                // OfType keeps only the elements that are T, so if T is not Cidade or a type it
                // derives from, the result is an empty list rather than an error.
                return result.OfType<T>().ToList();
            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um problema ao selecionar as cidade. Detalhes: {0}", ex.ToString()), true);
                // On any failure the caller receives an empty list, which looks the same as a
                // query that matched no cities.
                return new List<T>();
            }
            finally
            {
                conexaoDB.Close();
            }
        }
        /// <summary>
        /// Verifica se tem cidade cadastrada, caso tenha retorna que existe cidade.
        /// </summary>
        public int VerificarTemCidade()
        {
            // Starts at zero so the method returns 0 if the scalar cannot be parsed as an int.
            int quantidadeCidade = 0;
            MySqlCommand cmd = new MySqlCommand();
            cmd.Connection = new ConexaoDB().Conexao;
            // The connection is opened before the try, so a failure to open propagates to the
            // caller instead of being logged like in the other methods.
            cmd.Connection.Open();
            try
            {
                // COUNT(id) counts every row with a non-null id, inactive cities included, and the
                // method returns that count rather than a yes or no.
                cmd.CommandText = String.Format("SELECT COUNT(id) FROM {0}.cidade", AppInfo.Configuracao.Db_nome);
                // TryParse leaves quantidadeCidade at 0 when the scalar text is not a valid int.
                int.TryParse(cmd.ExecuteScalar().ToString(), out quantidadeCidade);
            }
            finally
            {
                cmd.Connection.Close();
                cmd.Dispose();
            }

            return quantidadeCidade;
        }

        /// <summary>
        /// Lista os cidades.
        /// </summary>
        public override List<object> ListarObjetos(string filtro)
        {
            MySqlConnection conexaoDB = new ConexaoDB().Conexao;

            try
            {
                conexaoDB.Open();
                // Mirrors Listar but returns List<object>, so callers that do not know the model
                // type can still receive Cidade instances.
                IList result = new List<object>();
                MySqlCommand cmd = null;
                if (String.IsNullOrEmpty(filtro))
                {
                    dmlSQL = String.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conexaoDB);
                }
                else
                {
                    dmlSQL = String.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, conexaoDB);
                }

                MySqlDataReader rs = cmd.ExecuteReader();

                while (rs.Read())
                {
                    Cidade obj = new Cidade();
                    obj.Id = rs.GetInt32("Id");
                    obj.Nome = rs.GetString("nome");
                    obj.Uf = rs.GetString("uf");
                    obj.CodigoIbge = rs.GetInt32("codigo_ibge");
                    obj.DataInclusao = ObjectUtil.GetDateTimeDB(rs["data_inclusao"]);
                    obj.DataAlteracao = ObjectUtil.GetDateTimeDB(rs["data_alteracao"]);
                    obj.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(rs["usuario_inclusao"]);
                    obj.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(rs["usuario_alteracao"]);
                    // Read with a capitalised column name, where Listar uses lowercase
                    // "observacao" for the same column.
                    obj.Observacao = ObjectUtil.GetSafeString(rs["Observacao"]);
                    obj.Inativo = rs.GetBoolean("inativo");
                    result.Add(obj);
                }

                rs.Dispose();
                cmd.Dispose();

                // Every element is already an object, so OfType here only copies the IList into a
                // List<object>.
                return result.OfType<object>().ToList();
            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um problema ao selecionar as cidade. Detalhes: {0}", ex.ToString()), true);
                // As in Listar, an error produces an empty list after the problem has been logged.
                return new List<object>();
            }
            finally
            {
                conexaoDB.Close();
            }
        }
    }
}
