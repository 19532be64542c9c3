/*
 * Enumerates recipient manifestation states, each with an explicit integer code.
 */
namespace DalneBex.Enumerados
{
    public enum SituacaoManifesDest
    {
        /// <summary>
        /// Zero is also the default for unset fields of this type.
        /// </summary>
        Sem_Manifestacao_do_Destinatario = 0,
        Confirmada_Operacao = 1,
        Desconhecida = 2,
        Operacao_nao_Realizada = 3,
        Ciencia = 4
    }
}
