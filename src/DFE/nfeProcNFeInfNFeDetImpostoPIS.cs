/*
 * Holds the PIS part of an item's tax data in four slots, one per variant class, laid out the same
 * way as the COFINS holder: a get/set property over a private field for each. No code ties the
 * slots together or limits how many are set. Each slot stays null until assigned, so consumers
 * must check every property for null.
 */
namespace DalneBex.DFE {
    public class nfeProcNFeInfNFeDetImpostoPIS {
        
        private nfeProcNFeInfNFeDetImpostoPISPISOutr pISOutrField;
        
        private nfeProcNFeInfNFeDetImpostoPISPISAliq pISAliqField;
        
        private nfeProcNFeInfNFeDetImpostoPISPISNT pISNTField;
        
        private nfeProcNFeInfNFeDetImpostoPISPISQtde pISQtdeField;
        
        public nfeProcNFeInfNFeDetImpostoPISPISOutr PISOutr {
            get {
                return this.pISOutrField;
            }
            set {
                this.pISOutrField = value;
            }
        }
        
        public nfeProcNFeInfNFeDetImpostoPISPISAliq PISAliq {
            get {
                return this.pISAliqField;
            }
            set {
                this.pISAliqField = value;
            }
        }
        
        public nfeProcNFeInfNFeDetImpostoPISPISNT PISNT {
            get {
                return this.pISNTField;
            }
            set {
                this.pISNTField = value;
            }
        }
        
        public nfeProcNFeInfNFeDetImpostoPISPISQtde PISQtde {
            get {
                return this.pISQtdeField;
            }
            set {
                this.pISQtdeField = value;
            }
        }
    }
}
