using System;
using DalneBex.DB;
using DalneBex.Padrao;
using DalneBex.ModelosDAO;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Row of table usuario, holding the user's name, login, password text and group.
    /// </summary>
    [DadosDBAttribute(NomeTabela = "usuario")]
    public class Usuario : ModeloPadrao
    {
        private string _nome;
        private string _login;
        private string _senha;
        private GrupoUsuario _grupoUsuario;

        /// <summary>
        /// Recupera ou define o atributo do banco de dados.
        /// Nome
        /// </summary>
        public string Nome
        {
            get { return _nome; }
            set { _nome = value; }
        }

        /// <summary>
        /// Recupera ou define o atributo do banco de dados.
        /// Login
        /// </summary>
        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }

        /// <summary>
        /// Recupera ou define o atributo do banco de dados.
        /// Senha
        /// </summary>
        public string Senha
        {
            // Returns the stored value exactly as assigned; this class applies no transformation.
            get { return _senha; }
            set { _senha = value; }
        }

        /// <summary>
        /// Recupera ou define o atributo do banco de dados.
        /// GrupoUsuario
        /// </summary>
        public GrupoUsuario GrupoUsuario
        {
            get { return _grupoUsuario; }
            set { _grupoUsuario = value; }
        }

        public Usuario()
        {

        }


        /// <summary>
        /// An Id of zero or less means the row is new, so it is inserted; otherwise it is updated.
        /// Convert.ChangeType throws unless the DAO result converts to T.
        /// </summary>
        public override T Salvar<T>()
        {
            if (Id <= 0)
            {
                UsuarioDAO dao = new UsuarioDAO();
                return (T)Convert.ChangeType(dao.Inserir<Usuario>(this), typeof(T));
            }
            else
            {
                UsuarioDAO dao = new UsuarioDAO();
                return (T)Convert.ChangeType(dao.Atualizar<Usuario>(this), typeof(T));
            }
        }

        /// <summary>
        /// The DAO is called with false as its second argument, the same as the other models.
        /// </summary>
        public override T Deletar<T>()
        {
            UsuarioDAO dao = new UsuarioDAO();
            return (T)Convert.ChangeType(dao.Deletar<Usuario>(this, false), typeof(T));
        }


        /// <summary>
        /// Shows the login, so a user without one displays as null.
        /// </summary>
        public override string ToString()
        {
            return this.Login;
        }
    }
}
