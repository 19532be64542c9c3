using DalneBex.Enumerados;

namespace DalneBex.DFE
{
    public partial class ManifestoDestinatario
    {
        #region Código do evento

        /// <summary>
        /// Código do evento de cada manifestação, o mesmo de CodigoEventoDFe; sem manifestação
        /// devolve vazio.
        /// </summary>
        private string GetCodManifestacao(SituacaoManifesDest tpManifesto)
        {
            switch (tpManifesto)
            {
                case SituacaoManifesDest.Confirmada_Operacao:
                    return "210200";
                case SituacaoManifesDest.Ciencia:
                    return "210210";
                case SituacaoManifesDest.Desconhecida:
                    return "210220";
                case SituacaoManifesDest.Operacao_nao_Realizada:
                    return "210240";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Descrição do evento (descEvento) de cada manifestação, como o leiaute do evento a
        /// escreve; sem manifestação devolve vazio.
        /// </summary>
        private string GetDescManifestacao(SituacaoManifesDest tpManifesto)
        {
            switch (tpManifesto)
            {
                case SituacaoManifesDest.Confirmada_Operacao:
                    return "Confirmacao da Operacao";
                case SituacaoManifesDest.Ciencia:
                    return "Ciencia da Operacao";
                case SituacaoManifesDest.Desconhecida:
                    return "Desconhecimento da Operacao";
                case SituacaoManifesDest.Operacao_nao_Realizada:
                    return "Operacao nao Realizada";
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
