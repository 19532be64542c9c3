using MySql.Data.MySqlClient;
using DalneBex.Utilitarios;

namespace DalneBex.DB
{
    /// <summary>
    /// Monta a conexão com o banco de dados a partir da configuração carregada em AppInfo.
    /// </summary>
    public class ConexaoDB
    {
        /// <summary>
        /// Conexão (fechada) com o banco de dados Db_nome.
        /// </summary>
        public MySqlConnection Conexao
        {
            get
            {
                AppConfiguracao config = AppInfo.Configuracao;
                return new MySqlConnection(string.Format(config.StringConexaoComBancoPorta,
                    config.Db_servidor, config.Db_porta_mysql, config.Db_usuario, config.Db_senha,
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
                return new MySqlConnection(string.Format(config.StringConexaoSemBancoPorta,
                    config.Db_servidor, config.Db_porta_mysql, config.Db_usuario, config.Db_senha,
                    config.Db_cmd_timeout, config.Db_con_timeout));
            }
        }
    }
}
