namespace DalneBex.Enumerados
{
    /// <summary>
    /// Enum de informações que deseja-se extrair da string do certificado em seu campo 'Principal.Subject'/
    /// </summary>
    public enum ExtrairInfoCertificado
    {
        /// <summary>
        /// Values are implicit from zero, so the order here fixes their numeric values.
        /// </summary>
        Cnpj,
        RazaoSocial,
        UF
    }
}
