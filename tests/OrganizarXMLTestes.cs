/*
 * Tests OrganizarXML.Organizar, which sorts fiscal XML files from a source folder into a
 * destination tree built from a path template. xUnit builds a new instance for each test, so each
 * one gets its own temporary folder with the same six files, and Dispose deletes it. The Organizar
 * helper runs the organizer while a timer polls for the wait window, answers the final message and
 * returns the dialog texts, result and window sightings. Tests then check which files exist under
 * each destination, what is left in the source and the counts in the message.
 * ChaveAcessoDaCadaParte checks the key slicing of Utilitario.GetInfoChaveAcesso directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DalneBex.DFE;
using DalneBex.Enumerados;
using DalneBex.Utilitarios;
using Xunit;

namespace DalneBex.Tests
{
    /// <summary>
    /// OrganizarXML.Organizar over a source folder holding NF-e 3.10 and 2.00, CT-e, MDF-e, an event
    /// and a broken file, built here with only the elements the code reads.
    /// </summary>
    public class OrganizarXMLTestes : IDisposable
    {
        // Keys: UF, AAMM, CNPJ, model, series, number, emission type, code, check digit.
        const string ChaveNFe310 = "35" + "1903" + "11222333000181" + "55" + "001" + "000000123" + "1" + "12345678" + "9";
        /// <summary>
        /// Each key is 44 digits: 2+4+14+2+3+9+1+8+1.
        /// </summary>
        const string ChaveNFe200 = "31" + "1412" + "22333444000190" + "55" + "002" + "000000045" + "1" + "87654321" + "0";
        const string ChaveCTe = "35" + "1905" + "33444555000102" + "57" + "001" + "000000777" + "1" + "11112222" + "3";
        const string ChaveMDFe = "35" + "1906" + "44555666000103" + "58" + "001" + "000000009" + "1" + "33334444" + "5";

        /// <summary>
        /// Folder segments placed under the type folder; each whole segment naming an item is
        /// replaced by the document's value.
        /// </summary>
        const string Modelo = @"\ANO\MES\CNPJ emitente\Razão Social emitente";
        /// <summary>
        /// Title of the wait window, looked for among the open forms.
        /// </summary>
        const string Aguarde = "Organizando os arquivo";

        readonly string pasta;
        readonly string origem;

        public OrganizarXMLTestes()
        {
            // Lower case only, so no template word (ANO, MES, ...) appears in the root path.
            pasta = Path.Combine(Path.GetTempPath(), "orgxml" + Guid.NewGuid().ToString("N"));
            // Source folder; every destination sits beside it under the same temporary root.
            origem = Path.Combine(pasta, "origem");
            Directory.CreateDirectory(origem);

            // NF-e 3.10: date in dhEmi, a recipient CNPJ with UF RJ.
            Escrever("nfe310.xml", Documento("nfeProc", "nfe", "NFe", "infNFe", "3.10", ChaveNFe310, "dhEmi", "2019-03-15T12:00:00-03:00", "11222333000181", "EMPRESA A LTDA", "55666777000104", "RJ"));
            // NF-e 2.00: date-only dEmi and an 11-digit recipient, written as CPF, with no UF.
            Escrever("nfe200.xml", Documento("nfeProc", "nfe", "NFe", "infNFe", "2.00", ChaveNFe200, "dEmi", "2014-12-10", "22333444000190", "EMPRESA B SA", "12345678901", null));
            Escrever("cte.xml", Documento("cteProc", "cte", "CTe", "infCte", "3.00", ChaveCTe, "dhEmi", "2019-05-20T12:00:00-03:00", "33444555000102", "TRANSPORTES C", "66777888000105", "MG"));
            // MDF-e without a recipient.
            Escrever("mdfe.xml", Documento("mdfeProc", "mdfe", "MDFe", "infMDFe", "3.00", ChaveMDFe, "dhEmi", "2019-06-10T12:00:00-03:00", "44555666000103", "LOGISTICA D", null, null));
            // Event file: only its root element, no key.
            Escrever("evento.xml", "<procEventoNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\" />");
            // Truncated XML that cannot be parsed.
            Escrever("quebrado.xml", "<nfeProc xmlns=\"http://www.portalfiscal.inf.br/nfe\"><NFe><infNFe");
        }

        public void Dispose()
        {
            Utilitario.CloseProcesso();
            // Recursive delete of the whole temporary root, destinations included.
            if (Directory.Exists(pasta))
                Directory.Delete(pasta, true);
        }

        void Escrever(string nome, string xml)
        {
            File.WriteAllText(Path.Combine(origem, nome), xml);
        }

        static string Documento(string raiz, string ns, string doc, string inf, string versao, string chave, string tagData, string data,
            string cnpjEmit, string nomeEmit, string docDest, string ufDest)
        {
            // An 11-character document becomes CPF, anything else CNPJ, and enderDest appears only
            // when a UF is given: ("12345678901", null) gives
            // <dest><CPF>12345678901</CPF><xNome>DESTINO</xNome></dest>.
            string dest = docDest == null ? "" :
                string.Format("<dest><{0}>{1}</{0}><xNome>DESTINO</xNome>{2}</dest>", docDest.Length == 11 ? "CPF" : "CNPJ", docDest,
                    ufDest == null ? "" : "<enderDest><UF>" + ufDest + "</UF></enderDest>");
            // The inf element's Id is the document prefix plus the key, such as NFe followed by
            // the 44 digits; the emitter UF is always SP.
            return string.Format(
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><{0} xmlns=\"http://www.portalfiscal.inf.br/{1}\" versao=\"{4}\"><{2}><{3} Id=\"{2}{5}\" versao=\"{4}\">" +
                "<ide><{6}>{7}</{6}></ide><emit><CNPJ>{8}</CNPJ><xNome>{9}</xNome><enderEmit><UF>SP</UF></enderEmit></emit>{10}</{3}></{2}></{0}>",
                raiz, ns, doc, inf, versao, chave, tagData, data, cnpjEmit, nomeEmit, dest);
        }

        static string Caminho(string raiz, params string[] partes)
        {
            return Path.Combine(new[] { raiz }.Concat(partes).ToArray());
        }

        /// <summary>
        /// Runs Organizar, answering the final message. Tells whether the wait window was seen open
        /// while the files were being organized and whether it was still open at the final message.
        /// </summary>
        List<string> Organizar(OrganizarXML organizar, string raiz, string modelo, bool mover, bool renomear, bool filtro,
            DateTime inicio, DateTime fim, string cnpjEmit, string cnpjDest, out bool resultado, out bool aguardeAberto, out bool aguardeNaMensagem)
        {
            // Locals, because a lambda cannot assign the method's out parameters; they are copied
            // out at the end.
            bool visto = false, naMensagem = false, ok = false;
            // An open, visible, undisposed form titled like the wait window.
            Func<bool> aberto = () => Application.OpenForms.Cast<Form>().Any(f => f.Text == Aguarde && f.Visible && !f.IsDisposed);
            List<string> textos;
            // A Forms timer ticks on the UI thread only when messages are pumped, so it samples
            // the wait window while the run processes messages; |= keeps a single sighting.
            using (System.Windows.Forms.Timer observador = new System.Windows.Forms.Timer { Interval = 1 })
            {
                observador.Tick += (s, e) => visto |= aberto();
                observador.Start();
                // Pauses before the run so the timer's first interval has already passed when
                // messages are next pumped.
                Thread.Sleep(30);
                textos = Apoio.Dialogos(
                    () => ok = organizar.Organizar(origem, raiz, raiz + modelo, mover, renomear, filtro, inicio, fim, cnpjEmit, cnpjDest),
                    form => { naMensagem |= aberto(); form.DialogResult = DialogResult.OK; });
            }
            resultado = ok;
            aguardeAberto = visto;
            aguardeNaMensagem = naMensagem;
            return textos;
        }

        [Fact]
        public void CopiaOrganizaPorModeloEventosENaoOrganizados()
        {
            string raiz = Path.Combine(pasta, "destino");
            bool ok, aberto, naMensagem;

            // Copy mode, no renaming and no filter, so the dates and CNPJs play no part.
            List<string> textos = Organizar(new OrganizarXML(), raiz, Modelo, false, false, false, DateTime.MinValue, DateTime.MinValue, "", "",
                out ok, out aberto, out naMensagem);

            Assert.True(ok);
            // Type folder first, then the template: year, month name, issuer CNPJ and issuer name.
            Assert.True(File.Exists(Caminho(raiz, "NFE", "2019", "MARCO", "11222333000181", "EMPRESA A LTDA", "nfe310.xml")));
            Assert.True(File.Exists(Caminho(raiz, "NFE", "2014", "DEZEMBRO", "22333444000190", "EMPRESA B SA", "nfe200.xml")));
            Assert.True(File.Exists(Caminho(raiz, "CTE", "2019", "MAIO", "33444555000102", "TRANSPORTES C", "cte.xml")));
            Assert.True(File.Exists(Caminho(raiz, "MDFE", "2019", "JUNHO", "44555666000103", "LOGISTICA D", "mdfe.xml")));
            Assert.True(File.Exists(Caminho(raiz, "Eventos", "evento.xml")));
            Assert.True(File.Exists(Caminho(raiz, "Não organizado", "quebrado.xml")));
            // Copying leaves every source file in place.
            Assert.Equal(6, Directory.GetFiles(origem).Length);

            // Four documents count as organized and the broken file as failed; the event file
            // lands in Eventos but is in neither count.
            string mensagem = Assert.Single(textos);
            Assert.Contains("Foram organizado(s) 4 arquivo(s)", mensagem);
            Assert.Contains("1 arquivo(s) não foi possível organizar!", mensagem);
            Assert.True(aberto, "a janela de espera não apareceu durante a organização");
            Assert.False(naMensagem, "a janela de espera continuava aberta na mensagem final");
        }

        [Fact]
        public void MoveRenomeiaParaChaveEContaSoAExecucaoAtual()
        {
            OrganizarXML organizar = new OrganizarXML();
            bool ok, aberto, naMensagem;
            // A first run on the same instance must not add to the next run's counts.
            Organizar(organizar, Path.Combine(pasta, "copia"), Modelo, false, false, false, DateTime.MinValue, DateTime.MinValue, "", "",
                out ok, out aberto, out naMensagem);

            // A new destination, so this run's files are not mixed with the first run's copies.
            string raiz = Path.Combine(pasta, "destino");
            // Move and rename: files take their key as name, and the template adds the day and the
            // recipient's UF and document.
            List<string> textos = Organizar(organizar, raiz, @"\ANO\MES\DIA\UF destinatário\CNPJ destinatário", true, true, false,
                DateTime.MinValue, DateTime.MinValue, "", "", out ok, out aberto, out naMensagem);

            Assert.True(ok);
            // Day from dhEmi (3.10) and from dEmi (2.00); the CPF names the recipient folder when
            // there is no CNPJ; a missing recipient UF gives "SEM UF".
            Assert.True(File.Exists(Caminho(raiz, "NFE", "2019", "MARCO", "Dia de emissão_" + DateTime.Parse("2019-03-15T12:00:00-03:00").Day, "RJ", "55666777000104", ChaveNFe310 + ".xml")));
            // dEmi has no time, so the day is 10 in any time zone.
            Assert.True(File.Exists(Caminho(raiz, "NFE", "2014", "DEZEMBRO", "Dia de emissão_10", "SEM UF", "12345678901", ChaveNFe200 + ".xml")));
            Assert.True(File.Exists(Caminho(raiz, "CTE", "2019", "MAIO", "Dia de emissão_" + DateTime.Parse("2019-05-20T12:00:00-03:00").Day, "MG", "66777888000105", ChaveCTe + ".xml")));
            // MDF-e has no recipient: those segments stay as written.
            Assert.True(File.Exists(Caminho(raiz, "MDFE", "2019", "JUNHO", "Dia de emissão_" + DateTime.Parse("2019-06-10T12:00:00-03:00").Day, "UF destinatário", "CNPJ destinatário", ChaveMDFe + ".xml")));
            Assert.True(File.Exists(Caminho(raiz, "Eventos", "evento.xml")));
            Assert.True(File.Exists(Caminho(raiz, "Não organizado", "quebrado.xml")));
            // Moved files leave the source; the unreadable one is only copied aside.
            Assert.Equal(new[] { "quebrado.xml" }, Directory.GetFiles(origem).Select(Path.GetFileName).ToArray());

            string mensagem = Assert.Single(textos);
            Assert.Contains("Foram organizado(s) 4 arquivo(s)", mensagem);
            Assert.Contains("1 arquivo(s) não foi possível organizar!", mensagem);
            Assert.True(aberto);
            Assert.False(naMensagem);
        }

        [Fact]
        public void FiltrosDeEmissaoECnpjSoOrganizamOQueCasa()
        {
            bool ok, aberto, naMensagem;
            OrganizarXML organizar = new OrganizarXML();

            // Issue date range: NF-e 3.10 (dhEmi) and 2.00 (dEmi) fall in it, CT-e and MDF-e do not.
            string porData = Path.Combine(pasta, "data");
            // Filter on, from 1 Dec 2014 to 31 Mar 2019, in copy mode.
            List<string> textos = Organizar(organizar, porData, Modelo, false, false, true, new DateTime(2014, 12, 1), new DateTime(2019, 3, 31), "", "",
                out ok, out aberto, out naMensagem);
            Assert.True(ok);
            Assert.Equal(new[] { "nfe200.xml", "nfe310.xml" },
                Directory.GetFiles(Path.Combine(porData, "NFE"), "*.xml", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            Assert.False(Directory.Exists(Path.Combine(porData, "CTE")));
            Assert.False(Directory.Exists(Path.Combine(porData, "MDFE")));
            // Only the two NF-e count as organized.
            Assert.Contains("Foram organizado(s) 2 arquivo(s)", Assert.Single(textos));

            // Issuer CNPJ picks the MDF-e, recipient CPF picks the NF-e 2.00; the others stay.
            string porCnpj = Path.Combine(pasta, "cnpj");
            // Both dates at MinValue exclude nothing here; a file passes when its issuer matches
            // the first CNPJ or its recipient matches the second.
            textos = Organizar(organizar, porCnpj, Modelo, true, false, true, DateTime.MinValue, DateTime.MinValue, "44555666000103", "12345678901",
                out ok, out aberto, out naMensagem);
            Assert.True(ok);
            Assert.True(File.Exists(Caminho(porCnpj, "MDFE", "2019", "JUNHO", "44555666000103", "LOGISTICA D", "mdfe.xml")));
            Assert.True(File.Exists(Caminho(porCnpj, "NFE", "2014", "DEZEMBRO", "22333444000190", "EMPRESA B SA", "nfe200.xml")));
            // nfe310 matches neither document and stays in the source, like the CT-e.
            Assert.Single(Directory.GetFiles(Path.Combine(porCnpj, "NFE"), "*.xml", SearchOption.AllDirectories));
            Assert.False(Directory.Exists(Path.Combine(porCnpj, "CTE")));
            // The event file moved out although it matches no filter.
            Assert.Equal(new[] { "cte.xml", "nfe310.xml", "quebrado.xml" }, Directory.GetFiles(origem).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            string mensagem = Assert.Single(textos);
            Assert.Contains("Foram organizado(s) 2 arquivo(s)", mensagem);
            // The broken file still counts as failed.
            Assert.Contains("1 arquivo(s) não foi possível organizar!", mensagem);
        }

        [Fact]
        public void ErroNumArquivoSeparaEsseArquivoEOrganizaOsOutros()
        {
            // An Id without a 44-digit key makes the model lookup throw.
            Escrever("ruim.xml", Documento("nfeProc", "nfe", "NFe", "infNFe", "3.10", "123", "dhEmi", "2019-03-15T12:00:00-03:00", "11222333000181", "EMPRESA A LTDA", null, null));
            string raiz = Path.Combine(pasta, "destino");
            bool ok, aberto, naMensagem;

            // Move mode, so what stays in the source shows what failed.
            List<string> textos = Organizar(new OrganizarXML(), raiz, Modelo, true, false, false, DateTime.MinValue, DateTime.MinValue, "", "",
                out ok, out aberto, out naMensagem);

            Assert.True(ok);
            // The failing file is copied aside and stays; every other file is organized all the same.
            Assert.True(File.Exists(Caminho(raiz, "Não organizado", "ruim.xml")));
            Assert.Equal(new[] { "quebrado.xml", "ruim.xml" }, Directory.GetFiles(origem).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            string mensagem = Assert.Single(textos);
            Assert.Contains("Foram organizado(s) 4 arquivo(s)", mensagem);
            // The unparseable file and ruim.xml both count as failed.
            Assert.Contains("2 arquivo(s) não foi possível organizar!", mensagem);
            Assert.True(aberto);
            Assert.False(naMensagem);
            // After the run no undisposed wait window remains.
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == Aguarde && !f.IsDisposed);
        }

        [Fact]
        public void NFe400TemDiaDaEmissaoESoSegmentosInteirosDoModeloSaoTrocados()
        {
            foreach (string arquivo in Directory.GetFiles(origem))
                File.Delete(arquivo);
            // Reuses the 3.10 key, so model and month come from it; the company name DIAMANTE
            // holds the word DIA.
            Escrever("nfe400.xml", Documento("nfeProc", "nfe", "NFe", "infNFe", "4.00", ChaveNFe310, "dhEmi", "2019-03-15T12:00:00-03:00", "11222333000181", "DIAMANTE LTDA", null, null));
            // The root and the company name hold the text of template items (ANO, DIA).
            string raiz = Path.Combine(pasta, "NOTAS DO ANO");
            bool ok, aberto, naMensagem;

            Organizar(new OrganizarXML(), raiz, @"\Razão Social emitente\ANO\DIA", false, false, false, DateTime.MinValue, DateTime.MinValue, "", "",
                out ok, out aberto, out naMensagem);

            Assert.True(ok);
            // DIA became the issue day and ANO the year; the root NOTAS DO ANO and the folder
            // DIAMANTE LTDA keep their text.
            Assert.True(File.Exists(Caminho(raiz, "NFE", "DIAMANTE LTDA", "2019", "Dia de emissão_" + DateTime.Parse("2019-03-15T12:00:00-03:00").Day, "nfe400.xml")));
        }

        [Fact]
        public void ChaveAcessoDaCadaParte()
        {
            string id = "NFe" + ChaveNFe310;
            // Parts by position in the key: UF 0–1, AAMM 2–5 (ANO and MES split it into 19 and
            // 03), CNPJ 6–19, model 20–21, series 22–24, number 25–33, emission type 34, code
            // 35–42, check digit 43.
            Dictionary<TipoInfoDFe, string> esperado = new Dictionary<TipoInfoDFe, string>
            {
                { TipoInfoDFe.UF, "35" },
                { TipoInfoDFe.AAMM, "1903" },
                { TipoInfoDFe.ANO, "19" },
                { TipoInfoDFe.MES, "03" },
                { TipoInfoDFe.CNPJ, "11222333000181" },
                { TipoInfoDFe.MODELO, "55" },
                { TipoInfoDFe.SERIE, "001" },
                { TipoInfoDFe.NUMERONOTAFISCAL, "000000123" },
                { TipoInfoDFe.TIPOEMISSAO, "1" },
                { TipoInfoDFe.CODIGONOTAFISCAL, "12345678" },
                { TipoInfoDFe.DIGITOVERIFICADOR, "9" },
                { TipoInfoDFe.CHAVEACESSO, ChaveNFe310 },
            };
            // Ties the table to the enum: a new TipoInfoDFe value fails this test until its
            // expected part is added.
            Assert.Equal(Enum.GetValues(typeof(TipoInfoDFe)).Length, esperado.Count);
            foreach (KeyValuePair<TipoInfoDFe, string> item in esperado)
            {
                // The same result with and without the NFe prefix.
                Assert.Equal(item.Value, Utilitario.GetInfoChaveAcesso(id, item.Key));
                Assert.Equal(item.Value, Utilitario.GetInfoChaveAcesso(ChaveNFe310, item.Key));
            }

            // The prefix may also be CTe or MDFe.
            Assert.Equal(ChaveCTe, Utilitario.GetInfoChaveAcesso("CTe" + ChaveCTe, TipoInfoDFe.CHAVEACESSO));
            Assert.Equal("58", Utilitario.GetInfoChaveAcesso("MDFe" + ChaveMDFe, TipoInfoDFe.MODELO));
            // A 43-digit key yields an empty string rather than a partial key.
            Assert.Equal("", Utilitario.GetInfoChaveAcesso("NFe" + ChaveNFe310.Substring(1), TipoInfoDFe.CHAVEACESSO));
        }
    }
}
