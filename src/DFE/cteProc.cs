/*
 * These are XmlSerializer classes for an authorized CT-e, read by DFeUtil.DeserializarCTe. The
 * tree runs cteProc, CTe, infCte, then ide, emit and dest, with one class per level. Property
 * names must match the XML element names exactly, because no element-name attributes are given.
 * Every class carries the CT-e namespace, and only the root also has XmlRoot. A document with
 * another root or namespace therefore makes the serializer throw, and Deserializar returns null.
 * Unmapped elements are skipped, and a mapped element missing from the XML leaves its property
 * null.
 */
namespace DalneBex.DFE {
    /// <summary>
    /// CT-e autorizado (conhecimento com o protocolo de autorização), layout do portal fiscal. Só
    /// traz os grupos e campos que o programa lê.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.portalfiscal.inf.br/cte", IsNullable = false)]
    public class cteProc {

        public cteProcCTe CTe { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class cteProcCTe {

        public cteProcCTeInfCte infCte { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class cteProcCTeInfCte {

        public cteProcCTeInfCteIde ide { get; set; }

        public cteProcCTeInfCteEmit emit { get; set; }

        /// <summary>
        /// This is null when the XML has no dest element, so check it before reading.
        /// </summary>
        public cteProcCTeInfCteDest dest { get; set; }

        /// <summary>
        /// "CTe" seguido da chave de acesso de 44 dígitos.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class cteProcCTeInfCteIde {

        /// <summary>
        /// The value stays raw text with no date conversion, so a badly formatted value still
        /// deserializes.
        /// </summary>
        public string dhEmi { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class cteProcCTeInfCteEmit {

        public string CNPJ { get; set; }

        public string xNome { get; set; }

        public cteProcCTeInfCteEmitEnderEmit enderEmit { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class cteProcCTeInfCteEmitEnderEmit {

        public string UF { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class cteProcCTeInfCteDest {

        /// <summary>
        /// CNPJ or CPF: whichever is absent from the XML stays null, so check both.
        /// </summary>
        public string CNPJ { get; set; }

        public string CPF { get; set; }

        public string xNome { get; set; }

        public cteProcCTeInfCteDestEnderDest enderDest { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class cteProcCTeInfCteDestEnderDest {

        public string UF { get; set; }
    }
}
