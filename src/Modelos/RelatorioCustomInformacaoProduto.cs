/*
 * Model for one product-information column of a custom report, linked to it by RelCustom. It has
 * the same fields as the general-information model except MostrarAbaProduto. Salvar inserts
 * through RelatorioCustomInformacaoProdutoDAO when Id is 0 or less and updates otherwise. Results
 * are converted to T with Convert.ChangeType.
 */
using System;
using DalneBex.DB;
using DalneBex.Padrao;
using DalneBex.ModelosDAO;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Row of table relatorio_custom_infos_produto: a product-information column of a custom report.
    /// </summary>
    [DadosDB(NomeTabela = "relatorio_custom_infos_produto")]
    public class RelatorioCustomInformacaoProduto : ModeloPadrao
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
        public bool ValorFixo { get; set; }
        /// <summary>
        /// Parent report; it is null until assigned.
        /// </summary>
        public RelatorioCustom RelCustom { get; set; }

        public override T Salvar<T>()
        {
            RelatorioCustomInformacaoProdutoDAO dao = new RelatorioCustomInformacaoProdutoDAO();
            if (Id <= 0)
                return (T)Convert.ChangeType(dao.Inserir<RelatorioCustomInformacaoProduto>(this), typeof(T));
            return (T)Convert.ChangeType(dao.Atualizar<RelatorioCustomInformacaoProduto>(this), typeof(T));
        }

        public override T Deletar<T>()
        {
            RelatorioCustomInformacaoProdutoDAO dao = new RelatorioCustomInformacaoProdutoDAO();
            return (T)Convert.ChangeType(dao.Deletar<RelatorioCustomInformacaoProduto>(this, false), typeof(T));
        }
    }
}
