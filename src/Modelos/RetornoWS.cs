/*
 * Turns the raw SOAP text from the document-distribution web service into this model's status
 * fields. It also extracts invoice data, stores event records and saves XML files. TratarRetorno
 * loads the envelope, copies the retDistDFeInt status values into this instance, then decompresses
 * the first docZip of the lot. It branches on whether that content is a processed invoice
 * (nfeProc), an event (procEventoNFe) or a summary (resNFe/resEvento). Extracted values gather in
 * the shared NotaFiscal instance and go to the caller's callback, while SalvarEvento and
 * ExtrairDadosXML upsert event rows keyed by access key and event type. Blank input and failures
 * become sentinel values (cStat -1 for errors, -2 when no action was given) instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalneBex.DB;
using DalneBex.Utilitarios;
using DalneBex.Padrao;
using System.Xml;
using DalneBex.Enumerados;
using DalneBex.ModelosDAO;
using DalneBex.DFE;
using MySql.Data.MySqlClient;

namespace DalneBex.Modelos
{
    /// <summary>
    /// Maps the class to the retorno_ws table; an instance is both the parse result of one web
    /// service reply and the row written by Salvar.
    /// </summary>
    [DadosDBAttribute(NomeTabela = "retorno_ws")]
    public class RetornoWS : ModeloPadrao
    {
        /// <summary>
        /// Status code read from cStat in retDistDFeInt; it is overwritten with -1 on blank input
        /// or any exception during parsing, and with -2 when TratarRetorno runs with
        /// AcaoRequestSefaz.Nenhum.
        /// </summary>
        public int cStat { get; set; }
        /// <summary>
        /// Filled by Enum.Parse on the tpAmb text, so that text must match a member name or numeric
        /// value of TipoAmbienteDFe, or the parse throws and the catch turns the whole result into
        /// the -1 error state; every sentinel path sets TipoAmbienteDFe.Erro.
        /// </summary>
        public TipoAmbienteDFe tpAmbiente { get; set; }
        public string VerAplic { get; set; }
        public string xMotivo { get; set; }
        /// <summary>
        /// Response timestamp; DateTime.MinValue marks both the error and the no-action paths.
        /// </summary>
        public DateTime DataHoraResp { get; set; }
        /// <summary>
        /// UltimoNSU and MaximoNSU keep the raw text of ultNSU and maxNSU, so leading zeros
        /// survive; on sentinel paths UltimoNSU receives a message text while MaximoNSU keeps its
        /// previous value.
        /// </summary>
        public string UltimoNSU { get; set; }
        public string MaximoNSU { get; set; }
        /// <summary>
        /// Not assigned anywhere in this class.
        /// </summary>
        public string UltimoNSUConsultado { get; set; }
        /// <summary>
        /// Set in this class only to the sentinel values -1 and -2, together with DescIndCont.
        /// </summary>
        public int IndicadorContinuacao { get; set; }
        public string DescIndCont { get; set; }
        public string Cnpj { get; set; }
        public int NumeroTentativa { get; set; }

        /// <summary>
        /// Must be assigned by the caller before an nfeProc document is handled, because its
        /// CpfCnpj is passed to Utilitario.SalvarOrganizarXML.
        /// </summary>
        public Empresa Empresa { get; set; }
        /// <summary>
        /// Single instance created by the constructors and filled by TratarRetorno without being
        /// reset, so if TratarRetorno runs again on the same object, fields absent from the later
        /// response keep their earlier values.
        /// </summary>
        public DFeNotaFiscal NotaFiscal { get; set; }
        /// <summary>
        /// Receives NotaFiscal on the event and summary branches; the nfeProc branch hands the
        /// callback a fresh one-item list instead and leaves this list untouched.
        /// </summary>
        public IList<DFeNotaFiscal> NotasFiscais { get; set; }

        public override string ToString()
        {
            // Produces "code - reason"; for example, cStat -2 with xMotivo "abc" gives "-2 - abc".
            return String.Format("{0} - {1}", cStat, xMotivo);
        }

        /// <summary>
        /// An Id of zero or less means the row has not been stored yet, so it is inserted;
        /// otherwise the existing row is updated. The DAO result is converted to T with
        /// Convert.ChangeType, so T must be a type that result converts to, or an
        /// InvalidCastException is thrown.
        /// </summary>
        public override T Salvar<T>()
        {
            if (Id <= 0)
            {
                RetornoWSDAO dao = new RetornoWSDAO();
                return (T)Convert.ChangeType(dao.Inserir<RetornoWS>(this), typeof(T));
            }
            else
            {
                RetornoWSDAO dao = new RetornoWSDAO();
                return (T)Convert.ChangeType(dao.Atualizar<RetornoWS>(this), typeof(T));
            }
        }

        /// <summary>
        /// Delegates removal to RetornoWSDAO.Deletar with false as its second argument and converts
        /// the DAO's result to T the same way Salvar does.
        /// </summary>
        public override T Deletar<T>()
        {
            RetornoWSDAO dao = new RetornoWSDAO();
            return (T)Convert.ChangeType(dao.Deletar<RetornoWS>(this, false), typeof(T));
        }

        /// <summary>
        /// Creates NotaFiscal and NotasFiscais up front so TratarRetorno can write into them
        /// without null checks.
        /// </summary>
        public RetornoWS()
        {
            NotaFiscal = new DFeNotaFiscal();
            NotasFiscais = new List<DFeNotaFiscal>();
        }

        /// <summary>
        /// Parses at once with the default action AcaoRequestSefaz.Nenhum, so a text that loads as
        /// a SOAP envelope ends with the -2 sentinels and xMotivo holding the whole text; blank or
        /// unparsable text gives the -1 sentinels instead.
        /// </summary>
        public RetornoWS(string retorno)
        {
            NotaFiscal = new DFeNotaFiscal();
            NotasFiscais = new List<DFeNotaFiscal>();
            TratarRetorno(retorno);
        }

        /// <summary>
        /// Overwrites this instance's status fields from the response and returns this. Only
        /// AcaoNFeDistribuicaoDFe extracts data, Nenhum writes the -2 sentinels, and any other
        /// action leaves the fields as they were because the switch has no default. The cnpj
        /// parameter feeds the logs and the certificate lookup. The callback gets the notes found
        /// plus false, and it must be non-null whenever a document reaches it.
        /// </summary>
        public RetornoWS TratarRetorno(string retorno, AcaoRequestSefaz acao = AcaoRequestSefaz.Nenhum,
                                       string cnpj = "", Action<IList<DFeNotaFiscal>, bool> callback = null)
        {
            Utilitario.LogDFe(cnpj, "tratamento do retorno da SEFAZ");

            // Blank input skips parsing entirely and goes to the else branch with the -1
            // sentinels.
            if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(retorno))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // Clearing the resolver keeps LoadXml from fetching DTDs or external entities
                    // referenced in the response text.
                    doc.XmlResolver = null;
                    doc.LoadXml(retorno);
                    // The indexer matches the qualified name literally, so the envelope must use
                    // the "soap" prefix. A missing envelope throws on the next line, and a missing
                    // body throws when it is first indexed; both end in the catch with cStat -1.
                    XmlNode soapEnvelope = doc["soap:Envelope"];
                    XmlNode soapBody = soapEnvelope["soap:Body"];

                    switch (acao)
                    {
                        case AcaoRequestSefaz.AcaoNFeDistribuicaoDFe:
                            // A missing response element throws here and lands in the catch, while
                            // a missing result or retDistDFeInt is tolerated and leaves every
                            // field unchanged.
                            XmlNode nfeDistDFeInteresseResponse = soapBody["nfeDistDFeInteresseResponse"];
                            XmlNode nfeDistDFeInteresseResult = nfeDistDFeInteresseResponse["nfeDistDFeInteresseResult"];
                            XmlNode retDistDFeInt = nfeDistDFeInteresseResult == null ? null : nfeDistDFeInteresseResult["retDistDFeInt"];
                            // These XmlNode locals share the switch block's scope with the other
                            // case, which is why later code writes the cStat and xMotivo
                            // properties through this.
                            XmlNode tpAmb = null, verAplic = null, cStat = null,
                                    xMotivo = null, dhResp = null, ultNSU = null,
                                    maxNSU = null;
                            // Each status element is copied only when present, so an absent
                            // element keeps whatever value this instance already had.
                            if (retDistDFeInt != null)
                            {
                                tpAmb = retDistDFeInt["tpAmb"];
                                if (tpAmb != null)
                                    tpAmbiente = (TipoAmbienteDFe)Enum.Parse(typeof(TipoAmbienteDFe), tpAmb.InnerText);

                                verAplic = retDistDFeInt["verAplic"];
                                if (verAplic != null)
                                    VerAplic = verAplic.InnerText;

                                cStat = retDistDFeInt["cStat"];
                                if (cStat != null)
                                    this.cStat = ObjectUtil.GetSafeInteger(cStat.InnerText);

                                xMotivo = retDistDFeInt["xMotivo"];
                                if (xMotivo != null)
                                    this.xMotivo = xMotivo.InnerText;

                                dhResp = retDistDFeInt["dhResp"];
                                if (dhResp != null)
                                    DataHoraResp = DateTime.Parse(DateTime.Parse(dhResp.InnerText.Replace("T", " ")).ToString("dd/MM/yyyy HH:mm:ss"));

                                ultNSU = retDistDFeInt["ultNSU"];
                                if (ultNSU != null)
                                    UltimoNSU = ultNSU.InnerText;

                                maxNSU = retDistDFeInt["maxNSU"];
                                if (maxNSU != null)
                                    MaximoNSU = maxNSU.InnerText;

                                // The indexer returns only the first docZip child, so at most one
                                // compressed document per response is handled here.
                                XmlNode loteDistDFeInt = retDistDFeInt["loteDistDFeInt"];
                                if (loteDistDFeInt != null)
                                {
                                    Utilitario.LogDFe(cnpj, "Lote de DF-e encontrado");
                                    XmlNode docZip = loteDistDFeInt["docZip"];
                                    if (docZip != null)
                                    {
                                        Utilitario.LogDFe(cnpj, "Zip de DF-e econtrado, realizando descompactação");
                                        // docZip holds base64 text of gzip data; it is decoded,
                                        // decompressed into msFinal and read as UTF-8 to get the
                                        // document XML.
                                        byte[] arDocZip = Convert.FromBase64String(docZip.InnerText);
                                        System.IO.MemoryStream ms = new System.IO.MemoryStream(arDocZip);
                                        System.IO.MemoryStream msFinal = new System.IO.MemoryStream();
                                        System.IO.Compression.GZipStream gzDecopStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress);
                                        gzDecopStream.CopyTo(msFinal);
                                        string xmlNotaFiscal = Encoding.UTF8.GetString(msFinal.ToArray());

                                        // The branch is chosen by a substring test on the
                                        // decompressed text: nfeProc is checked first, then
                                        // procEventoNFe, and anything else is treated as a resNFe
                                        // or resEvento summary. A text containing both markers
                                        // takes the nfeProc branch.
                                        if (xmlNotaFiscal.Contains("nfeProc"))
                                        {
                                            XmlDocument xmlNota = new XmlDocument();
                                            xmlNota.XmlResolver = null;
                                            xmlNota.LoadXml(xmlNotaFiscal);

                                            // Each level of nfeProc, NFe and infNFe is checked
                                            // before descending; emit must exist before ide is
                                            // read, so a note without emit contributes no fields
                                            // at all.
                                            XmlNode nfeProc = xmlNota["nfeProc"], NFe = null, infNFe = null, ide = null, emit = null;
                                            XmlNode nNF = null, cNF = null, mod = null, dhEmi = null, dhSaiEnt = null,
                                                    xNome = null, CNPJ = null, IE = null, vNF = null, tpNF = null, totalNotaFiscal = null;
                                            if (nfeProc != null)
                                            {
                                                NFe = nfeProc["NFe"];
                                                if (NFe != null)
                                                {
                                                    infNFe = NFe["infNFe"];
                                                    if (infNFe != null)
                                                    {
                                                        emit = infNFe["emit"];
                                                        if (emit != null)
                                                        {
                                                            ide = infNFe["ide"];
                                                            if (ide != null)
                                                            {
                                                                cNF = ide["cNF"]; if (cNF != null) NotaFiscal.CodigoNumeroDocumento = cNF.InnerText;
                                                                mod = ide["mod"]; if (mod != null) NotaFiscal.ModeloDocumento = mod.InnerText;
                                                                nNF = ide["nNF"]; if (nNF != null) NotaFiscal.NumeroDocumento = nNF.InnerText;
                                                                dhEmi = ide["dhEmi"]; if (dhEmi != null) NotaFiscal.DataEmissao = DateTime.Parse(DateTime.Parse(dhEmi.InnerText.Replace("T", " ")).ToString("dd/MM/yyyy HH:mm:ss"));
                                                                dhSaiEnt = ide["dhSaiEnt"]; if (dhSaiEnt != null) NotaFiscal.DataHoraRecebimento = DateTime.Parse(DateTime.Parse(dhSaiEnt.InnerText.Replace("T", " ")).ToString("dd/MM/yyyy HH:mm:ss"));
                                                                tpNF = ide["tpNF"]; if (tpNF != null) NotaFiscal.TpNF = (TipoOperacao)ObjectUtil.GetSafeInteger(tpNF.InnerText);
                                                                // The access key is derived from the whole XML text
                                                                // through the Utilitario helpers, not from an
                                                                // element read here.
                                                                NotaFiscal.ChaveAcesso = Utilitario.GetInfoChaveAcesso(Utilitario.RetornarChaveAcessoNotaFiscal(xmlNotaFiscal), TipoInfoDFe.CHAVEACESSO);

                                                                CNPJ = emit["CNPJ"]; if (CNPJ != null) NotaFiscal.CnpjEmitente = CNPJ.InnerText;
                                                                IE = emit["IE"]; if (IE != null) NotaFiscal.IE = IE.InnerText;
                                                                xNome = emit["xNome"]; if (xNome != null) NotaFiscal.NomeEmitente = xNome.InnerText;

                                                                totalNotaFiscal = infNFe["total"];
                                                                if (totalNotaFiscal != null)
                                                                {
                                                                    vNF = totalNotaFiscal["vNF"]; if (vNF != null) NotaFiscal.ValorNotaFiscal = vNF.InnerText.ToDecimal();
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // The certificate is looked up by the cnpj parameter,
                                            // escaped for the quoted filter. Finding one enables
                                            // the duplicate check and the date window below;
                                            // without one, the else branch passes the note on
                                            // checking only the download limit.
                                            Certificado cert = new CertificadoDAO().Selecionar<Certificado>(String.Format(" cnpj = '{0}'", EscaparSql(cnpj)));
                                            if (cert != null)
                                            {
                                                #region SALVAR DF-e baixado
                                                //SE NÃO FOR PARA BAIXAR NOTAS BAIXADAS ANTERIORMNETE POR OUTRO CERTIFICADO
                                                if (!AppInfo.Configuracao.BaixarNFeBaixada)
                                                {
                                                    // When the configuration forbids downloading again,
                                                    // an existing DFeBaixados row with the same access
                                                    // key counts as a previous download, and the note is
                                                    // skipped.
                                                    DFeBaixados _dfebaixado = new DFeBaixadosDAO().Selecionar<DFeBaixados>(String.Format(" chave_acesso = '{0}'", EscaparSql(NotaFiscal.ChaveAcesso)));
                                                    if (_dfebaixado != null)
                                                    {
                                                        Utilitario.LogDFe(cnpj, String.Format("DF-e {0} baixado no dia {1}, por este motivo o download não será realizada novamente.",
                                                                        NotaFiscal.ChaveAcesso, _dfebaixado.DataDownloadXml));
                                                        // The skip is recorded as a CaptchaLog entry with no
                                                        // image or captcha text. Its EmpresaCnpj is the
                                                        // issuer CNPJ from the note, not the cnpj parameter.
                                                        CaptchaLog _captchalog = new CaptchaLog();
                                                        _captchalog.ChaveAcessoConsultada = NotaFiscal.ChaveAcesso;
                                                        _captchalog.EmpresaCnpj = NotaFiscal.CnpjEmitente;
                                                        _captchalog.ImagemCaptcha = null;
                                                        _captchalog.MensagemErro = String.Format("DF-e já baixado no dia {0}.", _dfebaixado.DataDownloadXml);
                                                        _captchalog.TextoCaptcha = null;
                                                        _captchalog.Observacao = "Nota fiscal já baixada anteriormente, e foi optado por não realizar download";
                                                        _captchalog.Salvar<CaptchaLog>();
                                                        // Every break inside this case leaves the switch
                                                        // itself and ends handling of this response at
                                                        // return this, so neither the callback nor the file
                                                        // save runs.
                                                        break;
                                                    }
                                                }
                                                #endregion
                                                
                                                // With DiasRetroagir above zero, only notes issued
                                                // on or after today minus that many days are passed
                                                // on. With 30, a note issued 31 days ago is skipped
                                                // without a log entry, while one issued exactly 30
                                                // days ago passes, because both sides are compared
                                                // by date only.
                                                if (cert.DiasRetroagir > 0)
                                                {
                                                    DateTime dtRetroagir = DateTime.Now.AddDays(-cert.DiasRetroagir);
                                                    DateTime dtData = DateTime.MinValue; 

                                                    // The XML is deserialised again with DFeUtil to read
                                                    // the issue date; a failure is written to both logs
                                                    // and ends handling before the callback.
                                                    DFeUtil dfeutil = new DFeUtil(Software.WelletraCofreDFe);
                                                    var nfep = dfeutil.DeserializarNotaFiscal(xmlNotaFiscal);

                                                    if(nfep == null)
                                                    {
                                                        Utilitario.Log(String.Format("Não foi possível extrair os dados da nota fiscal {0} para armazenagem dos DF-e's baixados",NotaFiscal.ChaveAcesso), true);
                                                        Utilitario.LogDFe(cnpj, String.Format("Não foi possível extrair os dados da nota fiscal {0} para armazenagem do DF-e's baixados",
                                                                                NotaFiscal.ChaveAcesso));
                                                        break;
                                                    }

                                                    // Version "2.00" notes carry the issue date in dEmi
                                                    // and later versions in dhEmi, so versao selects the
                                                    // field.
                                                    if (nfep.versao == "2.00")
                                                        dtData = nfep.NFe.infNFe.ide.dEmi.GetDateTimeDB();
                                                    else
                                                        dtData = nfep.NFe.infNFe.ide.dhEmi.GetDateTimeDB();
                                                    
                                                    if (dtData.Date >= dtRetroagir.Date)
                                                    {
                                                        // When the download limit check fails, handling
                                                        // stops before the callback and before any file is
                                                        // written.
                                                        if (!Utilitario.VerificarLimiteDownload())
                                                        {
                                                            break;
                                                        }

                                                        Utilitario.LogDFe(cert.Cnpj.StringExata(14), String.Format("Aplicado a retroatividade de {0} dias, será realizado download de DF-e emitidas a partir do dia {1:dd/MM/yyyy}.",
                                                                                    cert.DiasRetroagir, dtRetroagir.Date));
                                                        // The callback receives a fresh one-item list
                                                        // holding the shared NotaFiscal, not NotasFiscais,
                                                        // with false as its flag.
                                                        IList<DFeNotaFiscal> lstNotasFiscais = new List<DFeNotaFiscal>();
                                                        lstNotasFiscais.Add(NotaFiscal);
                                                        callback(lstNotasFiscais, false);
                                                        Utilitario.LogDFe(cnpj, "Encontrado nfeProc, realizando organização");
                                                        string arquivoDestino = string.Empty;

                                                        // Writes the XML into the folder structure for
                                                        // Empresa.CpfCnpj; the break on success and the
                                                        // fall-through on failure both reach the end of the
                                                        // case.
                                                        if (Utilitario.SalvarOrganizarXML(xmlNotaFiscal, Empresa.CpfCnpj, out arquivoDestino))
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Without a retroactive window every note passes,
                                                    // subject only to the download limit, and is handed
                                                    // on and saved as above.
                                                    if (!Utilitario.VerificarLimiteDownload())
                                                    {
                                                        break;
                                                    }

                                                    IList<DFeNotaFiscal> lstNotasFiscais = new List<DFeNotaFiscal>();
                                                    lstNotasFiscais.Add(NotaFiscal);
                                                    callback(lstNotasFiscais, false);
                                                    Utilitario.LogDFe(cnpj, "Encontrado nfeProc, realizando organização");
                                                    string arquivoDestino = string.Empty;

                                                    if (Utilitario.SalvarOrganizarXML(xmlNotaFiscal, Empresa.CpfCnpj, out arquivoDestino))
                                                    {
                                                        break;
                                                    }
                                                } //FIM CERTIFICADO RETROAGIR
                                            } //FIM CERTIFICADO
                                            else
                                            {
                                                // Without a certificate for cnpj, neither the
                                                // duplicate check nor the date window applies.
                                                if (!Utilitario.VerificarLimiteDownload())
                                                {
                                                    break;
                                                }

                                                IList<DFeNotaFiscal> lstNotasFiscais = new List<DFeNotaFiscal>();
                                                lstNotasFiscais.Add(NotaFiscal);
                                                callback(lstNotasFiscais, false);
                                                Utilitario.LogDFe(cnpj, "Encontrado nfeProc, realizando organização");
                                                string arquivoDestino = string.Empty;

                                                if (Utilitario.SalvarOrganizarXML(xmlNotaFiscal, Empresa.CpfCnpj, out arquivoDestino))
                                                {
                                                    break;
                                                }
                                            }
                                        }

                                        else if (xmlNotaFiscal.Contains("procEventoNFe"))
                                        {
                                            Utilitario.LogDFe(cnpj, "Encontrado procEventoNFe");
                                            XmlDocument xmlNota = new XmlDocument();
                                            xmlNota.XmlResolver = null;
                                            xmlNota.LoadXml(xmlNotaFiscal);

                                            XmlNode procEventoNFe = xmlNota["procEventoNFe"];
                                            XmlNode evento = null, infEvento = null, chNFe = null, CNPJ = null;

                                            if (procEventoNFe != null)
                                            {
                                                Utilitario.LogDFe(cnpj, "Apenas evento de DF-e");
                                                evento = procEventoNFe["evento"];
                                                if (evento != null)
                                                    infEvento = evento["infEvento"];

                                                // The event's chNFe and CNPJ overwrite the matching
                                                // NotaFiscal fields; the key must be set here
                                                // because SalvarEvento looks up its row by
                                                // NotaFiscal.ChaveAcesso.
                                                chNFe = infEvento["chNFe"];
                                                if (chNFe != null) NotaFiscal.ChaveAcesso = chNFe.InnerText;

                                                CNPJ = infEvento["CNPJ"];
                                                if (CNPJ != null) NotaFiscal.CnpjEmitente = CNPJ.InnerText;

                                                Utilitario.LogDFe(cnpj, String.Format("Registrando evento(procEventoNFe) para chave de acesso {0}", NotaFiscal.ChaveAcesso));
                                                SalvarEvento(procEventoNFe);
                                                if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(NotaFiscal.CnpjEmitente) ||
                                                    !Utilitario.StringIsNullOrEmptyOrWhiteSpace(NotaFiscal.ChaveAcesso))
                                                    Utilitario.LogDFe(cnpj,
                                                            String.Concat("Encontrada chave de acesso ",
                                                                            NotaFiscal.ChaveAcesso,
                                                                            " para CNPJ ", NotaFiscal.CnpjEmitente));

                                                // Unlike the nfeProc branch, events go through
                                                // NotasFiscais, so the callback receives every note
                                                // gathered on this instance so far.
                                                NotasFiscais.Add(NotaFiscal);
                                                callback(NotasFiscais, false);
                                            }
                                        }
                                        else
                                        {
                                            XmlDocument xmlNota = new XmlDocument();
                                            xmlNota.XmlResolver = null;
                                            xmlNota.LoadXml(xmlNotaFiscal);

                                            // resNFe is used when present, otherwise resEvento;
                                            // both are read through the same element names, and
                                            // any element missing from the chosen node leaves that
                                            // NotaFiscal field as it was.
                                            XmlNode resNFe = xmlNota["resNFe"];
                                            if (resNFe == null) resNFe = xmlNota["resEvento"];
                                            XmlNode chNFe = null, CNPJ = null, xNome = null, IE = null,
                                                    dhEmi = null, tpNF = null, vNF = null, digVal = null,
                                                    dhRecbto = null, nProt = null, cSitNFe = null;
                                            if (resNFe != null)
                                            {
                                                Utilitario.LogDFe(cnpj, "Dados de resposta(resNFe/resEvento) para DF-e encontrados");
                                                chNFe = resNFe["chNFe"];
                                                if (chNFe != null) NotaFiscal.ChaveAcesso = chNFe.InnerText;

                                                CNPJ = resNFe["CNPJ"];
                                                if (CNPJ != null) NotaFiscal.CnpjEmitente = CNPJ.InnerText;

                                                xNome = resNFe["xNome"];
                                                if (xNome != null) NotaFiscal.NomeEmitente = xNome.InnerText;

                                                IE = resNFe["IE"];
                                                if (IE != null) NotaFiscal.IE = IE.InnerText;

                                                dhEmi = resNFe["dhEmi"];
                                                if (dhEmi != null) NotaFiscal.DataEmissao = DateTime.Parse(DateTime.Parse(dhEmi.InnerText.Replace("T", " ")).ToString("dd/MM/yyyy HH:mm:ss"));

                                                tpNF = resNFe["tpNF"];
                                                if (tpNF != null) NotaFiscal.TpNF = (TipoOperacao)ObjectUtil.GetSafeInteger(tpNF.InnerText);

                                                vNF = resNFe["vNF"];
                                                if (vNF != null) NotaFiscal.ValorNotaFiscal = vNF.InnerText.ToDecimal();

                                                digVal = resNFe["digVal"];
                                                if (digVal != null) NotaFiscal.DigVal = digVal.InnerText;

                                                dhRecbto = resNFe["dhRecbto"];
                                                if (dhRecbto != null) NotaFiscal.DataHoraRecebimento = DateTime.Parse(DateTime.Parse(dhRecbto.InnerText.Replace("T", " ")).ToString("dd/MM/yyyy HH:mm:ss"));

                                                nProt = resNFe["nProt"];
                                                if (nProt != null) NotaFiscal.NumeroProtocolo = nProt.InnerText;

                                                cSitNFe = resNFe["cSitNFe"];
                                                if (cSitNFe != null) NotaFiscal.SituacaoNotaFiscal = (SituacaoDFe)ObjectUtil.GetSafeInteger(cSitNFe.InnerText);

                                                Utilitario.LogDFe(cnpj, String.Format("Registrando evento(resEvento) para chave de acesso {0}", NotaFiscal.ChaveAcesso));
                                                // The summary node goes through the same event
                                                // storage; unless its markup contains procEventoNFe,
                                                // ExtrairDadosXML reads it flat, and if dhEvento,
                                                // tpEvento or xEvento is missing nothing is saved.
                                                SalvarEvento(resNFe);
                                                
                                                Utilitario.LogDFe(cnpj, "DADOS DE DF-e encontrado");
                                                // Logs the extracted fields one per line; {0} is the
                                                // newline and the tabs indent the continuation
                                                // lines.
                                                Utilitario.LogDFe(cnpj, String.Format("Chave de Acesso: {1}{0}" + 
                                                                                      "\t\t\t\t\t CNPJ: {2}{0}" +
                                                                                      "\t\t\t\t\t Nome: {3}{0}" +
                                                                                      "\t\t\t\t\t IE: {4}{0}" +
                                                                                      "\t\t\t\t\t Data/Hora Emissão: {5}{0}" +
                                                                                      "\t\t\t\t\t Tipo de Operação: {6}{0}" +
                                                                                      "\t\t\t\t\t Valor da Nota Fiscal: {7}{0}" +
                                                                                      "\t\t\t\t\t Data/Hora Recebimento: {8}{0}" +
                                                                                      "\t\t\t\t\t Situação Nota Fiscal: {9}", Environment.NewLine,
                                                                                      NotaFiscal.ChaveAcesso, NotaFiscal.CnpjEmitente, NotaFiscal.NomeEmitente,
                                                                                      NotaFiscal.IE, NotaFiscal.DataEmissao, NotaFiscal.TpNF,
                                                                                      NotaFiscal.ValorNotaFiscal, NotaFiscal.DataHoraRecebimento,
                                                                                      NotaFiscal.SituacaoNotaFiscal));

                                                NotasFiscais.Add(NotaFiscal);
                                                callback(NotasFiscais, false);
                                            }
                                        }
                                    }
                                }
                            }
                            // Reached on every normal exit of the distribution case, including
                            // when retDistDFeInt, the lot or docZip is absent.
                            break;
                        case AcaoRequestSefaz.Nenhum:
                            Utilitario.LogDFe(cnpj, "Nenhuma ação foi definida para tratamento no retorno");
                            // this is required because the XmlNode local named cStat from the
                            // other case is in scope here. The -2 values and the raw response in
                            // xMotivo let callers tell this path apart from the -1 error path.
                            this.cStat = -2;
                            DataHoraResp = DateTime.MinValue;
                            DescIndCont = "NENHUMA AÇÃO DEFINIDA";
                            IndicadorContinuacao = -2;
                            tpAmbiente = TipoAmbienteDFe.Erro;
                            UltimoNSU = "NENHUMA AÇÃO DEFINIDA";
                            VerAplic = "NENHUMA AÇÃO DEFINIDA";
                            this.xMotivo = retorno;
                            break;
                    }
                    
                }
                catch (Exception _e)
                {
                    // Any exception from parsing, decompression, database lookups, the callback or
                    // the file save ends here. The status fields get the -1 sentinels and xMotivo
                    // takes the exception message, while NotaFiscal keeps whatever was filled
                    // before the failure.
                    Utilitario.LogDFe(cnpj, String.Format("Ocorreu um problema no tramento do retorno da SEFAZ. DETALHES {0}", _e.Message));
                    cStat = -1;
                    DataHoraResp = DateTime.MinValue;
                    DescIndCont = "ERRO INTERNO";
                    IndicadorContinuacao = -1;
                    tpAmbiente = TipoAmbienteDFe.Erro;
                    UltimoNSU = "ERRO INTERNO";
                    VerAplic = "ERRO INTERNO";
                    xMotivo = _e.Message;
                }
            }
            else
            {
                // Blank input gets the same -1 sentinels, with xMotivo set to the blank text
                // itself.
                Utilitario.LogDFe(cnpj, "Nenhum retorno da SEFAZ foi informado para realização de tratamento");
                cStat = -1;
                DataHoraResp = DateTime.MinValue;
                DescIndCont = "ERRO INTERNO";
                IndicadorContinuacao = -1;
                tpAmbiente = TipoAmbienteDFe.Erro;
                UltimoNSU = "ERRO INTERNO";
                VerAplic = "ERRO INTERNO";
                xMotivo = retorno;
            }

            return this;
        }

        /// <summary>
        /// Upserts one event row: it looks the row up by the current NotaFiscal.ChaveAcesso and the
        /// event type, creates it when absent, and overwrites its message, XML and timestamp. It
        /// runs only when all four extracted values are non-blank, so a partial event is dropped
        /// without a log entry.
        /// </summary>
        private void SalvarEvento(XmlNode xmlEvento)
        {
            string[] eventosTratados = ExtrairDadosXML(xmlEvento);
            if (eventosTratados.Where(whr => !Utilitario.StringIsNullOrEmptyOrWhiteSpace(whr)).Count() == 4)
            {
                // Indexes follow the layout documented in ExtrairDadosXML; the timestamp comes
                // back as text and is turned into a date here.
                var _dataHora = ObjectUtil.GetDateTimeDB(eventosTratados[0]);
                var _tipoEvento = eventosTratados[1];
                var _mensagem = eventosTratados[2];
                var _xml = eventosTratados[3];

                // Both values are escaped before being placed in the quoted filter; a null key
                // passes through EscaparSql unchanged and String.Format writes it as empty text.
                DFeBaixadosEvento _dfebaixadosevento = new DFeBaixadosEventoDAO().Selecionar<DFeBaixadosEvento>(
                                                                String.Format(" chave_acesso = '{0}' AND tipo_evento = '{1}'",
                                                                                EscaparSql(NotaFiscal.ChaveAcesso), EscaparSql(_tipoEvento)));
                if (_dfebaixadosevento == null)
                    _dfebaixadosevento = new DFeBaixadosEvento();

                _dfebaixadosevento.MensagemRetorno = _mensagem;
                _dfebaixadosevento.TipoEvento = _tipoEvento;
                _dfebaixadosevento.XmlRetorno = _xml;
                _dfebaixadosevento.ChaveAcesso = NotaFiscal.ChaveAcesso;
                _dfebaixadosevento.DataHoraEvento = _dataHora;

                _dfebaixadosevento.Salvar<DFeBaixadosEvento>();
            }
        }

        /// <summary>
        /// Returns a four-slot array whose unset slots stay null; which child elements are read
        /// depends on whether the node's markup contains procEventoNFe.
        /// </summary>
        private string[] ExtrairDadosXML(XmlNode xmlEvento)
        {
            /*
             * resultado[0] - dh_evento
             * resultado[1] - tipo_evento
             * resultado[2] - mensagem
             * resultado[3] - conteudo_xml
             */
            string[] resultado = new string[4];

            // The procEventoNFe wrapper nests its data under evento and infEvento, and detEvento
            // must exist before any field is read, so all four slots stay null without it.
            if (xmlEvento.OuterXml.Contains("procEventoNFe"))
            {
                XmlNode evento = xmlEvento["evento"];
                if (evento != null)
                {
                    XmlNode infEvento = evento["infEvento"];
                    if (infEvento != null)
                    {
                        XmlNode detEvento = infEvento["detEvento"];
                        if (detEvento != null)
                        {
                            XmlNode dhEvento = infEvento["dhEvento"];
                            if (dhEvento != null)
                                resultado[0] = DateTime.Parse(DateTime.Parse(dhEvento.InnerText.Replace("T", " ")).ToString("dd/MM/yyyy HH:mm:ss")).ToString();

                            XmlNode tpEvento = infEvento["tpEvento"];
                            if (tpEvento != null)
                                resultado[1] = tpEvento.InnerText.Trim();

                            XmlNode descEvento = detEvento["descEvento"];
                            if (descEvento != null)
                                resultado[2] = descEvento.InnerText.Trim();

                            // Only the inner evento element is kept as XML here, not the whole
                            // wrapper.
                            resultado[3] = evento.OuterXml;
                        }
                    }
                }
            }
            else
            {
                // Other nodes are read flat: dhEvento, tpEvento and xEvento are taken as direct
                // children, and the whole node is kept as XML.
                XmlNode dhEvento = xmlEvento["dhEvento"];
                if (dhEvento != null)
                    resultado[0] = DateTime.Parse(DateTime.Parse(dhEvento.InnerText.Replace("T", " ")).ToString("dd/MM/yyyy HH:mm:ss")).ToString();

                XmlNode tpEvento = xmlEvento["tpEvento"];
                if (tpEvento != null)
                    resultado[1] = tpEvento.InnerText.GetSafeString();

                XmlNode xEvento = xmlEvento["xEvento"];
                if (xEvento != null)
                    resultado[2] = xEvento.InnerText.GetSafeString();

                resultado[3] = xmlEvento.OuterXml;
            }

            return resultado;
        }

        /// <summary>
        /// Null passes through as null; otherwise MySqlHelper.EscapeString escapes quote and
        /// backslash characters so the value can sit inside the single-quoted literals of the
        /// filter strings built above.
        /// </summary>
        private static string EscaparSql(string valor)
        {
            return valor == null ? null : MySqlHelper.EscapeString(valor);
        }
    }
}
