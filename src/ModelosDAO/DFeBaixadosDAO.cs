/*
 * Saves and reads records of downloaded fiscal documents (DF-e) in the dfe_baixado table of the
 * MySQL schema named by AppInfo.Configuracao.Db_nome. Inserts and updates are stamped with the
 * logged-in user and the current time. Inserir and Atualizar send parameterized commands and
 * Deletar sends a formatted DELETE. Listar, ListarObjetos and SelecionarDFeBaixado run one SELECT
 * with two user joins, appending the caller's predicate after WHERE when one is given. Every
 * method except Selecionar, which hands off to the base class, opens its own connection, closes it
 * in finally, and on any exception logs it and returns default(T), an empty list or null instead
 * of throwing.
 */
using MySql.Data.MySqlClient;
using DalneBex.DB;
using DalneBex.Modelos;
using DalneBex.Padrao;
using DalneBex.Utilitarios;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DalneBex.ModelosDAO
{
    /// <summary>
    /// Both SELECT templates below take the schema name through a {0} placeholder filled by
    /// string.Format on each call, while the usuario joins carry no schema and resolve in the
    /// connection's default database. Both joins are LEFT JOINs, so a row with a NULL or unmatched
    /// user id still returns, with NULL in that CONCAT column, since MySQL's CONCAT yields NULL
    /// when any argument is NULL; a user with id 3 and login adm yields "3 - adm".
    /// </summary>
    public class DFeBaixadosDAO : ModeloPadraoDAO
    {
        // /*** USO EXCLUSIVO PARA M157 ***/ //
        #region Sql Consulta
        /// <summary>
        /// Select para a consulta sql
        /// </summary>
        private const string consulta = "SELECT "
                    + " numero_dfe, "
                    + " razao_social_emitente, "
                    + " cnpj_emitente, "
                    + " uf_emitente, "
                    + " ie_emitente, "
                    + " razao_social_destinatario, "
                    + " cnpj_destinatario, "
                    + " uf_destinatario, "
                    + " ie_destinatario, "
                    + " data_emissao, "
                    + " chave_acesso, "
                    + " modelo_dfe, "
                    + " valor_dfe, "
                    + " data_download_xml, "
                    + " dfe_cancelado, "
                    + " dfe_baixado.id, "
                    + " dfe_baixado.usuario_inclusao_id, "
                    + " dfe_baixado.usuario_alteracao_id, "
                    + " dfe_baixado.data_inclusao, "
                    + " dfe_baixado.data_alteracao, "
                    + " dfe_baixado.inativo, "
                    + " dfe_baixado.observacao, "
                    + " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " // Não tirar por enquanto por causa da Busca Rápida.
                    + " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " // Não tirar por enquanto por causa da Busca Rápida.
                    + "FROM {0}.dfe_baixado "
                    + "LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = dfe_baixado.usuario_inclusao_id "
                    + "LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = dfe_baixado.usuario_alteracao_id ";
        /// <summary>
        /// Same columns and joins as consulta but ending in "WHERE ", so the readers append the
        /// caller's filter directly, e.g. "dfe_cancelado = 1" gives "... WHERE dfe_cancelado = 1".
        /// Because dfe_baixado and both usuario aliases have an id column, a bare "id = 5" is
        /// ambiguous to MySQL and the query fails, so filters must qualify it, as in
        /// "dfe_baixado.id = 5".
        /// </summary>
        private const string consultaFiltro = "SELECT "
                    + " numero_dfe, "
                    + " razao_social_emitente, "
                    + " cnpj_emitente, "
                    + " uf_emitente, "
                    + " ie_emitente, "
                    + " razao_social_destinatario, "
                    + " cnpj_destinatario, "
                    + " uf_destinatario, "
                    + " ie_destinatario, "
                    + " data_emissao, "
                    + " chave_acesso, "
                    + " modelo_dfe, "
                    + " valor_dfe, "
                    + " data_download_xml, "
                    + " dfe_cancelado, "
                    + " dfe_baixado.id, "
                    + " dfe_baixado.usuario_inclusao_id, "
                    + " dfe_baixado.usuario_alteracao_id, "
                    + " dfe_baixado.data_inclusao, "
                    + " dfe_baixado.data_alteracao, "
                    + " dfe_baixado.inativo, "
                    + " dfe_baixado.observacao, "
                    + " CONCAT(usuario_inclusao.id, ' - ', usuario_inclusao.Login) as usuario_inclusao, " // Não tirar por enquanto por causa da Busca Rápida.
                    + " CONCAT(usuario_alteracao.id, ' - ', usuario_alteracao.Login) as usuario_alteracao " // Não tirar por enquanto por causa da Busca Rápida.
                    + "FROM {0}.dfe_baixado "
                    + "LEFT JOIN usuario as usuario_inclusao on usuario_inclusao.id = dfe_baixado.usuario_inclusao_id "
                    + "LEFT JOIN usuario as usuario_alteracao on usuario_alteracao.id = dfe_baixado.usuario_alteracao_id "
                    + "WHERE ";
        #endregion Sql Consulta
        // /*** USO EXCLUSIVO PARA M157 ***/ //

        #region Métodos

        public override T Inserir<T>(T modelo)
        {
            // /*** USO EXCLUSIVO PARA M157 ***/ //
            MySqlConnection conexao = new ConexaoDB().Conexao;

            // The try covers everything after the connection is created, so a failure in the cast,
            // the Open or the re-read is logged and becomes default(T), and the finally still
            // closes the connection.
            try
            {
                // as yields null when modelo is not a DFeBaixados, so the first property read in
                // the parameter list throws NullReferenceException, which the catch turns into
                // default(T).
                DFeBaixados _modelo = modelo as DFeBaixados;

                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conexao;
                // Only the schema name is formatted into the text; every value travels as a
                // ?-named parameter, which the connector matches by name, so the Add calls need
                // not follow the column order but each ?name here needs a matching Add.
                cmd.CommandText = string.Format("INSERT INTO {0}.dfe_baixado("
                      + " numero_dfe, "
                      + " razao_social_emitente, "
                      + " cnpj_emitente, "
                      + " uf_emitente, "
                      + " ie_emitente, "
                      + " razao_social_destinatario, "
                      + " cnpj_destinatario, "
                      + " uf_destinatario, "
                      + " ie_destinatario, "
                      + " data_emissao, "
                      + " chave_acesso, "
                      + " modelo_dfe, "
                      + " valor_dfe, "
                      + " data_download_xml, "
                      + " dfe_cancelado, "
                      + " usuario_inclusao_id, "
                      + " usuario_alteracao_id, "
                      + " data_inclusao, "
                      + " data_alteracao, "
                      + " inativo, "
                      + " observacao) "
                      + "VALUES("
                      + " ?numero_dfe, "
                      + " ?razao_social_emitente, "
                      + " ?cnpj_emitente, "
                      + " ?uf_emitente, "
                      + " ?ie_emitente,"
                      + " ?razao_social_destinatario, "
                      + " ?cnpj_destinatario, "
                      + " ?uf_destinatario, "
                      + " ?ie_destinatario, "
                      + " ?data_emissao, "
                      + " ?chave_acesso, "
                      + " ?modelo_dfe, "
                      + " ?valor_dfe, "
                      + " ?data_download_xml, "
                      + " ?dfe_cancelado, "
                      + " ?usuario_inclusao_id, "
                      + " ?usuario_alteracao_id, "
                      + " ?data_inclusao, "
                      + " ?data_alteracao, "
                      + " ?inativo, "
                      + " ?observacao);", AppInfo.Configuracao.Db_nome); //Sempre manter ? pois vamos trabalhar com parametros.

                //Adicionando parametros que serão utilizados para a inserção.
                cmd.Parameters.Add("?numero_dfe", MySqlDbType.VarChar, 10, "numero_dfe").Value = _modelo.NumeroDFe;
                // The fourth argument of each Add is a source-column mapping used by data
                // adapters, not by ExecuteNonQuery; the sizes follow the column widths, e.g. 100
                // for names, 20 for CNPJ and IE, 2 for UF.
                cmd.Parameters.Add("?razao_social_emitente", MySqlDbType.VarChar, 100, "razao_social_emitente").Value = _modelo.RazaoSocialEmitente;
                cmd.Parameters.Add("?cnpj_emitente", MySqlDbType.VarChar, 20, "cnpj_emitente").Value = _modelo.CnpjEmitente;
                cmd.Parameters.Add("?uf_emitente", MySqlDbType.VarChar, 2, "uf_emitente").Value = _modelo.UFEmitente;
                cmd.Parameters.Add("?ie_emitente", MySqlDbType.VarChar, 20, "ie_emitente").Value = _modelo.IEEmitente;
                cmd.Parameters.Add("?razao_social_destinatario", MySqlDbType.VarChar, 100, "razao_social_destinatario").Value = _modelo.RazaoSocialDestinatario;
                cmd.Parameters.Add("?cnpj_destinatario", MySqlDbType.VarChar, 20, "cnpj_destinatario").Value = _modelo.CnpjDestinatario;
                cmd.Parameters.Add("?uf_destinatario", MySqlDbType.VarChar, 2, "uf_destinatario").Value = _modelo.UFDestinatario;
                cmd.Parameters.Add("?ie_destinatario", MySqlDbType.VarChar, 20, "ie_destinatario").Value = _modelo.IEDestinatario;
                cmd.Parameters.Add("?data_emissao", MySqlDbType.DateTime, 20, "data_emissao").Value = _modelo.DataEmissao;
                cmd.Parameters.Add("?chave_acesso", MySqlDbType.VarChar, 50, "chave_acesso").Value = _modelo.ChaveAcesso;
                cmd.Parameters.Add("?modelo_dfe", MySqlDbType.VarChar, 2, "modelo_dfe").Value = _modelo.ModeloDFe;
                cmd.Parameters.Add("?valor_dfe", MySqlDbType.Decimal, 20, "valor_dfe").Value = _modelo.ValorDFe;
                cmd.Parameters.Add("?data_download_xml", MySqlDbType.DateTime, 20, "data_download_xml").Value = _modelo.DataDownloadXml;
                // Both flags go as Bit of size 1, and the readers turn them back into booleans
                // with ObjectUtil.ToBoolean.
                cmd.Parameters.Add("?dfe_cancelado", MySqlDbType.Bit, 1, "dfe_cancelado").Value = _modelo.DfeCancelado;
                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = _modelo.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.Text, int.MaxValue, "observacao").Value = _modelo.Observacao;

                // The inclusion user is always the logged-in user's Id, whatever UsuarioInclusao
                // the caller set; AppInfo.UsuarioLogado must be non-null here or the insert is
                // abandoned through the catch.
                cmd.Parameters.Add("?usuario_inclusao_id", MySqlDbType.Int32, 11, "usuario_inclusao_id").Value = AppInfo.UsuarioLogado.Id;
                // A new record has no alteration user or date, so both columns are stored as NULL
                // and usuario_alteracao in the SELECT reads NULL until the first Atualizar.
                cmd.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = System.DBNull.Value;
                cmd.Parameters.Add("?data_inclusao", MySqlDbType.DateTime, 20, "data_inclusao").Value = System.DateTime.Now;
                cmd.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = System.DBNull.Value;

                conexao.Open();
                // The affected-row count is discarded; constraint or type errors surface as
                // exceptions handled by the catch.
                cmd.ExecuteNonQuery();

                // LastInsertedId holds the auto-increment id MySQL generated for this INSERT, a
                // long narrowed to int; the re-read below filters on it, so it must be set first.
                _modelo.Id = (int)cmd.LastInsertedId;
                // These stamps go on the caller's own instance, so that object reflects the insert
                // even though the returned value comes from Selecionar.
                _modelo.UsuarioInclusao = AppInfo.UsuarioLogado;
                _modelo.DataInclusao = System.DateTime.Now;

                cmd.Dispose();

                // Builds the re-read filter from the model's nome_tabela_banco_dados and the new
                // Id, e.g. table name t and Id 42 give " t.id = 42"; when T is DFeBaixados,
                // ChangeType hands back the same object it receives.
                return (T)Convert.ChangeType(Selecionar<DFeBaixados>(string.Format(" {0}.id = {1}", _modelo.nome_tabela_banco_dados, _modelo.Id)), typeof(T));
            }
            catch (Exception erro)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao inserir o DF-e Baixado. Detalhes: {0}", erro.ToString()), true);
                // For a reference T the caller gets null; if the exception came after
                // ExecuteNonQuery, e.g. in the re-read, the row is already in the table and the
                // caller's object already carries its Id.
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
            // /*** USO EXCLUSIVO PARA M157 ***/ //
        }
        /// <summary>
        /// Rewrites every business column plus inativo and observacao of the row whose id equals
        /// the model's Id; usuario_inclusao_id and data_inclusao are absent from the SET list, so
        /// the original inclusion stamp survives every update.
        /// </summary>
        public override T Atualizar<T>(T modelo)
        {
            // /*** USO EXCLUSIVO PARA M157 ***/ //
            MySqlConnection conexao = new ConexaoDB().Conexao;

            try
            {
                DFeBaixados _modelo = modelo as DFeBaixados;

                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conexao;
                // If no row has the given Id, MySQL updates zero rows without raising an error,
                // and the method goes on to stamp and return the model all the same.
                cmd.CommandText = string.Format("UPDATE {0}.dfe_baixado SET "
                      + " numero_dfe = ?numero_dfe, "
                      + " razao_social_emitente = ?razao_social_emitente, "
                      + " cnpj_emitente = ?cnpj_emitente, "
                      + " uf_emitente = ?uf_emitente, "
                      + " ie_emitente = ?ie_emitente, "
                      + " razao_social_destinatario = ?razao_social_destinatario, "
                      + " cnpj_destinatario = ?cnpj_destinatario, "
                      + " uf_destinatario = ?uf_destinatario, "
                      + " ie_destinatario = ?ie_destinatario, "
                      + " data_emissao = ?data_emissao, "
                      + " chave_acesso = ?chave_acesso, "
                      + " modelo_dfe = ?modelo_dfe, "
                      + " valor_dfe = ?valor_dfe, "
                      + " data_download_xml = ?data_download_xml, "
                      + " dfe_cancelado = ?dfe_cancelado, "
                      + " usuario_alteracao_id = ?usuario_alteracao_id, "
                      + " data_alteracao = ?data_alteracao, "
                      + " inativo = ?inativo,"
                      + " observacao = ?observacao "
                      + "WHERE id = ?id; ", AppInfo.Configuracao.Db_nome);


                //Adicionando parametros que serão utilizados para a alteração.
                cmd.Parameters.Add("?numero_dfe", MySqlDbType.VarChar, 10, "numero_dfe").Value = _modelo.NumeroDFe;
                cmd.Parameters.Add("?razao_social_emitente", MySqlDbType.VarChar, 100, "razao_social_emitente").Value = _modelo.RazaoSocialEmitente;
                cmd.Parameters.Add("?cnpj_emitente", MySqlDbType.VarChar, 20, "cnpj_emitente").Value = _modelo.CnpjEmitente;
                cmd.Parameters.Add("?uf_emitente", MySqlDbType.VarChar, 2, "uf_emitente").Value = _modelo.UFEmitente;
                cmd.Parameters.Add("?ie_emitente", MySqlDbType.VarChar, 20, "ie_emitente").Value = _modelo.IEEmitente;
                cmd.Parameters.Add("?razao_social_destinatario", MySqlDbType.VarChar, 100, "razao_social_destinatario").Value = _modelo.RazaoSocialDestinatario;
                cmd.Parameters.Add("?cnpj_destinatario", MySqlDbType.VarChar, 20, "cnpj_destinatario").Value = _modelo.CnpjDestinatario;
                cmd.Parameters.Add("?uf_destinatario", MySqlDbType.VarChar, 2, "uf_destinatario").Value = _modelo.UFDestinatario;
                cmd.Parameters.Add("?ie_destinatario", MySqlDbType.VarChar, 20, "ie_destinatario").Value = _modelo.IEDestinatario;
                cmd.Parameters.Add("?data_emissao", MySqlDbType.DateTime, 20, "data_emissao").Value = _modelo.DataEmissao;
                cmd.Parameters.Add("?chave_acesso", MySqlDbType.VarChar, 50, "chave_acesso").Value = _modelo.ChaveAcesso;
                cmd.Parameters.Add("?modelo_dfe", MySqlDbType.VarChar, 2, "modelo_dfe").Value = _modelo.ModeloDFe;
                cmd.Parameters.Add("?valor_dfe", MySqlDbType.Decimal, 20, "valor_dfe").Value = _modelo.ValorDFe;
                cmd.Parameters.Add("?data_download_xml", MySqlDbType.DateTime, 20, "data_download_xml").Value = _modelo.DataDownloadXml;
                cmd.Parameters.Add("?dfe_cancelado", MySqlDbType.Bit, 1, "dfe_cancelado").Value = _modelo.DfeCancelado;
                cmd.Parameters.Add("?inativo", MySqlDbType.Bit, 1, "inativo").Value = _modelo.Inativo;
                cmd.Parameters.Add("?observacao", MySqlDbType.Text, int.MaxValue, "observacao").Value = _modelo.Observacao;
                cmd.Parameters.Add("?usuario_alteracao_id", MySqlDbType.Int32, 11, "usuario_alteracao_id").Value = AppInfo.UsuarioLogado.Id;
                cmd.Parameters.Add("?data_alteracao", MySqlDbType.DateTime, 20, "data_alteracao").Value = DateTime.Now;
                cmd.Parameters.Add("?id", MySqlDbType.Int32, 11, "id").Value = _modelo.Id;

                conexao.Open();
                cmd.ExecuteNonQuery();

                // No re-read happens here: the value returned is the caller's own instance with
                // these two alteration stamps added.
                _modelo.UsuarioAlteracao = AppInfo.UsuarioLogado;
                _modelo.DataAlteracao = DateTime.Now;

                cmd.Dispose();

                return (T)Convert.ChangeType(_modelo, typeof(T));
            }
            catch (Exception erro)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao atualizar o DF-e Baixado. Detalhes: {0}", erro.ToString()), true);
                // These stamps are set only after ExecuteNonQuery returns, so after a failure the
                // caller's object keeps its previous UsuarioAlteracao and DataAlteracao.
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
            // /*** USO EXCLUSIVO PARA M157 ***/ //
        }
        /// <summary>
        /// Removes the row whose id equals the model's Id with a hard DELETE, instead of setting
        /// inativo.
        /// </summary>
        public override T Deletar<T>(T modelo, bool update = false)
        {
            // /*** USO EXCLUSIVO PARA M157 ***/ //
            MySqlConnection conexao = new ConexaoDB().Conexao;

            try
            {
                DFeBaixados _modelo = modelo as DFeBaixados;
                // The format indices run against argument order, {1} being the schema and {0} the
                // Id, so Id 7 and schema x give "DELETE FROM x.dfe_baixado WHERE Id = 7"; the text
                // is kept in the inherited dmlSQL, which the reader methods overwrite as well.
                dmlSQL = string.Format("DELETE FROM {1}.dfe_baixado WHERE Id = {0}", _modelo.Id, AppInfo.Configuracao.Db_nome);

                conexao.Open();

                MySqlCommand cmd = new MySqlCommand(dmlSQL, conexao);
                cmd.ExecuteNonQuery();
                cmd.Dispose();

                // The deleted record itself is not returned; the result is whatever Selecionar
                // yields for an empty filter.
                _modelo = Selecionar<DFeBaixados>(string.Empty);
                return (T)Convert.ChangeType(_modelo, typeof(T));
            }
            catch (Exception erro)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao deletar o DF-e baixado. Detalhes: {0}", erro.ToString()), true);
                return default(T);
            }
            finally
            {
                conexao.Close();
            }
            // /*** USO EXCLUSIVO PARA M157 ***/ //
        }
        /// <summary>
        /// Filters reach ModeloPadraoDAO.Selecionar unchanged, including the ones Inserir and
        /// Deletar build.
        /// </summary>
        public override T Selecionar<T>(string filtro)
        {
            // /*** USO EXCLUSIVO PARA M157 ***/ //

            return base.Selecionar<T>(filtro);
            // /*** USO EXCLUSIVO PARA M157 ***/ //

        }
        /// <summary>
        /// Runs consulta for a null or empty filtro and consultaFiltro plus filtro otherwise, then
        /// maps each row to a DFeBaixados together with its event list, which costs one extra event
        /// query per record.
        /// </summary>
        public override List<T> Listar<T>(string filtro)
        {
            // /*** USO EXCLUSIVO PARA M157 ***/ //
            MySqlConnection conexao = new ConexaoDB().Conexao;

            try
            {
                conexao.Open();

                // The list is a List<T> filled through the non-generic IList, so adding a
                // DFeBaixados compiles for any T; when T is neither DFeBaixados nor one of its
                // bases, Add throws ArgumentException and the catch returns an empty list.
                IList lista = new List<T>();
                MySqlCommand cmd = null;
                // IsNullOrEmpty treats null and "" alike, but a filter of only spaces is appended
                // after WHERE and leaves an incomplete statement, which fails and is logged.
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, conexao);
                }

                MySqlDataReader dados = cmd.ExecuteReader();
                while (dados.Read())
                {
                    DFeBaixados _modelo = new DFeBaixados();
                    // GetInt32 requires a non-NULL integer id, and a failure on any row aborts the
                    // whole list.
                    _modelo.Id = dados.GetInt32("Id");
                    _modelo.NumeroDFe = ObjectUtil.GetSafeString(dados["numero_dfe"]);
                    _modelo.RazaoSocialEmitente = ObjectUtil.GetSafeString(dados["razao_social_emitente"]);
                    _modelo.CnpjEmitente = ObjectUtil.GetSafeString(dados["cnpj_emitente"]);
                    _modelo.UFEmitente = ObjectUtil.GetSafeString(dados["uf_emitente"]);
                    _modelo.IEEmitente = ObjectUtil.GetSafeString(dados["ie_emitente"]);
                    _modelo.RazaoSocialDestinatario = ObjectUtil.GetSafeString(dados["razao_social_destinatario"]);
                    _modelo.CnpjDestinatario = ObjectUtil.GetSafeString(dados["cnpj_destinatario"]);
                    _modelo.UFDestinatario = ObjectUtil.GetSafeString(dados["uf_destinatario"]);
                    _modelo.IEDestinatario = ObjectUtil.GetSafeString(dados["ie_destinatario"]);
                    _modelo.DataEmissao = ObjectUtil.GetDateTimeDB(dados["data_emissao"]);
                    _modelo.ChaveAcesso = ObjectUtil.GetSafeString(dados["chave_acesso"]);
                    _modelo.ModeloDFe = ObjectUtil.GetSafeString(dados["modelo_dfe"]);
                    _modelo.ValorDFe = ObjectUtil.ToDecimal(dados["valor_dfe"]);
                    _modelo.DataDownloadXml = ObjectUtil.GetDateTimeDB(dados["data_download_xml"]);
                    _modelo.DfeCancelado = ObjectUtil.ToBoolean(dados["dfe_cancelado"]);

                    // Loads this record's events with a filter such as "dfe_baixado_id = 42" while
                    // this reader is still open, so it relies on DFeBaixadosEventoDAO using a
                    // connection of its own, since a MySQL connection allows one open reader at a
                    // time.
                    _modelo.Item = new DFeBaixadosEventoDAO().Listar<DFeBaixadosEvento>(string.Format("dfe_baixado_id = {0}", _modelo.Id));

                    _modelo.DataInclusao = ObjectUtil.GetDateTimeDB(dados["data_inclusao"]);
                    _modelo.DataAlteracao = ObjectUtil.GetDateTimeDB(dados["data_alteracao"]);

                    // Only the joined "id - Login" strings are kept; the UsuarioInclusao and
                    // UsuarioAlteracao objects are not filled by this mapping.
                    _modelo.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dados["usuario_inclusao"]);
                    _modelo.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dados["usuario_alteracao"]);

                    _modelo.Observacao = ObjectUtil.GetSafeString(dados["Observacao"]);
                    _modelo.Inativo = ObjectUtil.ToBoolean(dados["inativo"]);
                    lista.Add(_modelo);
                }

                dados.Dispose();
                cmd.Dispose();

                // Every element was accepted by List<T>.Add, so OfType keeps them all, and ToList
                // copies them into a new list.
                return lista.OfType<T>().ToList();
            }
            catch (Exception erro)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o DF-e baixado. Detalhes: {0}", erro.ToString()), true);
                // No match and an error both come back as an empty list, and only the log tells
                // them apart; rows read before a failure are discarded.
                return new List<T>();
            }
            finally
            {
                conexao.Close();
            }
            // /*** USO EXCLUSIVO PARA M157 ***/ //
        }
        /// <summary>
        /// Same query and mapping as Listar, except that Item stays unfilled and the items are
        /// typed as object, so one query serves the whole list; a caller needing the events uses
        /// Listar.
        /// </summary>
        public override List<object> ListarObjetos(string filtro)
        {
            // /*** USO EXCLUSIVO PARA M157 ***/ //
            MySqlConnection conexao = new ConexaoDB().Conexao;

            try
            {
                conexao.Open();

                IList lista = new List<object>();
                MySqlCommand cmd = null;
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, conexao);
                }

                MySqlDataReader dados = cmd.ExecuteReader();
                while (dados.Read())
                {
                    DFeBaixados _modelo = new DFeBaixados();
                    _modelo.Id = dados.GetInt32("Id");
                    _modelo.NumeroDFe = ObjectUtil.GetSafeString(dados["numero_dfe"]);
                    _modelo.RazaoSocialEmitente = ObjectUtil.GetSafeString(dados["razao_social_emitente"]);
                    _modelo.CnpjEmitente = ObjectUtil.GetSafeString(dados["cnpj_emitente"]);
                    _modelo.UFEmitente = ObjectUtil.GetSafeString(dados["uf_emitente"]);
                    _modelo.IEEmitente = ObjectUtil.GetSafeString(dados["ie_emitente"]);
                    _modelo.RazaoSocialDestinatario = ObjectUtil.GetSafeString(dados["razao_social_destinatario"]);
                    _modelo.CnpjDestinatario = ObjectUtil.GetSafeString(dados["cnpj_destinatario"]);
                    _modelo.UFDestinatario = ObjectUtil.GetSafeString(dados["uf_destinatario"]);
                    _modelo.IEDestinatario = ObjectUtil.GetSafeString(dados["ie_destinatario"]);
                    _modelo.DataEmissao = ObjectUtil.GetDateTimeDB(dados["data_emissao"]);
                    _modelo.ChaveAcesso = ObjectUtil.GetSafeString(dados["chave_acesso"]);
                    _modelo.ModeloDFe = ObjectUtil.GetSafeString(dados["modelo_dfe"]);
                    _modelo.ValorDFe = ObjectUtil.ToDecimal(dados["valor_dfe"]);
                    _modelo.DataDownloadXml = ObjectUtil.GetDateTimeDB(dados["data_download_xml"]);
                    _modelo.DfeCancelado = ObjectUtil.ToBoolean(dados["dfe_cancelado"]);
                    
                    _modelo.DataInclusao = ObjectUtil.GetDateTimeDB(dados["data_inclusao"]);
                    _modelo.DataAlteracao = ObjectUtil.GetDateTimeDB(dados["data_alteracao"]);

                    _modelo.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dados["usuario_inclusao"]);
                    _modelo.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dados["usuario_alteracao"]);

                    _modelo.Observacao = ObjectUtil.GetSafeString(dados["Observacao"]);
                    _modelo.Inativo = ObjectUtil.ToBoolean(dados["inativo"]);
                    lista.Add(_modelo);
                }

                dados.Dispose();
                cmd.Dispose();

                return lista.OfType<object>().ToList();
            }
            catch (Exception erro)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o DF-e baixado. Detalhes: {0}", erro.ToString()), true);
                return new List<object>();
            }
            finally
            {
                conexao.Close();
            }
            // /*** USO EXCLUSIVO PARA M157 ***/ //
        }

        /// <summary>
        /// Maps like ListarObjetos, without Item, and returns null both when no row matches and
        /// when an exception was logged.
        /// </summary>
        public DFeBaixados SelecionarDFeBaixado(string filtro)
        {
            MySqlConnection conexao = new ConexaoDB().Conexao;

            try
            {
                conexao.Open();

                MySqlCommand cmd = null;
                if (string.IsNullOrEmpty(filtro))
                {
                    dmlSQL = string.Format(consulta, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL, conexao);
                }
                else
                {
                    dmlSQL = string.Format(consultaFiltro, AppInfo.Configuracao.Db_nome);
                    cmd = new MySqlCommand(dmlSQL + filtro, conexao);
                }

                MySqlDataReader dados = cmd.ExecuteReader();
                DFeBaixados _modelo = null;
                // Each Read replaces _modelo, so with several matches the row returned is the last
                // one the reader delivered, and with no ORDER BY that order is up to the server; a
                // filter such as "dfe_baixado.id = 42" narrows the result to one row.
                while (dados.Read())
                {
                    _modelo = new DFeBaixados();

                    _modelo.Id = dados.GetInt32("Id");
                    _modelo.NumeroDFe = ObjectUtil.GetSafeString(dados["numero_dfe"]);
                    _modelo.RazaoSocialEmitente = ObjectUtil.GetSafeString(dados["razao_social_emitente"]);
                    _modelo.CnpjEmitente = ObjectUtil.GetSafeString(dados["cnpj_emitente"]);
                    _modelo.UFEmitente = ObjectUtil.GetSafeString(dados["uf_emitente"]);
                    _modelo.IEEmitente = ObjectUtil.GetSafeString(dados["ie_emitente"]);
                    _modelo.RazaoSocialDestinatario = ObjectUtil.GetSafeString(dados["razao_social_destinatario"]);
                    _modelo.CnpjDestinatario = ObjectUtil.GetSafeString(dados["cnpj_destinatario"]);
                    _modelo.UFDestinatario = ObjectUtil.GetSafeString(dados["uf_destinatario"]);
                    _modelo.IEDestinatario = ObjectUtil.GetSafeString(dados["ie_destinatario"]);
                    _modelo.DataEmissao = ObjectUtil.GetDateTimeDB(dados["data_emissao"]);
                    _modelo.ChaveAcesso = ObjectUtil.GetSafeString(dados["chave_acesso"]);
                    _modelo.ModeloDFe = ObjectUtil.GetSafeString(dados["modelo_dfe"]);
                    _modelo.ValorDFe = ObjectUtil.ToDecimal(dados["valor_dfe"]);
                    _modelo.DataDownloadXml = ObjectUtil.GetDateTimeDB(dados["data_download_xml"]);
                    _modelo.DfeCancelado = ObjectUtil.ToBoolean(dados["dfe_cancelado"]);
                    
                    _modelo.DataInclusao = ObjectUtil.GetDateTimeDB(dados["data_inclusao"]);
                    _modelo.DataAlteracao = ObjectUtil.GetDateTimeDB(dados["data_alteracao"]);

                    _modelo.LoginUsuarioInlcusao = ObjectUtil.GetSafeString(dados["usuario_inclusao"]);
                    _modelo.LoginUsuarioAlteracao = ObjectUtil.GetSafeString(dados["usuario_alteracao"]);

                    _modelo.Observacao = ObjectUtil.GetSafeString(dados["Observacao"]);
                    _modelo.Inativo = ObjectUtil.ToBoolean(dados["inativo"]);
                }

                dados.Dispose();
                cmd.Dispose();

                return _modelo;
            }
            catch (Exception erro)
            {
                Utilitario.Log(string.Format("Ocorreu um problema ao selecionar o DF-e baixado. Detalhes: {0}", erro.ToString()), true);
                return null;
            }
            finally
            {
                conexao.Close();
            }
            // /*** USO EXCLUSIVO PARA M157 ***/ //
        }
        #endregion
    }
}
