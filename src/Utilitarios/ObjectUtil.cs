/*
 * Static helpers for a WinForms/DevExpress UI and for building SQL text. The certificate validator
 * looks up the chosen certificate among the loaded ones, checks that its CNPJ and UF can be read,
 * marks the offending editor with an error and warns when expiry is near. The editor extensions
 * attach Click and focus handlers. The conversions map null and DBNull to default values. The SQL
 * helpers return literal fragments (quoted strings, dates, dot-decimal numbers) that are
 * concatenated into filter text, as the validator itself does when it queries by CNPJ, and mask
 * formatting relies on StringExata to strip punctuation before a numeric pattern is applied.
 */
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DalneBex.Enumerados;
using DalneBex.Modelos;
using DalneBex.ModelosDAO;
using DalneBex.Properties;

namespace DalneBex.Utilitarios
{
    public static class ObjectUtil
    {
        /// <summary>
        /// Returns true with certificado set only when every check passes; each failing branch sets
        /// certificado to null, flags a control and returns false. Checks run in order: something
        /// chosen, certificate found with a readable CNPJ, UF present (read from the certificate or
        /// typed into campoUf once revealed), then expiry.
        /// </summary>
        public static bool ValidarCertificadoSelecionado(string descricaoCertificado,
                                                         ComboBoxEdit campoCertificado,  LabelControl lblDescUf,
                                                         ComboBoxEdit campoUf, out X509Certificate2 certificado)
        {
            // Rejects only when the description is blank and nothing is selected; a blank
            // description with a selected index still goes on to the search.
            if (descricaoCertificado.StringIsNullOrEmptyOrWhiteSpace() && campoCertificado.SelectedIndex < 0)
            {
                campoCertificado.ErrorIconAlignment = ErrorIconAlignment.MiddleRight;
                campoCertificado.ErrorText = Resources.validacaoPreenchimento;
                campoCertificado.Focus();
                certificado = null;
                return false;
            }
            X509Certificate2Collection encontrados =
                Utilitario.CarregarCertificados().Find(X509FindType.FindBySubjectName, descricaoCertificado, false);
            certificado = encontrados.Count > 0 ? encontrados[0] : null;
            // No matching certificate, or a CNPJ result of "ERRO", rejects it as incorrectly filled.
            if (certificado == null || Utilitario.ExtrairDadosCertificadoDigital(certificado, ExtrairInfoCertificado.Cnpj) == "ERRO")
            {
                campoCertificado.ErrorIconAlignment = ErrorIconAlignment.MiddleRight;
                campoCertificado.ErrorText = Resources.validacaoPreenchimentoIncorreto;
                campoCertificado.Focus();
                certificado = null;
                return false;
            }

            // Looks up the stored record by the certificate's CNPJ, passed through StringSQL so it
            // arrives quoted and without apostrophes.
            Certificado certificadoPorCnpj = new CertificadoDAO().Selecionar<Certificado>(string.Format(" cnpj = {0}", Utilitario.ExtrairDadosCertificadoDigital(certificado, ExtrairInfoCertificado.Cnpj).StringSQL()));

            // Both branches run the same UF checks; the stored record only decides which branch
            // runs.
            if (certificadoPorCnpj != null && Utilitario.StringIsNullOrEmptyOrWhiteSpace(certificadoPorCnpj.UF))
            {
                // First call when UF can't be read: the hidden UF editor and its label are shown
                // with an info icon, the certificate combo is resized to make room, and validation
                // fails so the user can type the UF. On the next call campoUf is visible, so this
                // block is skipped and the text check below applies.
                if (Utilitario.ExtrairDadosCertificadoDigital(certificado, ExtrairInfoCertificado.UF) == "ERRO" &&
                    !campoUf.Visible)
                {
                    campoUf.Visible = true;
                    lblDescUf.Visible = true;
                    campoUf.ErrorIcon = Resources.info_16x16;
                    campoUf.ErrorIconAlignment = ErrorIconAlignment.MiddleRight;
                    campoUf.ErrorText = "UF não encontrada no certficado, favor informe a UF do emitente.";
                    campoCertificado.Size = new Size(468, 20);
                    
                    certificado = null;
                    return false;
                }
                // Once the UF editor is visible, leaving it empty blocks validation even if the
                // certificate carries a UF.
                if (campoUf.Visible && campoUf.Text.StringIsNullOrEmptyOrWhiteSpace())
                {
                    campoUf.ErrorIconAlignment = ErrorIconAlignment.MiddleRight;
                    campoUf.ErrorText = Resources.validacaoPreenchimento;
                    certificado = null;
                    return false;
                }
            }
            else
            {
                if (Utilitario.ExtrairDadosCertificadoDigital(certificado, ExtrairInfoCertificado.UF) == "ERRO" &&
                 !campoUf.Visible)
                {
                    campoUf.Visible = true;
                    lblDescUf.Visible = true;
                    campoUf.ErrorIcon = Resources.info_16x16;
                    campoUf.ErrorIconAlignment = ErrorIconAlignment.MiddleRight;
                    campoUf.ErrorText = "UF não encontrada no certficado, favor informe a UF do emitente.";
                    campoCertificado.Size = new Size(468, 20);

                    certificado = null;
                    return false;
                }
                if (campoUf.Visible && campoUf.Text.StringIsNullOrEmptyOrWhiteSpace())
                {
                    campoUf.ErrorIconAlignment = ErrorIconAlignment.MiddleRight;
                    campoUf.ErrorText = Resources.validacaoPreenchimento;
                    certificado = null;
                    return false;
                }
            }

            // The expiry string goes through GetDateTimeDB, that is Convert.ToDateTime with the
            // current culture.
            DateTime dataVencimentoCertificado = certificado.GetExpirationDateString().GetDateTimeDB();
            // Warning window: with DiasAvisoAnteVencCertSemCad = 30 and expiry on the 31st of a
            // month, warnings start on the 1st of that month. Inside the window an expired
            // certificate fails, while any other certificate only shows a message and still
            // passes.
            if (dataVencimentoCertificado.AddDays(-AppInfo.Configuracao.Parametro.DiasAvisoAnteVencCertSemCad).Date <= DateTime.Now.Date)
            {
                // Compares full date and time, so a certificate expiring later today is not yet
                // expired and gets the 0-day warning.
                if (dataVencimentoCertificado < DateTime.Now)
                {
                    Utilitario.Mensagem("Welletra DF-e",
                        "Certificado com data de validade expirado, favor utilize outro certificado para realizar a ação!",
                        Resources.information_bola_azul, DialogResult.OK);
                    certificado = null;
                    return false;
                }
                // Whole days between dates with time ignored: expiry on the 10th checked on the
                // 7th gives 3.
                int diasVenc = (int)(dataVencimentoCertificado.Date - DateTime.Now.Date).TotalDays;
                Utilitario.Mensagem("Welletra DF-e",
                    string.Format("resta(m) apenas {0} dia(s) para o vencimento do certificado. Data de vencimento do certificado é {1:dd/MM/yyyy}",
                        diasVenc, dataVencimentoCertificado.Date), Resources.information_bola_azul, DialogResult.OK);
            }
            return true;
        }

        #region Formatacao de Campos de Edição

        /// <summary>
        /// Each call adds another Click handler; when the editor is empty, a click selects from
        /// position 0 so the caret starts at the beginning.
        /// </summary>
        public static void PosicionarPonteiroInicioCampo(this DevExpress.XtraEditors.TextEdit campoEdit)
        {
            campoEdit.Click += (sender, e) =>
                                   {

                                       if (campoEdit.EditValue == null || String.IsNullOrEmpty(campoEdit.EditValue.ToString()))
                                           campoEdit.Select(0, 1);
                                   };
        }

        /// <summary>
        /// The placeholder is stored as real Text: focus clears it only while the text still equals
        /// it, and losing focus with blank text puts it back, so code reading Text sees the
        /// placeholder when nothing was typed.
        /// </summary>
        public static void PlaceHoder(this DevExpress.XtraEditors.TextEdit campoEdit, String textoplaceholder)
        {
            campoEdit.Text = textoplaceholder;

            campoEdit.GotFocus += (senderGot, eGot) =>
                                      {
                                          if (campoEdit.Text == textoplaceholder) campoEdit.Text = String.Empty;
                                      };

            campoEdit.LostFocus += (senderLost, eLost) =>
                                       {
                                           if (campoEdit.Text.StringIsNullOrEmptyOrWhiteSpace())
                                           campoEdit.Text = textoplaceholder;
                                       };
        }

        #endregion Formatacao de Campos de Edição

        /// <summary>
        /// Returns 0 for null, DBNull, empty or whitespace. Removes "R$" and, when there is a dot
        /// after the first position but no comma, turns dots into commas before decimal.Parse in
        /// the current culture: "R$12.5" becomes "12,5". Text that is still not a number makes
        /// Parse throw.
        /// </summary>
        public static decimal ToDecimal(this Object obj)
        {
            if (obj == null || String.IsNullOrEmpty(obj.ToString()) || obj == DBNull.Value)
                return 0;
            if (obj.ToString().StringIsNullOrEmptyOrWhiteSpace())
                return 0;

            obj = obj.ToString().Replace("R$", "");
            if (obj.ToString().IndexOf('.') > 0 && obj.ToString().IndexOf(',') < 0)
                obj = obj.ToString().Replace(".", ",");

            return decimal.Parse(obj.ToString());
        }

        /// <summary>
        /// Anything non-null whose text is not exactly "0" is true, including "false" and empty
        /// text.
        /// </summary>
        public static bool ToBoolean(this Object obj)
        {
            if (obj == null || obj == DBNull.Value)
                return false;

            return obj.ToString() != "0";
        }

        public static String GetSafeString(this Object obj)
        {
            if (obj == null || obj == DBNull.Value)
                return String.Empty;

            return obj.ToString();
        }

        /// <summary>
        /// Null, DBNull, blank text and anything Int32.TryParse rejects (decimals, values outside
        /// the Int32 range) all yield 0.
        /// </summary>
        public static int GetSafeInteger(this Object obj)
        {
            if (obj == null || obj == DBNull.Value || obj.ToString().StringIsNullOrEmptyOrWhiteSpace())
                return 0;

            int valor;
            if (!Int32.TryParse(obj.ToString(), out valor))
                return 0;

            return valor;
        }

        /// <summary>
        /// Strips mask characters with StringExata, then reformats the digits as an unsigned
        /// number, so the pattern restores leading zeros: "11.222.333/0001-81" becomes
        /// "11222333000181", then the CNPJ mask again. Non-digit leftovers make Convert.ToUInt64
        /// throw.
        /// </summary>
        public static String SetMascara(this Object obj, TipoDocumento tpDoc)
        {
            string retorno;

            if (string.IsNullOrEmpty(obj.ToString()))
                return obj.ToString();


            switch (tpDoc)
            {
                case TipoDocumento.CPF:
                    // CPF is cut to at most 14 characters, not 11; the 11-digit mask pads shorter
                    // values with leading zeros.
                    retorno = StringExata(obj.ToString(), 14, true);
                    retorno = Convert.ToUInt64(retorno).ToString("000\\.000\\.000\\-00");
                    return retorno;
                case TipoDocumento.CNPJ:
                    retorno = StringExata(obj.ToString(), 14, true);
                    retorno = Convert.ToUInt64(retorno).ToString("00\\.000\\.000\\/0000\\-00");
                    return retorno;
                case TipoDocumento.CEP:
                    retorno = StringExata(obj.ToString(), 8, true);
                    retorno = Convert.ToUInt64(retorno).ToString("00000\\-000");
                    return retorno;
                default:
                    return obj.ToString();
            }
        }

        /// <summary>
        /// Wraps the text in single quotes after removing any apostrophes from it, so O'Neil
        /// becomes 'ONeil'; null or empty gives ''.
        /// </summary>
        public static string StringSQL(this Object obj)
        {
            if (obj == null || String.IsNullOrEmpty(obj.ToString()))
                return "''";

            return String.Format("'{0}'", obj.ToString().Replace("'", ""));
        }

        /// <summary>
        /// DateTime.MinValue means no date and becomes the unquoted word null; other dates become
        /// quoted yyyy-MM-dd text, with the time added when somenteData is false.
        /// </summary>
        public static string DateTimeSQL(this DateTime data, bool somenteData = true)
        {
            if (data == DateTime.MinValue)
            {
                return "null";
            }
            return somenteData ? data.ToString("yyyy-MM-dd").StringSQL() : data.ToString("yyyy-MM-dd HH:mm:ss").StringSQL();
        }

        /// <summary>
        /// With trataMascara, ( ) . / - : _ are removed first. The result is then padded to
        /// tamanho, cut and trimmed. The cut length comes from the original text, capped at
        /// tamanho, so stripped text keeps its padding until Trim removes it. Example: "(11)
        /// 9999-0000" with tamanho 10 gives "1199990000".
        /// </summary>
        public static string StringExata(this Object text, int tamanho, bool trataMascara = false)
        {
            if (text == null || String.IsNullOrEmpty(text.ToString()))
                return String.Empty;

            return trataMascara ? text.ToString().Replace("(", "")
                                                 .Replace(")", "")
                                                 .Replace(".", "")
                                                 .Replace("/", "")
                                                 .Replace("-", "")
                                                 .Replace(":", "")
                                                 .Replace("_", "")
                                                 .PadRight(tamanho)
                                                 .Substring(0, text.ToString().Length > tamanho ? tamanho : text.ToString().Length)
                                                 .Trim() :
                                      text.ToString()
                                          .PadRight(tamanho)
                                          .Substring(0, text.ToString().Length > tamanho ? tamanho : text.ToString().Length)
                                          .Trim();
        }

        /// <summary>
        /// Goes through ToDecimal and swaps comma for dot, so under a comma-decimal culture "12,5"
        /// becomes the SQL number 12.5.
        /// </summary>
        public static string ToDecimalStringSQL(this Object obj)
        {
            if (obj == null || String.IsNullOrEmpty(obj.ToString()))
                return "0";

            return obj.ToDecimal().ToString().Replace(",", ".");
        }

        /// <summary>
        /// DBNull becomes DateTime.MinValue, which DateTimeSQL turns into null; other values use
        /// Convert.ToDateTime, where null also gives MinValue and unparsable strings throw.
        /// </summary>
        public static DateTime GetDateTimeDB(this Object objDateTime)
        {
            return objDateTime == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(objDateTime);
        }
    }
}
