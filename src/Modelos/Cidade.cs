/*
 * Models a city row of the "cidade" table with its UF, IBGE code and name, and saves or deletes
 * itself through a new CidadeDAO. Salvar chooses insert or update from the Id. Both Salvar and
 * Deletar hand back the DAO's result converted to the caller's type T with Convert.ChangeType.
 */
using DalneBex.DB;
using DalneBex.ModelosDAO;
using DalneBex.Padrao;
using System;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Classe que representa uma Cidade
    /// </summary>
    [DadosDB(NomeTabela = "cidade")]
    public class Cidade : ModeloPadrao
    {
        private string _uf;
        private int _codigoIbge;
        private string _nome;

        public string Uf
        {
            get { return _uf; }
            set { _uf = value; }
        }

        /// <summary>
        /// Codigo da cidade de acordo com IBGE
        /// </summary>
        public int CodigoIbge
        {
            get { return _codigoIbge; }
            set { _codigoIbge = value; }
        }

        public string Nome
        {
            get { return _nome; }
            set { _nome = value; }
        }

        public Cidade()
        {
        }

        public override T Salvar<T>()
        {
            // An Id of 0 or less means the city is not yet stored and calls Inserir, while a
            // positive Id such as 12 calls Atualizar.
            if (this.Id <= 0)
            {
                CidadeDAO objCidadeDAO = new CidadeDAO();
                return (T)Convert.ChangeType(objCidadeDAO.Inserir(this), typeof(T));
            }
            else
            {
                CidadeDAO objCidadeDAO = new CidadeDAO();
                return (T)Convert.ChangeType(objCidadeDAO.Atualizar(this), typeof(T));
            }
        }

        /// <summary>
        /// Metodo que chama o metodo de exclusão na Model
        /// </summary>
        /// <returns>Retorna o Id altrerado</returns>
        public override T Deletar<T>()
        {
            CidadeDAO objCidadeDAO = new CidadeDAO();
            return (T)Convert.ChangeType(objCidadeDAO.Deletar(this, false), typeof(T));
        }

        public override string ToString()
        {
            // Returns Nome, which stays null until it is assigned.
            return this.Nome;
        }
    }
}
