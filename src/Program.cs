/*
 * Loads the application configuration into AppInfo, prepares the database, then runs the main
 * form's message loop, in that order.
 */
using System;
using System.Windows.Forms;
using DalneBex.DB;
using DalneBex.Utilitarios;

namespace DalneBex
{
    static class Program
    {
        /// <summary>
        /// Ponto de entrada da aplicação.
        /// </summary>
        [STAThread]
        static void Main()
        {
            AppInfo.Configuracao = AppConfiguracao.CarregarConfiguracao();
            ConexaoDB.PrepararBanco();
            Application.Run(new frmPrincipal());
        }
    }
}
