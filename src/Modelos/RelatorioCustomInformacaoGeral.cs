/*
 * Model for one general-information column of a custom report, tied to its report through
 * RelCustom. Saving and deleting go through RelatorioCustomInformacaoGeralDAO. Salvar inserts when
 * Id is 0 or less and updates otherwise, and each result is converted to T with
 * Convert.ChangeType.
 */
using System;
using DalneBex.DB;
using DalneBex.Padrao;
using DalneBex.ModelosDAO;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Row of table relatorio_custom_infos_geral: a general-information column of a custom report.
    /// </summary>
    [DadosDB(NomeTabela = "relatorio_custom_infos_geral")]
    public class RelatorioCustomInformacaoGeral : ModeloPadrao
    {
        /// <summary>
        /// CampoLVL01 to CampoLVL04 are four separate text slots, each null until set.
        /// </summary>
        public string CampoLVL01 { get; set; }
        public string CampoLVL02 { get; set; }
        public string CampoLVL03 { get; set; }
        public string CampoLVL04 { get; set; }
        public string NomeCampo { get; set; }
        public string NomeColuna { get; set; }
        public string FormatacaoValorFixo { get; set; }
        /// <summary>
        /// This is an int, so an unset order is 0.
        /// </summary>
        public int OrdemID { get; set; }
        public bool MostrarAbaProduto { get; set; }
        /// <summary>
        /// This is a bool, false when unset.
        /// </summary>
        public bool ValorFixo { get; set; }
        /// <summary>
        /// Parent report; it is null until assigned.
        /// </summary>
        public RelatorioCustom RelCustom { get; set; }

        public override T Salvar<T>()
        {
            RelatorioCustomInformacaoGeralDAO dao = new RelatorioCustomInformacaoGeralDAO();
            if (Id <= 0)
                return (T)Convert.ChangeType(dao.Inserir<RelatorioCustomInformacaoGeral>(this), typeof(T));
            return (T)Convert.ChangeType(dao.Atualizar<RelatorioCustomInformacaoGeral>(this), typeof(T));
        }

        public override T Deletar<T>()
        {
            RelatorioCustomInformacaoGeralDAO dao = new RelatorioCustomInformacaoGeralDAO();
            return (T)Convert.ChangeType(dao.Deletar<RelatorioCustomInformacaoGeral>(this, false), typeof(T));
        }
    }
}
