using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalneBex.Utilitarios;

namespace DalneBex.Tests
{
    /// <summary>
    /// Test support: answers the program's modal dialogs from the test thread and points the
    /// configuration at this machine's database server.
    /// </summary>
    public static class Apoio
    {
        /// <summary>
        /// Runs the action; every modal window that opens meanwhile is handed to responder (on the
        /// test's own thread, through a WinForms timer), which closes it. The texts of each window
        /// (title and labels) are returned in order.
        /// </summary>
        public static List<string> Dialogos(Action acao, Action<Form> responder = null)
        {
            List<string> textos = new List<string>();
            HashSet<Form> vistos = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    {
                        if (vistos.Add(form))
                            textos.Add(form.Text + ": " + string.Join(" ", Controles(form).OfType<Label>().Select(l => l.Text)));
                        if (responder != null)
                            responder(form);
                        else
                            form.DialogResult = form.AcceptButton != null ? ((Button)form.AcceptButton).DialogResult : DialogResult.OK;
                    }
                };
                timer.Start();
                acao();
            }
            return textos;
        }

        public static IEnumerable<Control> Controles(Control pai)
        {
            foreach (Control filho in pai.Controls)
            {
                yield return filho;
                foreach (Control neto in Controles(filho))
                    yield return neto;
            }
        }

        /// <summary>
        /// Configuration as the start leaves it, with the connection chosen on this machine
        /// (port from DALNEBEX_TEST_DB_PORT, 3306 by default).
        /// </summary>
        public static AppConfiguracao ConfigurarBanco()
        {
            AppConfiguracao config = new AppConfiguracao
            {
                Db_servidor = "localhost",
                Db_porta_mysql = Environment.GetEnvironmentVariable("DALNEBEX_TEST_DB_PORT") ?? "3306",
                Db_cmd_timeout = "90",
                Db_con_timeout = "90",
                DiretorioLog = Path.Combine(Application.StartupPath, "Logs")
            };
            AppInfo.Configuracao = config;
            return config;
        }
    }
}
