/*
 * Groups the ICMS part of an item's tax data into five slots, one per variant class, each a plain
 * property over a private field with no checks.
 */
namespace DalneBex.DFE {
    /// <summary>
    /// The attribute marks the type as anonymous for XmlSerializer and gives it the stated XML
    /// namespace, so its members are serialized in that namespace.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeDetImpostoICMS {
        
        private nfeProcNFeInfNFeDetImpostoICMSICMS10 iCMS10Field;
        
        private nfeProcNFeInfNFeDetImpostoICMSICMSSN500 iCMSSN500Field;
        
        private nfeProcNFeInfNFeDetImpostoICMSICMSSN102 iCMSSN102Field;
        
        private nfeProcNFeInfNFeDetImpostoICMSICMS00 iCMS00Field;
        
        private nfeProcNFeInfNFeDetImpostoICMSICMS60 iCMS60Field;
        
        /// <summary>
        /// The properties are declared in a different order from their backing fields. Any slot
        /// that is not filled stays null, so readers have to test each one.
        /// </summary>
        public nfeProcNFeInfNFeDetImpostoICMSICMSSN102 ICMSSN102 {
            get {
                return this.iCMSSN102Field;
            }
            set {
                this.iCMSSN102Field = value;
            }
        }

        public nfeProcNFeInfNFeDetImpostoICMSICMS10 ICMS10 {
            get {
                return this.iCMS10Field;
            }
            set {
                this.iCMS10Field = value;
            }
        }

        public nfeProcNFeInfNFeDetImpostoICMSICMSSN500 ICMSSN500 {
            get {
                return this.iCMSSN500Field;
            }
            set {
                this.iCMSSN500Field = value;
            }
        }

        public nfeProcNFeInfNFeDetImpostoICMSICMS00 ICMS00 {
            get {
                return this.iCMS00Field;
            }
            set {
                this.iCMS00Field = value;
            }
        }

        public nfeProcNFeInfNFeDetImpostoICMSICMS60 ICMS60 {
            get {
                return this.iCMS60Field;
            }
            set {
                this.iCMS60Field = value;
            }
        }
    }


}
