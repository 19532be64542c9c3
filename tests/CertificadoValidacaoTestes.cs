/*
 * Checks ObjectUtil.ValidarCertificadoSelecionado against real certificate-store entries and
 * database rows. Each test builds self-signed certificates in DER by hand through NoRepositorio,
 * Parte, Hora, Inteiro and Der, and adds them to the store. It may also save a matching
 * Certificado row, then calls Validar with a description and the three fields on the shown form.
 * Assertions read the returned certificate, the fields' ErrorText and visibility, and the dialog
 * texts seen during the call. Everything created is recorded in adicionados and linhas so Dispose
 * can remove it from the store and the database.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using DalneBex.Modelos;
using DalneBex.Properties;
using DalneBex.Utilitarios;
using DevExpress.XtraEditors;
using Xunit;

namespace DalneBex.Tests
{
    /// <summary>
    /// Certificate check of the selection screens: certificates made here go into the current
    /// user's personal store, the fields sit on a shown form, the rows in the database.
    /// </summary>
    [Collection("Banco")]
    public class CertificadoValidacaoTestes : IDisposable
    {
        /// <summary>
        /// Every certificate NoRepositorio put in the store, so Dispose can take each one out
        /// again.
        /// </summary>
        private readonly List<X509Certificate2> adicionados = new List<X509Certificate2>();
        /// <summary>
        /// Rows saved by Linha, deleted in Dispose.
        /// </summary>
        private readonly List<Certificado> linhas = new List<Certificado>();
        private readonly Form tela = new Form();
        /// <summary>
        /// Starts 300 wide; the missing-UF test expects the validation to widen it to 468.
        /// </summary>
        private readonly ComboBoxEdit campoCertificado = new ComboBoxEdit { Size = new Size(300, 20) };
        private readonly LabelControl lblDescUf = new LabelControl { Text = "UF", Visible = false };
        /// <summary>
        /// Hidden at first; a certificate without a state part makes the validation show it
        /// together with its label.
        /// </summary>
        private readonly ComboBoxEdit campoUf = new ComboBoxEdit { Visible = false, Top = 30 };

        public CertificadoValidacaoTestes()
        {
            BancoNovo.Logar("ADMIN");
            // A 30-day warning window; the near-expiry test's certificate ends in 10 days and has
            // no database row.
            AppInfo.Configuracao.Parametro = new Configuracao { DiasAvisoAnteVencCertSemCad = 30 };
            tela.Controls.AddRange(new Control[] { campoCertificado, lblDescUf, campoUf });
            // Showing the form matters: a child control reports Visible as true only while its
            // parent is visible, so the UF-field assertions depend on it.
            tela.Show();
        }

        public void Dispose()
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            adicionados.ForEach(store.Remove);
            store.Close();
            linhas.ForEach(l => l.Deletar<Certificado>());
            tela.Dispose();
        }

        [Fact]
        public void CertificadoComCnpjEUfPassaERetornaOCertificado()
        {
            // The common name carries the CNPJ after a colon and the state part is SP, matching
            // the row saved next.
            X509Certificate2 bom = NoRepositorio("EMPRESA BOA LTDA:11111111000191", "SP", 365);
            Linha("11111111000191", "SP");
            X509Certificate2 certificado = null;
            bool ok = false;

            // No dialog text may appear while this validation runs.
            Assert.Empty(Apoio.Dialogos(() => ok = Validar("EMPRESA BOA LTDA", out certificado)));
            Assert.True(ok);
            Assert.Equal(bom.Thumbprint, certificado.Thumbprint);
            // Both fields are checked at once: the concatenation is empty only when neither field
            // carries an error.
            Assert.Equal("", campoCertificado.ErrorText + campoUf.ErrorText);
            Assert.False(campoUf.Visible);
        }

        [Fact]
        public void DescricaoEmBrancoSemSelecaoESemCnpjMarcamOCampoDoCertificado()
        {
            X509Certificate2 certificado;
            // A description of one space, with nothing chosen, fails, returns no certificate and
            // marks the field as unfilled.
            Assert.False(Validar(" ", out certificado));
            Assert.Null(certificado);
            Assert.Equal(Resources.validacaoPreenchimento, campoCertificado.ErrorText);

            // No colon and CNPJ in the common name, so the selection is rejected as incorrectly
            // filled.
            NoRepositorio("EMPRESA SEM CNPJ", "SP", 365);
            Assert.False(Validar("EMPRESA SEM CNPJ", out certificado));
            Assert.Null(certificado);
            Assert.Equal(Resources.validacaoPreenchimentoIncorreto, campoCertificado.ErrorText);

            // A description that names no certificate in the store marks the field the same way.
            campoCertificado.ErrorText = "";
            Assert.False(Validar("EMPRESA QUE NAO EXISTE", out certificado));
            Assert.Null(certificado);
            // ErrorText was cleared just before, so this proves the call set the message again
            // rather than leaving the previous one.
            Assert.Equal(Resources.validacaoPreenchimentoIncorreto, campoCertificado.ErrorText);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SemUfMostraOCampoUfDepoisExigeTextoNele(bool linhaSemUf)
        {
            // A null uf leaves out the state part, so the subject holds only country and common
            // name.
            NoRepositorio("EMPRESA SEM UF LTDA:22222222000191", null, 365);
            // Both theory cases must behave the same: a database row whose UF is empty, and no row
            // at all.
            if (linhaSemUf)
                Linha("22222222000191", "");
            X509Certificate2 certificado;

            // First call: the UF field and its label become visible, the field gets the request
            // message and the certificate field grows from 300 to 468 wide.
            Assert.False(Validar("EMPRESA SEM UF", out certificado));
            Assert.True(campoUf.Visible && lblDescUf.Visible);
            Assert.Equal("UF não encontrada no certficado, favor informe a UF do emitente.", campoUf.ErrorText);
            Assert.Equal(new Size(468, 20), campoCertificado.Size);

            // Second call with the UF field still empty now only asks for it to be filled.
            Assert.False(Validar("EMPRESA SEM UF", out certificado));
            Assert.Equal(Resources.validacaoPreenchimento, campoUf.ErrorText);
            Assert.Null(certificado);

            // Typing a UF is what lets the third call pass and return the certificate.
            campoUf.Text = "SP";
            Assert.True(Validar("EMPRESA SEM UF", out certificado));
            Assert.NotNull(certificado);
        }

        [Fact]
        public void VencidoERecusadoEProximoDoVencimentoAvisaEPassa()
        {
            // NotAfter one day in the past.
            NoRepositorio("EMPRESA VENCIDA LTDA:33333333000191", "SP", -1);
            X509Certificate2 certificado = null;
            bool ok = true;
            List<string> vistos = Apoio.Dialogos(() => ok = Validar("EMPRESA VENCIDA", out certificado));
            Assert.False(ok);
            Assert.Null(certificado);
            // Exactly one message, about the expired date.
            Assert.Contains("Certificado com data de validade expirado", Assert.Single(vistos));

            // Ten days left, inside the 30-day window set in the constructor, so it passes with a
            // single warning.
            X509Certificate2 proximo = NoRepositorio("EMPRESA QUASE VENCIDA LTDA:44444444000191", "SP", 10);
            vistos = Apoio.Dialogos(() => ok = Validar("EMPRESA QUASE VENCIDA", out certificado));
            Assert.True(ok);
            Assert.Equal(proximo.Thumbprint, certificado.Thumbprint);
            // The warning embeds the day count and NotAfter formatted as dd/MM/yyyy.
            Assert.Contains(string.Format("resta(m) apenas 10 dia(s) para o vencimento do certificado. Data de vencimento do certificado é {0:dd/MM/yyyy}",
                                          proximo.NotAfter), Assert.Single(vistos));
        }

        private bool Validar(string descricao, out X509Certificate2 certificado)
        {
            // Passes the three fields of the shown form, so every call can change their error
            // text, visibility and size.
            return ObjectUtil.ValidarCertificadoSelecionado(descricao, campoCertificado, lblDescUf, campoUf, out certificado);
        }

        private void Linha(string cnpj, string uf)
        {
            // Name and CNPJ get the same digits and the row is due today; Salvar's return value is
            // kept so Dispose can delete that row.
            linhas.Add(new Certificado { Nome = cnpj, Cnpj = cnpj, UF = uf, DataVencimento = DateTime.Today, Observacao = "" }.Salvar<Certificado>());
        }

        /// <summary>
        /// Self-signed certificate "CN=nome, S=uf, C=BR" (no S when uf is null) that expires in the
        /// given days, put into the current user's personal store.
        /// </summary>
        private X509Certificate2 NoRepositorio(string nome, string uf, int diasValidade)
        {
            // A 1024-bit key made only to sign; only its public part goes into the certificate,
            // and the key is disposed at the end of the using, so the stored certificate has no
            // private key.
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
            {
                RSAParameters chave = rsa.ExportParameters(false);
                // Subject parts go in the order country, state, common name; Parte wraps each one.
                List<byte[]> partes = new List<byte[]> { Parte("2.5.4.6", "BR") };
                if (uf != null)
                    partes.Add(Parte("2.5.4.8", uf));
                partes.Add(Parte("2.5.4.3", nome));
                byte[] assunto = Der(0x30, partes.ToArray());
                // Signature algorithm block with a NULL parameter (bytes 5, 0); X.509 repeats it
                // inside the signed body and again after it.
                byte[] algoritmo = Der(0x30, CryptoConfig.EncodeOID("1.2.840.113549.1.1.11"), new byte[] { 5, 0 });
                // Public key info: an algorithm block, then a BIT STRING whose leading 0 byte
                // counts unused bits, holding the SEQUENCE of modulus and exponent.
                byte[] chavePublica = Der(0x30, Der(0x30, CryptoConfig.EncodeOID("1.2.840.113549.1.1.1"), new byte[] { 5, 0 }),
                                          Der(3, new byte[] { 0 }, Der(0x30, Inteiro(chave.Modulus), Inteiro(chave.Exponent))));
                // Body to be signed: explicit [0] version 2 (v3), an 8-byte serial from a new GUID
                // so each certificate gets its own serial and thumbprint, algorithm, issuer,
                // validity, subject and key. The subject also stands as issuer, which makes it
                // self-signed; validity runs from 400 days ago to now plus diasValidade, so -1 is
                // already expired.
                byte[] corpo = Der(0x30, Der(0xA0, Der(2, new byte[] { 2 })), Inteiro(Guid.NewGuid().ToByteArray().Take(8).ToArray()), algoritmo, assunto,
                                   Der(0x30, Hora(DateTime.Now.AddDays(-400)), Hora(DateTime.Now.AddDays(diasValidade))), assunto, chavePublica);
                // SHA-256 RSA signature over the DER body; the outer SEQUENCE then wraps body,
                // algorithm and the signature as a BIT STRING.
                byte[] assinatura = rsa.SignData(corpo, "SHA256");
                X509Certificate2 certificado = new X509Certificate2(Der(0x30, corpo, algoritmo, Der(3, new byte[] { 0 }, assinatura)));

                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                // Adding needs ReadWrite access to the current user's personal store.
                store.Open(OpenFlags.ReadWrite);
                store.Add(certificado);
                store.Close();
                adicionados.Add(certificado);
                return certificado;
            }
        }

        private static byte[] Parte(string oid, string valor)
        {
            // A SET holding a SEQUENCE of the encoded identifier and a UTF-8 string: for "SP" the
            // string part is 0C 02 followed by the two letters.
            return Der(0x31, Der(0x30, CryptoConfig.EncodeOID(oid), Der(0x0C, Encoding.UTF8.GetBytes(valor))));
        }

        private static byte[] Hora(DateTime data)
        {
            // UTCTime form yyMMddHHmmssZ in UTC; InvariantCulture keeps the digits independent of
            // the current culture.
            return Der(0x17, Encoding.ASCII.GetBytes(data.ToUniversalTime().ToString("yyMMddHHmmss", CultureInfo.InvariantCulture) + "Z"));
        }

        private static byte[] Inteiro(byte[] valor)
        {
            // DER integers are signed, so when the first byte has its top bit set a 0 byte goes in
            // front: a modulus starting C3 becomes 02 len 00 C3 and stays positive.
            return Der(2, (valor[0] & 0x80) != 0 ? new byte[] { 0 } : new byte[0], valor);
        }

        private static byte[] Der(byte tipo, params byte[][] conteudo)
        {
            byte[] valor = conteudo.SelectMany(c => c).ToArray();
            // Length bytes big-endian with leading zeros dropped: 300 gives GetBytes 2C 01 00 00,
            // reversed 00 00 01 2C, then 01 2C.
            byte[] tamanho = Enumerable.Reverse(BitConverter.GetBytes(valor.Length)).SkipWhile(b => b == 0).ToArray();
            List<byte> der = new List<byte> { tipo };
            // Below 128 a single length byte; otherwise 0x80 plus the count of length bytes, so
            // 300 is written 82 01 2C.
            if (valor.Length < 128)
                der.Add((byte)valor.Length);
            else
                der.AddRange(new[] { (byte)(0x80 | tamanho.Length) }.Concat(tamanho));
            der.AddRange(valor);
            return der.ToArray();
        }
    }
}
