/*
 * Reads and writes rows of the MySQL retorno_ws table for RetornoWS models through overrides of
 * the shared DAO base class. Every method except Selecionar opens its own connection from
 * ConexaoDB, runs its statements, and closes the connection in a finally block, so no connection
 * is kept between calls. Inserir writes the row and then reads it back through Selecionar.
 * SelecionarUltimoNSU, Listar and ListarObjetos share two SELECT templates that differ only by a
 * trailing WHERE, map each row the same way and look up the matching Empresa by CNPJ. Failures are
 * logged through Utilitario.Log and turned into a default, null or empty result instead of an
 * exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Data;
using DalneBex.Modelos;
using DalneBex.Utilitarios;
using DalneBex.Enumerados;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Data access for RetornoWS. The schema name is read from AppInfo.Configuracao.Db_nome on
    /// every call. dmlSQL is inherited instance state that Deletar and the read methods overwrite
    /// with the last statement they build.
    /// </summary>
    public class RetornoWSDAO : DalneBex.Padrao.ModeloPadraoDAO
    {

        #region Crud

        /// <summary>
        /// Expects a RetornoWS. Any other model type makes the cast below yield null, so the first
        /// property read throws, and the catch turns that into a log entry and default(T). On
        /// success it returns a fresh object read back by id, not the instance passed in, though
        /// that instance also receives the new Id and the inclusion audit values.
        /// </summary>
        public override T Inserir<T>(T modelo)
        {
            // The connection is opened only after the command is fully built, and the finally
            // block closes it on every path, including the return that goes through Selecionar.
            MySqlConnection conexao = new DalneBex.DB.ConexaoDB().Conexao;
            try
            {                
                // For a RetornoWS, `as` keeps the same reference, so the assignments to retorno
                // after the insert are visible to the caller through modelo.
                RetornoWS retorno = modelo as RetornoWS;
                MySqlCommand da = new MySqlCommand();
                da.Connection = conexao;
                // Only the schema name is formatted into the SQL text, and every value travels as
                // a ?-prefixed parameter bound by name. The column list and the placeholder list
                // are matched by position, so they must stay in the same order, and each
                // placeholder needs a Parameters.Add below.
                da.CommandText = string.Format(@"INSERT INTO {0}.retorno_ws({1})  VALUES({2});",
                                                                     AppInfo.Configuracao.Db_nome,
                                                                    @"c_stat, 
                                                                      tipo_ambiente, 
                                                                      versao_aplicacao, 
                                                                      x_motivo, 
                                                                      data_hora_resp, 
                                                                      ultimo_nsu, 
                                                                      maximo_nsu, 
                                                                      ultimo_nsu_consultado,  
                                                                      indicador_continuacao, 
                                                                      descricao_indicador_continuacao, 
                                                                      empresa_cnpj, 
                                                                      numero_tentativas, 
                                                                      inativo, 
                                                                      observacao, 
                                                                      usuario_inclusao_id, 
                                                                      usuario_alteracao_id,  
                                                                      data_inclusao, 
                                                                      data_alteracao",
                                                                   @"?c_stat, 
                                                                     ?tipo_ambiente, 
                                                                     ?versao_aplicacao, 
                                                                     ?x_motivo, 
                                                                     ?data_hora_resp, 
                                                                     ?ultimo_nsu, 
                                                                     ?maximo_nsu, 
                                                                     ?ultimo_nsu_consultado,  
                                                                     ?indicador_continuacao, 
                                                                     ?descricao_indicador_continuacao, 
                                                                     ?empresa_cnpj, 
                                                                     ?numero_tentativas, 
                                                                     ?inativo, 
                                                                     ?observacao, 
                                                                     ?UsuarioInclusao, 
                                                                     ?UsuarioAlteracao,  
                                                                     ?DataInclusao, 
                                                                     ?DataAlteracao");
                da.Parameters.Add("?c_stat", MySqlDbType.Int32, 11, "c_stat").Value = retorno.cStat;
                da.Parameters.Add("?tipo_ambiente", MySqlDbType.VarChar, 255, "tipo_ambiente").Value = retorno.tpAmbiente;
                da.Parameters.Add("?versao_aplicacao", MySqlDbType.VarChar, 255, "versao_aplicacao").Value = retorno.VerAplic;
                da.Parameters.Add("?x_motivo", MySqlDbType.LongText, Int32.MaxValue, "x_motivo").Value = retorno.xMotivo;
                da.Parameters.Add("?data_hora_resp", MySqlDbType.DateTime, 20, "data_hora_resp").Value = retorno.DataHoraResp;
                da.Parameters.Add("?ultimo_nsu", MySqlDbType.VarChar, 255, "ultimo_nsu").Value = retorno.UltimoNSU;
                da.Parameters.Add("?maximo_nsu", MySqlDbType.VarChar, 255, "maximo_nsu").Value = retorno.MaximoNSU;
                da.Parameters.Add("?ultimo_nsu_consultado", MySqlDbType.VarChar, 255, "ultimo_nsu_consultado").Value = retorno.UltimoNSUConsultado;
                da.Parameters.Add("?indicador_continuacao", MySqlDbType.Int32, 11, "indicador_continuacao").Value = retorno.IndicadorContinuacao;
                da.Parameters.Add("?descricao_indicador_continuacao", MySqlDbType.LongText, Int32.MaxValue, "descricao_indicador_continuacao").Value = retorno.DescIndCont;
                // The CNPJ passes through ObjectUtil.StringExata with a length of 14 before it is
                // stored. The read methods copy empresa_cnpj back into Cnpj unchanged and use it
                // as the key of the Empresa lookup.
                da.Parameters.Add("?empresa_cnpj", MySqlDbType.VarChar, 20, "empresa_cnpj").Value = ObjectUtil.StringExata(retorno.Cnpj, 14, true);
                da.Parameters.Add("?numero_tentativas", MySqlDbType.Int32, 11, "numero_tentativas").Value = retorno.NumeroTentativa;
                da.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = retorno.Inativo;
                da.Parameters.Add("?observacao", MySqlDbType.LongText, Int32.MaxValue, "observacao").Value = retorno.Observacao;
                // The audit columns come from the session, not from the model: the inclusion user
                // is the logged-in user's Id and the time is the local clock. The alteration pair
                // starts as NULL until Atualizar fills it. AppInfo.UsuarioLogado must be set, or
                // reading Id throws and the insert never runs.
                da.Parameters.Add("?UsuarioInclusao", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                da.Parameters.Add("?UsuarioAlteracao", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = DBNull.Value;
                da.Parameters.Add("?DataInclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = DateTime.Now;
                da.Parameters.Add("?DataAlteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DBNull.Value;

                conexao.Open();
                da.ExecuteNonQuery();

                // atualiza o modelo com o id gerado no BD
                retorno.Id = (int)da.LastInsertedId;
                // The caller's instance gets the inserting user and a separate DateTime.Now
                // reading, so its DataInclusao is slightly later than the data_inclusao stored by
                // the statement.
                retorno.UsuarioInclusao = AppInfo.UsuarioLogado;
                retorno.DataInclusao = DateTime.Now;

                // The value returned next is read again through Selecionar, with a filter built
                // from the model's nome_tabela_banco_dados and the new Id. For Id 42 that is "
                // <table>.id = 42". Convert.ChangeType then hands that same RetornoWS back as T,
                // and a null result from Selecionar stays null.
                da.Dispose();
                // retorna o modelo
                return (T)Convert.ChangeType(Selecionar<RetornoWS>(string.Format(" {0}.id = {1}", retorno.nome_tabela_banco_dados, retorno.Id)), typeof(T));
            }
            catch (Exception ex)
            {
                // Any exception ends here: from the cast, the session, the SQL or the read-back.
                // The caller sees only default(T), which is null for a class model, and must check
                // for it. The full exception text goes to the log.
                Utilitario.Log(string.Format("Ocorreu um problema ao inserir o retorno do WebService. Detalhes: {0}", ex.ToString()),true);
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Writes every column except id and the inclusion pair, so usuario_inclusao_id and
        /// data_inclusao keep the values Inserir stored. It returns the instance it received,
        /// updated in memory, not a row read back, so joined text such as LoginUsuarioAlteracao
        /// keeps its old value. The affected-row count is not checked, so an Id that matches no row
        /// still returns the model.
        /// </summary>
        public override T Atualizar<T>(T modelo)
        {
            MySqlConnection conexao = new DalneBex.DB.ConexaoDB().Conexao;
            try
            {
                RetornoWS retorno = modelo as RetornoWS;
                MySqlCommand da = new MySqlCommand();
                da.Connection = conexao;
                // The schema name is formatted into the statement text. The row values and the
                // WHERE id are all bound as parameters.
                da.CommandText = string.Format(@"UPDATE {3}.retorno_ws SET 
                                                                            c_stat = ?c_stat, 
                                                                            tipo_ambiente = ?tipo_ambiente, 
                                                                            versao_aplicacao = ?versao_aplicacao, 
                                                                            x_motivo = ?x_motivo, 
                                                                            data_hora_resp = ?data_hora_resp, 
                                                                            ultimo_nsu = ?ultimo_nsu, 
                                                                            maximo_nsu = ?maximo_nsu, 
                                                                            ultimo_nsu_consultado = ?ultimo_nsu_consultado, 
                                                                            indicador_continuacao = ?indicador_continuacao, 
                                                                            descricao_indicador_continuacao = ?descricao_indicador_continuacao, 
                                                                            empresa_cnpj = ?empresa_cnpj, 
                                                                            numero_tentativas = ?numero_tentativas, 
                                                                            inativo = ?inativo, 
                                                                            observacao = ?observacao, 
                                                                            usuario_alteracao_id = ?UsuarioAlteracao,  
                                                                            data_alteracao = ?DataAlteracao 
                                                                      WHERE id = ?id; ",retorno.Id.ToString(),
                                                                                        retorno.nome_tabela_banco_dados,
                                                                                        AppInfo.UsuarioLogado.Id.ToString(),
                                                                                        AppInfo.Configuracao.Db_nome);
                da.Parameters.Add("?c_stat", MySqlDbType.Int32, 11, "c_stat").Value = retorno.cStat;
                da.Parameters.Add("?tipo_ambiente", MySqlDbType.VarChar, 255, "tipo_ambiente").Value = retorno.tpAmbiente;
                da.Parameters.Add("?versao_aplicacao", MySqlDbType.VarChar, 255, "versao_aplicacao").Value = retorno.VerAplic;
                da.Parameters.Add("?x_motivo", MySqlDbType.LongText, Int32.MaxValue, "x_motivo").Value = retorno.xMotivo;
                da.Parameters.Add("?data_hora_resp", MySqlDbType.DateTime, 20, "data_hora_resp").Value = retorno.DataHoraResp;
                da.Parameters.Add("?ultimo_nsu", MySqlDbType.VarChar, 255, "ultimo_nsu").Value = retorno.UltimoNSU;
                da.Parameters.Add("?maximo_nsu", MySqlDbType.VarChar, 255, "maximo_nsu").Value = retorno.MaximoNSU;
                da.Parameters.Add("?ultimo_nsu_consultado", MySqlDbType.VarChar, 255, "ultimo_nsu_consultado").Value = retorno.UltimoNSUConsultado;
                da.Parameters.Add("?indicador_continuacao", MySqlDbType.Int32, 11, "indicador_continuacao").Value = retorno.IndicadorContinuacao;
                da.Parameters.Add("?descricao_indicador_continuacao", MySqlDbType.LongText, Int32.MaxValue, "descricao_indicador_continuacao").Value = retorno.DescIndCont;
                da.Parameters.Add("?empresa_cnpj", MySqlDbType.VarChar, 20, "empresa_cnpj").Value = ObjectUtil.StringExata(retorno.Cnpj, 14, true);
                da.Parameters.Add("?numero_tentativas", MySqlDbType.Int32, 11, "numero_tentativas").Value = retorno.NumeroTentativa;
                da.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = retorno.Inativo;
                da.Parameters.Add("?observacao", MySqlDbType.LongText, Int32.MaxValue, "observacao").Value = retorno.Observacao;                
                // As in Inserir, the alteration user and time come from the session and the local
                // clock. The ?id parameter added last is the one the WHERE clause uses to choose
                // the row.
                da.Parameters.Add("?UsuarioAlteracao", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                da.Parameters.Add("?DataAlteracao", MySqlDbType.DateTime, 11, "data_alteracao").Value = DateTime.Now;
                da.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = retorno.Id;
                conexao.Open();
                da.ExecuteNonQuery();
                // These in-memory audit values are set only after the write succeeds.
                // DataAlteracao is a second clock reading, separate from the one sent to the
                // database.
                retorno.UsuarioAlteracao = AppInfo.UsuarioLogado;
                retorno.DataAlteracao = DateTime.Now;
                da.Dispose();
                // When T is RetornoWS, ChangeType returns the very object that was passed in.
                return (T)Convert.ChangeType(retorno, typeof(T));
            }
            catch (Exception ex)
            {
                // Logging and the default(T) result work as in Inserir, so a null return is the
                // only sign that the update failed.
                Utilitario.Log(string.Format("Ocorreu um problema ao atualizar o retorno do WebService. Detalhes: {0}", ex.ToString()),true);
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Deletes the row whose id equals the model's Id. It then returns whatever Selecionar
        /// yields for an empty filter, not the deleted model. Failures return default(T).
        /// </summary>
        public override T Deletar<T>(T modelo, bool update=false)
        {
            MySqlConnection conexao = new DalneBex.DB.ConexaoDB().Conexao;
            try
            {
                RetornoWS retorno = modelo as RetornoWS;
                // The Id is formatted straight into the text, so Id 42 gives "DELETE FROM
                // <schema>.retorno_ws WHERE Id = 42". The statement is kept in the inherited
                // dmlSQL before it runs.
                dmlSQL = string.Format("DELETE FROM {1}.retorno_ws WHERE Id = {0}", retorno.Id, AppInfo.Configuracao.Db_nome);
                conexao.Open();
                MySqlCommand da = new MySqlCommand(dmlSQL, conexao);
                da.ExecuteNonQuery();
                da.Dispose();
                // What Selecionar returns for an empty filter is decided by the base class. That
                // result is what the caller receives.
                retorno = Selecionar<RetornoWS>(string.Empty);
                return (T)Convert.ChangeType(retorno, typeof(T));
            }
            catch (Exception ex)
            {
                // Logged like the other writes. The caller cannot tell from default(T) whether the
                // DELETE itself or the following Selecionar failed.
                Utilitario.Log(string.Format("Ocorreu um problema ao deletar o retorno do Web Service. Detalhes: {0}", ex.ToString()),true);
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
        }
        #endregion

        #region Consultas
        


        /// <summary>
        /// Unfiltered SELECT template; {0} takes the schema name. The LEFT JOINs keep rows whose
        /// inclusion or alteration user is missing. For those rows MySQL's CONCAT returns NULL,
        /// because one of its arguments is NULL. For user 7 with login "admin" the column reads "7
        /// - admin".
        /// </summary>
        private const string consulta = @"SELECT 
                                          c_stat, 
                                          tipo_ambiente, 
                                          versao_aplicacao, 
                                          x_motivo, 
                                          data_hora_resp, 
                                          ultimo_nsu, 
                                          maximo_nsu, 
                                          ultimo_nsu_consultado, 
                                          indicador_continuacao, 
                                          descricao_indicador_continuacao, 
                                          empresa_cnpj, 
                                          numero_tentativas,
                                          retorno_ws.id,
                                          retorno_ws.usuario_inclusao_id,
                                          retorno_ws.usuario_alteracao_id,
                                          retorno_ws.data_inclusao, 
                                          retorno_ws.data_alteracao,
                                          retorno_ws.inativo,
                                          retorno_ws.observacao, 
                                          CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, 
                                          CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao 
                                           FROM {0}.retorno_ws 
                                           LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = retorno_ws.usuario_inclusao_id 
                                           LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = retorno_ws.usuario_alteracao_id ";
        /// <summary>
        /// Same column list as consulta, ending in "WHERE " so that a caller's condition is
        /// appended right after it. The read methods send an empty filter to consulta instead,
        /// because a bare WHERE would be invalid SQL. Both lists must stay identical, since the
        /// same mapping code reads either result.
        /// </summary>
        private const string consultaFiltro = @"SELECT 
                                                 c_stat, 
                                                 tipo_ambiente, 
                                                 versao_aplicacao, 
                                                 x_motivo, 
                                                 data_hora_resp, 
                                                 ultimo_nsu, 
                                                 maximo_nsu, 
                                                 ultimo_nsu_consultado, 
                                                 indicador_continuacao, 
                                                 descricao_indicador_continuacao, 
                                                 empresa_cnpj, 
                                                 numero_tentativas,
                                                 retorno_ws.id,
                                                 retorno_ws.usuario_inclusao_id,
                                                 retorno_ws.usuario_alteracao_id,
                                                 retorno_ws.data_inclusao, 
                                                 retorno_ws.data_alteracao,
                                                 retorno_ws.inativo,
                                                 retorno_ws.observacao, 
                                                 CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, 
                                                 CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao 
                                                  FROM {0}.retorno_ws 
                                                  LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = retorno_ws.usuario_inclusao_id 
                                                  LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = retorno_ws.usuario_alteracao_id 
                                                  WHERE ";

        
        /// <summary>
        /// Defers to the base implementation unchanged. Inserir relies on it for the object it
        /// returns, and Deletar relies on it for its result.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            return base.Selecionar<T>(filtro);
        }

        /// <summary>
        /// Runs one of the templates with ORDER BY and LIMIT appended and maps each row. retorno is
        /// replaced on every row, so the method returns the last row read, or null when no row
        /// matched or anything failed. ordenacao must be a valid ORDER BY list; if it is empty,
        /// "order by" is left dangling, the query fails and the catch returns null. qtdeRegistro 0
        /// gives "limit 0" and therefore null.
        /// </summary>
        public RetornoWS SelecionarUltimoNSU(string filtro, string ordenacao, int qtdeRegistro)
        {
            MySqlConnection conexao = new DalneBex.DB.ConexaoDB().Conexao;
            try
            {                
                // Here the connection is opened before the command is built; the finally block
                // still closes it.
                conexao.Open();
                MySqlCommand da = null;
                //Se o filtro for nullo ou vazio chamamos a consulta sem a cláusula Where.
                if (string.IsNullOrEmpty(filtro))
                {
                    // With no filter, the same "order by" keyword and limit as below are added.
                    dmlSQL = string.Format(consulta,AppInfo.Configuracao.Db_nome)+"  order by " + ordenacao;
                    // The limit applies after ordering. With ordenacao "id desc" and qtdeRegistro
                    // 3, the reader sees the three newest rows and the method keeps the third one
                    // read, the oldest of the three.
                    da = new MySqlCommand(dmlSQL + " limit " + qtdeRegistro.ToString(), conexao);                    
                }
                //Se tiver filtro informado mudamos a consulta para usar a cláusula where.
                else
                {
                    // The filter sits between WHERE and the ordering. For example, filtro "inativo
                    // = 0" with ordenacao "id desc" and qtdeRegistro 1 runs "... WHERE inativo = 0
                    // order by id desc limit 1".
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome) + filtro + "  order by " + ordenacao;
                    // For example, qtdeRegistro 1 with ordenacao "id desc" reads at most one row,
                    // the newest by id.
                    da = new MySqlCommand(dmlSQL + " limit " + qtdeRegistro.ToString(), conexao);
                    
                }
                // Each row read from this reader also costs one EmpresaDAO query, issued while the
                // reader is still open.
                MySqlDataReader Consulta = da.ExecuteReader();
                RetornoWS retorno = null;
                while (Consulta.Read())
                {
                    //Recuperamos os dados da empresa onde o dado foi consultado.
                    retorno = new RetornoWS();
                    retorno.Id = Consulta.GetInt32("Id");
                    retorno.cStat = ObjectUtil.GetSafeInteger(Consulta["c_stat"]);
                    // Enum.Parse accepts either the stored enum name or numeric text. An empty or
                    // unknown tipo_ambiente throws, which sends the whole method to the catch and
                    // returns null, not just a skipped row.
                    retorno.tpAmbiente = (TipoAmbienteDFe)Enum.Parse(typeof(TipoAmbienteDFe), ObjectUtil.GetSafeString(Consulta["tipo_ambiente"]));
                    retorno.VerAplic = ObjectUtil.GetSafeString(Consulta["versao_aplicacao"]);
                    retorno.xMotivo = ObjectUtil.GetSafeString(Consulta["x_motivo"]);
                    retorno.DataHoraResp = ObjectUtil.GetDateTimeDB(Consulta["data_hora_resp"]);
                    retorno.UltimoNSU = ObjectUtil.GetSafeString(Consulta["ultimo_nsu"]);
                    retorno.MaximoNSU = ObjectUtil.GetSafeString(Consulta["maximo_nsu"]);
                    retorno.UltimoNSUConsultado = ObjectUtil.GetSafeString(Consulta["ultimo_nsu_consultado"]);
                    retorno.IndicadorContinuacao = ObjectUtil.GetSafeInteger(Consulta["indicador_continuacao"]);
                    retorno.DescIndCont = ObjectUtil.GetSafeString(Consulta["descricao_indicador_continuacao"]);
                    retorno.Cnpj = ObjectUtil.GetSafeString(Consulta["empresa_cnpj"]);
                    retorno.NumeroTentativa = ObjectUtil.GetSafeInteger(Consulta["numero_tentativas"]);
                    // The company is found by cnpj_cpf, with the CNPJ escaped by
                    // MySqlHelper.EscapeString. A null Cnpj becomes an empty string, so the filter
                    // still has valid quotes.
                    retorno.Empresa = new EmpresaDAO().Selecionar<Empresa>(string.Format(" cnpj_cpf = '{0}'", MySqlHelper.EscapeString(retorno.Cnpj ?? string.Empty)));
                    retorno.DataInclusao = ObjectUtil.GetDateTimeDB(Consulta["data_inclusao"]);
                    retorno.DataAlteracao = ObjectUtil.GetDateTimeDB(Consulta["data_alteracao"]);
                    retorno.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(Consulta["usuario_inclusao"]);
                    retorno.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(Consulta["usuario_alteracao"]);
                    retorno.Observacao = ObjectUtil.GetSafeString(Consulta["Observacao"]);
                    // inativo is written as MySqlDbType.Bit and is read back into a bool through
                    // ObjectUtil.ToBoolean.
                    retorno.Inativo = ObjectUtil.ToBoolean(Consulta["inativo"]);
                }
                Consulta.Dispose();
                da.Dispose();                
                // Null here means the query returned no rows.
                return retorno;
            }
            catch (Exception ex)
            {
                // A failure also returns null, so callers cannot tell an error from an empty
                // result without reading the log.
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o retorno do web service. Detalhes: {0}",ex.ToString()),true);
                return null;
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Maps every matching row, with no ordering or limit of its own. Rows are collected
        /// through an untyped IList over a List&lt;T&gt;, so T must be a type that RetornoWS
        /// converts to by reference. Otherwise Add throws ArgumentException and the catch returns
        /// an empty list. Any failure, including a single bad tipo_ambiente, returns an empty list,
        /// just as when nothing matches.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            MySqlConnection conexao = new DalneBex.DB.ConexaoDB().Conexao;
            try
            {
                conexao.Open();
                IList resultado = new List<T>();              
                MySqlCommand da = null;
                //Se o filtro for nullo ou vazio chamamos a consulta sem a cláusula Where.
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta,AppInfo.Configuracao.Db_nome);
                    da = new MySqlCommand(dmlSQL, conexao);                    
                }
                //Se tiver filtro informado mudamos a consulta para usar a cláusula where.
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    // Nothing is appended after the filter, so a caller can end it with its own
                    // ORDER BY or LIMIT, for example "inativo = 0 order by id desc".
                    da = new MySqlCommand(dmlSQL + filtro, conexao);
                }
                MySqlDataReader Consulta = da.ExecuteReader();
                while (Consulta.Read())
                {
                    //Recuperamos os dados da empresa onde o dado foi consultado.
                    RetornoWS retorno = new RetornoWS();
                    retorno.Id = Consulta.GetInt32("Id");
                    retorno.cStat = ObjectUtil.GetSafeInteger(Consulta["c_stat"]);
                    retorno.tpAmbiente = (TipoAmbienteDFe)Enum.Parse(typeof(TipoAmbienteDFe), ObjectUtil.GetSafeString(Consulta["tipo_ambiente"]));
                    retorno.VerAplic = ObjectUtil.GetSafeString(Consulta["versao_aplicacao"]);
                    retorno.xMotivo = ObjectUtil.GetSafeString(Consulta["x_motivo"]);
                    retorno.DataHoraResp = ObjectUtil.GetDateTimeDB(Consulta["data_hora_resp"]);
                    retorno.UltimoNSU = ObjectUtil.GetSafeString(Consulta["ultimo_nsu"]);
                    retorno.MaximoNSU = ObjectUtil.GetSafeString(Consulta["maximo_nsu"]);
                    retorno.UltimoNSUConsultado = ObjectUtil.GetSafeString(Consulta["ultimo_nsu_consultado"]);
                    retorno.IndicadorContinuacao = ObjectUtil.GetSafeInteger(Consulta["indicador_continuacao"]);
                    retorno.DescIndCont = ObjectUtil.GetSafeString(Consulta["descricao_indicador_continuacao"]);
                    retorno.Cnpj = ObjectUtil.GetSafeString(Consulta["empresa_cnpj"]);
                    retorno.NumeroTentativa = ObjectUtil.GetSafeInteger(Consulta["numero_tentativas"]);
                    // One Empresa query per row, so reading N rows runs N extra queries.
                    retorno.Empresa = new EmpresaDAO().Selecionar<Empresa>(string.Format(" cnpj_cpf = '{0}'", MySqlHelper.EscapeString(retorno.Cnpj ?? string.Empty)));
                    retorno.DataInclusao = ObjectUtil.GetDateTimeDB(Consulta["data_inclusao"]);
                    retorno.DataAlteracao = ObjectUtil.GetDateTimeDB(Consulta["data_alteracao"]);
                    retorno.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(Consulta["usuario_inclusao"]);
                    retorno.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(Consulta["usuario_alteracao"]);
                    retorno.Observacao = ObjectUtil.GetSafeString(Consulta["Observacao"]);
                    retorno.Inativo = ObjectUtil.ToBoolean(Consulta["inativo"]);
                    resultado.Add(retorno);
                }
                Consulta.Dispose();
                da.Dispose();
                // OfType<T> copies into a new List<T>. Every element already passed the typed Add,
                // so nothing is dropped at this step.
                return resultado.OfType<T>().ToList<T>();
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o retorno do web service. Detalhes: {0}",ex.ToString()),true);
                return new List<T>();
            }
            finally
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Same query and mapping as Listar, but collected into a List&lt;object&gt;, so no
        /// constraint on T applies. Each element is a RetornoWS typed as object.
        /// </summary>
        public override List<object> ListarObjetos(string filtro)
        {
            MySqlConnection conexao = new DalneBex.DB.ConexaoDB().Conexao;
            try
            {
                conexao.Open();
                IList resultado = new List<object>();
                MySqlCommand da = null;
                //Se o filtro for nullo ou vazio chamamos a consulta sem a cláusula Where.
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    da = new MySqlCommand(dmlSQL, conexao);
                }
                //Se tiver filtro informado mudamos a consulta para usar a cláusula where.
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    // With a filter, the condition is appended right after "WHERE ", as in Listar.
                    da = new MySqlCommand(dmlSQL + filtro, conexao);
                }
                MySqlDataReader Consulta = da.ExecuteReader();
                while (Consulta.Read())
                {
                    //Recuperamos os dados da empresa onde o dado foi consultado.
                    RetornoWS retorno = new RetornoWS();
                    retorno.Id = Consulta.GetInt32("Id");
                    retorno.cStat = ObjectUtil.GetSafeInteger(Consulta["c_stat"]);
                    retorno.tpAmbiente = (TipoAmbienteDFe)Enum.Parse(typeof(TipoAmbienteDFe), ObjectUtil.GetSafeString(Consulta["tipo_ambiente"]));
                    retorno.VerAplic = ObjectUtil.GetSafeString(Consulta["versao_aplicacao"]);
                    retorno.xMotivo = ObjectUtil.GetSafeString(Consulta["x_motivo"]);
                    retorno.DataHoraResp = ObjectUtil.GetDateTimeDB(Consulta["data_hora_resp"]);
                    retorno.UltimoNSU = ObjectUtil.GetSafeString(Consulta["ultimo_nsu"]);
                    retorno.MaximoNSU = ObjectUtil.GetSafeString(Consulta["maximo_nsu"]);
                    retorno.UltimoNSUConsultado = ObjectUtil.GetSafeString(Consulta["ultimo_nsu_consultado"]);
                    retorno.IndicadorContinuacao = ObjectUtil.GetSafeInteger(Consulta["indicador_continuacao"]);
                    retorno.DescIndCont = ObjectUtil.GetSafeString(Consulta["descricao_indicador_continuacao"]);
                    retorno.Cnpj = ObjectUtil.GetSafeString(Consulta["empresa_cnpj"]);
                    retorno.NumeroTentativa = ObjectUtil.GetSafeInteger(Consulta["numero_tentativas"]);
                    // The Empresa lookup per row works as in SelecionarUltimoNSU, with a null Cnpj
                    // escaped as an empty string.
                    retorno.Empresa = new EmpresaDAO().Selecionar<Empresa>(string.Format(" cnpj_cpf = '{0}'", MySqlHelper.EscapeString(retorno.Cnpj ?? string.Empty)));
                    retorno.DataInclusao = ObjectUtil.GetDateTimeDB(Consulta["data_inclusao"]);
                    retorno.DataAlteracao = ObjectUtil.GetDateTimeDB(Consulta["data_alteracao"]);
                    retorno.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(Consulta["usuario_inclusao"]);
                    retorno.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(Consulta["usuario_alteracao"]);
                    retorno.Observacao = ObjectUtil.GetSafeString(Consulta["Observacao"]);
                    retorno.Inativo = ObjectUtil.ToBoolean(Consulta["inativo"]);
                    resultado.Add(retorno);
                }
                Consulta.Dispose();
                da.Dispose();
                // The elements are already objects, so this only copies them into a new list.
                return resultado.OfType<object>().ToList<object>();
            }
            catch (Exception ex)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o retorno do web service. Detalhes: {0}",ex.ToString()),true);
                // An error and an empty match both come back as an empty list; only the log tells
                // them apart.
                return new List<object>();
            }
            finally
            {
                conexao.Close();
            }
        }
        #endregion
    }
}
