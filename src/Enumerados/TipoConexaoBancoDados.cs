namespace DalneBex.Enumerados
{
    /// <summary>
    /// Tipos de conexões que o ConectaMySQL realiza.
    /// </summary>
    public enum TipoConexaoBancoDados
    {
        /// <summary>
        /// Implicit values run from 0 to 2 in the order listed.
        /// </summary>
        ComBancoDados,
        SemBancoDados,
        CriarUsuario
    }
}
