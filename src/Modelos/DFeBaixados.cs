/*
 * Model for one stored DF-e, with its events in Item. Salvar picks DFeBaixadosDAO.Inserir or
 * Atualizar by Id, and Deletar calls DFeBaixadosDAO.Deletar. Both convert the DAO result to T with
 * Convert.ChangeType, which throws InvalidCastException when T can't take that result.
 */
using System;
using System.Collections.Generic;
using DalneBex.DB;
using DalneBex.Padrao;
using DalneBex.ModelosDAO;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Row of table dfe_baixado: a downloaded DF-e with its key, number, emitter, recipient, value and
    /// download date. Item holds its events (dfe_baixado_eventos).
    /// </summary>
    [DadosDB(NomeTabela = "dfe_baixado")]
    public class DFeBaixados : ModeloPadrao
    {
        public string NumeroDFe { get; set; }
        public string RazaoSocialEmitente { get; set; }
        public string CnpjEmitente { get; set; }
        public string UFEmitente { get; set; }
        public string IEEmitente { get; set; }
        public string RazaoSocialDestinatario { get; set; }
        public string CnpjDestinatario { get; set; }
        public string UFDestinatario { get; set; }
        public string IEDestinatario { get; set; }
        /// <summary>
        /// This is non-nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime DataEmissao { get; set; }
        public string ChaveAcesso { get; set; }
        public string ModeloDFe { get; set; }
        public decimal ValorDFe { get; set; }
        public DateTime DataDownloadXml { get; set; }
        public bool DfeCancelado { get; set; }
        /// <summary>
        /// No constructor sets this list, so it stays null until assigned.
        /// </summary>
        public List<DFeBaixadosEvento> Item { get; set; }

        public override T Salvar<T>()
        {
            DFeBaixadosDAO dao = new DFeBaixadosDAO();
            // An Id of 0 or below means the row is not yet stored: Id 0 is inserted, Id 12 is
            // updated.
            if (Id <= 0)
                return (T)Convert.ChangeType(dao.Inserir<DFeBaixados>(this), typeof(T));
            return (T)Convert.ChangeType(dao.Atualizar<DFeBaixados>(this), typeof(T));
        }

        public override T Deletar<T>()
        {
            DFeBaixadosDAO dao = new DFeBaixadosDAO();
            return (T)Convert.ChangeType(dao.Deletar<DFeBaixados>(this, false), typeof(T));
        }
    }
}
