/*
 * Wraps a single CST string for one PIS variant; it is null until assigned.
 */
namespace DalneBex.DFE {
    public class nfeProcNFeInfNFeDetImpostoPISPISNT {
        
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
