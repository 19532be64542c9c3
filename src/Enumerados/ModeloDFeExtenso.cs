namespace DalneBex.Enumerados
{
    /// <summary>
    /// Modelo de nota fiscal
    /// </summary>
    public enum ModeloDFeExtenso
    {
        /// <summary>
        /// Explicit values let a model number cast straight to a member, for example 55 to NFe.
        /// </summary>
        NFe = 55,
        NFCe = 65,
        CTe = 57,
        MDFe = 58,
        Invalido = 59
    }
}
