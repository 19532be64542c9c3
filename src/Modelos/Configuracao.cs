/*
 * Holds the system's company configuration, mapped to the "configuracao" table. It covers tax
 * identifiers, company names, address, license, logo bytes, database version, the XML save
 * location and a default days-before-expiry warning count. The logo is kept as a byte array in
 * LogoEmpresa, and ImagemLogo converts between those bytes and a System.Drawing.Image on each get
 * and set. Salvar and Deletar delegate to a new ConfiguracaoDAO, choosing insert or update by Id
 * and converting the DAO's result to T.
 */
using DalneBex.DB;
using DalneBex.ModelosDAO;
using DalneBex.Padrao;
using System;
using System.IO;
using System.Linq;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Classe que representa uma configuração do sistema
    /// </summary>
    [DadosDB(NomeTabela = "configuracao")]
    public class Configuracao : ModeloPadrao
    {
        private string _CnpjCpf;
        private string _IeRg;
        private string _Im;
        private string _RazaoSocial;
        private string _NomeFantasia;
        private Endereco _endereco;
        private string _Licenca;
        private byte[] _LogoEmpresa;
        private int _VersaoDB;
        private string _LocalSalvamentoXML;
        private int _DiasAvisoAnteVencCertSemCad;

        public string CnpjCpf
        {
            get { return _CnpjCpf; }
            set { _CnpjCpf = value; }
        }

        public string IeRg
        {
            get { return _IeRg; }
            set { _IeRg = value; }
        }

        public string Im
        {
            get { return _Im; }
            set { _Im = value; }
        }

        public string RazaoSocial
        {
            get { return _RazaoSocial; }
            set { _RazaoSocial = value; }
        }

        public string NomeFantasia
        {
            get { return _NomeFantasia; }
            set { _NomeFantasia = value; }
        }

        public Endereco Endereco
        {
            get { return _endereco; }
            set { _endereco = value; }
        }

        public string Licenca
        {
            get { return _Licenca; }
            set { _Licenca = value; }
        }

        public byte[] LogoEmpresa
        {
            get { return _LogoEmpresa; }
            set { _LogoEmpresa = value; }
        }

        /// <summary>
        /// Retorna a imagem que estiver em LogoEmpresa
        /// </summary>
        public System.Drawing.Image ImagemLogo
        {
            get
            {
                // Each read decodes a new Image from the stored bytes; with no bytes set, null is
                // returned instead.
                if (this.LogoEmpresa != null)
                {
                    MemoryStream objMemoryStream = new MemoryStream(this.LogoEmpresa, 0, this.LogoEmpresa.Length);
                    // The MemoryStream is not disposed here because Image.FromStream needs its
                    // stream to stay open for as long as the returned image is in use.
                    return System.Drawing.Image.FromStream(objMemoryStream);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                MemoryStream objMemoryStream = new MemoryStream();
                // Whatever the source format, the image is re-encoded as PNG, so LogoEmpresa holds
                // PNG bytes after any assignment through this property.
                value.Save(objMemoryStream, System.Drawing.Imaging.ImageFormat.Png);
                objMemoryStream.Seek(0, SeekOrigin.Begin);
                this.LogoEmpresa = objMemoryStream.ToArray();
            }
        }

        public int VersaoDB
        {
            get { return _VersaoDB; }
            set { _VersaoDB = value; }
        }

        public string LocalSalvamentoXML
        {
            get { return _LocalSalvamentoXML; }
            set { _LocalSalvamentoXML = value; }
        }

        public int DiasAvisoAnteVencCertSemCad
        {
            get { return _DiasAvisoAnteVencCertSemCad; }
            set { _DiasAvisoAnteVencCertSemCad = value; }
        }

        public Configuracao()
        {
            // A new configuration starts with its own Endereco instance, so callers can fill in
            // address members without creating one first.
            this.Endereco = new Endereco();
        }

        public override T Salvar<T>()
        {
            // An Id of 0 or less inserts and a positive Id updates, with the DAO's result
            // converted to T by Convert.ChangeType.
            if (this.Id <= 0)
            {
                ConfiguracaoDAO objConfigDAO = new ConfiguracaoDAO();
                return (T)Convert.ChangeType(objConfigDAO.Inserir(this), typeof(T));
            }
            else
            {
                ConfiguracaoDAO objConfigDAO = new ConfiguracaoDAO();
                return (T)Convert.ChangeType(objConfigDAO.Atualizar(this), typeof(T));
            }
        }

        /// <summary>
        /// Exclui a configuração
        /// </summary>
        /// <returns>Id modificado</returns>
        public override T Deletar<T>()
        {
            ConfiguracaoDAO objConfigDAO = new ConfiguracaoDAO();
            return (T)Convert.ChangeType(objConfigDAO.Deletar(this, false), typeof(T));
        }

        public override string ToString()
        {
            // Shows the RazaoSocial, which is null until it is set.
            return this.RazaoSocial;
        }

    }
}
