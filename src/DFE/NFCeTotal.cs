/*
 * Carries sixteen decimal amounts, from vBC to vNF, each zero until set. Nothing here computes or
 * checks them, so any consistency between them is up to the code that fills them.
 */
using DalneBex.Modelos;
using DalneBex.Properties;
using DalneBex.Utilitarios;

namespace DalneBex.DFE
{
    public class NFCeTotal
    {
        public decimal vBC { get; set; }

        public decimal vICMS { get; set; }

        public decimal vICMSDeson { get; set; }

        public decimal vFCPUFDest { get; set; }

        public decimal vBCST { get; set; }

        public decimal vST { get; set; }

        public decimal vProd { get; set; }

        public decimal vFrete { get; set; }

        public decimal vSeg { get; set; }

        public decimal vDesc { get; set; }

        public decimal VII { get; set; }

        public decimal vIPI { get; set; }

        public decimal vPIS { get; set; }

        public decimal vCOFINS { get; set; }

        public decimal vOutro { get; set; }

        public decimal vNF { get; set; }
    }
}
