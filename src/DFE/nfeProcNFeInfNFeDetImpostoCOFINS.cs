/*
 * Holds the COFINS part of an item's tax data in four independent slots, one per variant class,
 * each a plain get/set property over a private backing field. Nothing here links the slots or
 * checks that only one is filled. Every unset slot stays null, so code that reads this object has
 * to test each property for null before using it.
 */
namespace DalneBex.DFE {
    public class nfeProcNFeInfNFeDetImpostoCOFINS {
        
        private nfeProcNFeInfNFeDetImpostoCOFINSCOFINSOutr cOFINSOutrField;
        
        private nfeProcNFeInfNFeDetImpostoCOFINSCOFINSAliq cOFINSAliqField;
        
        private nfeProcNFeInfNFeDetImpostoCOFINSCOFINSNT cOFINSNTField;
        
        private nfeProcNFeInfNFeDetImpostoCOFINSCOFINSQtde cOFINSQtdeField;
        
        public nfeProcNFeInfNFeDetImpostoCOFINSCOFINSOutr COFINSOutr {
            get {
                return this.cOFINSOutrField;
            }
            set {
                this.cOFINSOutrField = value;
            }
        }
        
        public nfeProcNFeInfNFeDetImpostoCOFINSCOFINSAliq COFINSAliq {
            get {
                return this.cOFINSAliqField;
            }
            set {
                this.cOFINSAliqField = value;
            }
        }
        
        public nfeProcNFeInfNFeDetImpostoCOFINSCOFINSNT COFINSNT {
            get {
                return this.cOFINSNTField;
            }
            set {
                this.cOFINSNTField = value;
            }
        }
        
        public nfeProcNFeInfNFeDetImpostoCOFINSCOFINSQtde COFINSQtde {
            get {
                return this.cOFINSQtdeField;
            }
            set {
                this.cOFINSQtdeField = value;
            }
        }
    }
}
