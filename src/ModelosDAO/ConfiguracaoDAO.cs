/*
 * Stores and reads the single company configuration record (tax IDs, address, licence, logo,
 * database version and related settings) in the MySQL table configuracao. Every method opens its
 * own connection from ConexaoDB, closes it in a finally block, and on any exception logs through
 * Utilitario.Log and returns default(T) or an empty list, so callers see failure only as a null or
 * empty result. Inserir re-reads the new row through Selecionar. Deletar also ends with a
 * Selecionar call. Listar builds the model objects row by row, resolving the city through
 * CidadeDAO.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using DalneBex.DB;
using DalneBex.Modelos;
using DalneBex.Utilitarios;
using DalneBex.Padrao;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Generic data access object whose generic methods assume T is Configuracao. The inserting,
    /// updating and deleting methods cast with as, so a model of another type becomes null and
    /// fails on first member access inside the try, ending in a logged error and a default(T)
    /// return.
    /// </summary>
    public class ConfiguracaoDAO : ModeloPadraoDAO
    {
        /// <summary>
        /// Base SELECT used when Listar gets no filter; {0} is replaced with
        /// AppInfo.Configuracao.Db_nome. The usuario joins are not prefixed with that name, so they
        /// resolve against the connection's default database. The audit columns are qualified with
        /// configuracao. because usuario is joined twice and also has an id column. The two CONCAT
        /// columns give "id - Login" text, for example "3 - admin", or NULL when the user row is
        /// missing.
        /// </summary>
        private const string consulta = "SELECT " +
           " cnpj_cpf, " +
           " rg_ie, " +
           " im, " +
           " razao_social, " +
           " nome_fantasia, " +
           " logradouro, " +
           " numero, " +
           " bairro, " +
           " cidade_id, " +
           " uf, " +
           " complemento, " +
           " cep, " +
           " telefone, " +
           " licenca, " +
           " logo_empresa, " +
           " versao_db, " +
           " dias_aviso_ante_venc_certificado_sem_cad, " +
           " local_salvamento_xml, " +
           " configuracao.id, " +
           " configuracao.usuario_inclusao_id, " +
           " configuracao.usuario_alteracao_id, " +
           " configuracao.data_inclusao, " +
           " configuracao.data_alteracao, " +
           " configuracao.inativo, " +
           " configuracao.observacao, " +
           " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
           " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
           " FROM {0}.configuracao " +
           " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = configuracao.usuario_inclusao_id " +
           " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = configuracao.usuario_alteracao_id ";

        /// <summary>
        /// Same SELECT as consulta but ending in " WHERE ", so Listar appends the caller's filter
        /// text directly after it. The filter must be a complete SQL condition, and a filter on id
        /// needs the configuracao. prefix to avoid ambiguity with the joined usuario tables.
        /// </summary>
        private const string consultaFiltro = "SELECT " +
           " cnpj_cpf, " +
           " rg_ie, " +
           " im, " +
           " razao_social, " +
           " nome_fantasia, " +
           " logradouro, " +
           " numero, " +
           " bairro, " +
           " cidade_id, " +
           " uf, " +
           " complemento, " +
           " cep, " +
           " telefone, " +
           " licenca, " +
           " logo_empresa, " +
           " versao_db, " +
           " dias_aviso_ante_venc_certificado_sem_cad, " +
           " local_salvamento_xml, " +
           " configuracao.id, " +
           " configuracao.usuario_inclusao_id, " +
           " configuracao.usuario_alteracao_id, " +
           " configuracao.data_inclusao, " +
           " configuracao.data_alteracao, " +
           " configuracao.inativo, " +
           " configuracao.observacao, " +
           " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
           " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
           " FROM {0}.configuracao " +
           " LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = configuracao.usuario_inclusao_id " +
           " LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = configuracao.usuario_alteracao_id " +
           " WHERE ";

        public ConfiguracaoDAO() : base() { }

        /// <summary>
        /// Inserts a new row and returns it re-read from the database through Selecionar, so the
        /// caller gets the stored values including the joined login texts, not the object it passed
        /// in.
        /// </summary>
        public override T Inserir<T>(T modelo)
        {
            // A fresh connection per call; it is opened inside the try and closed in finally
            // whether the insert succeeds or not.
            var Conexao = new ConexaoDB().Conexao;
            try
            {
                Modelos.Configuracao Configuracao = modelo as Modelos.Configuracao;
                Conexao.Open();
                MySqlCommand Comando = new MySqlCommand();
                Comando.Connection = Conexao;
                // The parameter list uses the ?name prefix accepted by MySql.Data; each
                // placeholder here must match a parameter name added below, including
                // ?UsuarioInclusao and the other audit names that differ from their column names.
                Comando.CommandText = String.Format("INSERT INTO {0}.configuracao " +
                " (cnpj_cpf, " +
                " rg_ie, " +
                " im, " +
                " razao_social, " +
                " nome_fantasia, " +
                " logradouro, " +
                " numero, " +
                " bairro, " +
                " cidade_id, " +
                " uf, " +
                " complemento, " +
                " cep, " +
                " telefone, " +
                " licenca, " +
                " logo_empresa, " +
                " inativo, " +
                " observacao, " +
                " usuario_inclusao_id, " +
                " usuario_alteracao_id, " +
                " data_inclusao, " +
                " data_alteracao, " +
                " versao_db, " +
                " dias_aviso_ante_venc_certificado_sem_cad, " +
                " local_salvamento_xml) " +
                " VALUES(" +
                "?cnpj_cpf, " +
                " ?rg_ie, " +
                "?im, " +
                " ?razao_social, " +
                " ?nome_fantasia, " +
                " ?logradouro, " +
                " ?numero, " +
                " ?bairro, " +
                " ?cidade_id, " +
                " ?uf, " +
                " ?complemento, " +
                " ?cep, " +
                " ?telefone, " +
                " ?licenca, " +
                " ?logo_empresa, " +
                " ?inativo, " +
                " ?observacao, " +
                " ?UsuarioInclusao, " +
                " ?UsuarioAlteracao, " +
                " ?DataInclusao, " +
                " ?DataAlteracao, " +
                " ?versao_db, " +
                " ?dias_aviso_ante_venc_certificado_sem_cad, " +
                " ?local_salvamento_xml) ", AppInfo.Configuracao.Db_nome);

                Comando.Parameters.Add("?cnpj_cpf", MySqlDbType.VarChar, 20, "cnpj_cpf").Value = Configuracao.CnpjCpf;
                Comando.Parameters.Add("?rg_ie", MySqlDbType.VarChar, 14, "rg_ie").Value = Configuracao.IeRg;
                Comando.Parameters.Add("?im", MySqlDbType.VarChar, 20, "im").Value = Configuracao.Im;
                Comando.Parameters.Add("?razao_social", MySqlDbType.VarChar, 255, "razao_social").Value = Configuracao.RazaoSocial;
                Comando.Parameters.Add("?nome_fantasia", MySqlDbType.VarChar, 255, "nome_fantasia").Value = Configuracao.NomeFantasia;
                Comando.Parameters.Add("?logradouro", MySqlDbType.VarChar, 255, "logradouro").Value = Configuracao.Endereco.Logradouro;
                Comando.Parameters.Add("?numero", MySqlDbType.VarChar, 20, "numero").Value = Configuracao.Endereco.Numero;
                Comando.Parameters.Add("?bairro", MySqlDbType.VarChar, 255, "bairro").Value = Configuracao.Endereco.Bairro;
                // Parameters are bound by name, so the order of the Add calls does not have to
                // follow the column order in the INSERT text.
                Comando.Parameters.Add("?dias_aviso_ante_venc_certificado_sem_cad", MySqlDbType.Int32, 11, "dias_aviso_ante_venc_certificado_sem_cad").Value = Configuracao.DiasAvisoAnteVencCertSemCad;
                // A model without a city stores NULL in cidade_id instead of throwing on
                // Cidade.Id; Endereco itself is still dereferenced and must not be null.
                if (Configuracao.Endereco.Cidade == null)
                    Comando.Parameters.Add("?cidade_id", MySqlDbType.Int32, 11, "cidade_id").Value = DBNull.Value;
                else
                    Comando.Parameters.Add("?cidade_id", MySqlDbType.Int32, 11, "cidade_id").Value = Configuracao.Endereco.Cidade.Id;
                Comando.Parameters.Add("?uf", MySqlDbType.VarChar, 2, "uf").Value = Configuracao.Endereco.Uf;
                Comando.Parameters.Add("?complemento", MySqlDbType.VarChar, 255, "complemento").Value = Configuracao.Endereco.Complemento;
                Comando.Parameters.Add("?cep", MySqlDbType.VarChar, 9, "cep").Value = Configuracao.Endereco.Cep;
                Comando.Parameters.Add("?telefone", MySqlDbType.VarChar, 20, "telefone").Value = Configuracao.Endereco.Telefone;
                Comando.Parameters.Add("?licenca", MySqlDbType.Text, int.MaxValue, "licenca").Value = Configuracao.Licenca;
                // The logo is sent as raw bytes with no size cap beyond int.MaxValue; a null
                // LogoEmpresa is passed as the parameter value unchanged.
                Comando.Parameters.Add("?logo_empresa", MySqlDbType.VarBinary, int.MaxValue, "logo_empresa").Value = Configuracao.LogoEmpresa;

                // The boolean is sent as the text "1" or "0" into a Bit parameter.
                Comando.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = Configuracao.Inativo ? "1" : "0";
                Comando.Parameters.Add("?observacao", MySqlDbType.Text, int.MaxValue, "observacao").Value = Configuracao.Observacao;

                // The creating user is optional: with no UsuarioInclusao the column is NULL,
                // otherwise it holds that user's Id.
                if (Configuracao.UsuarioInclusao == null)
                    Comando.Parameters.Add("?UsuarioInclusao", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = DBNull.Value;
                else
                    Comando.Parameters.Add("?UsuarioInclusao", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = Configuracao.UsuarioInclusao.Id;
                // A new row never has alteration data; usuario_alteracao_id and data_alteracao are
                // only filled by Atualizar.
                Comando.Parameters.Add("?UsuarioAlteracao", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                // The creation time is the local clock of this machine, not the database server's
                // time.
                Comando.Parameters.Add("?DataInclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                Comando.Parameters.Add("?DataAlteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;

                Comando.Parameters.Add("?versao_db", MySqlDbType.Int32, 11, "versao_db").Value = Configuracao.VersaoDB;
                Comando.Parameters.Add("?local_salvamento_xml", MySqlDbType.VarChar, 500, "local_salvamento_xml").Value = Configuracao.LocalSalvamentoXML;


                Comando.ExecuteNonQuery();

                // LastInsertedId is a long and is narrowed to int here; this Id then drives the
                // re-read below.
                Configuracao.Id = (int)Comando.LastInsertedId;
                // These assignments change only the caller's object. DateTime.Now is read a second
                // time here, so it can differ slightly from the value stored above. The returned
                // object is the one loaded from the database.
                Configuracao.DataInclusao = DateTime.Now;
                Configuracao.UsuarioInclusao = AppInfo.UsuarioLogado;
                Comando.Dispose();
                // Builds a filter such as " <table name>.id = 7" from the table name on
                // Configuracao and the new Id. Selecionar runs while this method's connection is
                // still open, since the finally block has not run yet.
                return (T)Convert.ChangeType(Selecionar<Configuracao>(String.Format(" {0}.id = {1}", Configuracao.nome_tabela_banco_dados, Configuracao.Id)), typeof(T));
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, goes to the log. The method
                // then returns null for a reference T.
                Utilitario.Log(String.Format("Ocorreu um problema ao inserir a configuração. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                Conexao.Close();
            }
        }

        /// <summary>
        /// Writes every editable column of the row with the model's Id and returns the same object
        /// it was given, updated in memory. It is not re-read, so joined fields such as
        /// LoginUsuarioAlteracao keep their old values.
        /// </summary>
        public override T Atualizar<T>(T modelo)
        {

            var Conexao = new ConexaoDB().Conexao;
            try
            {
                Modelos.Configuracao Configuracao = modelo as Modelos.Configuracao;
                Conexao.Open();
                MySqlCommand Comando = new MySqlCommand();
                Comando.Connection = Conexao;
                // data_inclusao and usuario_inclusao_id are not in the SET list, so an update
                // never changes who created the row or when. If no row has ?id, the statement
                // changes nothing and no error is raised.
                Comando.CommandText = String.Format("UPDATE {0}.configuracao SET " +
                " cnpj_cpf = ?cnpj_cpf, " +
                " rg_ie = ?rg_ie, " +
                " im = ?im, " +
                " razao_social = ?razao_social, " +
                " nome_fantasia = ?nome_fantasia, " +
                " logradouro = ?logradouro, " +
                " numero = ?numero, " +
                " bairro = ?bairro, " +
                " cidade_id = ?cidade_id, " +
                " uf = ?uf, " +
                " complemento = ?complemento, " +
                " cep = ?cep, " +
                " telefone = ?telefone, " +
                " licenca = ?licenca, " +
                " logo_empresa = ?logo_empresa, " +
                " inativo = ?inativo, " +
                " observacao = ?observacao, " +
                " usuario_alteracao_id = ?UsuarioAlteracao, " +
                " data_alteracao = ?DataAlteracao, " +
                " versao_db = ?versao_db, " +
                " dias_aviso_ante_venc_certificado_sem_cad = ?dias_aviso_ante_venc_certificado_sem_cad, " +
                " local_salvamento_xml = ?local_salvamento_xml " +
                " WHERE id = ?id", AppInfo.Configuracao.Db_nome);

                Comando.Parameters.Add("?cnpj_cpf", MySqlDbType.VarChar, 20, "cnpj_cpf").Value = Configuracao.CnpjCpf;
                Comando.Parameters.Add("?rg_ie", MySqlDbType.VarChar, 14, "rg_ie").Value = Configuracao.IeRg;
                Comando.Parameters.Add("?im", MySqlDbType.VarChar, 20, "im").Value = Configuracao.Im;
                Comando.Parameters.Add("?razao_social", MySqlDbType.VarChar, 255, "razao_social").Value = Configuracao.RazaoSocial;
                Comando.Parameters.Add("?nome_fantasia", MySqlDbType.VarChar, 255, "nome_fantasia").Value = Configuracao.NomeFantasia;
                Comando.Parameters.Add("?logradouro", MySqlDbType.VarChar, 255, "logradouro").Value = Configuracao.Endereco.Logradouro;
                Comando.Parameters.Add("?numero", MySqlDbType.VarChar, 20, "numero").Value = Configuracao.Endereco.Numero;
                Comando.Parameters.Add("?bairro", MySqlDbType.VarChar, 255, "bairro").Value = Configuracao.Endereco.Bairro;
                Comando.Parameters.Add("?dias_aviso_ante_venc_certificado_sem_cad", MySqlDbType.Int32, 11, "dias_aviso_ante_venc_certificado_sem_cad").Value = Configuracao.DiasAvisoAnteVencCertSemCad;
                // Same null handling as in Inserir: a missing city writes NULL to cidade_id.
                if (Configuracao.Endereco.Cidade == null)
                    Comando.Parameters.Add("?cidade_id", MySqlDbType.Int32, 11, "cidade_id").Value = DBNull.Value;
                else
                    Comando.Parameters.Add("?cidade_id", MySqlDbType.Int32, 11, "cidade_id").Value = Configuracao.Endereco.Cidade.Id;
                Comando.Parameters.Add("?uf", MySqlDbType.VarChar, 2, "uf").Value = Configuracao.Endereco.Uf;
                Comando.Parameters.Add("?complemento", MySqlDbType.VarChar, 255, "complemento").Value = Configuracao.Endereco.Complemento;
                Comando.Parameters.Add("?cep", MySqlDbType.VarChar, 9, "cep").Value = Configuracao.Endereco.Cep;
                Comando.Parameters.Add("?telefone", MySqlDbType.VarChar, 20, "telefone").Value = Configuracao.Endereco.Telefone;
                Comando.Parameters.Add("?licenca", MySqlDbType.Text, int.MaxValue, "licenca").Value = Configuracao.Licenca;
                Comando.Parameters.Add("?logo_empresa", MySqlDbType.VarBinary, int.MaxValue, "logo_empresa").Value = Configuracao.LogoEmpresa;

                Comando.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = Configuracao.Inativo ? "1" : "0";
                Comando.Parameters.Add("?observacao", MySqlDbType.Text, int.MaxValue, "observacao").Value = Configuracao.Observacao;
                // The stored alteration user is whatever UsuarioAlteracao the model carries before
                // the call, or NULL when it has none.
                if (Configuracao.UsuarioAlteracao == null)
                    Comando.Parameters.Add("?UsuarioAlteracao", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                else
                    Comando.Parameters.Add("?UsuarioAlteracao", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = Configuracao.UsuarioAlteracao.Id;

                // data_alteracao is always overwritten with the current local time, whatever the
                // model holds.
                Comando.Parameters.Add("?DataAlteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;

                Comando.Parameters.Add("?versao_db", MySqlDbType.Int32, 11, "versao_db").Value = Configuracao.VersaoDB;

                // ?id feeds only the WHERE clause and selects which row is updated; Id is not
                // itself written.
                Comando.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = Configuracao.Id;
                Comando.Parameters.Add("?local_salvamento_xml", MySqlDbType.VarChar, 500, "local_salvamento_xml").Value = Configuracao.LocalSalvamentoXML;

                Comando.ExecuteNonQuery();
                // After the write, the in-memory model gets a new timestamp and
                // AppInfo.UsuarioLogado as its alteration user. That user can differ from the one
                // just written to the row, which came from the model's UsuarioAlteracao before the
                // call.
                Configuracao.DataAlteracao = DateTime.Now;
                Configuracao.UsuarioAlteracao = AppInfo.UsuarioLogado;
                Comando.Dispose();

                return (T)Convert.ChangeType(Configuracao, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um erro ao atualizar a configuração. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                Conexao.Close();
            }
        }

        /// <summary>
        /// Deletes the row with the model's Id and returns the result of Selecionar with an empty
        /// filter, not the deleted object.
        /// </summary>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            var Conexao = new ConexaoDB().Conexao;
            try
            {
                Modelos.Configuracao Configuracao = modelo as Modelos.Configuracao;

                // The Id is formatted straight into the SQL text; with Id 5 the statement is
                // "DELETE FROM <database name>.configuracao WHERE Id = 5". dmlSQL is an instance
                // member also written by Listar, so it holds the last statement built on this
                // object.
                dmlSQL = String.Format("DELETE FROM {1}.configuracao WHERE Id = {0}", Configuracao.Id, AppInfo.Configuracao.Db_nome);
                Conexao.Open();
                MySqlCommand Comando = new MySqlCommand(dmlSQL, Conexao);
                Comando.ExecuteNonQuery();
                Comando.Dispose();
                // The reload happens after this command is disposed but before the connection
                // closes in finally.
                Configuracao = Selecionar<Configuracao>(String.Empty);
                return (T)Convert.ChangeType(Configuracao, typeof(T));
            }
            catch (Exception ex)
            {
                Utilitario.Log(String.Format("Ocorreu um problema ao deletar a configuração. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                Conexao.Close();
            }
        }

        /// <summary>
        /// Delegates to the base class; Inserir and Deletar call this to load a single record.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
        }

        /// <summary>
        /// Runs consulta, or consultaFiltro followed by the filter, and maps each row to a new
        /// Configuracao. An empty or null filter selects all rows. Any error yields an empty list,
        /// never null.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            var Conexao = new ConexaoDB().Conexao;
            try
            {
                Conexao.Open();

                // The list is typed List<T> but filled with Configuracao objects through the
                // non-generic IList. If T is not compatible with Configuracao, Add throws, the
                // catch logs it, and an empty list is returned.
                IList Lista = new List<T>();
                MySqlCommand Comando = null;
                if (String.IsNullOrEmpty(filtro))
                {
                    dmlSQL = String.Format(consulta, AppInfo.Configuracao.Db_nome);
                    Comando = new MySqlCommand(dmlSQL, Conexao);
                }
                else
                {
                    dmlSQL = String.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    // The filter is appended to the text as given, for example " configuracao.id =
                    // 7". It is not passed as a parameter, so it must already be valid SQL.
                    Comando = new MySqlCommand(dmlSQL + filtro, Conexao);
                }

                MySqlDataReader Dados = Comando.ExecuteReader();

                while (Dados.Read())
                {
                    Configuracao itemEncontrado = new Configuracao();
                    itemEncontrado.Id = Dados.GetInt32("Id");
                    itemEncontrado.CnpjCpf = ObjectUtil.GetSafeString(Dados["cnpj_cpf"]);
                    itemEncontrado.IeRg = ObjectUtil.GetSafeString(Dados["rg_ie"]);
                    itemEncontrado.Im = ObjectUtil.GetSafeString(Dados["im"]);
                    itemEncontrado.RazaoSocial = ObjectUtil.GetSafeString(Dados["razao_social"]);
                    itemEncontrado.NomeFantasia = ObjectUtil.GetSafeString(Dados["nome_fantasia"]);
                    itemEncontrado.Endereco.Logradouro = ObjectUtil.GetSafeString(Dados["logradouro"]);
                    itemEncontrado.Endereco.Numero = ObjectUtil.GetSafeString(Dados["numero"]);
                    itemEncontrado.Endereco.Bairro = ObjectUtil.GetSafeString(Dados["bairro"]);
                    itemEncontrado.DiasAvisoAnteVencCertSemCad = ObjectUtil.GetSafeInteger(Dados["dias_aviso_ante_venc_certificado_sem_cad"]);
                    // A new CidadeDAO and a separate city lookup run for every row read.
                    CidadeDAO dAOCidade = new CidadeDAO();
                    // When cidade_id is NULL the lookup uses id '-1', so the city is whatever
                    // Selecionar returns for a non-matching filter. Otherwise it is the city with
                    // that id; the id is quoted in the filter text.
                    itemEncontrado.Endereco.Cidade = dAOCidade.Selecionar<Cidade>(String.Format(" cidade.id = '{0}'", (Dados["Cidade_id"] == null || Dados["Cidade_id"] == DBNull.Value) ? -1 : Dados.GetInt32("Cidade_id")));
                    itemEncontrado.Endereco.Uf = ObjectUtil.GetSafeString(Dados["uf"]);
                    itemEncontrado.Endereco.Complemento = ObjectUtil.GetSafeString(Dados["complemento"]);
                    itemEncontrado.Endereco.Cep = ObjectUtil.GetSafeString(Dados["cep"]);
                    itemEncontrado.Endereco.Telefone = ObjectUtil.GetSafeString(Dados["telefone"]);
                    itemEncontrado.Licenca = ObjectUtil.GetSafeString(Dados["licenca"]);
                    // Only a real byte array is kept; a NULL column leaves LogoEmpresa null rather
                    // than an empty array.
                    itemEncontrado.LogoEmpresa = (Dados["logo_empresa"] == null || Dados["logo_empresa"] == DBNull.Value) ? null : (byte[])Dados["logo_empresa"];
                    itemEncontrado.VersaoDB = ObjectUtil.GetSafeInteger(Dados["versao_db"]);
                    itemEncontrado.LocalSalvamentoXML = ObjectUtil.GetSafeString(Dados["local_salvamento_xml"]);
                    itemEncontrado.DataInclusao = ObjectUtil.GetDateTimeDB(Dados["data_inclusao"]);
                    itemEncontrado.DataAlteracao = ObjectUtil.GetDateTimeDB(Dados["data_alteracao"]);
                    // These hold the "id - Login" texts built by the CONCAT columns. The user
                    // objects themselves are not loaded by this method.
                    itemEncontrado.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(Dados["usuario_inclusao"]);
                    itemEncontrado.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(Dados["usuario_alteracao"]);
                    itemEncontrado.Observacao = ObjectUtil.GetSafeString(Dados["Observacao"]);
                    // Inativo is read with GetBoolean on the bit column, not through the
                    // ObjectUtil helpers used for the other fields.
                    itemEncontrado.Inativo = Dados.GetBoolean("inativo");
                    Lista.Add(itemEncontrado);
                }

                // The reader and command are disposed only on the success path; on an exception
                // the finally block still closes the connection.
                Dados.Dispose();
                Comando.Dispose();
                // OfType<T>().ToList() copies the items into a new List<T>, which is the value
                // callers receive.
                return Lista.OfType<T>().ToList();
            }
            catch (Exception ex)
            {
                // The log message carries the full exception text, and the method returns an empty
                // list so callers can iterate without a null check.
                Utilitario.Log(String.Format("Ocorreu um problema ao selecionar a configuracao. Detalhes: {0}", ex.ToString()), true);
                return new List<T>();
            }
            finally
            {
                Conexao.Close();
            }
        }
    }
}
