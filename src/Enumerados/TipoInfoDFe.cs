namespace DalneBex.Enumerados
{
    /// <summary>
    /// Tipos de informações do DFe para auxilio ao setar texto de acordo com os dados da nota fiscal
    /// </summary>
    public enum TipoInfoDFe
    {
        /// <summary>
        /// These members name the parts of the access key, with ANO and MES listed apart from AAMM.
        /// </summary>
        UF,
        AAMM,
        CNPJ,
        MODELO,
        SERIE,
        NUMERONOTAFISCAL,
        TIPOEMISSAO,
        CODIGONOTAFISCAL,
        DIGITOVERIFICADOR,
        CHAVEACESSO,
        ANO,
        MES
    }
}
