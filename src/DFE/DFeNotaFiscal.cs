/*
 * Holds one fiscal document's data as plain settable properties, with no logic or validation:
 * access key, number, series, model, issuer, dates, amount, protocol and two status values from
 * the DalneBex enumerations.
 */
using System;
using DalneBex;
using DalneBex.Utilitarios;


namespace DalneBex.DFE
{
	public class DFeNotaFiscal
	{
		public string ChaveAcesso { get; set; }
		public string NumeroDocumento { get; set; }
		public string SerieDocumento { get; set; }
		public string ModeloDocumento { get; set; }
		public string CodigoNumeroDocumento { get; set; }
		public string CnpjEmitente { get; set; }
		public string NomeEmitente { get; set; }
		public string IE { get; set; }
		public DateTime DataEmissao { get; set; }
		public Enumerados.TipoOperacao TpNF { get; set; }
		public decimal ValorNotaFiscal { get; set; }
		public string DigVal { get; set; }
		public DateTime DataHoraRecebimento { get; set; }
		public DalneBex.Enumerados.SituacaoDFe SituacaoNotaFiscal { get; set; }
		public DalneBex.Enumerados.SituacaoManifesDest SituacaoManifDest { get; set; }
		public string NumeroProtocolo { get; set; }
		public int Ano { get; set; }
	}
}
