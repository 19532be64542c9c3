using System;

namespace DalneBex.DB
{
    /// <summary>
    /// Dados do modelo no banco de dados: o nome da tabela. Usado como [DadosDB(...)] e
    /// [DadosDBAttribute(...)].
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class DadosDBAttribute : Attribute
    {
        public string NomeTabela { get; set; }
    }
}
