using System;
using DalneBex.DB;
using DalneBex.Padrao;
using DalneBex.ModelosDAO;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Row of table grupo_usuario, holding the group's name.
    /// </summary>
    [DadosDB(NomeTabela = "grupo_usuario")]
    public class GrupoUsuario : ModeloPadrao
    {
        private string _nome;

        /// <summary>
        /// Recupera ou define o atributo do banco de dados.
        /// Nome
        /// </summary>
        public string Nome
        {
            get { return _nome; }
            set { _nome = value; }
        }

        public override T Salvar<T>()
        {
            GrupoUsuarioDAO dao = new GrupoUsuarioDAO();
            if (Id <= 0)
                return (T)Convert.ChangeType(dao.Inserir<GrupoUsuario>(this), typeof(T));
            return (T)Convert.ChangeType(dao.Atualizar<GrupoUsuario>(this), typeof(T));
        }

        public override T Deletar<T>()
        {
            GrupoUsuarioDAO dao = new GrupoUsuarioDAO();
            return (T)Convert.ChangeType(dao.Deletar<GrupoUsuario>(this, false), typeof(T));
        }
    }
}
