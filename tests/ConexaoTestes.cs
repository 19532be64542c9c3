/*
 * Tests reading and writing the configuration file and the connection screen.
 * AppConfiguracao.CarregarConfiguracao reads the file named config in the startup folder; when
 * that file is missing it writes defaults and shows frmConexao. ConfiguracaoSalva overwrites that
 * file with known connections before each screen test. The screen tests drive the inner
 * DataGridView of grd_conexao by editing cells or sending keys and answer dialogs through
 * Apoio.Dialogos. They then compare the screen, the in-memory list and a fresh reload of the file.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalneBex.DB;
using DalneBex.Utilitarios;
using MySql.Data.MySqlClient;
using Xunit;

namespace DalneBex.Tests
{
    /// <summary>
    /// The configuration file and the connection settings screen (frmConexao).
    /// </summary>
    public class ConexaoTestes
    {
        /// <summary>
        /// The file CarregarConfiguracao reads, as the first-run and broken-file tests show by
        /// deleting and overwriting it.
        /// </summary>
        private static readonly string arquivoConfig = Path.Combine(Application.StartupPath, "config");

        private static DataGridView Grade(frmConexao frm)
        {
            // The grid control holds one DataGridView among its child controls; Single fails the
            // test if there is not exactly one.
            return frm.grd_conexao.Controls.OfType<DataGridView>().Single();
        }

        /// <summary>
        /// Types the values into the row's cells (name, server, port), then focuses row 0 so the
        /// row is validated.
        /// </summary>
        private static void PreencherLinha(DataGridView grade, int linha, params string[] valores)
        {
            for (int coluna = 0; coluna < valores.Length; coluna++)
            {
                // Each cell is edited through the editing control, as typing would, so the grid's
                // own edit and validation handlers run.
                grade.CurrentCell = grade[coluna, linha];
                grade.BeginEdit(true);
                grade.EditingControl.Text = valores[coluna];
                grade.EndEdit();
            }
            grade.CurrentCell = grade[0, 0];
        }

        private static AppConfiguracao ConfiguracaoSalva(params string[] servidores)
        {
            // Port and timeouts at the values the loader also gives as defaults, plus one row per
            // server named "CONEXAO " followed by the server.
            AppConfiguracao config = new AppConfiguracao { Db_porta_mysql = "3306", Db_cmd_timeout = "90", Db_con_timeout = "90" };
            foreach (string servidor in servidores)
                config.ListaConexoes.Add(new AppConfiguracao.Conexoes { NomeConexao = "CONEXAO " + servidor, Servidor = servidor, Porta = "3306" });
            // Overwrites whatever file an earlier test left.
            config.Salvar();
            return config;
        }

        [Fact]
        public void PrimeiraExecucaoGravaPadraoMostraTelaEGuardaConexaoAdicionada()
        {
            // Without the file the loader takes its first-run path: it writes defaults and shows
            // the connection screen.
            File.Delete(arquivoConfig);
            bool preenchida = false;
            AppConfiguracao config = null;

            // The handler is called for each shown form; the flag fills the screen only the first
            // time, and closing it every time lets the load go on.
            Apoio.Dialogos(() => config = AppConfiguracao.CarregarConfiguracao(), form =>
            {
                frmConexao frm = (frmConexao)form;
                DataGridView grade = Grade(frm);
                if (!preenchida)
                {
                    preenchida = true;
                    // The default row already on screen: localhost at port 3306.
                    Assert.Equal("localhost", grade[1, 0].Value);
                    Assert.Equal("3306", grade[2, 0].Value);
                    // Row 1 is the empty new-entry row below the default one.
                    PreencherLinha(grade, 1, "SERVIDOR DOIS", "servidor2", "3307");
                }
                frm.Close();
            });

            Assert.True(preenchida);
            Assert.Equal("90", config.Db_cmd_timeout);
            Assert.Equal("90", config.Db_con_timeout);
            Assert.Equal("3306", config.Db_porta_mysql);
            Assert.Equal(Path.Combine(Application.StartupPath, "Logs"), config.DiretorioLog);
            // Conexoes.ToString gives "name - server".
            Assert.Equal(new[] { "Conexão local padrão - localhost", "SERVIDOR DOIS - servidor2" },
                         config.ListaConexoes.Select(c => c.ToString()));
            Assert.Equal("3307", config.ListaConexoes[1].Porta);
        }

        [Fact]
        public void ConfiguracaoGravadaVoltaIgualETempoVazioVolta90()
        {
            AppConfiguracao config = ConfiguracaoSalva("servidor1");
            config.Db_servidor = "servidor1";
            config.DirArmazenamentoDFe = "/tmp/dfe";
            config.BaixarNFeBaixada = true;
            config.TempoVerificarDownload = 15;
            // A null command timeout is read back as 90, while the connect timeout keeps its 30.
            config.Db_cmd_timeout = null;
            config.Db_con_timeout = "30";
            config.Salvar();

            AppConfiguracao lida = AppConfiguracao.CarregarConfiguracao();

            Assert.Equal("servidor1", lida.Db_servidor);
            Assert.Equal("/tmp/dfe", lida.DirArmazenamentoDFe);
            Assert.True(lida.BaixarNFeBaixada);
            Assert.Equal(15, lida.TempoVerificarDownload);
            Assert.Equal("90", lida.Db_cmd_timeout);
            Assert.Equal("30", lida.Db_con_timeout);
            Assert.Equal("CONEXAO servidor1 - servidor1", lida.ListaConexoes.Single().ToString());

            // Truncated XML: the loader returns null rather than a partial configuration.
            File.WriteAllText(arquivoConfig, "<AppConfiguracao><ListaConexoes>");
            Assert.Null(AppConfiguracao.CarregarConfiguracao());
        }

        [Fact]
        public void SemServidorEscolhidoConectaNaPrimeiraConexaoCadastrada()
        {
            AppConfiguracao config = Apoio.ConfigurarBanco();
            // The first entry copies the server and port that ConfigurarBanco set; the second
            // points to a server that does not exist.
            config.ListaConexoes.Add(new AppConfiguracao.Conexoes { Servidor = config.Db_servidor, Porta = config.Db_porta_mysql });
            config.ListaConexoes.Add(new AppConfiguracao.Conexoes { Servidor = "servidor-inexistente", Porta = "1" });
            // With the chosen server cleared and the global port changed, the server can only be
            // reached through the first listed entry.
            config.Db_servidor = string.Empty;
            config.Db_porta_mysql = "1";

            using (MySqlConnection conexao = new ConexaoDB().ConexaoSemBanco)
            {
                conexao.Open();
                // localhost is the server copied into the first entry, so the connection came from
                // it.
                Assert.Equal("localhost", conexao.DataSource);
            }
        }

        [Theory]
        [InlineData("", "servidor2", "3307", "Favor preencha o campo nome da conexão")]
        [InlineData("SERVIDOR DOIS", "servidor2", "", "Favor preencha o campo porta da conexão")]
        [InlineData("SERVIDOR DOIS", "", "3307", "Favor preencha o campo nome do servidor")]
        public void LinhaIncompletaERecusadaComMensagem(string nome, string servidor, string porta, string mensagem)
        {
            AppConfiguracao config = ConfiguracaoSalva("servidor1");
            using (frmConexao frm = new frmConexao(config))
            {
                frm.Show();
                DataGridView grade = Grade(frm);

                // Filling row 1 ends by moving to row 0, which validates the row and raises the
                // message.
                var textos = Apoio.Dialogos(() => PreencherLinha(grade, 1, nome, servidor, porta));

                Assert.Equal(new[] { "Cadastro de conexões: " + mensagem }, textos);
                // The refused row keeps the focus: the current row is still 1.
                Assert.Equal(1, grade.CurrentCellAddress.Y);
                // Nothing was saved: the reloaded file still holds only servidor1.
                Assert.Single(AppConfiguracao.CarregarConfiguracao().ListaConexoes);
                frm.grd_conexao.RefreshDataSource();
            }
        }

        [Theory]
        [InlineData(DialogResult.Yes, new[] { "servidor1" })]
        [InlineData(DialogResult.No, new[] { "servidor1", "servidor2" })]
        public void DeleteExcluiConexaoDepoisDaPergunta(DialogResult resposta, string[] restantes)
        {
            AppConfiguracao config = ConfiguracaoSalva("servidor1", "servidor2");
            using (frmConexao frm = new frmConexao(config))
            {
                frm.Show();
                DataGridView grade = Grade(frm);
                grade.CurrentCell = grade[0, 1];
                // OnKeyDown is protected, so it is reached through reflection to send Delete to
                // the grid without a real keypress.
                MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);

                // The handler answers the confirmation with the theory's DialogResult.
                var textos = Apoio.Dialogos(() => onKeyDown.Invoke(grade, new object[] { new KeyEventArgs(Keys.Delete) }),
                                            form => form.DialogResult = resposta);

                Assert.Equal(new[] { "Conexão: Deseja excluir a informação da conexão CONEXAO servidor2 - servidor2" }, textos);
                // Yes removes servidor2 from both the in-memory list and the saved file; No leaves
                // both lists unchanged.
                Assert.Equal(restantes, config.ListaConexoes.Select(c => c.Servidor));
                Assert.Equal(restantes, AppConfiguracao.CarregarConfiguracao().ListaConexoes.Select(c => c.Servidor));
                // One grid row more than connections: the empty new-entry row.
                Assert.Equal(restantes.Length + 1, grade.RowCount);
            }
        }
    }
}
