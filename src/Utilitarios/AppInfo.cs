using System;
using System.IO;
using DalneBex.Modelos;
using System.Windows.Forms;

namespace DalneBex.Utilitarios
{
    public static class AppInfo
    {
        /// <summary>
        /// A static field, not a constant, so it can be reassigned at run time.
        /// </summary>
        public static int VersaoBancoDados = 41;
        public static string VersaoApp { get; set; }

        public static DateTime DateExpiracaoLicenca { get; set; }

        public static int PacoteDownload { get; set; }
        public static int PacoteDownRestante { get; set; }

        public static string NumeroLicenca { get; set; }
        /// <summary>
        /// Computed once, when the class is first used, from the startup folder.
        /// </summary>
        public static String DiretorioLicenca = Path.Combine(Application.StartupPath, "Licenca");

        /// <summary>
        /// Armazena as informações de configuração da aplicação. 
        /// </summary>
        public static AppConfiguracao Configuracao { get; set; }

        /// <summary>
        /// Armazena o usuario que está logado para poder compartilhar as informações entre os diversos forms
        /// </summary>
        public static Usuario UsuarioLogado { get; set; }

        /// <summary>
        /// Armazena a informação de versão de teste ou não da aplicação
        /// </summary>
        public static bool VersaoTeste { get; set; }
    }
}
