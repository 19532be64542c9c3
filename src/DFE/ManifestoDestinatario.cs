/*
 * Builds a SOAP 1.2 request for a recipient's event on one access key and returns it as text.
 * SoapPedidoManifesto writes the XML into an in-memory UTF-8 stream, then rewinds the stream and
 * reads it back as a string. The header carries the state code and data version. The body nests
 * envEvento, evento, infEvento and detEvento in that order. GetIdManifest builds the infEvento Id
 * from the event code that GetCodManifestacao gives plus the key, and the event code and
 * description inside infEvento also come from tpManifesto.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using DalneBex.Utilitarios;

namespace DalneBex.DFE
{
	public partial class ManifestoDestinatario
    {
		///<summary>
		///Versão dos DADOS (Schema), utilizada no xml de envio para o SEFAZ
		///</summary>
		private const string versaoDados = "1.00";

		/// <summary>
		/// Default namespace written on both nfeCabecMsg and nfeDadosMsg.
		/// </summary>
		private const string xmlNameSpaceRecepcaoEvento = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento";
		/// <summary>
		/// Default namespace written on both envEvento and evento.
		/// </summary>
		private const string xmlNameSpaceNFe = "http://www.portalfiscal.inf.br/nfe";
		/// <summary>
		/// Added as literal text to the dhEvento format, so the local clock time always gets this
		/// fixed offset; for example, 14:05:09 local is written as T14:05:09-04:00.
		/// </summary>
		private const string fusoHorario = "-04:00";
		
		/// <summary>
		/// Builds the SOAP 1.2 envelope for an invoice recipient event and returns it as XML text.
		/// xUF must be a value Utilitario.RetornarCodigoUF accepts, since the header's cUF comes from it.
		/// </summary>
		public string SoapPedidoManifesto(string xUF, int ambiente, int idLote, DalneBex.Enumerados.SituacaoManifesDest tpManifesto, string chaveAcesso)
		{
            string soap = string.Empty;

            // The writer fills this stream, which is read back only after Flush.
            MemoryStream stream = new MemoryStream();
			using (XmlTextWriter xmlTexto = new XmlTextWriter(stream, Encoding.UTF8))
			{
				////codificação UTF-8
				xmlTexto.WriteStartDocument();

				// Element names carry the prefix literally, so each prefix is bound by writing its
				// xmlns attribute by hand.
				xmlTexto.WriteStartElement("soap12:Envelope");
				xmlTexto.WriteAttributeString("xmlns:soap12", "http://www.w3.org/2003/05/soap-envelope");
				xmlTexto.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
				xmlTexto.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");

				xmlTexto.WriteStartElement("soap12:Header");
				xmlTexto.WriteStartElement("nfeCabecMsg");
				xmlTexto.WriteAttributeString("xmlns", xmlNameSpaceRecepcaoEvento);
				xmlTexto.WriteElementString("cUF", Utilitario.RetornarCodigoUF(xUF).ToString());
				xmlTexto.WriteElementString("versaoDados", versaoDados);
				xmlTexto.WriteEndElement(); //nfeCabecMsg
				xmlTexto.WriteEndElement(); //soap12:Header

				xmlTexto.WriteStartElement("soap12:Body");
				xmlTexto.WriteStartElement("nfeDadosMsg");
				xmlTexto.WriteAttributeString("xmlns", xmlNameSpaceRecepcaoEvento);

				xmlTexto.WriteStartElement("envEvento");
				xmlTexto.WriteAttributeString("xmlns", xmlNameSpaceNFe);
                xmlTexto.WriteAttributeString("versao", versaoDados);
                xmlTexto.WriteAttributeString("idLote", idLote.ToString());


                    xmlTexto.WriteStartElement("evento");
                    xmlTexto.WriteAttributeString("xmlns", xmlNameSpaceNFe);
                    xmlTexto.WriteAttributeString("versao", versaoDados);

                        
                        xmlTexto.WriteStartElement("infEvento");
                        // Empty for Sem_Manifestacao_do_Destinatario and for any value not handled
                        // in GetIdManifest.
                        xmlTexto.WriteAttributeString("Id", GetIdManifest(tpManifesto, chaveAcesso));

                            xmlTexto.WriteElementString("cOrgao", "91");

                            xmlTexto.WriteElementString("tpAmb", ambiente.ToString());

                            xmlTexto.WriteElementString("chNFe", chaveAcesso);
                            xmlTexto.WriteElementString("dhEvento", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss" + fusoHorario));
                            xmlTexto.WriteElementString("tpEvento", GetCodManifestacao(tpManifesto));
                            // The sequence number is always 1, and versaoDados is reused for the
                            // event version.
                            xmlTexto.WriteElementString("nSeqEvento", "1");
                            xmlTexto.WriteElementString("verEvento", versaoDados);
                        
                            xmlTexto.WriteStartElement("detEvento");
                            xmlTexto.WriteAttributeString("versao", versaoDados);
                                    xmlTexto.WriteElementString("descEvento", GetDescManifestacao(tpManifesto));
                            xmlTexto.WriteEndElement(); //detEvento

                        xmlTexto.WriteEndElement(); //infEvento

                    xmlTexto.WriteEndElement(); //evento

				xmlTexto.WriteEndElement(); //envEvento

				// Closes the still-open nfeDadosMsg, soap12:Body and soap12:Envelope, which have
				// no explicit WriteEndElement.
				xmlTexto.WriteEndDocument();

				// Without this, buffered output may not be in the stream when it is read.
				xmlTexto.Flush();

                // With byte-order-mark detection on, the reader consumes a leading UTF-8 mark
                // instead of returning it as text.
                StreamReader st = new StreamReader(stream, Encoding.UTF8, true);

				//Vai para posição zero no streamer do retorno do xml
				stream.Seek(0, SeekOrigin.Begin);
                // The read happens after the rewind; from the writer's end position it would
                // return an empty string.
                soap = st.ReadToEnd();
			}
            return soap;


		}

		/// <summary>
		/// Four handled cases share one format: "ID", then the event code, then the key. For
		/// example, Ciencia with key K gives "ID" + GetCodManifestacao(Ciencia) + K.
		/// </summary>
		private string GetIdManifest(DalneBex.Enumerados.SituacaoManifesDest tpManifesto, string manifestoChaveAcesso)
		{
            switch (tpManifesto)
            {
                case DalneBex.Enumerados.SituacaoManifesDest.Sem_Manifestacao_do_Destinatario:
                    return String.Empty;
                case DalneBex.Enumerados.SituacaoManifesDest.Confirmada_Operacao:
                    return String.Format("ID{0}{1}", GetCodManifestacao(tpManifesto), manifestoChaveAcesso);
                case DalneBex.Enumerados.SituacaoManifesDest.Desconhecida:
                    return String.Format("ID{0}{1}", GetCodManifestacao(tpManifesto), manifestoChaveAcesso);
                case DalneBex.Enumerados.SituacaoManifesDest.Operacao_nao_Realizada:
                    return String.Format("ID{0}{1}", GetCodManifestacao(tpManifesto), manifestoChaveAcesso);
                case DalneBex.Enumerados.SituacaoManifesDest.Ciencia:
                    return String.Format("ID{0}{1}", GetCodManifestacao(tpManifesto), manifestoChaveAcesso);
                default:
                    return String.Empty;
            }
		}
	}
}
