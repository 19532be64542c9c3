namespace DalneBex.DFE {
    /// <summary>
    /// MDF-e autorizado (manifesto com o protocolo de autorização), layout do portal fiscal. Só
    /// traz os grupos e campos que o programa lê; o manifesto não tem destinatário.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/mdfe")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.portalfiscal.inf.br/mdfe", IsNullable = false)]
    public class mdfeProc {

        public mdfeProcMDFe MDFe { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/mdfe")]
    public class mdfeProcMDFe {

        public mdfeProcMDFeInfMDFe infMDFe { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/mdfe")]
    public class mdfeProcMDFeInfMDFe {

        public mdfeProcMDFeInfMDFeIde ide { get; set; }

        public mdfeProcMDFeInfMDFeEmit emit { get; set; }

        /// <summary>
        /// "MDFe" seguido da chave de acesso de 44 dígitos.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/mdfe")]
    public class mdfeProcMDFeInfMDFeIde {

        public string dhEmi { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/mdfe")]
    public class mdfeProcMDFeInfMDFeEmit {

        public string CNPJ { get; set; }

        public string xNome { get; set; }

        public mdfeProcMDFeInfMDFeEmitEnderEmit enderEmit { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/mdfe")]
    public class mdfeProcMDFeInfMDFeEmitEnderEmit {

        public string UF { get; set; }
    }
}
