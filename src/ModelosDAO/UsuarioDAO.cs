/*
 * Reads and writes rows of the usuario table over MySQL, in the database named by
 * AppInfo.Configuracao.Db_nome, and turns them into Usuario objects whose GrupoUsuario is loaded
 * through GrupoUsuarioDAO. The methods that talk to the database each create their own ConexaoDB
 * connection and close it in a finally block. Their catch blocks log through Utilitario.Log and
 * return null, default(T), false or an empty list. Read methods build SQL from the two SELECT
 * templates plus a caller-supplied condition string. CadastrarUsuarioPadrao seeds the SUPERVISOR
 * and ADMIN accounts and their groups, and Listar hides the supervisor row from ordinary listings.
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
using System.Windows.Forms;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Overrides the insert, update, delete and list operations of ModeloPadraoDAO for Usuario, and
    /// adds lookups by free SQL condition, a password update and seeding of the default accounts.
    /// </summary>
    public class UsuarioDAO : ModeloPadraoDAO
    {
        /// <summary>
        /// Base SELECT with {0} for the database name; the two self-joins on usuario produce text
        /// such as "3 - ADMIN" for the creator and the last editor, built from their id and Login.
        /// </summary>
        private const string consulta = @"SELECT  " +
                                               "usuario.Nome,  " +
                                               "usuario.Login,  " +
                                               "usuario.Senha,  " +
                                               "usuario.grupo_usuario_Id,  " +
                                               "usuario.id, " +
                                               "usuario.usuario_inclusao_id, " +
                                               "usuario.usuario_alteracao_id, " +
                                               "usuario.data_inclusao, " +
                                               "usuario.data_alteracao, " +
                                               "usuario.inativo, " +
                                               "usuario.observacao, " +
                                               "CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
                                               "CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
                                               
                                               "FROM {0}.usuario  " +

                                               "LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = usuario.usuario_inclusao_id  " +
                                               "LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = usuario.usuario_alteracao_id ";

        /// <summary>
        /// Same columns and joins as consulta, but it ends in WHERE so the caller's condition text
        /// is appended directly; that text must be a full condition, such as " usuario.Id = 5".
        /// </summary>
        private const string consultaFiltro = @"SELECT  " +
                                                     "usuario.Nome,  " +
                                                     "usuario.Login,  " +
                                                     "usuario.Senha,  " +
                                                     "usuario.grupo_usuario_Id,  " +
                                                     "usuario.id, " +
                                                     "usuario.usuario_inclusao_id, " +
                                                     "usuario.usuario_alteracao_id, " +
                                                     "usuario.data_inclusao, " +
                                                     "usuario.data_alteracao, " +
                                                     "usuario.inativo, " +
                                                     "usuario.observacao, " +
                                                     "CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " +
                                                     "CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " +
                                               
                                                     "FROM {0}.usuario  " +

                                                     "LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = usuario.usuario_inclusao_id  " +
                                                     "LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = usuario.usuario_alteracao_id  WHERE ";

        public UsuarioDAO()
            : base()
        {
        }

        /// <summary>
        /// Creates the SUPERVISOR and ADMIN accounts, each with its own new group, only when no row
        /// with Login SUPERVISOR exists; when SUPERVISOR is present, ADMIN is neither checked nor
        /// created here, even if it is missing.
        /// </summary>
        public void CadastrarUsuarioPadrao()
        {
            // GetUsuario with a filter does not exclude the supervisor, unlike Listar, so this
            // finds it if present.
            Usuario usuarioBD = this.GetUsuario(" usuario.Login = 'SUPERVISOR'");

            if (usuarioBD == null)
            {
                Usuario usuario = new Usuario();
                usuario.Nome = "SUPERVISOR";
                usuario.Login = "SUPERVISOR";
                usuario.Senha = "SENHA_SUPERVISOR_PLACEHOLDER";
                usuario.Observacao = "USUÁRIO PADRÃO DE ACESSO AO SISTEMA";
                usuario.DataInclusao = DateTime.Now;
                usuario.Inativo = false;

                // The saved result is discarded, so the new row's Id is obtained below by reading
                // it back.
                usuario.Salvar<Usuario>();

                GrupoUsuario grupoUsuario = new GrupoUsuario();
                GrupoUsuarioDAO daoGrupoUsuario = new GrupoUsuarioDAO();
                grupoUsuario.Nome = "APLICAÇÃO";
                grupoUsuario.Observacao = "GRUPO PADRÃO DE ACESSO À APLICAÇÃO";
                grupoUsuario.UsuarioInclusao = usuario;

                // Reads the row back by login and by the Criptografar form of the password, the
                // form Inserir writes to Senha; the group is saved only after this, with
                // UsuarioInclusao still pointing at the in-memory object set above.
                usuario = this.GetUsuario(string.Format(" usuario.Login = 'SUPERVISOR' AND usuario.Senha = '{0}'", Utilitario.Criptografar("SENHA_SUPERVISOR_PLACEHOLDER")));
                grupoUsuario = grupoUsuario.Salvar<GrupoUsuario>();
                // The group is re-read by the Id that Salvar returned and attached to the user,
                // who is then saved again carrying that group.
                usuario.GrupoUsuario = daoGrupoUsuario.GetGrupoUsuario(string.Format(" grupo_usuario.Id = {0}", grupoUsuario.Id));

                usuario.Salvar<Usuario>();

                //
                // CRIANDO USUÁRIO ADMINISTRAÇÃO
                //
                usuario = new Usuario();
                usuario.Nome = "ADMINISTRADOR";
                usuario.Login = "ADMIN";
                usuario.Senha = "ADMIN";
                usuario.Observacao = "USUÁRIO PADRÃO";
                usuario.DataInclusao = DateTime.Now;
                usuario.Inativo = false;

                // As with the supervisor, the save result is not kept; the ADMIN row is read back
                // below before its group is attached.
                usuario.Salvar<Usuario>();

                GrupoUsuario grupoUsuarioAdministracao = new GrupoUsuario();
                GrupoUsuarioDAO daoGrupoUsuarioAdministracao = new GrupoUsuarioDAO();
                grupoUsuarioAdministracao.Nome = "ADMINISTRAÇÃO";
                grupoUsuarioAdministracao.Observacao = "GRUPO PADRÃO DE ACESSO À APLICAÇÃO";
                grupoUsuarioAdministracao.UsuarioInclusao = usuario;

                // Read back by login and encrypted password, as for the supervisor.
                usuario = this.GetUsuario(string.Format(" usuario.Login = 'ADMIN' AND usuario.Senha = '{0}'", Utilitario.Criptografar("ADMIN")));
                grupoUsuarioAdministracao = grupoUsuarioAdministracao.Salvar<GrupoUsuario>();
                usuario.GrupoUsuario = daoGrupoUsuarioAdministracao.GetGrupoUsuario(string.Format(" grupo_usuario.Id = {0}", grupoUsuarioAdministracao.Id));

                usuario.Salvar<Usuario>();
            }
        }

        /// <summary>
        /// Takes the id as an object so that a value read straight from a data reader can be
        /// passed, DBNull included. With usuarioComGrupo false, the GetUsuario overload that leaves
        /// the group unloaded is used instead.
        /// </summary>
        public Usuario GetUsuarioRegistro(object buscarUsuario, bool usuarioComGrupo = true)
        {
            // DBNull becomes -1 because Convert.ToInt32 throws on DBNull; a value of 7 gives the
            // condition " usuario.Id = 7".
            string idUsuario = string.Format(" usuario.Id = {0}", buscarUsuario == DBNull.Value ? -1 : Convert.ToInt32(buscarUsuario));

            if (usuarioComGrupo)
            {
                return this.GetUsuario(idUsuario);
            }

            // !usuarioComGrupo is true on this path, which selects the overload that skips
            // GrupoUsuario and sets UsuarioInclusao and UsuarioAlteracao to null.
            return this.GetUsuario(idUsuario, !usuarioComGrupo);
        }

        /// <summary>
        /// Inserts a new user and returns the row as re-read through Selecionar, or default(T) on
        /// any failure; the passed object itself also receives the new Id, DataInclusao and
        /// UsuarioInclusao.
        /// </summary>
        public override T Inserir<T>(T modelo)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;

            try
            {
                // A model that is not a Usuario becomes null here, so the first property access
                // throws and ends in the catch, which logs and returns default(T).
                Usuario usuario = modelo as Usuario;
                MySqlCommand cmd = new MySqlCommand();

                cmd.Connection = conexao;
                cmd.CommandText = string.Format("INSERT INTO {0}.usuario(" +
                                                    "Nome, " +
                                                    "Login, " +
                                                    "Senha, " +
                                                    "grupo_usuario_Id, " +
                                                    "data_inclusao, " +
                                                    "data_alteracao, " +
                                                    "usuario_alteracao_id, " +
                                                    "usuario_inclusao_id, " +
                                                    "Observacao, " +
                                                    "Inativo) " +
                                                "VALUES( " +
                                                    "?Nome, " +
                                                    "?Login, " +
                                                    "?Senha, " +
                                                    "?grupo_usuario_Id, " +
                                                    "?DataInclusao, " +
                                                    "?DataAlteracao, " +
                                                    "?UsuarioAlteracao, " +
                                                    "?UsuarioInclusao, " +
                                                    "?observacao, " +
                                                    "?inativo);", AppInfo.Configuracao.Db_nome);

                cmd.Parameters.Add("?Nome", MySqlDbType.VarChar, 255, "Nome").Value = usuario.Nome;
                cmd.Parameters.Add("?Login", MySqlDbType.VarChar, 255, "Login").Value = usuario.Login;
                // Only the Criptografar result is stored, which is why the lookups in
                // CadastrarUsuarioPadrao and Listar compare Senha against Criptografar of a
                // literal.
                cmd.Parameters.Add("?Senha", MySqlDbType.VarChar, 255, "Senha").Value = Utilitario.Criptografar(usuario.Senha);

                if (usuario.GrupoUsuario == null)
                    cmd.Parameters.Add("?grupo_usuario_Id", MySqlDbType.Int32, 11, "grupo_usuario_Id").Value = DBNull.Value;
                else
                    cmd.Parameters.Add("?grupo_usuario_Id", MySqlDbType.Int32, 11, "grupo_usuario_Id").Value = usuario.GrupoUsuario.Id;

                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = usuario.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.Text, Int32.MaxValue, "observacao").Value = usuario.Observacao;

                // The creator is the logged-in user, or NULL when nobody is logged in.
                if (AppInfo.UsuarioLogado == null)
                    cmd.Parameters.Add("?UsuarioInclusao", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = DBNull.Value;
                else
                    cmd.Parameters.Add("?UsuarioInclusao", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;

                // A new row has no editor or edit date yet, so both start NULL.
                cmd.Parameters.Add("?UsuarioAlteracao", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                cmd.Parameters.Add("?DataInclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                cmd.Parameters.Add("?DataAlteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;

                conexao.Open();

                cmd.ExecuteNonQuery();

                // LastInsertedId is the key generated by this insert on this connection, narrowed
                // to int.
                usuario.Id = (int)cmd.LastInsertedId;
                usuario.DataInclusao = DateTime.Now;
                usuario.UsuarioInclusao = AppInfo.UsuarioLogado;

                cmd.Dispose();
                // Re-reads by table name and Id, for example " usuario.id = 12" when
                // nome_tabela_banco_dados is usuario, so the caller receives what the database
                // stored rather than the local copy.
                return (T)Convert.ChangeType(this.Selecionar<Usuario>(string.Format(" {0}.id = {1}", usuario.nome_tabela_banco_dados, usuario.Id)), typeof(T));
            }
            catch (Exception exc)
            {
                // A duplicate-key error is recognised only by the words DUPLICATE ENTRY in its
                // message and is reported in a dialog instead of being logged; any other error
                // goes to the log.
                if (exc.Message.ToUpper().Contains("DUPLICATE ENTRY"))
                {
                    Utilitario.Mensagem("Welletra - Usuário", "Usuário já cadastrado.", Properties.Resources.information_bola_azul, DialogResult.OK);
                }
                else
                {
                    Utilitario.Log(string.Format("Ocorreu um problema ao inserir o usuário. Detalhes: {0}", exc.ToString()), true);
                }

                return default(T);
            }
            finally
            {
                // Runs on success and on failure alike, after the return value has been computed.
                conexao.Close();
            }
        }

        /// <summary>
        /// Writes Senha, Observacao and Inativo plus the edit stamp for the row with usuario.Id.
        /// Returns true once the UPDATE runs, even if no row matched, and false after logging any
        /// error.
        /// </summary>
        public bool AtualizarSenha<T>(T modelo)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;

            try
            {
                Usuario usuario = modelo as Usuario;
                MySqlCommand cmd = new MySqlCommand();

                cmd.Connection = conexao;
                cmd.CommandText = string.Format("UPDATE {0}.usuario SET " +
                                                    "Senha = ?Senha, " +
                                                    "data_alteracao = ?data_alteracao, " +
                                                    "usuario_alteracao_id = ?usuario_alteracao, " +
                                                    "Observacao = ?observacao, " +
                                                    "Inativo = ?inativo " +
                                                "WHERE Id = ?id", AppInfo.Configuracao.Db_nome);

                // The value is written as passed, not run through Criptografar as Inserir does, so
                // the caller must supply it already in the stored form.
                cmd.Parameters.Add("?Senha", MySqlDbType.VarChar, 255, "Senha").Value = usuario.Senha;
                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = usuario.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.Text, Int32.MaxValue, "observacao").Value = usuario.Observacao;

                // The cast to object lets both branches of the conditional share one type, DBNull
                // or the boxed Id.
                cmd.Parameters.Add("?usuario_alteracao", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado == null ? (object)DBNull.Value : AppInfo.UsuarioLogado.Id;
                cmd.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;

                cmd.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = usuario.Id;

                conexao.Open();

                cmd.ExecuteNonQuery();

                // The passed object is updated in place to match what was written, since no
                // re-read follows.
                usuario.DataAlteracao = DateTime.Now;
                usuario.UsuarioAlteracao = AppInfo.UsuarioLogado;

                cmd.Dispose();
                return true;
            }
            catch (Exception exc)
            {
                Utilitario.Log(string.Format("Ocorreu um erro ao atualizar a senha do usuário. Detalhes: {0}", exc.ToString()), true);
                return false;
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Updates Nome, Login, group, Observacao and Inativo for usuario.Id and leaves Senha
        /// unchanged; in this class the password changes only through AtualizarSenha. Returns the
        /// same object with its edit stamp set, or default(T) after logging an error.
        /// </summary>
        public override T Atualizar<T>(T modelo)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;

            try
            {
                Usuario usuario = modelo as Usuario;
                MySqlCommand cmd = new MySqlCommand();

                cmd.Connection = conexao;
                cmd.CommandText = string.Format("UPDATE {0}.usuario SET " +
                                                    "Nome = ?Nome, " +
                                                    "Login = ?Login, " +
                                                    "grupo_usuario_Id = ?GrupoUsuario, " +
                                                    "data_alteracao = ?data_alteracao, " +
                                                    "usuario_alteracao_id = ?UsuarioAlteracao, " +
                                                    "Observacao = ?Observacao, " +
                                                    "Inativo = ?Inativo " +
                                                "WHERE Id = ?id", AppInfo.Configuracao.Db_nome);

                cmd.Parameters.Add("?Nome", MySqlDbType.VarChar, 255, "Nome").Value = usuario.Nome;
                cmd.Parameters.Add("?Login", MySqlDbType.VarChar, 255, "Login").Value = usuario.Login;
                cmd.Parameters.Add("?Senha", MySqlDbType.VarChar, 255, "Senha").Value = usuario.Senha;

                // Clearing GrupoUsuario writes NULL to grupo_usuario_Id.
                if (usuario.GrupoUsuario == null)
                    cmd.Parameters.Add("?GrupoUsuario", MySqlDbType.Int32, 11, "grupo_usuario_Id").Value = DBNull.Value;
                else
                    cmd.Parameters.Add("?GrupoUsuario", MySqlDbType.Int32, 11, "grupo_usuario_Id").Value = usuario.GrupoUsuario.Id;

                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = usuario.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.Text, Int32.MaxValue, "observacao").Value = usuario.Observacao;

                cmd.Parameters.Add("?UsuarioAlteracao", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado == null ? (object)DBNull.Value : AppInfo.UsuarioLogado.Id;
                cmd.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;

                cmd.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = usuario.Id;

                conexao.Open();

                cmd.ExecuteNonQuery();

                usuario.DataAlteracao = DateTime.Now;
                usuario.UsuarioAlteracao = AppInfo.UsuarioLogado;

                cmd.Dispose();
                // Convert.ChangeType returns the same object when T is Usuario; it is not
                // reloaded, so the joined creator and editor text keeps its old values.
                return (T)Convert.ChangeType(usuario, typeof(T));
            }
            catch (Exception exc)
            {
                Utilitario.Log(string.Format("Ocorreu um erro ao atualizar os dados do usuário. Detalhes: {0}", exc.ToString()), true);

                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Deletes the user with usuario.Id, or, with update true, marks it inactive after telling
        /// the user in a dialog; either way the row is then read back through Selecionar and that
        /// result is returned.
        /// </summary>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;

            try
            {
                Usuario usuario = modelo as Usuario;

                // The Id is formatted straight into the SQL; {1} is the database name and {0} the
                // Id, for example DELETE FROM db.usuario WHERE Id = 4.
                if (!update)
                    this.dmlSQL = string.Format("DELETE FROM {1}.usuario WHERE Id = {0}", usuario.Id, AppInfo.Configuracao.Db_nome);
                else
                {
                    // The dialog appears before the UPDATE runs, so it shows even if the update
                    // then fails.
                    Utilitario.Mensagem("Welletra DF-e - Usuário", string.Format("Atenção o usuário {0} não será excluído, tornará um usuário inativo.", usuario.Nome), Properties.Resources.information_bola_azul, DialogResult.OK);
                    // Soft delete: only inativo changes, so rows in other tables that point at
                    // this user stay valid.
                    this.dmlSQL = string.Format("UPDATE {1}.usuario SET inativo = 1 WHERE Id = {0}", usuario.Id, AppInfo.Configuracao.Db_nome);
                }

                if (conexao.State == System.Data.ConnectionState.Closed)
                    conexao.Open();

                MySqlCommand cmd = new MySqlCommand(dmlSQL, conexao);
                cmd.ExecuteNonQuery();
                cmd.Dispose();

                usuario = this.Selecionar<Usuario>(string.Format(" {0}.Id = {1}", usuario.nome_tabela_banco_dados, usuario.Id));

                return (T)Convert.ChangeType(usuario, typeof(T));
            }
            catch (Exception exc)
            {
                // A MySQL error whose message contains REFERENCES, as a foreign-key refusal does,
                // makes the method call itself with update true, so a user still referenced
                // elsewhere is inactivated instead of deleted. The retry takes the UPDATE branch
                // with its own ConexaoDB, while this call's connection closes in finally.
                if (exc is MySqlException)
                {
                    if (exc.Message.Contains("REFERENCES"))
                    {
                        return this.Deletar<T>(modelo, true);
                    }
                }

                // Any other error is logged and yields default(T).
                DalneBex.Utilitarios.Utilitario.Log(string.Format("Ocorreu um problema ao excluir o usuário. Detalhes: {0}", exc.ToString()), true);

                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Adds nothing to the base lookup; Inserir and Deletar re-read their rows through it.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
        }

        /// <summary>
        /// Returns every user that matches the optional condition, excluding the supervisor, with
        /// groups loaded. The list is empty on error, and also when T is not Usuario, because
        /// OfType drops objects of other types.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;
            try
            {
                conexao.Open();

                IList listaRetorno = new List<T>();

                MySqlCommand cmd = null;

                if (string.IsNullOrEmpty(filtro))
                {
                    // consulta already holds {0}, so the appended text adds {1} for the encrypted
                    // supervisor password; a row is hidden if its Login is SUPERVISOR or if its
                    // Senha equals that value.
                    this.dmlSQL = string.Format(consulta + " WHERE usuario.Login <> 'SUPERVISOR' AND usuario.Senha <> '{1}'", AppInfo.Configuracao.Db_nome, Utilitario.Criptografar("SENHA_SUPERVISOR_PLACEHOLDER"));
                    cmd = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    // With a filter, the exclusion comes first and ends in AND, so the caller's
                    // text is appended as the last condition, for example " usuario.Inativo = 0".
                    this.dmlSQL = string.Format(consultaFiltro + " usuario.Login <> 'SUPERVISOR' AND usuario.Senha <> '{1}' AND ", AppInfo.Configuracao.Db_nome, Utilitario.Criptografar("SENHA_SUPERVISOR_PLACEHOLDER"));
                    cmd = new MySqlCommand(dmlSQL + filtro, conexao);
                }


                MySqlDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    Usuario usuario = new Usuario();

                    usuario.Id = reader.GetInt32("Id");
                    usuario.Nome = ObjectUtil.GetSafeString(reader["Nome"]);
                    usuario.Login = ObjectUtil.GetSafeString(reader["Login"]);
                    usuario.Senha = ObjectUtil.GetSafeString(reader["Senha"]);
                    usuario.DataInclusao = ObjectUtil.GetDateTimeDB(reader["data_inclusao"]);
                    usuario.DataAlteracao = ObjectUtil.GetDateTimeDB(reader["data_alteracao"]);
                    usuario.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(reader["usuario_inclusao"]);
                    usuario.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(reader["usuario_alteracao"]);
                    usuario.Observacao = ObjectUtil.GetSafeString(reader["Observacao"]);
                    usuario.Inativo = ObjectUtil.ToBoolean(reader["Inativo"]);

                    GrupoUsuarioDAO daoGrupoUsuario = new GrupoUsuarioDAO();
                    // Each row costs one extra group query through a new GrupoUsuarioDAO; a NULL
                    // grupo_usuario_Id asks for Id -1, and the row gets whatever Selecionar
                    // returns for that.
                    usuario.GrupoUsuario = daoGrupoUsuario.Selecionar<GrupoUsuario>(string.Format(" grupo_usuario.Id = {0}", reader["grupo_usuario_Id"] == DBNull.Value ? -1 : reader.GetInt32("grupo_usuario_Id")));

                    listaRetorno.Add(usuario);
                }

                reader.Dispose();

                cmd.Dispose();

                return listaRetorno.OfType<T>().ToList();
            }
            catch (Exception exc)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o usuário. Detalhes: {0}", exc.ToString()), true);

                return new List<T>();
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Returns the first user that matches the condition, or null when none match or an error
        /// is logged. Unlike Listar it does not hide the supervisor, and an empty condition reads
        /// the whole table and keeps only the first row.
        /// </summary>
        public Usuario GetUsuario(string filtro)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;
            try
            {
                conexao.Open();

                IList listaRetorno = new List<Usuario>();

                MySqlCommand cmd = null;

                if (string.IsNullOrEmpty(filtro))
                {
                    this.dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    // The caller's text follows WHERE directly, for example " usuario.Login =
                    // 'ADMIN'".
                    this.dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, conexao);
                }


                MySqlDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    Usuario usuario = new Usuario();

                    usuario.Id = reader.GetInt32("Id");
                    usuario.Nome = ObjectUtil.GetSafeString(reader["Nome"]);
                    usuario.Login = ObjectUtil.GetSafeString(reader["Login"]);
                    usuario.Senha = ObjectUtil.GetSafeString(reader["Senha"]);
                    usuario.DataInclusao = ObjectUtil.GetDateTimeDB(reader["data_inclusao"]);
                    usuario.DataAlteracao = ObjectUtil.GetDateTimeDB(reader["data_alteracao"]);
                    usuario.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(reader["usuario_inclusao"]);
                    usuario.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(reader["usuario_alteracao"]);
                    usuario.Observacao = ObjectUtil.GetSafeString(reader["Observacao"]);
                    usuario.Inativo = ObjectUtil.ToBoolean(reader["Inativo"]);

                    GrupoUsuarioDAO daoGrupoUsuario = new GrupoUsuarioDAO();
                    // Groups are loaded with GetGrupoUsuario here, while Listar uses Selecionar;
                    // NULL again maps to Id -1.
                    usuario.GrupoUsuario = daoGrupoUsuario.GetGrupoUsuario(string.Format(" grupo_usuario.Id = {0}", reader["grupo_usuario_Id"] == DBNull.Value ? -1 : reader.GetInt32("grupo_usuario_Id")));

                    listaRetorno.Add(usuario);
                }

                reader.Dispose();

                cmd.Dispose();

                // Every matching row is read and built, but only the first is returned, in
                // whatever order the database yields them, since the query has no ORDER BY.
                return listaRetorno.OfType<Usuario>().ToList().FirstOrDefault();
            }
            catch (Exception exc)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o usuário no método privado. Detalhes: {0}", exc.ToString()), true);

                return null;
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Same lookup and return rules as GetUsuario(string), but rows are built without
        /// GrupoUsuario, with UsuarioInclusao and UsuarioAlteracao null and the joined creator and
        /// editor text left unread; GetUsuarioRegistro uses it when no group is wanted.
        /// </summary>
        public Usuario GetUsuario(string filtro, bool semGrupoUsuario)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;
            try
            {
                conexao.Open();

                IList listaRetorno = new List<Usuario>();

                MySqlCommand cmd = null;

                if (string.IsNullOrEmpty(filtro))
                {
                    this.dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    this.dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, conexao);
                }


                MySqlDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    Usuario usuario = new Usuario();

                    usuario.Id = reader.GetInt32("Id");
                    usuario.Nome = ObjectUtil.GetSafeString(reader["Nome"]);
                    usuario.Login = ObjectUtil.GetSafeString(reader["Login"]);
                    usuario.Senha = ObjectUtil.GetSafeString(reader["Senha"]);
                    usuario.DataInclusao = ObjectUtil.GetDateTimeDB(reader["data_inclusao"]);
                    usuario.DataAlteracao = ObjectUtil.GetDateTimeDB(reader["data_alteracao"]);
                    // Neither the related users nor their ids are read, so both references stay
                    // null.
                    usuario.UsuarioInclusao = null;
                    usuario.UsuarioAlteracao = null;
                    usuario.Observacao = ObjectUtil.GetSafeString(reader["Observacao"]);
                    usuario.Inativo = ObjectUtil.ToBoolean(reader["Inativo"]);

                    listaRetorno.Add(usuario);
                }

                reader.Dispose();

                cmd.Dispose();

                return listaRetorno.OfType<Usuario>().ToList().FirstOrDefault();
            }
            catch (Exception exc)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o usuário no método privado. Detalhes: {0}", exc.ToString()), true);

                return null;
            }
            finally
            {
                conexao.Close();
            }
        }
    }
}
