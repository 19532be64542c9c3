/*
 * Model for a custom report and its two lists of column rows. Salvar sends it to
 * RelatorioCustomDAO.Inserir when Id is 0 or less and to Atualizar otherwise, and Deletar calls
 * RelatorioCustomDAO.Deletar. Both cast the DAO result to T through Convert.ChangeType, so T must
 * accept that result.
 */
using System;
using System.Collections.Generic;
using DalneBex.DB;
using DalneBex.Padrao;
using DalneBex.ModelosDAO;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Row of table relatorio_custom: a custom report with its sheet names and options, and its
    /// general-information and product-information rows.
    /// </summary>
    [DadosDB(NomeTabela = "relatorio_custom")]
    public class RelatorioCustom : ModeloPadrao
    {
        public string NomeRelatorio { get; set; }
        public string NomePlanilhaGeral { get; set; }
        public string NomePlanilhaProdutos { get; set; }
        /// <summary>
        /// These are plain bool flags, false by default when not set.
        /// </summary>
        public bool ListarProdutos { get; set; }
        public bool ListarProdutoNovaPlanilha { get; set; }
        public bool AplicarEstiloRelGeral { get; set; }
        public bool AplicarEstiloRelProd { get; set; }
        /// <summary>
        /// Neither list is created here, so both are null until assigned.
        /// </summary>
        public List<RelatorioCustomInformacaoGeral> InformacoesGerais { get; set; }
        public List<RelatorioCustomInformacaoProduto> InformacoesProdutos { get; set; }

        public override T Salvar<T>()
        {
            RelatorioCustomDAO dao = new RelatorioCustomDAO();
            if (Id <= 0)
                return (T)Convert.ChangeType(dao.Inserir<RelatorioCustom>(this), typeof(T));
            return (T)Convert.ChangeType(dao.Atualizar<RelatorioCustom>(this), typeof(T));
        }

        public override T Deletar<T>()
        {
            RelatorioCustomDAO dao = new RelatorioCustomDAO();
            return (T)Convert.ChangeType(dao.Deletar<RelatorioCustom>(this, false), typeof(T));
        }
    }
}
