namespace DalneBex.Enumerados
{
    /// <summary>
    /// Determina o nome do software cliente Welletra.
    /// </summary>
    public enum Software
    {
        /// <summary>
        /// Numbering starts at 1, so the default value zero names no software.
        /// </summary>
        WelletraCofreDFe = 1,
        WelletraContabil = 2,
        WelletraCliente = 3,
    }
}
