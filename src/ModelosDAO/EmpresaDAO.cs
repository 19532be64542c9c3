/*
 * Stores and reads company rows in the empresa table of the database named by
 * AppInfo.Configuracao.Db_nome, mapping each row to an Empresa with a nested address and city.
 * Each public method builds its own connection from ConexaoDB, runs one command and closes the
 * connection in a finally block. Errors are not rethrown: they are written to Utilitario.Log, and
 * the caller gets default(T) or an empty list. Inserir and Atualizar stamp AppInfo.UsuarioLogado
 * and the current time as audit data. Listar and ListarObjetos share the same select text and row
 * mapping, and several methods overwrite the inherited dmlSQL field with the statement they build.
 */
using MySql.Data.MySqlClient;
using DalneBex.DB;
using DalneBex.Modelos;
using DalneBex.Utilitarios;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Overrides the base CRUD members for Empresa, and delegates Selecionar to the base class
    /// unchanged.
    /// </summary>
    public class EmpresaDAO : DalneBex.Padrao.ModeloPadraoDAO
    {
        /// <summary>
        /// Unfiltered select; {0} is filled with the database name through string.Format. Both
        /// usuario joins are LEFT JOINs, so a company with no inclusion or alteration user still
        /// appears, and the matching CONCAT yields NULL. The usuario table has no {0} prefix, so it
        /// is looked up in the connection's default database.
        /// </summary>
        private const string consulta = @"SELECT 

 cnpj_cpf,
 ie,
 im,
 razao_social,
 nome_fantasia,
 logradouro,
 numero,
 bairro,
 cidade_id,
 uf,
 complemento,
 cep,
 telefone,

empresa.id,
empresa.usuario_inclusao_id,
empresa.usuario_alteracao_id,
empresa.data_inclusao,
empresa.data_alteracao,
empresa.inativo,
empresa.observacao,

 CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao,
 CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao

FROM {0}.empresa

LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = empresa.usuario_inclusao_id
LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = empresa.usuario_alteracao_id ";

        /// <summary>
        /// Same select as consulta, but it ends in WHERE so that the caller's condition is appended
        /// directly. The filter must therefore be a bare condition such as " empresa.id = 5",
        /// without its own WHERE keyword.
        /// </summary>
        private const string consultaFiltro = @"SELECT 

 cnpj_cpf,
 ie,
 im,
 razao_social,
 nome_fantasia,
 logradouro,
 numero,
 bairro,
 cidade_id,
 uf,
 complemento,
 cep,
 telefone,

empresa.id,
empresa.usuario_inclusao_id,
empresa.usuario_alteracao_id,
empresa.data_inclusao,
empresa.data_alteracao,
empresa.inativo,
empresa.observacao,

 CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao,
 CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao

FROM {0}.empresa

LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = empresa.usuario_inclusao_id
LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = empresa.usuario_alteracao_id 
WHERE ";
        #region Métodos 
        /// <summary>
        /// Adds no state beyond what the base constructor sets up.
        /// </summary>
        public EmpresaDAO()
            : base()
        {
        }

        /// <summary>
        /// Inserts the company and returns the row as read back through Selecionar, not the object
        /// passed in. Because the cast uses as, a T that is not an Empresa gives null. The first
        /// property access then throws, and the catch turns that into default(T).
        /// </summary>
        public override T Inserir<T>(T modelo)
        {
            // The connection is created outside the try so that finally can always close it; it is
            // opened only just before execution.
            MySqlConnection myConn = new ConexaoDB().Conexao;
            try
            {
                Empresa _empresa = modelo as Empresa;

                var _cmd = new MySqlCommand();
                _cmd.Connection = myConn;

                // Only the database name is formatted into the text; every value travels as a
                // ?name MySQL parameter.
                _cmd.CommandText = string.Format(
 @"INSERT INTO {0}.empresa(
 cnpj_cpf,
 ie,
 im,
 razao_social,
 nome_fantasia,
 logradouro,
 numero,
 bairro,
 cidade_id,
 uf,
 complemento,
 cep,
 telefone,
 inativo,
 observacao,
 usuario_inclusao_id,
 usuario_alteracao_id,
 data_inclusao,
 data_alteracao)
 
 VALUES(
 ?cnpj_cpf,
 ?ie,
 ?im,
 ?razao_social,
 ?nome_fantasia,
 ?logradouro,
 ?numero,
 ?bairro,
 ?cidade_id,
 ?uf,
 ?complemento,
 ?cep,
 ?telefone,
 ?inativo,
 ?observacao,
 ?UsuarioInclusao,
 ?UsuarioAlteracao,
 ?DataInclusao,
 ?DataAlteracao);", AppInfo.Configuracao.Db_nome);

                // CpfCnpj is normalised through ObjectUtil.StringExata with 14 and true. If the
                // result is null, empty or whitespace, NULL is stored instead of that text.
                if (Utilitario.StringIsNullOrEmptyOrWhiteSpace(ObjectUtil.StringExata(_empresa.CpfCnpj, 14, true)))
                {
                    _cmd.Parameters.Add("?cnpj_cpf", MySqlDbType.VarChar, 20, "cnpj_cpf").Value = DBNull.Value;
                }
                else
                {
                    _cmd.Parameters.Add("?cnpj_cpf", MySqlDbType.VarChar, 20, "cnpj_cpf").Value = ObjectUtil.StringExata(_empresa.CpfCnpj, 14, true);
                }
                // The remaining text fields are bound from the model as they are, with no trimming
                // or null-to-DBNull conversion.
                _cmd.Parameters.Add("?ie", MySqlDbType.VarChar, 14, "ie").Value = _empresa.IncricaoEstadual;
                _cmd.Parameters.Add("?im", MySqlDbType.VarChar, 20, "im").Value = _empresa.IncricaoMunicipal;
                _cmd.Parameters.Add("?razao_social", MySqlDbType.VarChar, 255, "razao_social").Value = _empresa.RazaoSocial;
                _cmd.Parameters.Add("?nome_fantasia", MySqlDbType.VarChar, 255, "nome_fantasia").Value = _empresa.NomeFantasia;
                // Endereco is dereferenced without a check, so a null address throws here and the
                // insert ends in the catch block.
                _cmd.Parameters.Add("?logradouro", MySqlDbType.VarChar, 255, "logradouro").Value = _empresa.Endereco.Logradouro;
                _cmd.Parameters.Add("?numero", MySqlDbType.VarChar, 20, "numero").Value = _empresa.Endereco.Numero;
                _cmd.Parameters.Add("?bairro", MySqlDbType.VarChar, 255, "bairro").Value = _empresa.Endereco.Bairro;

                // A missing city is stored as NULL cidade_id; otherwise only the city's Id is
                // written.
                if (_empresa.Endereco.Cidade == null)
                {
                    _cmd.Parameters.Add("?cidade_id", MySqlDbType.Int32, 11, "cidade_id").Value = DBNull.Value;
                }
                else
                {
                    _cmd.Parameters.Add("?cidade_id", MySqlDbType.Int32, 11, "cidade_id").Value = _empresa.Endereco.Cidade.Id;
                }

                _cmd.Parameters.Add("?uf", MySqlDbType.VarChar, 2, "uf").Value = _empresa.Endereco.Uf;
                _cmd.Parameters.Add("?complemento", MySqlDbType.VarChar, 255, "complemento").Value = _empresa.Endereco.Complemento;
                _cmd.Parameters.Add("?cep", MySqlDbType.VarChar, 9, "cep").Value = _empresa.Endereco.Cep;
                _cmd.Parameters.Add("?telefone", MySqlDbType.VarChar, 20, "telefone").Value = _empresa.Endereco.Telefone;
                _cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = _empresa.Inativo;
                _cmd.Parameters.Add("?observacao", MySqlDbType.Text, (int.MaxValue), "observacao").Value = _empresa.Observacao;
                // A new row records the logged-in user as its creator and leaves the alteration
                // user and date NULL until Atualizar sets them.
                _cmd.Parameters.Add("?UsuarioInclusao", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                _cmd.Parameters.Add("?UsuarioAlteracao", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                _cmd.Parameters.Add("?DataInclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                _cmd.Parameters.Add("?DataAlteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;

                myConn.Open();

                _cmd.ExecuteNonQuery();
                _empresa.Id = (int)_cmd.LastInsertedId;
                _empresa.UsuarioInclusao = AppInfo.UsuarioLogado;
                _empresa.DataInclusao = DateTime.Now;
                _cmd.Dispose();
                // Re-reads the row with a filter such as " empresa.id = 42", built from the
                // model's nome_tabela_banco_dados and the new Id. The result is cast back to T
                // through Convert.ChangeType.
                return (T)Convert.ChangeType(Selecionar<Empresa>(string.Format(" {0}.id = {1}", _empresa.nome_tabela_banco_dados, _empresa.Id)), typeof(T));

            }
            catch (Exception exc)
            {
                // Logs the full exception text; default(T), which is null for reference types, is
                // what tells the caller the insert failed.
                Utilitario.Log(string.Format("Ocorreu um problema ao inserir a empresa. Detalhes: {0}", exc.ToString()), true);
                return default(T);
            }
            finally
            {
                // Runs on success and failure alike, including when the exception happened before
                // Open was reached.
                myConn.Close();
            }
        }

        /// <summary>
        /// Binds the same fields as Inserir but writes them with UPDATE by id. It touches only the
        /// alteration audit columns, so the creator and inclusion date stay as stored. It returns
        /// the same object it was given, not a re-read row. An Id that matches no row updates
        /// nothing, and the object is still returned.
        /// </summary>
        public override T Atualizar<T>(T modelo)
        {
            MySqlConnection myConn = new ConexaoDB().Conexao;
            try
            {
                Empresa _empresa = modelo as Empresa;

                var _cmd = new MySqlCommand();
                _cmd.Connection = myConn;

                _cmd.CommandText = string.Format(
@"UPDATE {0}.empresa SET
 cnpj_cpf = ?cnpj_cpf,
 ie = ?ie,
 im = ?im,
 razao_social = ?razao_social,
 nome_fantasia = ?nome_fantasia,
 logradouro = ?logradouro,
 numero = ?numero,
 bairro = ?bairro,
 cidade_id = ?cidade_id,
 uf = ?uf,
 complemento = ?complemento,
 cep = ?cep,
 telefone = ?telefone,
 inativo = ?inativo,
 observacao = ?observacao,
 usuario_alteracao_id = ?UsuarioAlteracao,
 data_alteracao = ?DataAlteracao
 
 WHERE id = ?id; ", AppInfo.Configuracao.Db_nome);

                // Same CPF/CNPJ rule as in Inserir: a blank normalised value becomes NULL.
                if (Utilitario.StringIsNullOrEmptyOrWhiteSpace(ObjectUtil.StringExata(_empresa.CpfCnpj, 14, true)))
                {
                    _cmd.Parameters.Add("?cnpj_cpf", MySqlDbType.VarChar, 20, "cnpj_cpf").Value = DBNull.Value;
                }
                else
                {
                    _cmd.Parameters.Add("?cnpj_cpf", MySqlDbType.VarChar, 20, "cnpj_cpf").Value = ObjectUtil.StringExata(_empresa.CpfCnpj, 14, true);
                }
                
                _cmd.Parameters.Add("?ie", MySqlDbType.VarChar, 14, "ie").Value = _empresa.IncricaoEstadual;
                _cmd.Parameters.Add("?im", MySqlDbType.VarChar, 20, "im").Value = _empresa.IncricaoMunicipal;
                _cmd.Parameters.Add("?razao_social", MySqlDbType.VarChar, 255, "razao_social").Value = _empresa.RazaoSocial;
                _cmd.Parameters.Add("?nome_fantasia", MySqlDbType.VarChar, 255, "nome_fantasia").Value = _empresa.NomeFantasia;
                _cmd.Parameters.Add("?logradouro", MySqlDbType.VarChar, 255, "logradouro").Value = _empresa.Endereco.Logradouro;
                _cmd.Parameters.Add("?numero", MySqlDbType.VarChar, 20, "numero").Value = _empresa.Endereco.Numero;
                _cmd.Parameters.Add("?bairro", MySqlDbType.VarChar, 255, "bairro").Value = _empresa.Endereco.Bairro;

                if (_empresa.Endereco.Cidade == null)
                {
                    _cmd.Parameters.Add("?cidade_id", MySqlDbType.Int32, 11, "cidade_id").Value = DBNull.Value;
                }
                else
                {
                    _cmd.Parameters.Add("?cidade_id", MySqlDbType.Int32, 11, "cidade_id").Value = _empresa.Endereco.Cidade.Id;
                }

                _cmd.Parameters.Add("?uf", MySqlDbType.VarChar, 2, "uf").Value = _empresa.Endereco.Uf;
                _cmd.Parameters.Add("?complemento", MySqlDbType.VarChar, 255, "complemento").Value = _empresa.Endereco.Complemento;
                _cmd.Parameters.Add("?cep", MySqlDbType.VarChar, 9, "cep").Value = _empresa.Endereco.Cep;
                _cmd.Parameters.Add("?telefone", MySqlDbType.VarChar, 20, "telefone").Value = _empresa.Endereco.Telefone;
                _cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = _empresa.Inativo;
                _cmd.Parameters.Add("?observacao", MySqlDbType.Text, (int.MaxValue), "observacao").Value = _empresa.Observacao;
                // The logged-in user and the current time become the alteration audit values on
                // every update.
                _cmd.Parameters.Add("?UsuarioAlteracao", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                _cmd.Parameters.Add("?DataAlteracao", MySqlDbType.DateTime, 11, "data_alteracao").Value = DateTime.Now;

                // The WHERE key; the whole row is overwritten from the model, so fields left empty
                // on the object overwrite the stored values.
                _cmd.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = _empresa.Id;

                myConn.Open();

                _cmd.ExecuteNonQuery();
                _empresa.UsuarioAlteracao = AppInfo.UsuarioLogado;
                // This second DateTime.Now reading can differ slightly from the value sent to the
                // database a few lines earlier.
                _empresa.DataAlteracao = DateTime.Now;
                _cmd.Dispose();
                return (T)Convert.ChangeType(_empresa, typeof(T));
            }
            catch (Exception exc)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao atualizar a empresa. Detalhes: {0}", exc.ToString()), true);
                return default(T);
            }
            finally
            {
                myConn.Close();
            }
        }

        /// <summary>
        /// Deletes by Id, which is formatted into the statement text. In the format call {1} is the
        /// database name and {0} is the Id. What it returns is whatever Selecionar yields for an
        /// empty filter, not the deleted company.
        /// </summary>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            MySqlConnection myConn = new ConexaoDB().Conexao;
            try
            {
                Empresa empresa = modelo as Empresa;
                dmlSQL = string.Format("DELETE FROM {1}.empresa WHERE Id = {0}", empresa.Id, AppInfo.Configuracao.Db_nome);
                myConn.Open();
                var cmd = new MySqlCommand(dmlSQL, myConn);
                cmd.ExecuteNonQuery();
                cmd.Dispose();

                empresa = Selecionar<Empresa>(string.Empty);
                return (T)Convert.ChangeType(empresa, typeof(T));

            }
            catch (Exception exc)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao deletar a empresa. Detalhes: {0}", exc.ToString()), true);
                return default(T);
            }
            finally
            {
                myConn.Close();
            }
        }

        /// <summary>
        /// Inserir and Deletar both reach the base implementation through this override.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
        }

        /// <summary>
        /// A null or empty filter runs consulta, and any other filter is appended after
        /// consultaFiltro's WHERE. Each row becomes a new Empresa, and its city is loaded with a
        /// separate CidadeDAO query.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            MySqlConnection myConn = new ConexaoDB().Conexao;
            try
            {
                myConn.Open();
                // Itens is typed as the non-generic IList so that an Empresa can be added to a
                // List<T>. If T cannot hold an Empresa, Add throws on the first row, and the catch
                // returns an empty list.
                IList Itens = new List<T>();
                MySqlCommand cmd = null;
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, myConn);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    // For example, filtro " empresa.inativo = 0" produces "... WHERE
                    // empresa.inativo = 0".
                    cmd = new MySqlCommand(dmlSQL + filtro, myConn);
                }

                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    Empresa item = new Empresa();

                    item.Id = reader.GetInt32("Id");
                    item.CpfCnpj = ObjectUtil.GetSafeString(reader["cnpj_cpf"]);
                    item.IncricaoEstadual = ObjectUtil.GetSafeString(reader["ie"]);
                    item.IncricaoMunicipal = ObjectUtil.GetSafeString(reader["im"]);
                    item.RazaoSocial = ObjectUtil.GetSafeString(reader["razao_social"]);
                    item.NomeFantasia = ObjectUtil.GetSafeString(reader["nome_fantasia"]);
                    item.Endereco.Logradouro = ObjectUtil.GetSafeString(reader["logradouro"]);
                    item.Endereco.Numero = ObjectUtil.GetSafeString(reader["numero"]);
                    item.Endereco.Bairro = ObjectUtil.GetSafeString(reader["bairro"]);
                    item.Endereco.Uf = ObjectUtil.GetSafeString(reader["uf"]);
                    item.Endereco.Complemento = ObjectUtil.GetSafeString(reader["complemento"]);
                    item.Endereco.Cep = ObjectUtil.GetSafeString(reader["cep"]);
                    item.Endereco.Telefone = ObjectUtil.GetSafeString(reader["telefone"]);

                    // This runs one extra query per company row. A NULL cidade_id is turned into
                    // -1, giving the filter " cidade.id = '-1'", so the city comes from whatever
                    // CidadeDAO.Selecionar returns for that id.
                    CidadeDAO cidadedao = new CidadeDAO();
                    item.Endereco.Cidade = cidadedao.Selecionar<Cidade>(string.Format(" cidade.id = '{0}'", (reader["Cidade_id"] != null && reader["Cidade_id"] != DBNull.Value) ? reader.GetInt32("Cidade_id") : -1));
                    item.DataInclusao = ObjectUtil.GetDateTimeDB(reader["data_inclusao"]);
                    item.DataAlteracao = ObjectUtil.GetDateTimeDB(reader["data_alteracao"]);
                    // These strings come from the CONCAT columns in the query, in the form "id -
                    // Login", and not from the numeric user id columns.
                    item.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(reader["usuario_inclusao"]);
                    item.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(reader["usuario_alteracao"]);
                    item.Observacao = ObjectUtil.GetSafeString(reader["Observacao"]);
                    // inativo arrives as a BIT column and is converted with ObjectUtil.ToBoolean.
                    item.Inativo = ObjectUtil.ToBoolean(reader["inativo"]);
                    Itens.Add(item);
                }

                // The reader and command are disposed only on the success path; on an exception,
                // only the finally block's Close runs.
                reader.Dispose();
                cmd.Dispose();

                // Every element was already added as T, so OfType keeps them all, and ToList
                // copies them into the returned list.
                return Itens.OfType<T>().ToList<T>();
            }
            catch (Exception exc)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar a empresa. Detalhes: {0}", exc.ToString()), true);
                // An empty list is returned both on failure and when no row matches, so the two
                // cases can be told apart only through the log.
                return new List<T>();
            }
            finally
            {
                myConn.Close();
            }
        }

        /// <summary>
        /// Same query choice and row mapping as Listar, returned as List&lt;object&gt;. The two
        /// copies of the mapping have to be kept in step by hand.
        /// </summary>
        public override List<object> ListarObjetos(string filtro)
        {
            MySqlConnection myConn = new ConexaoDB().Conexao;
            try
            {
                myConn.Open();
                IList Itens = new List<object>();
                MySqlCommand cmd = null;
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, myConn);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, myConn);
                }

                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    Empresa item = new Empresa();

                    item.Id = reader.GetInt32("Id");
                    item.CpfCnpj = ObjectUtil.GetSafeString(reader["cnpj_cpf"]);
                    item.IncricaoEstadual = ObjectUtil.GetSafeString(reader["ie"]);
                    item.IncricaoMunicipal = ObjectUtil.GetSafeString(reader["im"]);
                    item.RazaoSocial = ObjectUtil.GetSafeString(reader["razao_social"]);
                    item.NomeFantasia = ObjectUtil.GetSafeString(reader["nome_fantasia"]);
                    item.Endereco.Logradouro = ObjectUtil.GetSafeString(reader["logradouro"]);
                    item.Endereco.Numero = ObjectUtil.GetSafeString(reader["numero"]);
                    item.Endereco.Bairro = ObjectUtil.GetSafeString(reader["bairro"]);
                    item.Endereco.Uf = ObjectUtil.GetSafeString(reader["uf"]);
                    item.Endereco.Complemento = ObjectUtil.GetSafeString(reader["complemento"]);
                    item.Endereco.Cep = ObjectUtil.GetSafeString(reader["cep"]);
                    item.Endereco.Telefone = ObjectUtil.GetSafeString(reader["telefone"]);

                    // A new CidadeDAO is created for each row, just as in Listar.
                    CidadeDAO cidadedao = new CidadeDAO();
                    item.Endereco.Cidade = cidadedao.Selecionar<Cidade>(string.Format(" cidade.id = '{0}'", (reader["Cidade_id"] != null && reader["Cidade_id"] != DBNull.Value) ? reader.GetInt32("Cidade_id") : -1));
                    item.DataInclusao = ObjectUtil.GetDateTimeDB(reader["data_inclusao"]);
                    item.DataAlteracao = ObjectUtil.GetDateTimeDB(reader["data_alteracao"]);
                    item.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(reader["usuario_inclusao"]);
                    item.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(reader["usuario_alteracao"]);
                    item.Observacao = ObjectUtil.GetSafeString(reader["Observacao"]);
                    item.Inativo = ObjectUtil.ToBoolean(reader["inativo"]);
                    Itens.Add(item);
                }

                reader.Dispose();
                cmd.Dispose();

                // OfType<object> drops only null entries, and no mapped item is null, so every row
                // read is returned.
                return Itens.OfType<object>().ToList<object>();
            }
            catch (Exception exc)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar a empresa. Detalhes: {0}", exc.ToString()), true);
                return new List<object>();
            }
            finally
            {
                // Closes the connection whether the read succeeded or was logged as a failure.
                myConn.Close();
            }
        }
        #endregion
    }
}
