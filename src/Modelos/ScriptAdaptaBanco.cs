using System;
using DalneBex.Padrao;
using DalneBex.DB;
using DalneBex.ModelosDAO;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Row of table scriptadaptacao, describing one database change script with its author, reason,
    /// creation time and SQL text.
    /// </summary>
    [DadosDBAttribute(NomeTabela = "scriptadaptacao")]
    public class ScriptAdaptaBanco : ModeloPadrao
    {
        /// <summary>
        /// Plain backing fields; no property below validates or transforms its value.
        /// </summary>
        private string _autor;
        private string _motivo;
        private DateTime _datacriacao;
        private string _script;

        /// <summary>
        /// Recupera ou define o atributo do banco de dados.
        /// Autor
        /// </summary>
        public string Autor
        {
            get { return _autor; }
            set { _autor = value; }
        }

        /// <summary>
        /// Recupera ou define o atributo do banco de dados.
        /// Motivo
        /// </summary>
        public string Motivo
        {
            get { return _motivo; }
            set { _motivo = value; }
        }

        /// <summary>
        /// Recupera ou define o atributo do banco de dados.
        /// DataCriacao
        /// </summary>
        public DateTime DataCriacao
        {
            get { return _datacriacao; }
            set { _datacriacao = value; }
        }

        /// <summary>
        /// Recupera ou define o atributo do banco de dados.
        /// Script
        /// </summary>
        public string Script
        {
            get { return _script; }
            set { _script = value; }
        }

        /// <summary>
        /// Inicializa a classe ScriptAdaptaBanco.
        /// </summary>
        public ScriptAdaptaBanco()
        {

        }

        /// <summary>
        /// Salva o objeto no banco de dados.
        /// </summary>
        public override T Salvar<T>()
        {
            if (Id <= 0)
            {
                ScriptAdaptaBancoDAO dao = new ScriptAdaptaBancoDAO();
                return (T)Convert.ChangeType(dao.Inserir<ScriptAdaptaBanco>(this), typeof(T));
            }
            else
            {
                ScriptAdaptaBancoDAO dao = new ScriptAdaptaBancoDAO();
                return (T)Convert.ChangeType(dao.Atualizar<ScriptAdaptaBanco>(this), typeof(T));
            }
        }

        /// <summary>
        /// Deleta o objeto do banco de dados.
        /// </summary>
        public override T Deletar<T>()
        {
            ScriptAdaptaBancoDAO dao = new ScriptAdaptaBancoDAO();
            return (T)Convert.ChangeType(dao.Deletar<ScriptAdaptaBanco>(this, false), typeof(T));
        }

    }
}
