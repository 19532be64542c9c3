using DalneBex.DB;
using DalneBex.Modelos;
using DalneBex.Padrao;
using DalneBex.Utilitarios;
using MySql.Data.MySqlClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Data access for the scriptadaptacao table in the schema named by
    /// AppInfo.Configuracao.Db_nome. Each method opens its own connection and closes it in finally.
    /// Failures are logged and never rethrown, so callers get default(T) or an empty list instead
    /// of an exception.
    /// </summary>
    public class ScriptAdaptaBancoDAO : ModeloPadraoDAO
    {
        #region [ CONSTANTE ]

        /// <summary>
        /// Consulta padrão MySQL
        /// </summary>
        private const string consulta = "SELECT Id, Autor, Motivo, Script, DataCriacao, DataInclusao FROM {0}.scriptadaptacao";

        /// <summary>
        /// Consulta filtrada padrão MySQL
        /// </summary>
        private const string consultaFiltro = "SELECT Id, Autor, Motivo, Script, DataCriacao, DataInclusao FROM {0}.scriptadaptacao WHERE ";
        #endregion [ CONSTANTE ]

        #region [ INSERIR ]
        /// <summary>
        /// Método responsável por inserir um objeto na base de dados
        /// </summary>
        /// <typeparam name="T">Objeto de generics</typeparam>
        /// <param name="modelo">Objeto a ser inserido</param>
        /// <returns>Modelo de generics</returns>
        public override T Inserir<T>(T modelo)
        {
            MySqlConnection cnx = new ConexaoDB().Conexao; // Conexão com o SGBD (Servidor)
            //Modelo real a ser enviado a base de dados
            ScriptAdaptaBanco mod = modelo as ScriptAdaptaBanco;

            // If modelo is not a ScriptAdaptaBanco, mod is null and the first property read throws
            // inside this try. The result is a logged error and default(T), null for reference
            // types.
            try
            {
                MySqlCommand cmd = new MySqlCommand(); //Objeto que receberá a query SQL
                cmd.Connection = cnx;
                //Sequência de comando do script SQL
                cmd.CommandText = string.Format(" INSERT INTO {0}.scriptadaptacao(\n Autor, \n Motivo, \n Script, \n DataCriacao, \n  DataInclusao)\n  " +
                    "VALUES(?Autor, ?Motivo, ?Script, ?DataCriacao, ?DataInclusao); ", AppInfo.Configuracao.Db_nome);
                //Parâmetros utilizados na consulta SQL
   
                cmd.Parameters.Add("?Autor", MySqlDbType.String, 255, "Autor").Value = mod.Autor;
                // Motivo and Script are declared as LONGTEXT with Int32.MaxValue as size, while
                // Autor is declared with 255.
                cmd.Parameters.Add("?Motivo", MySqlDbType.LongText, Int32.MaxValue, "Motivo").Value = mod.Motivo;
                cmd.Parameters.Add("?Script", MySqlDbType.LongText, Int32.MaxValue, "Script").Value = mod.Script;
                cmd.Parameters.Add("?DataCriacao", MySqlDbType.Datetime, 20, "DataCriacao").Value = mod.DataCriacao;
                cmd.Parameters.Add("?DataInclusao", MySqlDbType.Datetime, 20, "DataInclusao").Value = mod.DataInclusao;
                // The connection is opened only after the command and parameters are built. It
                // stays open just for the execution.
                cnx.Open(); // Abre a conexão com o SGBD
                cmd.ExecuteNonQuery(); // Executa a quary enviada na propriedade CommandText
                // The generated key is read from the same command after ExecuteNonQuery and before
                // the finally closes the connection. Moving this line after the close would lose
                // it.
                mod.Id = (int)cmd.LastInsertedId;
                cmd.Dispose(); //Destrói o objeto da memória
                // Convert.ChangeType only works when T is ScriptAdaptaBanco or a type it converts
                // to. Otherwise it throws, and the catch turns that into default(T).
                return (T)Convert.ChangeType(mod, typeof(T)); //Retorna o objeto para a camada de destino
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu o seguinte problema da inserção na tabela script_adaptacao. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                cnx.Close(); //Fecha a conexão com o SGBD
            }
        }
        #endregion [ INSERIR ]

        #region [ ATUALIZAR ]
        /// <summary>
        /// Método responsável por atualizar um objeto especificado na base de dados
        /// </summary>
        /// <typeparam name="T">Objeto do tipo generic</typeparam>
        /// <param name="modelo">Objeto a ser atualizado</param>
        /// <returns>Modelo do tipo generic</returns>
        public override T Atualizar<T>(T modelo)
        {
            MySqlConnection cnx = new ConexaoDB().Conexao; // Conexão com o SGBD (Servidor)
            //Modelo real a ser enviado a base de dados
            ScriptAdaptaBanco mod = modelo as ScriptAdaptaBanco;

            try
            {
                MySqlCommand cmd = new MySqlCommand(); //Objeto que receberá a query SQL
                cmd.Connection = cnx;
                //Sequência de comando do script SQL
                cmd.CommandText = string.Format("UPDATE {0}.scriptadaptacao SET \n Autor = ?Autor, \n Motivo = ?Motivo, \n Script =  ?Script, \n" +
                    " DataCriacao = ?DataCriacao, \n  DataInclusao =  ?DataInclusao\n WHERE Id = ?id", AppInfo.Configuracao.Db_nome);
                //Parâmetros utilizados na consulta SQL
    
                cmd.Parameters.Add("?Autor", MySqlDbType.String, 255, "Autor").Value = mod.Autor;
                cmd.Parameters.Add("?Motivo", MySqlDbType.LongText, Int32.MaxValue, "Motivo").Value = mod.Motivo;
                cmd.Parameters.Add("?Script", MySqlDbType.LongText, Int32.MaxValue, "Script").Value = mod.Script;
                cmd.Parameters.Add("?DataCriacao", MySqlDbType.Datetime, 20, "DataCriacao").Value = mod.DataCriacao;
                cmd.Parameters.Add("?DataInclusao", MySqlDbType.Datetime, 20, "DataInclusao").Value = mod.DataInclusao;
                // Id is the only key in the WHERE clause. When no row matches, nothing changes, no
                // error is raised, and the model is still returned as if updated.
                cmd.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = mod.Id;
                cnx.Open(); // Abre a conexão com o SGBD
                cmd.ExecuteNonQuery(); // Executa a quary enviada na propriedade CommandText
                cmd.Dispose(); //Destrói o objeto da memória
                return (T)Convert.ChangeType(mod, typeof(T)); //Retorna o objeto para a camada de destino
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu o seguinte problema da atualização na tabela script_adaptacao. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally
            {
                cnx.Close(); //Fecha a conexão com o SGBD
            }
        }

        #endregion [ ATUALIZAR ]

        #region [ DELETAR ]
        /// <summary>
        /// Método responsável por deletar um objeto na base de dados
        /// </summary>
        /// <typeparam name="T">Objeto de generics</typeparam>
        /// <param name="modelo">Objeto a ser deletado</param>
        /// <param name="update">[OPCIONAL] Parâmetro responsável por verificar se a solicitação ocorreu por uma atualização, utilizada por métodos que trabalham de forma interna</param>
        /// <returns>Modelo de generics</returns>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            MySqlConnection cnx = new ConexaoDB().Conexao; //Objeto de conexão com a base de dados

            try
            {
                //Modelo real a ser enviado a base de dados
                ScriptAdaptaBanco mod = modelo as ScriptAdaptaBanco;

                // Placeholder {1} takes the schema name and {0} takes the Id, the reverse of the
                // argument order.
                dmlSQL = string.Format("DELETE FROM {1}.scriptadaptacao WHERE Id = {0}", mod.Id, AppInfo.Configuracao.Db_nome);
                cnx.Open(); //Abrindo conexão com a base de dados
                MySqlCommand mcmd = new MySqlCommand(dmlSQL, cnx); //Montagem do comando SQL
                mcmd.ExecuteNonQuery(); //Executando comando SQL
                mcmd.Dispose(); //Liberando memória do objeto da query
                // The return value is not the deleted model but the result of Selecionar with an
                // empty filter, converted to T.
                return (T)Convert.ChangeType(Selecionar<ScriptAdaptaBanco>(string.Empty), typeof(T)); //Retorna o objeto em caso de chamadas de mais de um objeto
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu o seguinte problema na exclusão do registro da tabela script_adaptacao. Detalhes: {0}", ex.ToString()), true);
                return default(T);
            }
            finally { cnx.Close(); } //Encerrando conexão com o SGBD
        }
        #endregion [ DELETAR ]

        #region [ SELECIONAR ]
        /// <summary>
        /// Método responsável por retornar um objeto em específico
        /// </summary>
        /// <typeparam name="T">Objeto Generics</typeparam>
        /// <param name="filtro">Cláusula WHERE do objeto a ser retornado pela consulta</param>
        /// <returns>Retorna o modelo desejado com os preenchimentos totais e nulos</returns>
        public override T Selecionar<T>(string filtro)
        {
            // Selection is entirely delegated to the base class.
            return base.Selecionar<T>(filtro);
        }
        #endregion [ SELECIONAR ]

        #region [ LISTAR ]
        /// <summary>
        /// Método responsável por retornar uma lista de objetos da classe/tabela em questão
        /// </summary>
        /// <typeparam name="T">Tipo genérico</typeparam>
        /// <param name="filtro">Parâmetro filtro, que pode ser nulo, utilizado para filtrar os resultados</param>
        /// <returns>Lista de modelos desejados, pode ser nula se houver algum tipo de erro de conexão ou consulta</returns>
        public override List<T> Listar<T>(string filtro)
        {
            MySqlConnection cnx = new ConexaoDB().Conexao; //Conexão com o SGBD
            try
            {
                cnx.Open(); //Abrindo conexão com o SGBD
                //Coleção necessária para figurar os objetos no data reader do mysql
                IList list = new List<T>();
                //Comando MySql com a consulta completa ou filtrada
                MySqlCommand mcmd = null;
                // A null or empty filter reads the whole table. Any other filter is appended right
                // after "WHERE ", so it must be a bare condition. For example, Id = 5 becomes "...
                // FROM schema.scriptadaptacao WHERE Id = 5".
                if (string.IsNullOrEmpty(filtro))
                    mcmd = new MySqlCommand(string.Format(consulta, AppInfo.Configuracao.Db_nome), cnx);
                else
                    mcmd = new MySqlCommand(string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome) + filtro, cnx);
                //Leitura do objeto do SGBD
                MySqlDataReader mdr = mcmd.ExecuteReader();
                //Efetua a leitura e preenche a coleção criada
                while (mdr.Read())
                {
                    ScriptAdaptaBanco mod = new ScriptAdaptaBanco();
                    // Id is read with GetInt32 directly. The other columns go through the
                    // ObjectUtil helpers.
                    mod.Id = mdr.GetInt32("Id");
                    mod.Autor = ObjectUtil.GetSafeString(mdr["Autor"]);
                    mod.Motivo = ObjectUtil.GetSafeString(mdr["Motivo"]);
                    mod.DataCriacao = ObjectUtil.GetDateTimeDB(mdr["DataCriacao"]);
                    mod.DataInclusao = ObjectUtil.GetDateTimeDB(mdr["DataInclusao"]);
                    mod.Script = ObjectUtil.GetSafeString(mdr["Script"]);
                    //Adicionando o registro na coleção criada
                    list.Add(mod);
                }
                // The reader is disposed before the command and before the connection is closed in
                // finally.
                mdr.Dispose(); //Liberando memória do componente de leitura data reader do mysql
                mcmd.Dispose();//Liberando memória do componente de comando do mysql

                // OfType<T> keeps only items that are T. If T is unrelated to ScriptAdaptaBanco,
                // the result is an empty list rather than a cast error.
                return list.OfType<T>().ToList(); //Retornando lista para o objeto de chamada
            }
            catch (Exception e)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o objeto. Detalhes: {0}", e.ToString()), true);
                // An error also returns an empty list, so an empty result and a failed query look
                // the same except in the log.
                return new List<T>();
            }
            finally
            {
                cnx.Close(); //Fechando conexão com o SGBD
            }
        }
        #endregion [ LISTAR ]
    }
}
