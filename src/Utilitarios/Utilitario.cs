using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DalneBex.Enumerados;

namespace DalneBex.Utilitarios
{
    /// <summary>
    /// Funções de uso geral da aplicação: validação de texto, log e mensagens ao usuário.
    /// </summary>
    public static class Utilitario
    {
        #region Texto

        public static bool StringIsNullOrEmptyOrWhiteSpace(this string texto)
        {
            return string.IsNullOrWhiteSpace(texto);
        }

        #endregion Texto

        #region Log

        /// <summary>
        /// Pasta de log da configuração; antes da configuração ser carregada usa a pasta Logs ao
        /// lado do executável, a mesma que a configuração padrão.
        /// </summary>
        private static string DiretorioLog
        {
            get
            {
                if (AppInfo.Configuracao != null && !AppInfo.Configuracao.DiretorioLog.StringIsNullOrEmptyOrWhiteSpace())
                    return AppInfo.Configuracao.DiretorioLog;
                return Path.Combine(Application.StartupPath, "Logs");
            }
        }

        /// <summary>
        /// Grava uma linha com data e hora no arquivo Log.txt da pasta de log. Com append false o
        /// arquivo é recriado.
        /// </summary>
        public static void Log(string mensagem, bool append)
        {
            GravarLog(Path.Combine(DiretorioLog, "Log.txt"), mensagem, append);
        }

        private static void GravarLog(string arquivo, string mensagem, bool append)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(arquivo));
                using (StreamWriter writer = new StreamWriter(arquivo, append, Encoding.UTF8))
                    writer.WriteLine("{0:dd/MM/yyyy HH:mm:ss} - {1}", DateTime.Now, mensagem);
            }
            catch (Exception)
            {
                // Uma falha ao gravar o log não deve interromper a aplicação.
            }
        }

        #endregion Log

        #region Mensagem

        /// <summary>
        /// Janela modal com a imagem, a mensagem e um botão que devolve o resultado informado.
        /// </summary>
        public static DialogResult Mensagem(string titulo, string mensagem, Bitmap imagem, DialogResult resultado)
        {
            using (Form frm = new Form())
            {
                frm.Text = titulo;
                frm.FormBorderStyle = FormBorderStyle.FixedDialog;
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.MaximizeBox = false;
                frm.MinimizeBox = false;
                frm.ShowInTaskbar = false;
                frm.ClientSize = new Size(420, 130);

                PictureBox imagemMensagem = new PictureBox { Image = imagem, Location = new Point(12, 12), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom };
                Label texto = new Label { Name = "lblMensagem", Text = mensagem, Location = new Point(72, 12), Size = new Size(336, 76) };
                Button botao = new Button { Text = resultado.ToString(), DialogResult = resultado, Location = new Point(333, 96), Size = new Size(75, 23) };

                frm.Controls.AddRange(new Control[] { imagemMensagem, texto, botao });
                frm.AcceptButton = botao;
                frm.CancelButton = botao;
                return frm.ShowDialog();
            }
        }

        #endregion Mensagem

        #region Certificado

        /// <summary>
        /// Certificados do repositório pessoal (My) do usuário atual, copiados antes de fechar o
        /// repositório (no Mono o Close esvazia a coleção que Certificates devolveu).
        /// </summary>
        public static X509Certificate2Collection CarregarCertificados()
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            try
            {
                return new X509Certificate2Collection(store.Certificates);
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Lê do assunto do certificado (ex.: "CN=EMPRESA LTDA:12345678000199, S=SP, C=BR") o CNPJ,
        /// a razão social ou a UF; devolve "ERRO" quando a informação não está no assunto.
        /// </summary>
        public static string ExtrairDadosCertificadoDigital(X509Certificate2 certificado, ExtrairInfoCertificado info)
        {
            string cn = null, uf = null;
            foreach (string parte in certificado.Subject.Split(','))
            {
                string campo = parte.Trim();
                if (campo.StartsWith("CN=", StringComparison.OrdinalIgnoreCase))
                    cn = campo.Substring(3);
                else if (campo.StartsWith("S=", StringComparison.OrdinalIgnoreCase))
                    uf = campo.Substring(2);
            }

            int separador = cn == null ? -1 : cn.LastIndexOf(':');
            string valor = null;
            switch (info)
            {
                case ExtrairInfoCertificado.Cnpj:
                    valor = separador < 0 ? null : cn.Substring(separador + 1);
                    break;
                case ExtrairInfoCertificado.RazaoSocial:
                    valor = separador < 0 ? cn : cn.Substring(0, separador);
                    break;
                case ExtrairInfoCertificado.UF:
                    valor = uf;
                    break;
            }
            return valor.StringIsNullOrEmptyOrWhiteSpace() ? "ERRO" : valor.Trim();
        }

        #endregion Certificado

        #region Data

        /// <summary>
        /// Primeiro dia da semana da data, conforme a cultura atual (domingo no Brasil).
        /// </summary>
        public static DateTime RetornarPrimeiroDiaSemana(DateTime data)
        {
            int dias = (7 + (data.DayOfWeek - CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)) % 7;
            return data.Date.AddDays(-dias);
        }

        #endregion Data

        #region Criptografia

        /// <summary>
        /// Hash SHA-256 do texto em hexadecimal (64 caracteres): o mesmo texto dá sempre o mesmo
        /// resultado, assim a senha gravada é comparada com Criptografar do texto digitado.
        /// </summary>
        public static string Criptografar(string texto)
        {
            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(texto))).Replace("-", string.Empty);
        }

        #endregion Criptografia

        #region Organização de XML

        /// <summary>
        /// Parte da chave de acesso de 44 dígitos (UF, AAMM, CNPJ, modelo, série, número, tipo de
        /// emissão, código, dígito verificador). Aceita o atributo Id com o prefixo NFe/CTe/MDFe;
        /// CHAVEACESSO devolve a chave sem prefixo. Texto sem 44 dígitos dá vazio.
        /// </summary>
        public static string GetInfoChaveAcesso(string chaveAcesso, TipoInfoDFe tipoInfo)
        {
            StringBuilder digitos = new StringBuilder();
            foreach (char c in chaveAcesso ?? string.Empty)
                if (c >= '0' && c <= '9')
                    digitos.Append(c);

            string chave = digitos.ToString();
            if (chave.Length != 44)
                return string.Empty;

            switch (tipoInfo)
            {
                case TipoInfoDFe.UF:
                    return chave.Substring(0, 2);
                case TipoInfoDFe.AAMM:
                    return chave.Substring(2, 4);
                case TipoInfoDFe.ANO:
                    return chave.Substring(2, 2);
                case TipoInfoDFe.MES:
                    return chave.Substring(4, 2);
                case TipoInfoDFe.CNPJ:
                    return chave.Substring(6, 14);
                case TipoInfoDFe.MODELO:
                    return chave.Substring(20, 2);
                case TipoInfoDFe.SERIE:
                    return chave.Substring(22, 3);
                case TipoInfoDFe.NUMERONOTAFISCAL:
                    return chave.Substring(25, 9);
                case TipoInfoDFe.TIPOEMISSAO:
                    return chave.Substring(34, 1);
                case TipoInfoDFe.CODIGONOTAFISCAL:
                    return chave.Substring(35, 8);
                case TipoInfoDFe.DIGITOVERIFICADOR:
                    return chave.Substring(43, 1);
                default:
                    return chave;
            }
        }

        private static Form formProcesso;

        /// <summary>
        /// Janela de espera, não modal, com o título e a descrição; fica aberta até CloseProcesso.
        /// </summary>
        public static void ShowProcesso(string caption, string description)
        {
            CloseProcesso();

            formProcesso = new Form
            {
                Text = caption,
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                ControlBox = false,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                ClientSize = new Size(260, 70)
            };
            formProcesso.Controls.Add(new Label { Text = description, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            formProcesso.Controls.Add(new Label { Text = caption, Dock = DockStyle.Top, Height = 26, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) });
            formProcesso.Show();

            // O trabalho segue na mesma thread; processa as mensagens pendentes para a janela aparecer.
            Application.DoEvents();
        }

        public static void CloseProcesso()
        {
            if (formProcesso == null)
                return;

            formProcesso.Close();
            formProcesso = null;
        }

        #endregion Organização de XML

        #region Distribuição de DF-e

        /// <summary>
        /// Grava uma linha com data e hora no log do CNPJ (LogDFe_CNPJ.txt na pasta de log).
        /// </summary>
        public static void LogDFe(string cnpj, string mensagem)
        {
            GravarLog(Path.Combine(DiretorioLog, string.Format("LogDFe_{0}.txt", cnpj)), mensagem, true);
        }

        /// <summary>
        /// Chave de acesso do texto do documento: o Id de infNFe ou, na falta dele, chNFe. Vazio
        /// quando o texto não traz nenhum dos dois.
        /// </summary>
        public static string RetornarChaveAcessoNotaFiscal(string xml)
        {
            Match chave = Regex.Match(xml ?? string.Empty, "<infNFe[^>]*\\sId=\"(NFe\\d{44})\"");
            if (!chave.Success)
                chave = Regex.Match(xml ?? string.Empty, "<chNFe>(\\d{44})</chNFe>");
            return chave.Success ? chave.Groups[1].Value : string.Empty;
        }

        /// <summary>
        /// Confere o pacote de download comprado: sem pacote ou sem download restante recusa;
        /// senão o download consome um do restante.
        /// </summary>
        public static bool VerificarLimiteDownload()
        {
            if (AppInfo.PacoteDownload <= 0 || AppInfo.PacoteDownRestante <= 0)
                return false;

            AppInfo.PacoteDownRestante--;
            return true;
        }

        /// <summary>
        /// Grava o XML baixado na pasta de armazenamento de DF-e, dentro da pasta do CNPJ da
        /// empresa, com a chave de acesso como nome. Devolve false quando não gravou.
        /// </summary>
        public static bool SalvarOrganizarXML(string xml, string cnpj, out string arquivoDestino)
        {
            arquivoDestino = string.Empty;
            try
            {
                string chave = GetInfoChaveAcesso(RetornarChaveAcessoNotaFiscal(xml), TipoInfoDFe.CHAVEACESSO);
                if (chave.StringIsNullOrEmptyOrWhiteSpace())
                    return false;

                string diretorio = Path.Combine(AppInfo.Configuracao.DirArmazenamentoDFe, cnpj);
                Directory.CreateDirectory(diretorio);
                arquivoDestino = Path.Combine(diretorio, chave + ".xml");
                File.WriteAllText(arquivoDestino, xml);
                return true;
            }
            catch (Exception ex)
            {
                Log(string.Format("Ocorreu um problema ao salvar o XML baixado. Detalhes: {0}", ex.ToString()), true);
                return false;
            }
        }

        /// <summary>
        /// Código IBGE da UF (ex.: SP = 35). Sigla desconhecida lança KeyNotFoundException.
        /// </summary>
        public static int RetornarCodigoUF(string uf)
        {
            return codigosUF[uf];
        }

        private static readonly Dictionary<string, int> codigosUF = new Dictionary<string, int>
        {
            { "RO", 11 }, { "AC", 12 }, { "AM", 13 }, { "RR", 14 }, { "PA", 15 }, { "AP", 16 }, { "TO", 17 },
            { "MA", 21 }, { "PI", 22 }, { "CE", 23 }, { "RN", 24 }, { "PB", 25 }, { "PE", 26 }, { "AL", 27 },
            { "SE", 28 }, { "BA", 29 }, { "MG", 31 }, { "ES", 32 }, { "RJ", 33 }, { "SP", 35 }, { "PR", 41 },
            { "SC", 42 }, { "RS", 43 }, { "MS", 50 }, { "MT", 51 }, { "GO", 52 }, { "DF", 53 }
        };

        #endregion Distribuição de DF-e
    }
}
