/*
 * Stores a CST string and three decimal amounts for the quantity-based PIS variant, mirroring the
 * COFINS quantity class.
 */
namespace DalneBex.DFE {
    public class nfeProcNFeInfNFeDetImpostoPISPISQtde {
        
        private string cSTField;
        
        /// <summary>
        /// The decimal fields start at 0, so an unset amount reads as 0 and is indistinguishable
        /// from one set to zero.
        /// </summary>
        private decimal qBCProdField;
        
        private decimal vAliqProdField;
        
        private decimal vPISField;

        public string CST {
            get {
                return this.cSTField;
            }
            set {
                this.cSTField = value;
            }
        }
        
        public decimal qBCProd {
            get {
                return this.qBCProdField;
            }
            set {
                this.qBCProdField = value;
            }
        }
        
        public decimal vAliqProd {
            get {
                return this.vAliqProdField;
            }
            set {
                this.vAliqProdField = value;
            }
        }
        
        /// <summary>
        /// vPIS is stored exactly as given; nothing here computes it from qBCProd or vAliqProd.
        /// </summary>
        public decimal vPIS {
            get {
                return this.vPISField;
            }
            set {
                this.vPISField = value;
            }
        }
    }
}
