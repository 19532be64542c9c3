/*
 * Groups the parts of one NFCe into one object: ide, emit and dest, item and tax lists, totals,
 * transport, a QR code and three string fields.
 */
using System.Collections.Generic;

namespace DalneBex.DFE
{
    public class DFeNFCe
    {
        public string nfeProc { get; set; }

        public string NFe { get; set; }

        public string infNFe { get; set; }

        public NFCeIde ide { get; set; }

        public NFCeEmitDest emit { get; set; }

        public NFCeEmitDest dest { get; set; }

        public List<NFCeProduto> Prod { get; set; }

        public List<NFCeImposto> Impos { get; set; }

        public NFCeTotal Total { get; set; }

        public NFCeTransp Transporte { get; set; }

        public string QrCode { get; set; } 

        /// <summary>
        /// Every object and list property starts non-null, so callers can set fields or add items
        /// at once; the four string properties start null.
        /// </summary>
        public DFeNFCe()
        {
            ide = new NFCeIde();
            emit = new NFCeEmitDest();
            dest = new NFCeEmitDest();
            Prod = new List<NFCeProduto>();
            Impos = new List<NFCeImposto>();
            Total = new NFCeTotal();
            Transporte = new NFCeTransp();
        }
    }
}
