namespace DalneBex.Enumerados
{
    /// <summary>
    /// Determina o tipo para auxílio nas formatações de documentos
    /// </summary>
    public enum TipoDocumento
    {
        /// <summary>
        /// Implicit values from zero follow this order, so insert new members at the end.
        /// </summary>
        CPF,
        CNPJ,
        IE,
        RG,
        CEP
    }
}
