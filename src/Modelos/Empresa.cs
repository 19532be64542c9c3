using System;
using DalneBex.DB;
using DalneBex.Padrao;
using DalneBex.ModelosDAO;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Row of table empresa: a company with its documents, names and address.
    /// </summary>
    [DadosDB(NomeTabela = "empresa")]
    public class Empresa : ModeloPadrao
    {
        public string CpfCnpj { get; set; }
        public string IncricaoEstadual { get; set; }
        public string IncricaoMunicipal { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public Endereco Endereco { get; set; }

        /// <summary>
        /// Endereco starts as an empty object, as the DAO fills its fields directly.
        /// </summary>
        public Empresa()
        {
            this.Endereco = new Endereco();
        }

        public override T Salvar<T>()
        {
            EmpresaDAO dao = new EmpresaDAO();
            if (Id <= 0)
                return (T)Convert.ChangeType(dao.Inserir<Empresa>(this), typeof(T));
            return (T)Convert.ChangeType(dao.Atualizar<Empresa>(this), typeof(T));
        }

        public override T Deletar<T>()
        {
            EmpresaDAO dao = new EmpresaDAO();
            return (T)Convert.ChangeType(dao.Deletar<Empresa>(this, false), typeof(T));
        }
    }
}
