/*
 * Base data-access class whose virtual members return default(T) or null until a model's DAO
 * overrides them. Selecionar calls Listar and returns the first item of that list, or default(T)
 * when the list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using DalneBex.DB;
using DalneBex.Utilitarios;

namespace DalneBex.Padrao
{
    public class ModeloPadraoDAO
    {
        /// <summary>
        /// The base class itself never reads this settable string.
        /// </summary>
        public string dmlSQL { get; set; }

        public virtual T Inserir<T>(T modelo)
        {
            return default(T);
        }
        public virtual T Atualizar<T>(T modelo)
        {
            return default(T);
        }
        public virtual T Deletar<T>(T modelo, bool update = false)
        {
            return default(T);
        }
        public virtual T Selecionar<T>(string filtro)
        {
            List<T> listaRetorno = Listar<T>(filtro);

            return listaRetorno.OfType<T>().FirstOrDefault();
        }
        public virtual List<T> Listar<T>(string filtro)
        {
            return null;
        }
        public virtual List<object> ListarObjetos(string filtro)
        {
            return null;
        }
    }
}
