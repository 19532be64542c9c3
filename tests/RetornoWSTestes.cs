/*
 * Feeds distribution-service replies built in the service's format through
 * RetornoWS.TratarRetorno, then checks parsed fields, database rows, written files and AppInfo
 * download counters, and also runs a RetornoWS row through save, update, query and delete.
 * Resposta and the document builders make each reply, Tratar parses it, and every batch of notes
 * the parser hands to its callback lands in recebidas. AppInfo and the database are shared, so
 * xUnit runs the "Banco" collection one test at a time. The constructor gives each test its own
 * storage folder, and Dispose clears the package counters and the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using DalneBex.DFE;
using DalneBex.Enumerados;
using DalneBex.Modelos;
using DalneBex.ModelosDAO;
using DalneBex.Utilitarios;
using Xunit;

namespace DalneBex.Tests
{
    /// <summary>
    /// RetornoWS.TratarRetorno over distribution-service replies written here in the service's
    /// format, and the retorno_ws table through the model and RetornoWSDAO.
    /// </summary>
    [Collection("Banco")]
    public class RetornoWSTestes : IDisposable
    {
        /// <summary>
        /// Serves as the queried company's CNPJ and, through Chave and NFeProc, as the emitter, so
        /// both sides of each document match.
        /// </summary>
        const string Cnpj = "11222333000181";
        const string Ns = "http://www.portalfiscal.inf.br/nfe";

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own GUID-named folder; if
        /// the folder is missing after a run, nothing was written.
        /// </summary>
        readonly string pasta = Path.Combine(Path.GetTempPath(), "dfe" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled only by the callback passed in Tratar, one entry per note the parser hands over.
        /// </summary>
        readonly List<DFeNotaFiscal> recebidas = new List<DFeNotaFiscal>();

        public RetornoWSTestes()
        {
            BancoNovo.Logar("ADMIN");
            AppInfo.Configuracao.DirArmazenamentoDFe = pasta;
        }

        public void Dispose()
        {
            // These AppInfo counters are static, so values set by one test would otherwise carry
            // into the next.
            AppInfo.PacoteDownload = 0;
            AppInfo.PacoteDownRestante = 0;
            if (Directory.Exists(pasta))
                Directory.Delete(pasta, true);
        }

        static string Chave(string numero)
        {
            // Always 44 characters: 2+4+14+2+3 fixed digits, the number padded to 9, then 1+8+1.
            // The number sits at offset 25, e.g. Chave("501") holds "000000501" at positions 25 to
            // 33.
            return "35" + "2405" + Cnpj + "55" + "001" + numero.PadLeft(9, '0') + "1" + "12345678" + "9";
        }

        /// <summary>
        /// A null documento gives a reply with status fields but no loteDistDFeInt, and comVerAplic
        /// false leaves out verAplic.
        /// </summary>
        static string Resposta(string documento, bool comVerAplic = true)
        {
            string lote = "";
            if (documento != null)
            {
                MemoryStream ms = new MemoryStream();
                // The gzip stream must be disposed before ToArray so its final block and trailer
                // reach the MemoryStream; ToArray still works on the closed MemoryStream.
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(documento);
                    gz.Write(bytes, 0, bytes.Length);
                }
                lote = "<loteDistDFeInt><docZip NSU=\"000000000000101\" schema=\"doc_v1.01.xsd\">" + Convert.ToBase64String(ms.ToArray()) + "</docZip></loteDistDFeInt>";
            }
            // The status values are fixed (cStat 138, tpAmb 2, ultNSU 101, maxNSU 150) and are the
            // ones the tests assert.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\"><soap:Body>" +
                   "<nfeDistDFeInteresseResponse xmlns=\"http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe\"><nfeDistDFeInteresseResult>" +
                   "<retDistDFeInt versao=\"1.01\" xmlns=\"" + Ns + "\"><tpAmb>2</tpAmb>" + (comVerAplic ? "<verAplic>1.4.0</verAplic>" : "") +
                   "<cStat>138</cStat><xMotivo>Documento localizado</xMotivo><dhResp>2024-05-10T10:20:30-03:00</dhResp>" +
                   "<ultNSU>000000000000101</ultNSU><maxNSU>000000000000150</maxNSU>" + lote +
                   "</retDistDFeInt></nfeDistDFeInteresseResult></nfeDistDFeInteresseResponse></soap:Body></soap:Envelope>";
        }

        static string NFeProc(string chave, DateTime emissao)
        {
            // nNF is read back from offset 25 of the key, and int.Parse drops the leading zeros,
            // so "000000503" becomes 503. The emission time is 10:00 -03:00 on the given day, so
            // tests can move the date relative to DiasRetroagir.
            return "<nfeProc xmlns=\"" + Ns + "\" versao=\"4.00\"><NFe><infNFe Id=\"NFe" + chave + "\" versao=\"4.00\"><ide><cNF>12345678</cNF><mod>55</mod>" +
                   "<nNF>" + int.Parse(chave.Substring(25, 9)) + "</nNF><dhEmi>" + emissao.ToString("yyyy-MM-dd") + "T10:00:00-03:00</dhEmi><tpNF>1</tpNF></ide>" +
                   "<emit><CNPJ>" + Cnpj + "</CNPJ><xNome>EMITENTE LTDA</xNome><IE>111</IE></emit><total><vNF>1234.56</vNF></total></infNFe></NFe>" +
                   "<protNFe versao=\"4.00\"><infProt><chNFe>" + chave + "</chNFe></infProt></protNFe></nfeProc>";
        }

        static string ProcEvento(string chave, string tipo, string descricao)
        {
            // The event author's CNPJ differs from Cnpj, which lets a test show that the parsed
            // NotaFiscal takes its emitter from the event.
            return "<procEventoNFe xmlns=\"" + Ns + "\" versao=\"1.00\"><evento versao=\"1.00\"><infEvento Id=\"ID" + tipo + chave + "01\"><cOrgao>91</cOrgao>" +
                   "<CNPJ>99888777000166</CNPJ><chNFe>" + chave + "</chNFe><dhEvento>2024-05-11T09:00:00-03:00</dhEvento><tpEvento>" + tipo + "</tpEvento>" +
                   "<detEvento versao=\"1.00\"><descEvento>" + descricao + "</descEvento></detEvento></infEvento></evento></procEventoNFe>";
        }

        RetornoWS Tratar(string resposta)
        {
            RetornoWS retorno = new RetornoWS { Empresa = new Empresa { CpfCnpj = Cnpj } };
            // The second callback argument is ignored, and every call appends to recebidas, so
            // counts add up across several Tratar calls in one test.
            return retorno.TratarRetorno(resposta, AcaoRequestSefaz.AcaoNFeDistribuicaoDFe, Cnpj, (notas, fim) => recebidas.AddRange(notas));
        }

        static Certificado CertificadoDaEmpresa(int diasRetroagir)
        {
            // Salvar returns the stored instance, and callers delete it after Tratar so the row
            // cannot affect other tests.
            return new Certificado { Nome = "CERT", Cnpj = Cnpj, DiasRetroagir = diasRetroagir, Observacao = "" }.Salvar<Certificado>();
        }

        [Fact]
        public void CamposDeStatusLidosMesmoSemVerAplic()
        {
            RetornoWS retorno = Tratar(Resposta(null, false));

            // tpAmb 2 maps to Homologacao, and VerAplic stays null when its element is absent
            // while the fields after it are still read.
            Assert.Equal(new object[] { 138, "Documento localizado", "000000000000101", "000000000000150", TipoAmbienteDFe.Homologacao, null },
                         new object[] { retorno.cStat, retorno.xMotivo, retorno.UltimoNSU, retorno.MaximoNSU, retorno.tpAmbiente, retorno.VerAplic });
            // dhResp carries -03:00 and is stored as local time, so the expected value is
            // converted the same way.
            Assert.Equal(DateTimeOffset.Parse("2024-05-10T10:20:30-03:00").LocalDateTime, retorno.DataHoraResp);
            Assert.Empty(recebidas);
        }

        [Fact]
        public void RetornoVazioInvalidoESemAcaoMarcamCStat()
        {
            // A whitespace-only reply, on a RetornoWS with no Empresa and no callback, gives cStat
            // -1 with "ERRO INTERNO" held in UltimoNSU.
            Assert.Equal(new object[] { -1, "ERRO INTERNO", TipoAmbienteDFe.Erro }, Campos(new RetornoWS().TratarRetorno(" ", AcaoRequestSefaz.AcaoNFeDistribuicaoDFe, Cnpj)));
            RetornoWS invalido = Tratar("<html><body/></html>");
            Assert.Equal(new object[] { -1, "ERRO INTERNO", TipoAmbienteDFe.Erro }, Campos(invalido));
            // For unparseable markup xMotivo holds some message, whose exact text is not checked.
            Assert.False(string.IsNullOrEmpty(invalido.xMotivo));

            string resposta = Resposta(null);
            // Building from the reply alone runs no action: cStat is -2 and the raw reply is kept
            // in xMotivo.
            RetornoWS semAcao = new RetornoWS(resposta);
            Assert.Equal(new object[] { -2, "NENHUMA AÇÃO DEFINIDA", TipoAmbienteDFe.Erro }, Campos(semAcao));
            Assert.Equal(resposta, semAcao.xMotivo);
        }

        /// <summary>
        /// Picks out the three fields the error cases set.
        /// </summary>
        static object[] Campos(RetornoWS r)
        {
            return new object[] { r.cStat, r.UltimoNSU, r.tpAmbiente };
        }

        [Fact]
        public void ResumoResNFePreencheNotaEChamaRetorno()
        {
            string chave = Chave("501");
            RetornoWS retorno = Tratar(Resposta("<resNFe xmlns=\"" + Ns + "\" versao=\"1.01\"><chNFe>" + chave + "</chNFe><CNPJ>" + Cnpj + "</CNPJ>" +
                                                "<xNome>EMITENTE LTDA</xNome><IE>111</IE><dhEmi>2024-05-09T08:00:00-03:00</dhEmi><tpNF>1</tpNF><vNF>1234.56</vNF>" +
                                                "<digVal>abc=</digVal><dhRecbto>2024-05-09T08:05:00-03:00</dhRecbto><nProt>135240000000001</nProt><cSitNFe>3</cSitNFe></resNFe>"));

            // The parsed note and the one handed to the callback are the same instance.
            DFeNotaFiscal nota = Assert.Single(retorno.NotasFiscais);
            Assert.Same(nota, Assert.Single(recebidas));
            // tpNF 1 maps to Saida, cSitNFe 3 to NF_e_cancelada, and vNF is read as a decimal.
            Assert.Equal(new object[] { chave, Cnpj, "EMITENTE LTDA", "111", TipoOperacao.Saida, 1234.56m, "abc=", "135240000000001", SituacaoDFe.NF_e_cancelada },
                         new object[] { nota.ChaveAcesso, nota.CnpjEmitente, nota.NomeEmitente, nota.IE, nota.TpNF, nota.ValorNotaFiscal, nota.DigVal,
                                        nota.NumeroProtocolo, nota.SituacaoNotaFiscal });
            Assert.Equal(DateTimeOffset.Parse("2024-05-09T08:00:00-03:00").LocalDateTime, nota.DataEmissao);
        }

        [Fact]
        public void ResEventoEProcEventoGravamUmaLinhaPorChaveETipo()
        {
            string chave = Chave("502");
            Tratar(Resposta("<resEvento xmlns=\"" + Ns + "\" versao=\"1.01\"><cOrgao>35</cOrgao><CNPJ>" + Cnpj + "</CNPJ><chNFe>" + chave + "</chNFe>" +
                            "<dhEvento>2024-05-10T09:00:00-03:00</dhEvento><tpEvento>110111</tpEvento><nSeqEvento>1</nSeqEvento><xEvento>Cancelamento</xEvento></resEvento>"));
            DFeBaixadosEventoDAO dao = new DFeBaixadosEventoDAO();
            // The DAO filters are SQL fragments with the key written inline.
            DFeBaixadosEvento cancelamento = Assert.Single(dao.Listar<DFeBaixadosEvento>(string.Format(" chave_acesso = '{0}'", chave)));
            Assert.Equal(new object[] { "110111", "Cancelamento", DateTimeOffset.Parse("2024-05-10T09:00:00-03:00").LocalDateTime },
                         new object[] { cancelamento.TipoEvento, cancelamento.MensagemRetorno, cancelamento.DataHoraEvento });
            // For resEvento the stored XML is the whole summary element.
            Assert.StartsWith("<resEvento", cancelamento.XmlRetorno);
            // An event summary still yields one note for the callback, keyed by the event's chNFe.
            Assert.Equal(chave, Assert.Single(recebidas).ChaveAcesso);

            // The same key and type again replaces the row; only the evento element is stored.
            Tratar(Resposta(ProcEvento(chave, "110111", "Cancelamento registrado")));
            RetornoWS retorno = Tratar(Resposta(ProcEvento(chave, "210210", "Ciencia da Operacao")));
            // The result is two rows: type 110111 updated in place and 210210 inserted.
            Assert.Equal(2, dao.Listar<DFeBaixadosEvento>(string.Format(" chave_acesso = '{0}'", chave)).Count);
            DFeBaixadosEvento lido = dao.Selecionar<DFeBaixadosEvento>(string.Format(" chave_acesso = '{0}' AND tipo_evento = '110111'", chave));
            // The Id matching the resEvento row shows a replacement rather than an insert; the
            // message and date now come from the procEvento.
            Assert.Equal(new object[] { cancelamento.Id, "Cancelamento registrado", DateTimeOffset.Parse("2024-05-11T09:00:00-03:00").LocalDateTime },
                         new object[] { lido.Id, lido.MensagemRetorno, lido.DataHoraEvento });
            Assert.StartsWith("<evento", lido.XmlRetorno);
            // NotaFiscal reflects the last call, the 210210 event, whose CNPJ is 99888777000166.
            Assert.Equal(new object[] { chave, "99888777000166" }, new object[] { retorno.NotaFiscal.ChaveAcesso, retorno.NotaFiscal.CnpjEmitente });
            // There is one note per Tratar call, so three calls give three entries.
            Assert.Equal(3, recebidas.Count);
        }

        [Fact]
        public void NFeProcSemPacoteCompradoParaNoLimite()
        {
            Certificado cert = CertificadoDaEmpresa(0);
            string chave = Chave("503");
            // This test sets no package, so PacoteDownload is whatever Dispose or the startup
            // left, and the key falls inside DiasRetroagir 0 because it is dated today.
            RetornoWS retorno = Tratar(Resposta(NFeProc(chave, DateTime.Today)));
            cert.Deletar<Certificado>();

            Assert.Equal(new object[] { chave, "503", "55", Cnpj, "EMITENTE LTDA", 1234.56m, 138 },
                         new object[] { retorno.NotaFiscal.ChaveAcesso, retorno.NotaFiscal.NumeroDocumento, retorno.NotaFiscal.ModeloDocumento,
                                        retorno.NotaFiscal.CnpjEmitente, retorno.NotaFiscal.NomeEmitente, retorno.NotaFiscal.ValorNotaFiscal, retorno.cStat });
            // The nfeProc is still parsed into NotaFiscal with cStat 138, but there is no callback
            // and no file, so nothing counts as downloaded.
            Assert.Empty(recebidas);
            Assert.False(Directory.Exists(pasta));
        }

        [Fact]
        public void NFeProcComPacoteRespeitaDiasRetroagirChamaRetornoEGravaArquivo()
        {
            AppInfo.PacoteDownload = 10;
            AppInfo.PacoteDownRestante = 2;
            Certificado cert = CertificadoDaEmpresa(30);
            string antiga = Chave("504"), recente = Chave("505");
            // Thirty-one days back is one day past DiasRetroagir 30, so the note is skipped
            // without a callback or any use of the package.
            Tratar(Resposta(NFeProc(antiga, DateTime.Today.AddDays(-31))));
            Assert.Empty(recebidas);
            Assert.Equal(2, AppInfo.PacoteDownRestante);

            // Exactly 30 days back is still inside the window, so the limit is inclusive.
            string xml = NFeProc(recente, DateTime.Today.AddDays(-30));
            Tratar(Resposta(xml));
            cert.Deletar<Certificado>();

            Assert.Equal(recente, Assert.Single(recebidas).ChaveAcesso);
            // Each accepted download lowers PacoteDownRestante by one, here from 2 to 1.
            Assert.Equal(1, AppInfo.PacoteDownRestante);
            // The file is written at pasta/CNPJ/key.xml and holds the decompressed text exactly as
            // sent.
            Assert.Equal(xml, File.ReadAllText(Path.Combine(pasta, Cnpj, recente + ".xml")));
            Assert.Single(Directory.GetFiles(pasta, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void NFeProcJaBaixadoComBaixarNFeBaixadaDesligadoRegistraCaptchaLogEPula()
        {
            AppInfo.PacoteDownload = 10;
            AppInfo.PacoteDownRestante = 5;
            // With this off, a key already present in DFeBaixados is not downloaded again.
            AppInfo.Configuracao.BaixarNFeBaixada = false;
            Certificado cert = CertificadoDaEmpresa(0);
            string chave = Chave("506");
            // A DataDownloadXml of 2024-05-01 08:00 shows up as 01/05/2024 in the log message, day
            // first.
            DFeBaixados baixado = new DFeBaixados { ChaveAcesso = chave, NumeroDFe = "506", CnpjEmitente = Cnpj, DataEmissao = DateTime.Today,
                                                    DataDownloadXml = new DateTime(2024, 5, 1, 8, 0, 0) }.Salvar<DFeBaixados>();
            Tratar(Resposta(NFeProc(chave, DateTime.Today)));
            cert.Deletar<Certificado>();
            baixado.Deletar<DFeBaixados>();

            Assert.Empty(recebidas);
            // The skipped key uses no package, so the counter stays at 5.
            Assert.Equal(5, AppInfo.PacoteDownRestante);
            Assert.False(Directory.Exists(pasta));
            // The skip is recorded both as a CaptchaLog row without an image and as a line in
            // LogDFe_<CNPJ>.txt under DiretorioLog.
            CaptchaLog log = Assert.Single(new CaptchaLogDAO().Listar<CaptchaLog>(string.Format(" chave_acesso_consultada = '{0}'", chave)));
            Assert.Equal(new object[] { Cnpj, null }, new object[] { log.EmpresaCnpj, log.ImagemCaptcha });
            Assert.StartsWith("DF-e já baixado no dia 01/05/2024", log.MensagemErro);
            Assert.Contains("DF-e " + chave + " baixado no dia", File.ReadAllText(Path.Combine(AppInfo.Configuracao.DiretorioLog, "LogDFe_" + Cnpj + ".txt")));
        }

        [Fact]
        public void RetornoWSInsereAtualizaListaUltimoNsuEExclui()
        {
            DateTime resp = new DateTime(2024, 5, 10, 10, 20, 30);
            RetornoWSDAO dao = new RetornoWSDAO();
            // The CNPJ is given with punctuation and reads back after Salvar as digits only, as
            // asserted below.
            RetornoWS primeiro = new RetornoWS { cStat = 138, tpAmbiente = TipoAmbienteDFe.Producao, VerAplic = "1.4.0", xMotivo = "Documento localizado",
                                                 DataHoraResp = resp, UltimoNSU = "000000000000100", MaximoNSU = "000000000000150", UltimoNSUConsultado = "000000000000050",
                                                 IndicadorContinuacao = 1, DescIndCont = "CONTINUA", Cnpj = "98.765.432/0001-10", NumeroTentativa = 2 }.Salvar<RetornoWS>();
            RetornoWS segundo = new RetornoWS { cStat = 137, tpAmbiente = TipoAmbienteDFe.Homologacao, UltimoNSU = "000000000000120", Cnpj = "98765432000110" }.Salvar<RetornoWS>();
            Assert.Equal(new object[] { 138, TipoAmbienteDFe.Producao, "1.4.0", "Documento localizado", resp, "000000000000150", "000000000000050", 1, "CONTINUA", "98765432000110", 2 },
                         new object[] { primeiro.cStat, primeiro.tpAmbiente, primeiro.VerAplic, primeiro.xMotivo, primeiro.DataHoraResp, primeiro.MaximoNSU,
                                        primeiro.UltimoNSUConsultado, primeiro.IndicadorContinuacao, primeiro.DescIndCont, primeiro.Cnpj, primeiro.NumeroTentativa });

            // A second Salvar on an already saved instance updates the same row, as the matching
            // Id below shows.
            primeiro.UltimoNSU = "000000000000200";
            primeiro.Salvar<RetornoWS>();
            // NSUs are zero-padded to 15 digits, so descending text order equals numeric order:
            // "000000000000200" sorts before "000000000000120", which selects primeiro.
            RetornoWS ultimo = dao.SelecionarUltimoNSU(" empresa_cnpj = '98765432000110'", "ultimo_nsu desc", 1);
            Assert.Equal(new object[] { primeiro.Id, "000000000000200", 138 }, new object[] { ultimo.Id, ultimo.UltimoNSU, ultimo.cStat });
            // Without a filter the ordering and the limit apply all the same.
            Assert.Equal(segundo.Id, dao.SelecionarUltimoNSU("", "id desc", 1).Id);
            // Both rows match the digits-only filter, which confirms that segundo's CNPJ was
            // stored the same way.
            Assert.Equal(2, dao.Listar<RetornoWS>(" empresa_cnpj = '98765432000110'").Count);

            primeiro.Deletar<RetornoWS>();
            Assert.Equal(segundo.Id, Assert.Single(dao.Listar<RetornoWS>(" empresa_cnpj = '98765432000110'")).Id);
            segundo.Deletar<RetornoWS>();
            // When no row matches, the method returns null.
            Assert.Null(dao.SelecionarUltimoNSU(" empresa_cnpj = '98765432000110'", "ultimo_nsu desc", 1));
        }
    }
}
