namespace DalneBex.DFE {
    /// <summary>
    /// NF-e/NFC-e autorizada (nota com o protocolo de autorização), layout do portal fiscal. Só
    /// traz os grupos e campos que o programa lê.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public class nfeProc {

        public nfeProcNFe NFe { get; set; }

        public nfeProcProtNFe protNFe { get; set; }

        /// <summary>
        /// Versão do layout: "2.00" traz a emissão em ide.dEmi, as seguintes em ide.dhEmi.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string versao { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFe {

        public nfeProcNFeInfNFe infNFe { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFe {

        public nfeProcNFeInfNFeIde ide { get; set; }

        public nfeProcNFeInfNFeEmit emit { get; set; }

        public nfeProcNFeInfNFeDest dest { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("det")]
        public nfeProcNFeInfNFeDet[] det { get; set; }

        /// <summary>
        /// "NFe" seguido da chave de acesso de 44 dígitos.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string versao { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeIde {

        /// <summary>
        /// Data de emissão do layout 2.00 (AAAA-MM-DD).
        /// </summary>
        public string dEmi { get; set; }

        /// <summary>
        /// Data e hora de emissão com fuso (AAAA-MM-DDThh:mm:ssTZD), do layout 3.10 em diante.
        /// </summary>
        public string dhEmi { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeEmit {

        public string CNPJ { get; set; }

        public string xNome { get; set; }

        public nfeProcNFeInfNFeEmitEnderEmit enderEmit { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeEmitEnderEmit {

        public string UF { get; set; }
    }

    /// <summary>
    /// O destinatário é opcional na NFC-e; quando presente traz CNPJ ou CPF.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeDest {

        public string CNPJ { get; set; }

        public string CPF { get; set; }

        public string xNome { get; set; }

        public nfeProcNFeInfNFeDestEnderDest enderDest { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeDestEnderDest {

        public string UF { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeDet {

        public nfeProcNFeInfNFeDetImposto imposto { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeDetImposto {

        public nfeProcNFeInfNFeDetImpostoICMS ICMS { get; set; }

        public nfeProcNFeInfNFeDetImpostoPIS PIS { get; set; }

        public nfeProcNFeInfNFeDetImpostoCOFINS COFINS { get; set; }
    }

    /// <summary>
    /// Grupos que as partes geradas do imposto e do protocolo nomeiam; nada lê os seus campos.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcProtNFeInfProt {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeDetImpostoICMSICMS00 {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeDetImpostoICMSICMS10 {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeDetImpostoICMSICMS60 {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeDetImpostoICMSICMSSN102 {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProcNFeInfNFeDetImpostoICMSICMSSN500 {
    }

    public class nfeProcNFeInfNFeDetImpostoPISPISAliq {
    }

    public class nfeProcNFeInfNFeDetImpostoPISPISOutr {
    }

    public class nfeProcNFeInfNFeDetImpostoCOFINSCOFINSAliq {
    }

    public class nfeProcNFeInfNFeDetImpostoCOFINSCOFINSOutr {
    }
}
