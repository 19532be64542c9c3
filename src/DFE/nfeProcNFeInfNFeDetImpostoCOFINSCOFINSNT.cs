/*
 * Carries only a CST string for one COFINS variant; it stays null until set, and the setter does
 * no validation.
 */
namespace DalneBex.DFE {
    public class nfeProcNFeInfNFeDetImpostoCOFINSCOFINSNT {
        
        private string cSTField;
        
        public string CST {
            get {
                return this.cSTField;
            }
            set {
                this.cSTField = value;
            }
        }
    }
}
