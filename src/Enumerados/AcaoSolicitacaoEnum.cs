namespace DalneBex.Enumerados
{
    /// <summary>
    /// Tipos de solicitação para ao acionar Start Ball se o serviço estiver ligado.
    /// </summary>
    public enum AcaoSolicitacaoEnum
    {
        /// <summary>
        /// Members take implicit values from zero, so reordering changes any stored or compared
        /// number.
        /// </summary>
        baixarnfecontracnpj,
        baixarnfce,
        verificardiretoriodfe,
        xmlbaixados,
        listarcertificados,
        frmutilitarios
    }
}
