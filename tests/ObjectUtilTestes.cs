/*
 * Checks ObjectUtil extension methods: the placeholder and caret behaviour of DevExpress editors
 * on a shown form, and the helpers that convert and format values. Focus changes are followed by
 * Application.DoEvents so Enter and Leave are processed before the text is read. Clicks are raised
 * by calling the protected OnClick through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalneBex.Enumerados;
using DalneBex.Utilitarios;
using DevExpress.XtraEditors;
using Xunit;

namespace DalneBex.Tests
{
    public class ObjectUtilTestes
    {
        [Fact]
        public void PlaceholderSaiAoEntrarNoCampoEVoltaAoSairVazioEPonteiroVaiAoInicioDoCampoVazio()
        {
            using (Form tela = new Form())
            {
                TextEdit nome = new TextEdit();
                DateEdit data = new DateEdit { Top = 30 };
                tela.Controls.AddRange(new Control[] { nome, data });
                tela.Show();
                // Focus starts on the date field, so the name field is unfocused when the
                // placeholder is set.
                data.Focus();

                nome.PlaceHoder("Informe o nome");
                // The placeholder is written into the field's own text.
                Assert.Equal("Informe o nome", nome.Text);
                nome.Focus();
                Application.DoEvents();
                Assert.Equal("", nome.Text);
                data.Focus();
                Application.DoEvents();
                Assert.Equal("Informe o nome", nome.Text);

                // Empty masked field: a click in the middle goes back to the first position.
                data.PosicionarPonteiroInicioCampo();
                MaskedTextBox caixa = data.Controls.OfType<MaskedTextBox>().Single();
                caixa.Select(4, 0);
                Clicar(caixa);
                // Empty mask: caret at 0 with one character selected.
                Assert.Equal(new[] { 0, 1 }, new[] { caixa.SelectionStart, caixa.SelectionLength });
                data.DateTime = new DateTime(2024, 1, 15);
                caixa.Select(4, 0);
                Clicar(caixa);
                // With a date filled in, the click leaves the caret where it was.
                Assert.Equal(new[] { 4, 0 }, new[] { caixa.SelectionStart, caixa.SelectionLength });
            }
        }

        [Fact]
        public void ConversoesDeValores()
        {
            // Both decimal forms are read: "R$ 12.50" gives 12.5 and "1.234,56" gives 1234.56;
            // DBNull and blank give 0, and text that is not a number throws.
            Assert.Equal(new[] { 12.5m, 1234.56m, 0m, 0m }, new[] { "R$ 12.50".ToDecimal(), "1.234,56".ToDecimal(), DBNull.Value.ToDecimal(), " ".ToDecimal() });
            Assert.Throws<FormatException>(() => "doze".ToDecimal());

            // Missing leading digits are padded with zero: ten CPF digits become 012.345.678-90,
            // seven CEP digits 01234-567; empty stays empty.
            Assert.Equal(new[] { "012.345.678-90", "12.345.678/0001-99", "01234-567", "" },
                         new[] { "123.456.789-0".SetMascara(TipoDocumento.CPF), "12345678000199".SetMascara(TipoDocumento.CNPJ),
                                 "1234-567".SetMascara(TipoDocumento.CEP), "".SetMascara(TipoDocumento.CNPJ) });

            // The quote is dropped, not doubled; null gives an empty quoted string and
            // DateTime.MinValue gives null; the default form is date only, while false adds the
            // time.
            Assert.Equal(new[] { "'dagua'", "''", "null", "'2024-01-15'", "'2024-01-15 10:30:05'" },
                         new[] { "d'agua".StringSQL(), ((object)null).StringSQL(), DateTime.MinValue.DateTimeSQL(),
                                 new DateTime(2024, 1, 15, 10, 30, 5).DateTimeSQL(), new DateTime(2024, 1, 15, 10, 30, 5).DateTimeSQL(false) });

            // true keeps only the digits (12.345-6 gives 123456); without it the text is cut to
            // the given length.
            Assert.Equal(new[] { "123456", "ABC", "" }, new[] { "12.345-6".StringExata(14, true), "ABCDEF".StringExata(3), ((object)null).StringExata(5) });

            // Anything that is not a whole int gives 0, including 99999999999, which is beyond
            // int's range.
            Assert.Equal(new[] { 42, 0, 0, 0 }, new[] { "42".GetSafeInteger(), "12a".GetSafeInteger(), DBNull.Value.GetSafeInteger(), "99999999999".GetSafeInteger() });
        }

        private static void Clicar(Control controle)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controle, new object[] { EventArgs.Empty });
        }
    }
}
