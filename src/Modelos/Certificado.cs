/*
 * Holds one client's digital certificate settings, mapped to the "certificado" table through the
 * DadosDB attribute. These cover its name, CNPJ and UF, its file path and password, expiry and
 * last-check dates, and the last NSU consulted. They also cover which document types (NFe, NFCe,
 * CTe) to query, how many days to go back, and expiry-warning options. DataVenc and
 * DataUltimaVerif expose the two dates as nullable values, turning DateTime.MinValue into null.
 * Salvar and Deletar work through a new CertificadoDAO and convert its result to the caller's type
 * T with Convert.ChangeType.
 */
using DalneBex.DB;
using DalneBex.ModelosDAO;
using DalneBex.Padrao;
using System;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Classe que representa um CertificadoDigital pertencente aos clientes
    /// </summary>
    [DadosDB(NomeTabela = "certificado")]
    public class Certificado : ModeloPadrao
    {
        private string _Nome;
        private String _Cnpj;
        private DateTime _DataVencimento;
        private DateTime _DataUltimaVerificacao;
        private string _UltimoNsuConsultado;
        private string _EmailEnvio;
        private bool _ConsultarNFe;
        private bool _ConsultarNFCe;
        private bool _ConsultarCTe;
        private String _SenhaCertificado;
        private String _CaminhoCertificado;
        private int _DiasRetroagir;
        private bool _AvisarVencimentoCertificado;
        private int _DiasAvisoAntecedenciaCertificado;
        private string _UF;

        public string Nome
        {
            get { return _Nome; }
            set { _Nome = value; }
        }

        public String Cnpj
        {
            get { return _Cnpj; }
            set { _Cnpj = value; }
        }

        public DateTime DataVencimento
        {
            get { return _DataVencimento; }
            set { _DataVencimento = value; }
        }

        public DateTime DataUltimaVerificacao
        {
            get { return _DataUltimaVerificacao; }
            set { _DataUltimaVerificacao = value; }
        }

        public string UltimoNsuConsultado
        {
            get { return _UltimoNsuConsultado; }
            set { _UltimoNsuConsultado = value; }
        }

        public string EmailEnvio
        {
            get { return _EmailEnvio; }
            set { _EmailEnvio = value; }
        }

        public bool ConsultarNFe
        {
            get { return _ConsultarNFe; }
            set { _ConsultarNFe = value; }
        }

        public bool ConsultarNFCe
        {
            get { return _ConsultarNFCe; }
            set { _ConsultarNFCe = value; }
        }

        public bool ConsultarCTe
        {
            get { return _ConsultarCTe; }
            set { _ConsultarCTe = value; }
        }

        public String SenhaCertificado
        {
            get { return _SenhaCertificado; }
            set { _SenhaCertificado = value; }
        }

        public String CaminhoCertificado
        {
            get { return _CaminhoCertificado; }
            set { _CaminhoCertificado = value; }
        }

        public int DiasRetroagir
        {
            get { return _DiasRetroagir; }
            set { _DiasRetroagir = value; }
        }

        public bool AvisarVencimentoCertificado
        {
            get { return _AvisarVencimentoCertificado; }
            set { _AvisarVencimentoCertificado = value; }
        }

        /// <summary>
        /// Cria um campo apenas para leitura, pois o mapper não trabalha com
        /// Nullable
        /// </summary>
        public DateTime? DataVenc
        {
            get
            {
                // DateTime.MinValue is default(DateTime), so a certificate whose expiry was never
                // set, such as one straight from the constructor, reads as null here, while any
                // other date is returned unchanged.
                if (this.DataVencimento == DateTime.MinValue)
                {
                    return null;
                }
                else
                {
                    return DataVencimento;
                }
            }
            // Assignments are discarded because the value is always derived from DataVencimento,
            // so writes must go through that property.
            set { }
        }

        /// <summary>
        /// Cria um campo apenas para leitura, pois o mapper não trabalha com
        /// Nullable
        /// </summary>
        public DateTime? DataUltimaVerif
        {
            get
            {
                // Follows the same rule as DataVenc: MinValue, the default for an unset
                // DataUltimaVerificacao, becomes null.
                if (this.DataUltimaVerificacao == DateTime.MinValue)
                {
                    return null;
                }
                else
                {
                    return DataUltimaVerificacao;
                }
            }
            // Discards the value; to change the date, set DataUltimaVerificacao instead.
            set { }
        }

        public int DiasAvisoAntecedenciaCertificado
        {
            get { return _DiasAvisoAntecedenciaCertificado; }
            set { _DiasAvisoAntecedenciaCertificado = value; }
        }

        public string UF
        {
            get { return _UF; }
            set { _UF = value; }
        }

        public Certificado()
        {
            // Only NFe querying starts enabled; ConsultarNFCe, ConsultarCTe and
            // AvisarVencimentoCertificado keep the bool default of false, and the numeric fields
            // start at 0.
            this.ConsultarNFe = true;
        }

        public override T Salvar<T>()
        {
            // An Id of zero or less marks a record not yet stored, so Id 0 goes to Inserir while
            // Id 5 goes to Atualizar. The DAO's return value is converted to T with
            // Convert.ChangeType, which throws InvalidCastException when that value cannot become
            // T.
            if (this.Id <= 0)
            {
                CertificadoDAO objCertificadoDAO = new CertificadoDAO();
                return (T)Convert.ChangeType(objCertificadoDAO.Inserir(this), typeof(T));
            }
            else
            {
                CertificadoDAO objCertificadoDAO = new CertificadoDAO();
                return (T)Convert.ChangeType(objCertificadoDAO.Atualizar(this), typeof(T));
            }
        }

        public override T Deletar<T>()
        {
            CertificadoDAO objCertificadoDAO = new CertificadoDAO();
            // Passes false as the DAO's second argument, and the result is converted to T the same
            // way as in Salvar.
            return (T)Convert.ChangeType(objCertificadoDAO.Deletar(this, false), typeof(T));
        }

        public override string ToString()
        {
            // Returns null when Nome was never set.
            return this.Nome;
        }

    }
}
