using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DalneBex.Enumerados;

namespace DalneBex.DFE
{
    /// <summary>
    /// Leitura dos documentos fiscais (NF-e/NFC-e, CT-e e MDF-e) a partir do texto XML.
    /// </summary>
    public class DFeUtil
    {
        private Software software;

        public DFeUtil(Software software)
        {
            this.software = software;
        }

        /// <summary>
        /// NF-e/NFC-e autorizada (nfeProc), ou null quando o texto não é esse documento.
        /// </summary>
        public nfeProc DeserializarNotaFiscal(string xml)
        {
            return Deserializar<nfeProc>(xml);
        }

        /// <summary>
        /// CT-e autorizado (cteProc), ou null quando o texto não é esse documento.
        /// </summary>
        public cteProc DeserializarCTe(string xml)
        {
            return Deserializar<cteProc>(xml);
        }

        /// <summary>
        /// MDF-e autorizado (mdfeProc), ou null quando o texto não é esse documento.
        /// </summary>
        public mdfeProc DeserializarMDFe(string xml)
        {
            return Deserializar<mdfeProc>(xml);
        }

        /// <summary>
        /// XML malformado, com outra raiz ou fora do namespace do layout dá null.
        /// </summary>
        private static T Deserializar<T>(string xml) where T : class
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
                    return (T)serializer.Deserialize(reader);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
