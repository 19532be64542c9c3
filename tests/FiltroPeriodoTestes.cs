/*
 * Tests how FiltroPeriodo turns each period choice into start and end dates, a read-only flag and
 * a filter type. It builds the expected dates from today, hosts the control on a shown form and
 * compares a snapshot from Estado after each change.
 */
using System;
using System.Windows.Forms;
using DalneBex.Controles;
using DalneBex.Enumerados;
using Xunit;

namespace DalneBex.Tests
{
    public class FiltroPeriodoTestes
    {
        [Fact]
        public void CadaEscolhaDaDatasSomenteLeituraETipo()
        {
            DateTime hoje = DateTime.Today;
            // DayOfWeek counts Sunday as 0, so a Wednesday steps back 3 days to Sunday, and the
            // week ends 6 days later.
            DateTime domingo = hoje.AddDays(-(int)hoje.DayOfWeek);
            DateTime inicioMes = new DateTime(hoje.Year, hoje.Month, 1);
            // One day before the next month's first day is this month's last day, for example
            // March 1 minus one day gives February 29 in 2024.
            DateTime fimMes = inicioMes.AddMonths(1).AddDays(-1);
            using (Form tela = new Form())
            {
                FiltroPeriodo filtro = new FiltroPeriodo();
                tela.Controls.Add(filtro);
                tela.Show();
                Assert.Equal(new object[] { hoje, hoje, true, TipoFiltroPeriodo.HOJE }, Estado(filtro));

                // Using the enum value as the index assumes the combo lists its items in enum
                // order.
                filtro.cbPeriodoPersonalizado.SelectedIndex = (int)TipoFiltroPeriodo.ESTA_SEMANA;
                Assert.Equal(new object[] { domingo, domingo.AddDays(6), true, TipoFiltroPeriodo.ESTA_SEMANA }, Estado(filtro));
                filtro.cbPeriodoPersonalizado.SelectedIndex = (int)TipoFiltroPeriodo.ESTE_MES;
                Assert.Equal(new object[] { inicioMes, fimMes, true, TipoFiltroPeriodo.ESTE_MES }, Estado(filtro));
                filtro.cbPeriodoPersonalizado.SelectedIndex = (int)TipoFiltroPeriodo.ESTE_ANO;
                Assert.Equal(new object[] { new DateTime(hoje.Year, 1, 1), new DateTime(hoje.Year, 12, 31), true, TipoFiltroPeriodo.ESTE_ANO }, Estado(filtro));
                filtro.cbPeriodoPersonalizado.SelectedIndex = (int)TipoFiltroPeriodo.TODOS;
                Assert.Equal(new object[] { DateTime.MinValue, DateTime.MaxValue, true, TipoFiltroPeriodo.TODOS }, Estado(filtro));

                // Set by the program instead of chosen: the combo follows and the dates with it.
                filtro.TipoFiltro = TipoFiltroPeriodo.PERSONALIZADO;
                Assert.Equal("PERSONALIZADO", filtro.cbPeriodoPersonalizado.Text);
                Assert.Equal(new object[] { inicioMes, fimMes, false, TipoFiltroPeriodo.PERSONALIZADO }, Estado(filtro));
                // The text is read day first, so 05/01/2024 gives 5 January 2024.
                filtro.dtInicial.Text = "05/01/2024";
                Assert.Equal(new DateTime(2024, 1, 5), filtro.DataInicial);

                // "Não filtrar" only changes the type; the dates stay as they were.
                filtro.cbPeriodoPersonalizado.SelectedIndex = (int)TipoFiltroPeriodo.NAO_FILTRAR;
                Assert.Equal(new object[] { new DateTime(2024, 1, 5), fimMes, false, TipoFiltroPeriodo.NAO_FILTRAR }, Estado(filtro));
            }
        }

        private static object[] Estado(FiltroPeriodo filtro)
        {
            // Both date fields must always share one read-only state, so each snapshot checks
            // this.
            Assert.Equal(filtro.dtInicial.ReadOnly, filtro.dtFinal.ReadOnly);
            return new object[] { filtro.DataInicial, filtro.DataFinal, filtro.dtInicial.ReadOnly, filtro.TipoFiltro };
        }
    }
}
