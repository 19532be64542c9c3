/*
 * Holds one integer, ModFrete, which starts at zero and has no range check.
 */
using DalneBex.Modelos;
using DalneBex.Properties;
using DalneBex.Utilitarios;

namespace DalneBex.DFE
{
    public class NFCeTransp
    {
        public int ModFrete { get; set; }        
    }
}
