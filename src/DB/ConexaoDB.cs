using MySql.Data.MySqlClient;
using DalneBex.Utilitarios;
using DalneBex.ModelosDAO;
using DalneBex.Properties;

namespace DalneBex.DB
{
    /// <summary>
    /// Monta a conexão com o banco de dados a partir da configuração carregada em AppInfo.
    /// </summary>
    public class ConexaoDB
    {
        /// <summary>
        /// Servidor e porta escolhidos (Db_servidor, Db_porta_mysql); sem servidor escolhido vale a
        /// primeira conexão cadastrada na tela de conexões.
        /// </summary>
        private static AppConfiguracao.Conexoes ServidorEscolhido(AppConfiguracao config)
        {
            if (!config.Db_servidor.StringIsNullOrEmptyOrWhiteSpace() || config.ListaConexoes.Count == 0)
                return new AppConfiguracao.Conexoes { Servidor = config.Db_servidor, Porta = config.Db_porta_mysql };
            return config.ListaConexoes[0];
        }

        /// <summary>
        /// Conexão (fechada) com o banco de dados Db_nome.
        /// </summary>
        public MySqlConnection Conexao
        {
            get
            {
                AppConfiguracao config = AppInfo.Configuracao;
                AppConfiguracao.Conexoes servidor = ServidorEscolhido(config);
                return new MySqlConnection(string.Format(config.StringConexaoComBancoPorta,
                    servidor.Servidor, servidor.Porta, config.Db_usuario, config.Db_senha,
                    config.Db_nome, config.Db_cmd_timeout, config.Db_con_timeout));
            }
        }

        /// <summary>
        /// Conexão (fechada) com o servidor, sem banco de dados, usada para criar o banco.
        /// </summary>
        public MySqlConnection ConexaoSemBanco
        {
            get
            {
                AppConfiguracao config = AppInfo.Configuracao;
                AppConfiguracao.Conexoes servidor = ServidorEscolhido(config);
                return new MySqlConnection(string.Format(config.StringConexaoSemBancoPorta,
                    servidor.Servidor, servidor.Porta, config.Db_usuario, config.Db_senha,
                    config.Db_cmd_timeout, config.Db_con_timeout));
            }
        }

        /// <summary>
        /// Preparação do início: cria o banco Db_nome e as tabelas que faltam e cadastra os
        /// usuários padrão. Numa segunda execução nada muda.
        /// </summary>
        public static void PrepararBanco()
        {
            ConexaoDB conexaoDB = new ConexaoDB();
            using (MySqlConnection conexao = conexaoDB.ConexaoSemBanco)
            {
                conexao.Open();
                new MySqlCommand(string.Format("CREATE DATABASE IF NOT EXISTS `{0}`;", AppInfo.Configuracao.Db_nome), conexao).ExecuteNonQuery();
            }
            using (MySqlConnection conexao = conexaoDB.Conexao)
            {
                conexao.Open();
                foreach (string script in new[] { Resources.CreateUsuario, Resources.CreateGrupoUsuario, Resources.CreateCidade,
                                                  Resources.CreateEmpresa, Resources.CreateConfiguracao, Resources.CreateCertificado,
                                                  Resources.CreateLogCaptcha, Resources.CreateDFeBaixado, Resources.CreateRetornoWS,
                                                  Resources.CreateRelatorioCustomizado, Resources.CreateScriptAdaptacao })
                    new MySqlCommand(script, conexao).ExecuteNonQuery();
            }
            new UsuarioDAO().CadastrarUsuarioPadrao();
        }
    }
}
