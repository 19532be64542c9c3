/*
 * Plain address holder whose street, number, district, postcode, complement, phone, Cidade and Uf
 * values are set and read with no checks. It does not derive from ModeloPadrao, so it has no Id,
 * no table name and no Salvar or Deletar of its own.
 */
using DalneBex.Modelos;


namespace DalneBex.Padrao
{
    public class Endereco
    {
        #region Atributos

        string _logradouro;
        string _bairro;
        string _numero;
        string _cep;
        Cidade _cidade;
        string _uf;
        string _complemento;
        string _telefone;

        #endregion

        #region Propriedades

        public string Logradouro
        {
            get { return _logradouro; }
            set { _logradouro = value; }
        }
        public string Bairro
        {
            get { return _bairro; }
            set { _bairro = value; }
        }
        public string Numero
        {
            get { return _numero; }
            set { _numero = value; }
        }
        public string Cep
        {
            get { return _cep; }
            set { _cep = value; }
        }
        /// <summary>
        /// Cidade and Uf are stored independently, and nothing in this class derives one from the
        /// other.
        /// </summary>
        public Cidade Cidade
        {
            get { return _cidade; }
            set { _cidade = value; }
        }
        public string Uf
        {
            get { return _uf; }
            set { _uf = value; }
        }
        public string Complemento
        {
            get { return _complemento; }
            set { _complemento = value; }
        }
        public string Telefone
        {
            get { return _telefone; }
            set { _telefone = value; }
        }

        #endregion

        #region Construtor
        public Endereco() { }
        #endregion

        /// <summary>
        /// Shows only Logradouro, which is null until set; number, district and city are not part
        /// of the text.
        /// </summary>
        public override string ToString()
        {
            return this.Logradouro;
        }
    }
}
