/*
 * Holds a protocol block made of a nested infProt object and a version string, both plain
 * properties that stay null until set.
 */
namespace DalneBex.DFE {
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcProtNFe {

        private nfeProcProtNFeInfProt infProtField;

        private string versaoField;

        public nfeProcProtNFeInfProt infProt {
            get {
                return this.infProtField;
            }
            set {
                this.infProtField = value;
            }
        }

        /// <summary>
        /// XmlAttribute makes versao serialize as an attribute of this element, not as a child
        /// element like infProt.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string versao {
            get {
                return this.versaoField;
            }
            set {
                this.versaoField = value;
            }
        }
    }


}
