namespace DalneBex.Enumerados
{
    /// <summary>
    /// Determina o tipo das consultas DML SQL
    /// </summary>
    public enum TipoDMLSQL
    {
        /// <summary>
        /// Member names match the SQL keywords, so ToString gives the statement verb.
        /// </summary>
        INSERT,
        UPDATE,
        DELETE
    }
}
