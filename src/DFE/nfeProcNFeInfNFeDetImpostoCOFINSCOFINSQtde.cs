/*
 * Stores a CST string and three decimal amounts for the quantity-based COFINS variant, with no
 * logic in any accessor.
 */
namespace DalneBex.DFE {
    public class nfeProcNFeInfNFeDetImpostoCOFINSCOFINSQtde {
        private string cSTField;
        /// <summary>
        /// The decimal fields default to 0, so an amount that was never set reads as 0 and cannot
        /// be told apart from an explicit zero.
        /// </summary>
        private decimal qBCProdField;
        private decimal vAliqProdField;
        private decimal vCOFINSField;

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
        /// vCOFINS is kept exactly as given; no setter here derives it from qBCProd or vAliqProd.
        /// </summary>
        public decimal vCOFINS {
            get {
                return this.vCOFINSField;
            }
            set {
                this.vCOFINSField = value;
            }
        }
    }
}
