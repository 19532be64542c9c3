namespace DalneBex.Enumerados
{
    /// <summary>
    /// Tipo do ambiente NFe 1-Produção/2-Homologação 
    /// </summary>
    public enum TipoAmbienteDFe
    {
        /// <summary>
        /// Zero is the default, so an unset environment reads as Erro.
        /// </summary>
        Erro = 0,
        Producao = 1,
        Homologacao = 2
    }

}
