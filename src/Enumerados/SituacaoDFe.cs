namespace DalneBex.Enumerados
{
    /// <summary>
    /// Determina a situação da NFe/NFCe em relação ao ciclo de vida da nota fiscal (CStat).
    /// </summary>
    public enum SituacaoDFe
    {
        /// <summary>
        /// The numbering starts at 1, so a default of zero matches no named member.
        /// </summary>
        Uso_autorizado_no_momento_da_consulta = 1,
        Uso_denegado = 2,
        NF_e_cancelada = 3
    }
}
