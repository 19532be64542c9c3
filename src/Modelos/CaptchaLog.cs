/*
 * Stores one captcha attempt: the captcha text and image bytes, an error message, the key that was
 * queried, the company and a downloaded flag. The DadosDB attribute names the table, and the
 * ModeloPadrao constructor copies that name into nome_tabela_banco_dados. Salvar and Deletar pass
 * the instance to a new CaptchaLogDAO and convert its result to T.
 */
using System;
using DalneBex.DB;
using DalneBex.Padrao;
using DalneBex.Modelos;
using DalneBex.ModelosDAO;

namespace DalneBex.Modelos
{
    [DadosDB(NomeTabela = "captcha_log")]
    public class CaptchaLog : ModeloPadrao
    {

        #region Atributos

        private string _TextoCaptcha;
        private byte[] _ImagemCaptcha;
        private string _MensagemErro;
        private string _ChaveAcessoConsultada;
        private string _EmpresaCnpj;
        private bool _DfeBaixado;

        #endregion

        #region Propriedades

        public string TextoCaptcha { get { return _TextoCaptcha; } set { _TextoCaptcha = value; } }

        public byte[] ImagemCaptcha { get { return _ImagemCaptcha; } set { _ImagemCaptcha = value; } }

        public string MensagemErro { get { return _MensagemErro; } set { _MensagemErro = value; } }

        public string ChaveAcessoConsultada { get { return _ChaveAcessoConsultada; } set { _ChaveAcessoConsultada = value; } }

        public string EmpresaCnpj { get { return _EmpresaCnpj; } set { _EmpresaCnpj = value; } }

        public bool DfeBaixado { get { return _DfeBaixado; } set { _DfeBaixado = value; } }

        #endregion

        #region Construtor

        public CaptchaLog() { }

        #endregion

        #region Métodos

        public override T Salvar<T>()
        {
            // An Id of 0 or less means the record has not been stored yet, so it is inserted; any
            // positive Id is updated. For example, new CaptchaLog() has Id 0 and goes to Inserir.
            if (this.Id <= 0)
            {
                CaptchaLogDAO clogDAO = new CaptchaLogDAO();
                // CaptchaLog inherits IConvertible from ModeloPadrao, so Convert.ChangeType calls
                // its ToType, which returns this same instance when T is a class type.
                return (T)Convert.ChangeType(clogDAO.Inserir<CaptchaLog>(this), typeof(T));
            }
            else
            {
                CaptchaLogDAO clogDAO = new CaptchaLogDAO();
                return (T)Convert.ChangeType(clogDAO.Atualizar<CaptchaLog>(this), typeof(T));
            }
        }

        public override T Deletar<T>()
        {
            CaptchaLogDAO clDAO = new CaptchaLogDAO();
            return (T)Convert.ChangeType(clDAO.Deletar<CaptchaLog>(this), typeof(T));

        }

        /// <summary>
        /// Shows MensagemErro instead of the base class's Nome or Id text, so an attempt with no
        /// error message returns null.
        /// </summary>
        public override string ToString()
        {
            return this.MensagemErro;
        }
        #endregion

    }
}
