namespace DalneBex.Enumerados
{
    /// <summary>
    /// Tipos da mensagem do resumo de liberação no software cliente
    /// </summary>
    public enum TipoMsgValidacaoLiberacao
    {
        /// <summary>
        /// Implicit values from zero make the order significant wherever the number is stored.
        /// </summary>
        LicencaExperida,
        LicencaInvalida,
        LicencaAvisoVencimento,
        LicencaAtiva,
        LicencaAviso
    }
}
