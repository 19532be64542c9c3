namespace DalneBex.Enumerados
{
    /// <summary>
    /// Nome dos meses do ano, numerados de 1 (Janeiro) a 12 (Dezembro).
    /// </summary>
    public enum NomeMes
    {
        Janeiro = 1,
        Fevereiro = 2,
        Marco = 3,
        Abril = 4,
        Maio = 5,
        Junho = 6,
        Julho = 7,
        Agosto = 8,
        Setembro = 9,
        Outubro = 10,
        Novembro = 11,
        Dezembro = 12
    }
}
