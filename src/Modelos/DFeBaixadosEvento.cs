/*
 * Model for one event of a downloaded DF-e. Salvar inserts through DFeBaixadosEventoDAO when Id is
 * 0 or less and updates otherwise, and Deletar deletes through the same DAO. Each converts the DAO
 * result to T with Convert.ChangeType.
 */
using System;
using DalneBex.DB;
using DalneBex.Padrao;
using DalneBex.ModelosDAO;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Row of table dfe_baixado_eventos: an event of a DF-e, found by access key and event type.
    /// </summary>
    [DadosDB(NomeTabela = "dfe_baixado_eventos")]
    public class DFeBaixadosEvento : ModeloPadrao
    {
        public DateTime DataHoraEvento { get; set; }
        public string TipoEvento { get; set; }
        public string MensagemRetorno { get; set; }
        /// <summary>
        /// The access key is stored on the event itself, besides the DFeBaixado reference.
        /// </summary>
        public string ChaveAcesso { get; set; }
        public string XmlRetorno { get; set; }
        /// <summary>
        /// Reference to the parent row; it is null until assigned.
        /// </summary>
        public DFeBaixados DFeBaixado { get; set; }

        public override T Salvar<T>()
        {
            DFeBaixadosEventoDAO dao = new DFeBaixadosEventoDAO();
            if (Id <= 0)
                return (T)Convert.ChangeType(dao.Inserir<DFeBaixadosEvento>(this), typeof(T));
            return (T)Convert.ChangeType(dao.Atualizar<DFeBaixadosEvento>(this), typeof(T));
        }

        public override T Deletar<T>()
        {
            DFeBaixadosEventoDAO dao = new DFeBaixadosEventoDAO();
            return (T)Convert.ChangeType(dao.Deletar<DFeBaixadosEvento>(this, false), typeof(T));
        }
    }
}
