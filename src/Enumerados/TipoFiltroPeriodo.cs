namespace DalneBex.Enumerados
{
    /// <summary>
    /// Tipos de ações referentes ao filtro de emissão de relatórios agrupados
    /// </summary>
    public enum TipoFiltroPeriodo
    {
        HOJE,
        ESTA_SEMANA,
        ESTE_MES,
        ESTE_ANO,
        TODOS,
        PERSONALIZADO,
        NAO_FILTRAR
    }
}
