/*
 * Declares plain tax data classes. NFCeImposto creates its ICMS and PIS parts in its constructor,
 * so they are non-null right after construction. NFCeCOFINS is not referenced by NFCeImposto.
 */
using DalneBex.Utilitarios;

namespace DalneBex.DFE
{
	public class NFCeImposto
	{
		public decimal vTotTrib { get; set; }

		public NFCeICMS ICMS { get; set; }

		public NFCePis PIS { get; set; }

		public NFCeImposto()
		{
			ICMS = new NFCeICMS();
			PIS = new NFCePis();
		}
	}

	public class NFCeICMS
	{
		public string Orig { get; set; }
		public string CSOSN { get; set; }
		public NFCeICMS()
		{		
		}
	}

	public class NFCePis
	{
		//PISAliq
		public string CST { get; set; }
		public decimal vBC { get; set; }
		public decimal pPis{ get; set; }
		public decimal vPis { get; set; }

		public NFCePis()
		{
		}
	}

	public class NFCeCOFINS
	{
		public string CST { get; set; }
		public decimal vBc { get; set; }
		public decimal pCOFINS { get; set; }
		public decimal vCOFINS { get; set; }

		public NFCeCOFINS()
		{
		}
	}
}
