/*
 * Sorts a tree of electronic fiscal document XML files into destination folders built from a path
 * template. Organizar stores the run's settings in private properties and walks every *.xml under
 * the source folder. It reads each file's text once and hands it in turn to the NF-e, CT-e, MDF-e
 * and event handlers, and each handler acts only when its marker text appears. The document
 * handlers deserialize the XML and filter it down to a file name or an empty string, then expand
 * template segments such as ANO or UF emitente from the document and move or copy the file there.
 * Files that deserialize to null or throw are copied to a "Não organizado" folder, and two
 * counters feed the summary shown at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalneBex.Enumerados;
using DalneBex.Properties;
using DalneBex.Utilitarios;

namespace DalneBex.DFE
{
    /// <summary>
    /// Keeps per-run state in properties that Organizar sets and the private handlers and filters
    /// read, so the handlers only make sense when called from inside Organizar.
    /// </summary>
    public class OrganizarXML
    {
        #region Itens organização

        /// <summary>
        /// The nine constants below are the template labels: a destination path segment equal to
        /// one of them, exactly and case-sensitively, is replaced per document by the matching
        /// value, and any other segment stays literal.
        /// </summary>
        public const string anoEmissao = "ANO";

        public const string mesEmissao = "MES";

        public const string diaEmissao = "DIA";

        public const string cnpjDest = "CNPJ destinatário";

        public const string cnpjEmit = "CNPJ emitente";

        public const string razaoSocialDest = "Razão Social destinatário";

        public const string razaoSocialEmit = "Razão Social emitente";

        public const string ufDest = "UF destinatário";

        public const string ufEmit = "UF emitente";

        /// <summary>
        /// Marker strings: a file whose text contains any of them is treated as an event and sent
        /// to the Eventos folder.
        /// </summary>
        private List<string> TipoEventos { get; set; }

        /// <summary>
        /// Start and end of the inclusive issue-date range; the filters treat DateTime.MinValue or
        /// DateTime.MaxValue as an unset bound.
        /// </summary>
        private DateTime DataEmissInicial { get; set; }

        private DateTime DataEmissFinal { get; set; }

        /// <summary>
        /// True moves each organized file out of the source; false copies it and leaves the source
        /// untouched.
        /// </summary>
        private bool MoverArquivo { get; set; }

        /// <summary>
        /// When true, organized files are named after their access key plus ".xml" instead of
        /// keeping their original name.
        /// </summary>
        private bool RenomearChaveAcesso { get; set; }

        /// <summary>
        /// Filter values compared with the document's CNPJ or CPF after ObjectUtil.StringExata with
        /// length 14; empty means the criterion is not applied.
        /// </summary>
        private string CnpjEmitente { get; set; }

        private string CnpjDestinatario { get; set; }

        /// <summary>
        /// Stored for the run; the file walk itself uses the parameter directly.
        /// </summary>
        private string DirOrigem { get; set; }

        /// <summary>
        /// Root of the output; the model folder is inserted right after it, and "Não organizado"
        /// and "Eventos" are created directly under it.
        /// </summary>
        private string DirRootDest { get; set; }

        /// <summary>
        /// Path template whose segments may be the labels above; it must contain DirRootDest for
        /// the model folder to be inserted.
        /// </summary>
        private string DirDestino { get; set; }

        /// <summary>
        /// Both counters are reset at the start of each Organizar call and reported in the final
        /// message.
        /// </summary>
        private int ContarArquivosNaoOrganizados { get; set; }

        private int ContarArquivoOrganizado { get; set; }

        /// <summary>
        /// When false, every deserialized document is accepted without checking dates or CNPJs.
        /// </summary>
        private bool AplicarFiltro { get; set; }

        private DFeUtil dfeUtil { get; set; }

        /// <summary>
        /// Prefixed to the year taken from the access key to form the year folder name.
        /// </summary>
        private const string digitoMilenio = "20";
        #endregion

        public OrganizarXML()
        {
            // Supplies the NF-e, CT-e and MDF-e deserializers used by the three document handlers.
            dfeUtil = new DFeUtil(Software.WelletraCofreDFe);

            TipoEventos = new List<string>();
            TipoEventos.AddRange(new string[] { "procEventoNFe", "procEventoCTe", "procEventoMDFe" });
        }

        /// <summary>
        /// Organiza a distribuição dos arquivos XML de acordo com oque o usuário parametrizou
        /// </summary>
        /// <param name="diretorioOrigem">Diretorio XML onde esta os arquivos XML's</param>
        /// <param name="dirDestRoot">Diretório onde os arquivos serão movidos</param>
        /// <param name="diretorioDestino">Diretorio conforme o usuário deseja que seja organizado</param>
        /// <param name="moverarquivo">"True" move o arquivo de um lugar para outro ou "False copia o arquivo para um lugar"</param>
        public bool Organizar(string diretorioOrigem, string dirDestRoot, string diretorioDestino, bool moverarquivo,
           bool renomearChvAcesso, bool aplicarFiltro, DateTime dataEmissInicial, DateTime dataEmissFinal, string cnpjEmit = "", string cnpjDest = "")
        {
            // Declared outside the try so the outer catch can log and set aside the file being
            // handled when a failure escaped.
            string arquivoXML = string.Empty;
            string nomeArquivo = string.Empty;

            try
            {
                // The settings go into properties because the handlers and filters read them from
                // there, so they must be assigned before the loop starts.
                DataEmissInicial = dataEmissInicial;
                DataEmissFinal = dataEmissFinal;
                MoverArquivo = moverarquivo;
                RenomearChaveAcesso = renomearChvAcesso;
                CnpjEmitente = cnpjEmit;
                CnpjDestinatario = cnpjDest;
                DirOrigem = diretorioOrigem;
                DirRootDest = dirDestRoot;
                DirDestino = diretorioDestino;
                AplicarFiltro = aplicarFiltro;

                // Reset so a second run on the same instance reports only its own files.
                ContarArquivosNaoOrganizados = 0;
                ContarArquivoOrganizado = 0;

                DirectoryInfo directoryRoot = new DirectoryInfo(diretorioOrigem);

                // Searches every subfolder; a missing source folder makes GetFiles throw, which
                // lands in the outer catch and returns false.
                FileInfo[] fileXmls = directoryRoot.GetFiles("*.xml", SearchOption.AllDirectories);

                // Progress window shown for the whole loop; it is closed both after the loop and
                // in the outer catch.
                Utilitario.ShowProcesso("Organizando os arquivo", "Por favor aguarde!");

                foreach (FileInfo file in fileXmls)
                {
                    arquivoXML = file.FullName;
                    nomeArquivo = file.Name;

                    // A file that throws is logged and set aside, and the next file follows.
                    try
                    {
                        // The text is read once before any handler runs, so each handler tests the
                        // same content against its own marker even after an earlier handler has
                        // moved the file.
                        string xml = File.ReadAllText(file.FullName);

                        // All four handlers run for every file; a handler whose marker is absent
                        // returns false without touching the file, and a file with none of the
                        // markers stays where it is and is counted nowhere.
                        AplicarOrganizacaoNF(file.FullName, file.Name, xml);
                        AplicarOrganizacaoCTe(file.FullName, file.Name, xml);
                        AplicarOrganizacaoMDFe(file.FullName, file.Name, xml);
                        AplicarOrganizacaoEventos(file.FullName, file.Name, xml);
                    }
                    catch (System.Exception ex)
                    {
                        Utilitario.Log(string.Format("Ocorreu um problema ao tentar organizar o arquivo. Detalhes: {1}{0}{0}Arquivo que ocasionou o erro: {2}", Environment.NewLine, ex.ToString(), arquivoXML), false);
                        // Copies the failing file aside; if a handler already moved it away from
                        // the source, NaoOrganizado finds nothing and neither copies nor counts
                        // it.
                        NaoOrganizado(arquivoXML, nomeArquivo);
                    }
                }

                Utilitario.CloseProcesso();

                // Shows both counters; event files and files skipped by the filter or already
                // present at the destination add to neither.
                Utilitario.Mensagem("Welletra Cofre - Organização de XML's",
                    string.Format(
                        "Arquivos organizados com sucesso!!{0}Foram organizado(s) {1} arquivo(s){0}{2} arquivo(s) não foi possível organizar!",
                        Environment.NewLine, ContarArquivoOrganizado, ContarArquivosNaoOrganizados),
                    Resources.information_bola_azul, DialogResult.OK);

                // True even when some files failed one by one, since those failures were absorbed
                // by the inner catch.
                return true;
            }
            catch (System.Exception ex)
            {
                Utilitario.CloseProcesso();

                // Access denial is detected from the exception text in Portuguese or English, so
                // either localized message raises the warning before logging.
                if (ex.ToString().ToUpper().Contains("ACESSO NEGADO") || ex.ToString().ToUpper().Contains("ACCESS DENIED"))
                    Utilitario.Mensagem("Welletra", ex.Message, Resources.warning_azul, DialogResult.OK);

                Utilitario.Log(string.Format("Ocorreu um problema ao tentar organizar os arquivo. Detalhes: {1}{0}{0}Arquivo que ocasionou o erro: {2}", Environment.NewLine, ex.ToString(), arquivoXML), false);

                // Sets aside the last file reached; when the failure came before the loop the path
                // is empty, File.Exists returns false and nothing is copied.
                NaoOrganizado(arquivoXML, nomeArquivo);

                return false;
            }
        }

        /// <summary>
        /// Copies, never moves, the file to DirRootDest\Não organizado, overwriting an earlier copy
        /// with the same name; the counter rises only when the source still exists.
        /// </summary>
        private void NaoOrganizado(string caminhoArquivoOrigem, string nomeArquivo)
        {
            #region Arquivo não organizado da mesma forma

            if (!Directory.Exists(Path.Combine(DirRootDest, "Não organizado")))
                Directory.CreateDirectory(Path.Combine(DirRootDest, "Não organizado"));

            if (File.Exists(caminhoArquivoOrigem))
            {
                File.Copy(caminhoArquivoOrigem, Path.Combine(DirRootDest, "Não organizado", nomeArquivo), true);
                ContarArquivosNaoOrganizados++;
            }

            #endregion
        }

        /// <summary>
        /// Event files get no filter and no template: each goes flat into DirRootDest\Eventos, a
        /// file already there with the same name is left as is, and ContarArquivoOrganizado does
        /// not change.
        /// </summary>
        private bool AplicarOrganizacaoEventos(string origemArquivoXML, string nomeArquivo, string xml)
        {
            #region Aplicar destino para os Eventos

            string dirOrganizar = string.Empty;
            // True when the text contains any of the three event markers.
            if (TipoEventos.Where(whr => xml.Contains(whr)).Count() > 0)
            {
                dirOrganizar = Path.Combine(DirRootDest, "Eventos");

                if (!Directory.Exists(dirOrganizar))
                    Directory.CreateDirectory(dirOrganizar);

                if (!File.Exists(Path.Combine(dirOrganizar, nomeArquivo)))
                {
                    if (MoverArquivo)
                        File.Move(origemArquivoXML, Path.Combine(dirOrganizar, nomeArquivo));
                    else
                        File.Copy(origemArquivoXML, Path.Combine(dirOrganizar, nomeArquivo));
                }

                return true;
            }

            return false;
            #endregion
        }

        /// <summary>
        /// Handles text containing mdfeProc. A null result from the deserializer sends the file to
        /// Não organizado, and a file rejected by the filter returns false and stays in place.
        /// </summary>
        private bool AplicarOrganizacaoMDFe(string origemArquivoXML, string nomeArquivo, string xml)
        {
            #region MDFe
            string arquivoXML = string.Empty;
            string dirOrganizar = string.Empty;
            if (xml.Contains("mdfeProc"))
            {
                var mdfe = dfeUtil.DeserializarMDFe(xml);
                if (mdfe != null)
                {
                    arquivoXML = nomeArquivo;

                    // The key comes from the document Id, and the model code is read from that key
                    // rather than from a separate field.
                    var chaveAcesso = Utilitario.GetInfoChaveAcesso(mdfe.MDFe.infMDFe.Id, TipoInfoDFe.CHAVEACESSO);
                    var modelo = Utilitario.GetInfoChaveAcesso(chaveAcesso, TipoInfoDFe.MODELO);
                    // The model code is cast to ModeloDFeExtenso and its upper-case name becomes a
                    // folder; a number the enum does not define yields its digits, and a
                    // non-numeric code throws into the loop's catch.
                    var modeloExtenso = ((ModeloDFeExtenso)int.Parse(modelo)).ToString().ToUpper();

                    // Inserts the model folder right after the root: with root C:\Saida, template
                    // C:\Saida\ANO\MES and a model name Abc, the template becomes
                    // C:\Saida\ABC\ANO\MES. If the root is not in the template, nothing is
                    // inserted.
                    dirOrganizar = this.DirDestino.Replace(this.DirRootDest, Path.Combine(this.DirRootDest, modeloExtenso));

                    var dirFormaOrganizarXML = dirOrganizar.Split('\\');

                    // arquivoXML is overwritten by the out value: the file name when the filter
                    // accepts the document, empty when it rejects it.
                    AplicarFiltroMDFe(this.DataEmissInicial, this.DataEmissFinal, this.CnpjEmitente, this.CnpjDestinatario, mdfe, nomeArquivo, out arquivoXML);

                    if (OrganizarMDFe(mdfe, origemArquivoXML, arquivoXML, dirFormaOrganizarXML, this.MoverArquivo))
                        return true;
                }
                else
                {
                    NaoOrganizado(origemArquivoXML, nomeArquivo);
                }

                return false;
            }

            return false;
            #endregion
        }

        /// <summary>
        /// Accepts the MDF-e when its issue date lies in the inclusive range, checked only when
        /// neither bound is DateTime.MinValue, or else when the emitter CNPJ matches; with the
        /// filter on and neither matching, the name stays empty.
        /// </summary>
        private void AplicarFiltroMDFe(DateTime dataEmissInicial, DateTime dataEmissFinal, string cnpjEmitente, string cnpjDestinatario, mdfeProc mdfe, string arquivoXML, out string arquivoOrganizar)
        {
            #region Filtros

            arquivoOrganizar = string.Empty;
            if (AplicarFiltro)
            {
                #region Filtro por emissão
                if (dataEmissInicial != DateTime.MinValue && dataEmissFinal != DateTime.MinValue)
                {
                    // A date match returns at once, so the emitter check cannot reject a document
                    // already accepted by date.
                    var dhEmiss = ObjectUtil.GetDateTimeDB(mdfe.MDFe.infMDFe.ide.dhEmi);
                    if (dhEmiss >= dataEmissInicial && dhEmiss <= dataEmissFinal)
                    {
                        arquivoOrganizar = arquivoXML;
                        return;
                    }
                }
                #endregion

                #region Emitente
                // Only the emitter CNPJ is checked here, so the recipient filter value has no
                // effect on MDF-e files.
                if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(cnpjEmitente) && ObjectUtil.StringExata(mdfe.MDFe.infMDFe.emit.CNPJ, 14, true) == cnpjEmitente)
                {
                    arquivoOrganizar = arquivoXML;
                }
                #endregion
            }
            else
                arquivoOrganizar = arquivoXML;

            #endregion
        }

        /// <summary>
        /// Returns false before creating any folder when the filter gave an empty name; otherwise
        /// it expands, creates and writes, returning true even when the destination already existed
        /// and nothing was written.
        /// </summary>
        private bool OrganizarMDFe(mdfeProc mdfe, string origemArquivoXML, string arquivoOrganizar, string[] dirFormaOrganizarXML, bool moverArquivo)
        {
            #region MDFe
            if (Utilitario.StringIsNullOrEmptyOrWhiteSpace(arquivoOrganizar))
                return false;


            // The key is made folder-safe once and then serves both the year and month lookups and
            // the renamed file name.
            var chaveAcesso = NomeSegmentoCaminho(Utilitario.GetInfoChaveAcesso(mdfe.MDFe.infMDFe.Id, TipoInfoDFe.CHAVEACESSO));

            // Each whole segment that names an item is replaced by its value; the path is joined
            // again after the loop.
            for (int i = 0; i < dirFormaOrganizarXML.Length; i++)
            {
                switch (dirFormaOrganizarXML[i])
                {
                    case OrganizarXML.anoEmissao:
                        // Example: a year part of 24 read from the key gives the folder 2024.
                        dirFormaOrganizarXML[i] = OrganizarXML.digitoMilenio + Utilitario.GetInfoChaveAcesso(chaveAcesso, TipoInfoDFe.ANO);
                        break;
                    case OrganizarXML.mesEmissao:
                        var mes = Utilitario.GetInfoChaveAcesso(chaveAcesso, TipoInfoDFe.MES);
                        // The month number from the key is cast to NomeMes, and its upper-case
                        // enum name is the folder.
                        var mesExtenso = ((NomeMes)int.Parse(mes)).ToString().ToUpper();
                        dirFormaOrganizarXML[i] = mesExtenso;
                        break;
                    case OrganizarXML.diaEmissao:
                        var dhEmi = ObjectUtil.GetDateTimeDB(mdfe.MDFe.infMDFe.ide.dhEmi);
                        // Taken from dhEmi rather than the key; a document issued on the 5th gives
                        // "Dia de emissão_5", with no leading zero.
                        dirFormaOrganizarXML[i] = "Dia de emissão_" + dhEmi.Day.ToString();
                        break;
                    // The MDF-e cases for the three recipient labels assign nothing, so those
                    // segments stay in the path as typed.
                    case OrganizarXML.cnpjDest:
                        break;
                    case OrganizarXML.cnpjEmit:
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(mdfe.MDFe.infMDFe.emit.CNPJ);
                        break;
                    case OrganizarXML.razaoSocialDest:
                        break;
                    case OrganizarXML.razaoSocialEmit:
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(mdfe.MDFe.infMDFe.emit.xNome);
                        break;
                    case OrganizarXML.ufDest:
                        break;
                    case OrganizarXML.ufEmit:
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(mdfe.MDFe.infMDFe.emit.enderEmit.UF);
                        break;
                }
            }

            // Joined with backslashes because the template was split on them; segments without
            // labels come back unchanged.
            string dirOrganizar = string.Join("\\", dirFormaOrganizarXML);

            if (!Directory.Exists(dirOrganizar))
                Directory.CreateDirectory(dirOrganizar);

            // With renaming on, two source files with the same key map to one destination, and
            // only the first is written.
            string destArquivoOrganizar = RenomearChaveAcesso ? Path.Combine(dirOrganizar, chaveAcesso + ".xml") : Path.Combine(dirOrganizar, arquivoOrganizar);

            AplicarOrganizacaoArquivo(origemArquivoXML, destArquivoOrganizar, moverArquivo);

            return true;

            #endregion
        }

        /// <summary>
        /// Same flow as the MDF-e handler for text containing cteProc, using the CT-e deserializer,
        /// filter and expansion.
        /// </summary>
        private bool AplicarOrganizacaoCTe(string origemArquivoXML, string nomeArquivo, string xml)
        {
            #region Cte
            string arquivoXML = string.Empty;
            string dirOrganizar = string.Empty;
            if (xml.Contains("cteProc"))
            {
                var cte = dfeUtil.DeserializarCTe(xml);
                if (cte != null)
                {
                    arquivoXML = nomeArquivo;

                    var chaveAcesso = Utilitario.GetInfoChaveAcesso(cte.CTe.infCte.Id, TipoInfoDFe.CHAVEACESSO);
                    var modelo = Utilitario.GetInfoChaveAcesso(chaveAcesso, TipoInfoDFe.MODELO);
                    var modeloExtenso = ((ModeloDFeExtenso)int.Parse(modelo)).ToString().ToUpper();

                    dirOrganizar = this.DirDestino.Replace(this.DirRootDest, Path.Combine(this.DirRootDest, modeloExtenso));

                    // OrganizarCTe replaces the template items piece by piece and joins the pieces
                    // again.
                    var dirFormaOrganizarXML = dirOrganizar.Split('\\');

                    AplicarFiltroCTe(this.DataEmissInicial, this.DataEmissFinal, this.CnpjEmitente, this.CnpjDestinatario, cte, nomeArquivo, out arquivoXML);

                    if (OrganizarCTe(cte, origemArquivoXML, arquivoXML, dirFormaOrganizarXML, this.MoverArquivo))
                        return true;
                }
                else
                {
                    NaoOrganizado(origemArquivoXML, nomeArquivo);
                }

                return false;
            }

            return false;
            #endregion
        }

        /// <summary>
        /// Unlike the MDF-e version, also fills the recipient labels, with fallback text when the
        /// CT-e carries no recipient name or state.
        /// </summary>
        private bool OrganizarCTe(cteProc cte, string origemArquivoXML, string arquivoOrganizar, string[] dirFormaOrganizarXML, bool moverArquivo)
        {
            #region CTe e NFe
            if (Utilitario.StringIsNullOrEmptyOrWhiteSpace(arquivoOrganizar))
                return false;


            var chaveAcesso = NomeSegmentoCaminho(Utilitario.GetInfoChaveAcesso(cte.CTe.infCte.Id, TipoInfoDFe.CHAVEACESSO));

            for (int i = 0; i < dirFormaOrganizarXML.Length; i++)
            {
                switch (dirFormaOrganizarXML[i])
                {
                    case OrganizarXML.anoEmissao:
                        dirFormaOrganizarXML[i] = OrganizarXML.digitoMilenio + Utilitario.GetInfoChaveAcesso(chaveAcesso, TipoInfoDFe.ANO);
                        break;
                    case OrganizarXML.mesEmissao:
                        var mes = Utilitario.GetInfoChaveAcesso(chaveAcesso, TipoInfoDFe.MES);
                        var mesExtenso = ((NomeMes)int.Parse(mes)).ToString().ToUpper();
                        dirFormaOrganizarXML[i] = mesExtenso;
                        break;
                    case OrganizarXML.diaEmissao:
                        var dhEmi = ObjectUtil.GetDateTimeDB(cte.CTe.infCte.ide.dhEmi);
                        dirFormaOrganizarXML[i] = "Dia de emissão_" + dhEmi.Day.ToString();
                        break;
                    case OrganizarXML.cnpjDest:
                        var nomeCnpjDest = string.Empty;
                        // When both CNPJ and CPF are filled, the CPF, assigned last, names the
                        // folder; when neither is filled, the segment becomes empty.
                        if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(cte.CTe.infCte.dest?.CNPJ))
                            nomeCnpjDest = cte.CTe.infCte.dest.CNPJ;
                        if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(cte.CTe.infCte.dest?.CPF))
                            nomeCnpjDest = cte.CTe.infCte.dest.CPF;

                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(nomeCnpjDest);
                        break;
                    case OrganizarXML.cnpjEmit:
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(cte.CTe.infCte.emit.CNPJ);
                        break;
                    case OrganizarXML.razaoSocialDest:
                        // A missing recipient or blank name gives the folder "SEM RAZÃO SOCIAL",
                        // so such documents share one folder.
                        var razaoDest = Utilitario.StringIsNullOrEmptyOrWhiteSpace(cte.CTe.infCte.dest?.xNome) ? "SEM RAZÃO SOCIAL" : cte.CTe.infCte.dest.xNome;
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(razaoDest);
                        break;
                    case OrganizarXML.razaoSocialEmit:
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(cte.CTe.infCte.emit.xNome);
                        break;
                    case OrganizarXML.ufDest:
                        // Both the recipient and its address may be absent; either case, or a
                        // blank UF, gives "SEM UF".
                        var ufDest = Utilitario.StringIsNullOrEmptyOrWhiteSpace(cte.CTe.infCte.dest?.enderDest?.UF) ? "SEM UF" : cte.CTe.infCte.dest.enderDest.UF;
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(ufDest);
                        break;
                    case OrganizarXML.ufEmit:
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(cte.CTe.infCte.emit.enderEmit.UF);
                        break;
                }
            }

            string dirOrganizar = string.Join("\\", dirFormaOrganizarXML);

            if (!Directory.Exists(dirOrganizar))
                Directory.CreateDirectory(dirOrganizar);

            string destArquivoOrganizar = RenomearChaveAcesso ? Path.Combine(dirOrganizar, chaveAcesso + ".xml") : Path.Combine(dirOrganizar, arquivoOrganizar);

            AplicarOrganizacaoArquivo(origemArquivoXML, destArquivoOrganizar, moverArquivo);

            return true;

            #endregion
        }

        /// <summary>
        /// The criteria are alternatives tried in order: date range, then recipient CNPJ or CPF,
        /// then emitter CNPJ, and the first match accepts the file. With the filter on and no
        /// match, or no criterion set, the name stays empty and the file is skipped.
        /// </summary>
        private void AplicarFiltroCTe(DateTime dataEmissInicial, DateTime dataEmissFinal, string cnpjEmitente, string cnpjDestinatario, cteProc cte, string arquivoXML, out string arquivoOrganizar)
        {
            #region Filtros

            arquivoOrganizar = string.Empty;
            if (AplicarFiltro)
            {
                #region Filtro por emissão
                // Runs only when the start is not DateTime.MinValue and the end is not
                // DateTime.MaxValue.
                if (dataEmissInicial != DateTime.MinValue && dataEmissFinal != DateTime.MaxValue)
                {
                    var dhEmiss = ObjectUtil.GetDateTimeDB(cte.CTe.infCte.ide.dhEmi);
                    if (dhEmiss >= dataEmissInicial && dhEmiss <= dataEmissFinal)
                    {
                        arquivoOrganizar = arquivoXML;
                        return;
                    }
                }
                #endregion

                #region Destinatario
                if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(cnpjDestinatario))
                {
                    if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(cte.CTe.infCte.dest?.CNPJ) && ObjectUtil.StringExata(cte.CTe.infCte.dest.CNPJ, 14, true) == cnpjDestinatario)
                    {
                        arquivoOrganizar = arquivoXML;
                        return;
                    }

                    // A recipient CPF is compared with the same filter text as the CNPJ, after the
                    // same length-14 step.
                    if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(cte.CTe.infCte.dest?.CPF) && ObjectUtil.StringExata(cte.CTe.infCte.dest.CPF, 14, true) == cnpjDestinatario)
                    {
                        arquivoOrganizar = arquivoXML;
                        return;
                    }
                }
                #endregion

                #region Emitente
                // Last chance: without an emitter match the out value keeps the empty string set
                // at the top.
                if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(cnpjEmitente) && ObjectUtil.StringExata(cte.CTe.infCte.emit.CNPJ, 14, true) == cnpjEmitente)
                {
                    arquivoOrganizar = arquivoXML;
                }
                #endregion
            }
            else
                arquivoOrganizar = arquivoXML;

            #endregion
        }

        /// <summary>
        /// Same flow as the other document handlers for text containing nfeProc, using the NF-e
        /// deserializer, filter and expansion.
        /// </summary>
        private bool AplicarOrganizacaoNF(string origemArquivoXML, string nomeArquivo, string xml)
        {
            #region NFe
            string arquivoXML = string.Empty;
            string dirOrganizar = string.Empty;
            if (xml.Contains("nfeProc"))
            {
                var nfe = dfeUtil.DeserializarNotaFiscal(xml);
                if (nfe != null)
                {
                    arquivoXML = nomeArquivo;

                    var chaveAcesso = Utilitario.GetInfoChaveAcesso(nfe.NFe.infNFe.Id, TipoInfoDFe.CHAVEACESSO);
                    var modelo = Utilitario.GetInfoChaveAcesso(chaveAcesso, TipoInfoDFe.MODELO);
                    var modeloExtenso = ((ModeloDFeExtenso)int.Parse(modelo)).ToString().ToUpper();

                    dirOrganizar = this.DirDestino.Replace(this.DirRootDest, Path.Combine(this.DirRootDest, modeloExtenso));

                    var dirFormaOrganizarXML = dirOrganizar.Split('\\');

                    AplicarFiltroNF(this.DataEmissInicial, this.DataEmissFinal, this.CnpjEmitente, this.CnpjDestinatario, nfe, nomeArquivo, out arquivoXML);

                    if (OrganizarNotaFiscal(nfe, origemArquivoXML, arquivoXML, dirFormaOrganizarXML, this.MoverArquivo))
                        return true;
                }
                else
                {
                    NaoOrganizado(origemArquivoXML, nomeArquivo);
                }

                return false;
            }

            return false;
            #endregion
        }

        /// <summary>
        /// Same expansion as OrganizarCTe, except that the day folder comes from DataEmissaoNF, so
        /// layout 2.00 notes use dEmi.
        /// </summary>
        private bool OrganizarNotaFiscal(nfeProc nfe, string origemArquivo, string arquivoOrganizar, string[] dirFormaOrganizarXML, bool moverArquivo)
        {
            #region CTe e NFe
            if (Utilitario.StringIsNullOrEmptyOrWhiteSpace(arquivoOrganizar))
                return false;


            var chaveAcesso = NomeSegmentoCaminho(Utilitario.GetInfoChaveAcesso(nfe.NFe.infNFe.Id, TipoInfoDFe.CHAVEACESSO));

            for (int i = 0; i < dirFormaOrganizarXML.Length; i++)
            {
                switch (dirFormaOrganizarXML[i])
                {
                    case OrganizarXML.anoEmissao:
                        dirFormaOrganizarXML[i] = OrganizarXML.digitoMilenio + Utilitario.GetInfoChaveAcesso(chaveAcesso, TipoInfoDFe.ANO);
                        break;
                    case OrganizarXML.mesEmissao:
                        var mes = Utilitario.GetInfoChaveAcesso(chaveAcesso, TipoInfoDFe.MES);
                        var mesExtenso = ((NomeMes)int.Parse(mes)).ToString().ToUpper();
                        dirFormaOrganizarXML[i] = mesExtenso;
                        break;
                    case OrganizarXML.diaEmissao:
                        DateTime dhEmi = DataEmissaoNF(nfe);
                        dirFormaOrganizarXML[i] = "Dia de emissão_" + dhEmi.Day.ToString();
                        break;
                    case OrganizarXML.cnpjDest:
                        var nomeCnpjDest = string.Empty;
                        if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(nfe.NFe.infNFe.dest?.CNPJ))
                            nomeCnpjDest = nfe.NFe.infNFe.dest.CNPJ;
                        if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(nfe.NFe.infNFe.dest?.CPF))
                            nomeCnpjDest = nfe.NFe.infNFe.dest.CPF;

                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(nomeCnpjDest);
                        break;
                    case OrganizarXML.cnpjEmit:
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(nfe.NFe.infNFe.emit.CNPJ);
                        break;
                    case OrganizarXML.razaoSocialDest:
                        var razaoDest = Utilitario.StringIsNullOrEmptyOrWhiteSpace(nfe.NFe.infNFe.dest?.xNome) ? "SEM RAZÃO SOCIAL" : nfe.NFe.infNFe.dest.xNome;
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(razaoDest);
                        break;
                    case OrganizarXML.razaoSocialEmit:
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(nfe.NFe.infNFe.emit.xNome);
                        break;
                    case OrganizarXML.ufDest:
                        var ufDest = Utilitario.StringIsNullOrEmptyOrWhiteSpace(nfe.NFe.infNFe.dest?.enderDest?.UF) ? "SEM UF" : nfe.NFe.infNFe.dest.enderDest.UF;
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(ufDest);
                        break;
                    case OrganizarXML.ufEmit:
                        dirFormaOrganizarXML[i] = NomeSegmentoCaminho(nfe.NFe.infNFe.emit.enderEmit.UF);
                        break;
                }
            }

            string dirOrganizar = string.Join("\\", dirFormaOrganizarXML);

            if (!Directory.Exists(dirOrganizar))
                Directory.CreateDirectory(dirOrganizar);

            string destArquivoOrganizar = RenomearChaveAcesso ? Path.Combine(dirOrganizar, chaveAcesso + ".xml") : Path.Combine(dirOrganizar, arquivoOrganizar);

            AplicarOrganizacaoArquivo(origemArquivo, destArquivoOrganizar, moverArquivo);

            return true;

            #endregion
        }

        /// <summary>
        /// Same alternatives and order as the CT-e filter, with the NF-e fields and DataEmissaoNF
        /// for the issue date.
        /// </summary>
        private void AplicarFiltroNF(DateTime dataEmissInicial, DateTime dataEmissFinal, string cnpjEmit, string cnpjDest, nfeProc nfe, string arquivoXML, out string arquivoOrganizar)
        {
            #region Filtros

            arquivoOrganizar = string.Empty;
            if (AplicarFiltro)
            {
                #region Filtro por emissão
                if (dataEmissInicial != DateTime.MinValue && dataEmissFinal != DateTime.MaxValue)
                {
                    // For a layout 2.00 note this is the dEmi date, so the range is compared
                    // against that date.
                    var dhEmiss = DataEmissaoNF(nfe);

                    if (dhEmiss >= dataEmissInicial && dhEmiss <= dataEmissFinal)
                    {
                        arquivoOrganizar = arquivoXML;
                        return;
                    }
                }
                #endregion

                #region Destinatario
                if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(cnpjDest))
                {
                    if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(nfe.NFe.infNFe.dest?.CNPJ) && ObjectUtil.StringExata(nfe.NFe.infNFe.dest.CNPJ, 14, true) == cnpjDest)
                    {
                        arquivoOrganizar = arquivoXML;
                        return;
                    }

                    if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(nfe.NFe.infNFe.dest?.CPF) && ObjectUtil.StringExata(nfe.NFe.infNFe.dest.CPF, 14, true) == cnpjDest)
                    {
                        arquivoOrganizar = arquivoXML;
                        return;
                    }
                }
                #endregion

                #region Emitente
                if (!Utilitario.StringIsNullOrEmptyOrWhiteSpace(cnpjEmit) && ObjectUtil.StringExata(nfe.NFe.infNFe.emit.CNPJ, 14, true) == cnpjEmit)
                {
                    arquivoOrganizar = arquivoXML;
                }
                #endregion
            }
            else
                arquivoOrganizar = arquivoXML;

            #endregion
        }

        /// <summary>
        /// Issue date of an NF-e, for the day folder and the date filter alike: layout 2.00 carries
        /// only the date in dEmi; later layouts (3.10, 4.00) carry the date and time in dhEmi.
        /// </summary>
        private static DateTime DataEmissaoNF(nfeProc nfe)
        {
            return nfe.NFe.infNFe.versao == "2.00" ? ObjectUtil.GetDateTimeDB(nfe.NFe.infNFe.ide.dEmi) : ObjectUtil.GetDateTimeDB(nfe.NFe.infNFe.ide.dhEmi);
        }

        /// <summary>
        /// Writes only when the destination is free: when a file with that name already exists, the
        /// source stays, nothing is overwritten and neither counter changes.
        /// </summary>
        private void AplicarOrganizacaoArquivo(string origemArquivo, string destinoArquivo, bool moverArquivo)
        {
            #region Aplicar organização de arquivo

            if (!File.Exists(destinoArquivo))
            {
                if (moverArquivo)
                    File.Move(origemArquivo, destinoArquivo);
                else
                    File.Copy(origemArquivo, destinoArquivo);

                // Counts only files actually moved or copied; a File.Move or File.Copy that throws
                // skips this and goes to the loop's catch.
                this.ContarArquivoOrganizado++;
            }

            #endregion
        }

        /// <summary>
        /// Makes a value usable as one path segment. Null or empty comes back unchanged, and each
        /// character invalid in file names becomes '_'. A value made only of dots and spaces has
        /// its dots replaced so it cannot name the current or parent folder, e.g. "A/B" becomes
        /// "A_B" and ".." becomes "__".
        /// </summary>
        private static string NomeSegmentoCaminho(string valor)
        {
            if (string.IsNullOrEmpty(valor))
                return valor;

            foreach (char c in Path.GetInvalidFileNameChars())
                valor = valor.Replace(c, '_');

            if (valor.Trim().Trim('.').Length == 0)
                valor = valor.Replace('.', '_');

            return valor;
        }

    }
}
