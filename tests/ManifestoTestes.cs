/*
 * Checks the SOAP 1.2 request that ManifestoDestinatario.SoapPedidoManifesto builds for each
 * manifest type. The request is loaded as XML and read with XPath under the envelope, service and
 * document namespaces. The file also checks the event-code table of CodigoEventoDFe.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DalneBex.DFE;
using DalneBex.Enumerados;
using DalneBex.Tabelas_Virtuais;
using Xunit;

namespace DalneBex.Tests
{
    /// <summary>
    /// The recipient-manifest request envelope and the event-code table.
    /// </summary>
    public class ManifestoTestes
    {
        /// <summary>
        /// A fixed 44-digit access key, expected in chNFe and at the end of the event Id.
        /// </summary>
        const string Chave = "35240511222333000181550010000005011123456789";

        [Theory]
        [InlineData(SituacaoManifesDest.Confirmada_Operacao, "SP", "35", "210200", "Confirmacao da Operacao")]
        [InlineData(SituacaoManifesDest.Ciencia, "MG", "31", "210210", "Ciencia da Operacao")]
        [InlineData(SituacaoManifesDest.Desconhecida, "RS", "43", "210220", "Desconhecimento da Operacao")]
        [InlineData(SituacaoManifesDest.Operacao_nao_Realizada, "DF", "53", "210240", "Operacao nao Realizada")]
        [InlineData(SituacaoManifesDest.Sem_Manifestacao_do_Destinatario, "AM", "13", "", "")]
        public void PedidoManifestoSoap12ComCodigoUFIdETpEvento(SituacaoManifesDest tipo, string uf, string codigoUF, string codigoEvento, string descricao)
        {
            // The arguments 2 and 7 come back as tpAmb and as the envEvento idLote.
            string soap = new ManifestoDestinatario().SoapPedidoManifesto(uf, 2, 7, tipo, Chave);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(soap);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("s", "http://www.w3.org/2003/05/soap-envelope");
            ns.AddNamespace("w", "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento");
            ns.AddNamespace("n", "http://www.portalfiscal.inf.br/nfe");

            Assert.Equal(codigoUF, doc.SelectSingleNode("/s:Envelope/s:Header/w:nfeCabecMsg/w:cUF", ns).InnerText);
            XmlElement infEvento = (XmlElement)doc.SelectSingleNode("/s:Envelope/s:Body/w:nfeDadosMsg/n:envEvento[@idLote='7']/n:evento/n:infEvento", ns);
            // Id is "ID", the event code and the key, so 210200 gives ID210200 followed by the
            // key; Sem_Manifestacao_do_Destinatario has no code and the attribute is empty.
            Assert.Equal(codigoEvento == "" ? "" : "ID" + codigoEvento + Chave, infEvento.GetAttribute("Id"));
            // The event's elements in the order of its schema, the detail block last.
            Assert.False(infEvento.HasAttribute("cOrgao"));
            Assert.Equal(new[] { "cOrgao", "tpAmb", "chNFe", "dhEvento", "tpEvento", "nSeqEvento", "verEvento", "detEvento" },
                         infEvento.ChildNodes.Cast<XmlElement>().Select(e => e.LocalName));
            // dhEvento is left out of the value check because it depends on when the request was
            // built; cOrgao is 91 whatever the UF.
            Assert.Equal(new[] { "91", "2", Chave, codigoEvento, "1", "1.00" },
                         new[] { "cOrgao", "tpAmb", "chNFe", "tpEvento", "nSeqEvento", "verEvento" }.Select(n => infEvento[n, "http://www.portalfiscal.inf.br/nfe"].InnerText));
            XmlElement detEvento = infEvento["detEvento", "http://www.portalfiscal.inf.br/nfe"];
            Assert.Equal("1.00", detEvento.GetAttribute("versao"));
            // The case without an event code gets an empty description as well.
            Assert.Equal(descricao, detEvento["descEvento", "http://www.portalfiscal.inf.br/nfe"].InnerText);
        }

        [Fact]
        public void TabelaDeEventosTemCadaCodigoComDescricao()
        {
            // ToDictionary throws on a repeated code, so this also requires every code to be
            // unique.
            Dictionary<string, string> tabela = new CodigoEventoDFe().TabelaVirtualCodEventosDFe
                .Cast<IDictionary<string, object>>().ToDictionary(l => (string)l["cod_evento"], l => (string)l["descricao_evento"]);

            // Exactly 19 codes, six of them checked by their text.
            Assert.Equal(19, tabela.Count);
            Assert.Equal(new[] { "Cancelamento", "Confirmação da Operação", "Ciência da Operação", "Desconhecimento da Operação", "Operação não Realizada", "Vistoria Suframa" },
                         new[] { "110111", "210200", "210210", "210220", "210240", "990900" }.Select(c => tabela[c]));
        }
    }
}
