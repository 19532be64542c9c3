/*
 * Loads, defaults and saves the application's settings as an XML file named config in the startup
 * folder, and also supplies connection-string templates and fixed database credentials.
 * CarregarConfiguracao is the entry point. When the file is absent, it builds an instance with
 * default folders, timeouts and one local connection, writes it with Salvar, opens frmConexao on
 * it, and then reads the file back through LerArquivoConfiguracao. Both the write and the read use
 * XmlSerializer with the system default encoding, so only public read/write properties make the
 * round trip. The get-only credentials and templates come from code or appSettings and are never
 * written to the file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Configuration;

using System.Xml.Serialization;
using System.Windows.Forms;
using DalneBex.Modelos;

namespace DalneBex.Utilitarios
{
    /// <summary>
    /// XmlSerializer creates instances through the public parameterless constructor below.
    /// CarregarConfiguracao is the usual way to get a loaded instance.
    /// </summary>
    public class AppConfiguracao
    {
        #region > Variaveis Privadas
        //arquivo de configuração
        private const string nomeArquivoConfiguracao = "config";
        //Conexao com o Banco de Dados
        private string _diretorioLog = null;
        private string _diretorioScript = null;

        private string _db_servidor = null;
        private string _db_porta_mysql = null;

        /// <summary>
        /// The timeouts are kept as strings so that a blank or missing value in the file can be
        /// detected; CarregarConfiguracao replaces such values with "90".
        /// </summary>
        private string _db_cmd_timeout;

        private string _db_con_timeout;

        private string _tema_App = null;
        private string _imagem_aplicacao = null;
        /// <summary>
        /// An enum rather than a reference, so when the file omits it, it stays ImageLayout.None
        /// instead of null.
        /// </summary>
        private ImageLayout _image_layout;

        private string _dirRelatorio = null;
        private string _dir_bkp = null;
        private string _dir_verificar_seq_dfe = null;
        private string _dir_armazenamento_dfe = null;
        private string _dir_danfe = null;

        private bool _GerarDANFEDACTE = false;
        private int _TempoVerificarDownload = 0;
        private bool _BaixarNFeCancelada = false;
        private bool _BaixarNFeBaixada = false;

        // parametro da empresa selecionada
        private Configuracao parametro;
        #endregion
        #region > Variaveis Publicas

        /// <summary>
        /// The constructor creates it empty, so the first-run branch can Add to it directly; it is
        /// serialized as a list of Conexoes elements.
        /// </summary>
        public List<Conexoes> ListaConexoes { get; set; }

        #endregion
        #region Transferencia
        public string DiretorioLog
        {
            set { _diretorioLog = value; }
            get { return _diretorioLog; }
        }
        public string DiretorioScript
        {
            set { _diretorioScript = value; }
            get { return _diretorioScript; }
        }
        //Conexão
        public string Db_servidor
        {
            set { _db_servidor = value; }
            get { return _db_servidor; }
        }

        public string Db_porta_mysql
        {
            set { _db_porta_mysql = value; }
            get { return _db_porta_mysql; }
        }


        /// <summary>
        /// These templates are meant for string.Format. The four variants differ only in whether
        /// Port and database appear, and that shifts every later placeholder index.
        /// </summary>
        public string StringConexaoSemBanco
        {
            // The password placeholder sits inside single quotes, so a password containing a
            // semicolon stays one value in the connection string.
            get { return "server={0};User Id={1};password='{2}';default command timeout={3};Connection Timeout={4};"; }
        }

        public string StringConexaoComBanco
        {
            get { return "server={0};User Id={1};password='{2}';database={3};default command timeout={4};Connection Timeout={5};"; }
        }

        public string StringConexaoComBancoPorta
        {
            // Example: string.Format(StringConexaoComBancoPorta, "localhost", "3306", Db_usuario,
            // Db_senha, Db_nome, "90", "90") yields "server=localhost;Port=3306;...;default
            // command timeout=90;Connection Timeout=90;".
            get { return "server={0};Port={1};User Id={2};password='{3}';database={4};default command timeout={5};Connection Timeout={6};"; }
        }

        public string StringConexaoSemBancoPorta
        {
            get { return "server={0};Port={1};User Id={2};password='{3}';default command timeout={4};Connection Timeout={5};"; }
        }


        public string Db_usuario
        {
            // Being get-only, it is neither written to nor read from the config file.
            get { return "welletra"; }
        }

        /// <summary>
        /// Read from the "Db_senha" appSettings entry of the executable's configuration file
        /// (App.config), so the password can be changed without rebuilding.
        /// </summary>
        public string Db_senha
        {
            // Returns null when the key is absent from appSettings.
            get { return ConfigurationManager.AppSettings["Db_senha"]; }
        }
        public string Db_nome
        {
            get { return "welletra"; }
        }



        //Aplicação
        public string Tema_App
        {
            set { _tema_App = value; }
            get { return _tema_App; }
        }
        public string Imagem_aplicacao
        {
            set { _imagem_aplicacao = value; }
            get { return _imagem_aplicacao; }
        }
        public ImageLayout Image_layout
        {
            set { _image_layout = value; }
            get { return _image_layout; }
        }


        //DIRETORIOS
        public string DirRelatorio
        {
            set { _dirRelatorio = value; }
            get { return _dirRelatorio; }
        }

        public string DirBKP
        {
            set { _dir_bkp = value; }
            get { return _dir_bkp; }
        }

        public string DirVerificarSeqDFe
        {
            set { _dir_verificar_seq_dfe = value; }
            get { return _dir_verificar_seq_dfe; }
        }

        public string DirArmazenamentoDFe
        {
            set { _dir_armazenamento_dfe = value; }
            get { return _dir_armazenamento_dfe; }
        }

        // propriedade que recebe e transfere o objeto empresa selecionada
        public Configuracao Parametro
        {
            // Being public read/write, this object is written into the config file with the rest
            // of the settings whenever Salvar runs.
            set { parametro = value; }
            get { return parametro; }
        }

        public string DirDanfe
        {
            set { _dir_danfe = value; }
            get { return _dir_danfe; }
        }

        public bool GerarDANFEDACTE
        {
            set { _GerarDANFEDACTE = value; }
            get { return _GerarDANFEDACTE; }
        }
        public int TempoVerificarDownload
        {
            set { _TempoVerificarDownload = value; }
            get { return _TempoVerificarDownload; }
        }
        public bool BaixarNFeCancelada
        {
            set { _BaixarNFeCancelada = value; }
            get { return _BaixarNFeCancelada; }
        }
        public bool BaixarNFeBaixada
        {
            set { _BaixarNFeBaixada = value; }
            get { return _BaixarNFeBaixada; }
        }
        #endregion

        public string Db_cmd_timeout
        {
            set { _db_cmd_timeout = value; }
            get { return _db_cmd_timeout; }
        }

        public string Db_con_timeout
        {
            get { return _db_con_timeout; }
            set { _db_con_timeout = value; }
        }



        private static String diretorioCompletoConfiguracao
        {
            // Example: with the executable in C:\App, this resolves to C:\App\config.
            get { return Path.Combine(Application.StartupPath, AppConfiguracao.nomeArquivoConfiguracao); }
        }

        /// <summary>
        /// The _Liberacao members form a second, fixed connection profile; all of them are
        /// get-only, so none of them reaches the config file.
        /// </summary>
        public string Db_servidor_Liberacao
        {
            get { return "203.0.113.10"; }
        }
        public string Db_porta_mysql_Liberacao
        {
            get { return "3307"; }
        }
        public string Db_usuario_Liberacao
        {
            get { return "liberacao"; }
        }
        public string Db_senha_Liberacao
        {
            get { return "<DB_PASSWORD_LIBERACAO>"; }
        }
        public string Db_nome_Liberacao
        {
            get { return "liberacao"; }
        }

        public string Db_cmd_timeout_Liberacao
        {
            get { return "90"; }
            
        }

        public string Db_con_timeout_Liberacao
        {
            get { return "90"; }
        }
        public static AppConfiguracao CarregarConfiguracao()
        {
            AppConfiguracao retorno = null;

            // A missing file triggers first-run setup; when the file exists, execution goes
            // straight to the read below.
            if (!File.Exists(diretorioCompletoConfiguracao))
            {
                retorno = new AppConfiguracao();

                retorno.Db_porta_mysql = "3306";
                retorno.Db_servidor = string.Empty;
                retorno.DiretorioLog = Path.Combine(Application.StartupPath, "Logs");
                retorno.DiretorioScript = Path.Combine(Application.StartupPath, "SQL");
                retorno.Tema_App = "DevExpress Style";
                retorno.Imagem_aplicacao = string.Empty;
                retorno.Image_layout = ImageLayout.None;
                // Relies on the constructor having created ListaConexoes; without it this line
                // would throw NullReferenceException.
                retorno.ListaConexoes.Add(new Conexoes() { Servidor = "localhost", Porta = "3306", NomeConexao = "Conexão local padrão" });
                retorno.DirRelatorio = Path.Combine(Application.StartupPath, "Relatorio");
                retorno.DirBKP = Path.Combine(Application.StartupPath, "Backup");
                retorno.DirVerificarSeqDFe = Application.StartupPath;
                retorno.DirArmazenamentoDFe = Application.StartupPath;
                retorno.DirDanfe = Path.Combine(Application.StartupPath, "DANFE");
                retorno.GerarDANFEDACTE = false;
                retorno.TempoVerificarDownload = 0;
                retorno.BaixarNFeCancelada = false;
                retorno.BaixarNFeBaixada = false;
                // This is the same "90" default that the read path later applies to blank
                // timeouts.
                retorno.Db_cmd_timeout = "90";
                retorno.Db_con_timeout = "90";
                // The file is written before the dialog opens, so it exists even if the dialog
                // changes nothing; a failed write is only logged, and the read below then returns
                // null.
                retorno.Salvar();
                // The dialog receives the instance just written. The method still returns what the
                // file holds after the dialog closes, not this in-memory object.
                frmConexao frm = new frmConexao(retorno);
                frm.ShowDialog();
            }

            // This read runs on every call, including first run, so the returned object always
            // reflects the file's content.
            retorno = LerArquivoConfiguracao<AppConfiguracao>(diretorioCompletoConfiguracao);

            // Null means the file could not be read or parsed; the caller receives null unchanged.
            if (retorno != null)
            {
                // Example: a file without a Db_cmd_timeout element deserializes it as null, and
                // this check sets it to "90".
                if (Utilitario.StringIsNullOrEmptyOrWhiteSpace(retorno.Db_cmd_timeout))
                    retorno.Db_cmd_timeout = "90";

                if (Utilitario.StringIsNullOrEmptyOrWhiteSpace(retorno.Db_con_timeout))
                    retorno.Db_con_timeout = "90";
            }

            return retorno;
        }


        /// <summary>
        /// O método construtor é chamado implicitamente sempre que a classe for instanciada.
        /// Os construtores têm o mesmo nome da classe e não retornam valores, 
        /// nem mesmo void.
        /// </summary>
        public AppConfiguracao()
        {
            // Gives every instance, whether built here or by XmlSerializer, a non-null list before
            // anything is added to it.
            ListaConexoes = new List<Conexoes>();
        }
        /// <summary>
        /// O método destrutor é chamado implicitamente quando o objeto é destruido.
        /// É precedido pelo operador tilde (~). Este método não deve retornar valor nenhum
        /// não possui modificador de acesso e não recebe parâmetros.
        /// </summary>
        ~AppConfiguracao()
        {
        }

        public void Salvar()
        {
            // append is false, so the whole file is overwritten with the current state of this
            // instance.
            SalvarConfigurcao(diretorioCompletoConfiguracao, this, false);
        }

        private void SalvarConfigurcao<T>(string arquivo, T objeto, bool append = false) where T : new()
        {
            TextWriter textWriter = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // Encoding.Default must match the encoding the reader uses, or non-ASCII text such
                // as NomeConexao may be misread.
                textWriter = new StreamWriter(arquivo, append, Encoding.Default);
                serializer.Serialize(textWriter, objeto);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers of Salvar cannot tell that the save
                // failed.
                Utilitario.Log(String.Format("Ocorreu um erro ao salvar a configuracao. Detalhes: {0}", ex.ToString()), true);
            }
            finally
            {
                // Closing in finally releases the file handle even when Serialize throws, so a
                // later read can open the file.
                if (textWriter != null)
                    textWriter.Close();
            }
        }

        private static T LerArquivoConfiguracao<T>(string arquivo) where T : new()
        {
            TextReader textReader = null;

            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(T));
                textReader = new StreamReader(arquivo, Encoding.Default);
                // Returning inside try still runs the finally block, so the reader is closed on
                // success as well.
                return (T)deserializer.Deserialize(textReader);
            }
            catch (Exception e)
            {
                Utilitario.Log(String.Format("Ocorreu um erro ao ler o arquivo de configuração. Detalhes: {0}", e.ToString()), true);
                // For a reference type such as AppConfiguracao, default(T) is null, which
                // CarregarConfiguracao checks for.
                return default(T);
            }
            finally
            {
                if (textReader != null)
                    textReader.Close();
            }
        }

        #region -= Classes =-

        /// <summary>
        /// One saved server entry. It has only the implicit public parameterless constructor, which
        /// XmlSerializer needs to rebuild the list.
        /// </summary>
        public class Conexoes
        {
            private string _servidor;
            private string _porta;
            private string _nome_conexao;

            public string Servidor
            {
                get { return _servidor; }
                set { _servidor = value; }
            }

            public string Porta
            {
                get { return _porta; }
                set { _porta = value; }
            }
            public string NomeConexao
            {
                get { return _nome_conexao; }
                set { _nome_conexao = value; }
            }
            public override string ToString()
            {
                // Example: NomeConexao "Conexão local padrão" with Servidor "localhost" gives
                // "Conexão local padrão - localhost".
                return NomeConexao + " - " + Servidor;
            }
        }


        #endregion
    }
}
