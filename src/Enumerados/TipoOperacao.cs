namespace DalneBex.Enumerados
{
    /// <summary>
    /// Determina o tipo da operação do DFe 0-Entrada / 1-Saída
    /// </summary>
    public enum TipoOperacao
    {
        /// <summary>
        /// Implicit values give Entrada 0 and Saida 1, matching the 0/1 codes in the summary above.
        /// </summary>
        Entrada,
        Saida
    }
}
