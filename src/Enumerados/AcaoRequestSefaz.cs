namespace DalneBex.Enumerados
{
    /// <summary>
    /// Ações para testar a conexão com a sefaz do modelo de dfe selecionado
    /// </summary>
    public enum AcaoRequestSefaz
    {
        /// <summary>
        /// Without explicit values these members number from zero in order, so inserting one shifts
        /// the numbers of all that follow.
        /// </summary>
        AcaoNFeDistribuicaoDFe,
        AcaoNfeStatusServico2,
        AcaoNfeConsultaDest,
        Nenhum
    }
}
