/*
 * Round-trip tests for the fiscal-document tables (certificates, captcha logs, downloaded
 * documents and their events, custom reports with their fields, and database scripts) against the
 * shared fresh database. Each test saves records with Salvar, which returns the stored object with
 * its Id, then changes and saves them again, reads them back through the matching DAO with a raw
 * SQL filter, compares field by field in one array assertion, and deletes what it created. Records
 * that point to another record are removed before the record they point to.
 */
using System;
using System.Linq;
using DalneBex.Modelos;
using DalneBex.ModelosDAO;
using Xunit;

namespace DalneBex.Tests
{
    /// <summary>
    /// Joining the "Banco" collection makes xUnit build the BancoNovo fixture once, before the
    /// first test, and keeps these tests from running in parallel with BancoDadosTestes, since all
    /// of them share one database.
    /// </summary>
    [Collection("Banco")]
    public class BancoDadosDFeTestes
    {
        /// <summary>
        /// Fixed access key shared by the captcha log, the downloaded document and both events, so
        /// the filters on chave_acesso find exactly the rows this class creates.
        /// </summary>
        private const string Chave = "35240112345678000195550010000012341000012345";
        /// <summary>
        /// One fixed timestamp; comparing it after a read checks that date and time survive the
        /// round trip, and the derived values (AddDays(1), AddHours(1)) check that distinct dates
        /// stay distinct.
        /// </summary>
        private static readonly DateTime Data = new DateTime(2024, 1, 15, 10, 30, 0);

        /// <summary>
        /// xUnit makes a new instance for every test, so this runs before each one; it resets the
        /// configuration and the logged-in user to ADMIN, which a test in the other class may have
        /// changed.
        /// </summary>
        public BancoDadosDFeTestes()
        {
            BancoNovo.Logar("ADMIN");
        }

        [Fact]
        public void CertificadoInsereAtualizaFiltraPorCnpjUltimoNsuEExclui()
        {
            CertificadoDAO dao = new CertificadoDAO();
            // Both certificates share one CNPJ so the filters below match the pair. The NSU values
            // are zero-padded to the same width, so descending text order equals numeric order.
            Certificado primeiro = new Certificado { Nome = "CERT A", Cnpj = "98765432000110", UltimoNsuConsultado = "000000000000100", UF = "SP",
                                                     DataVencimento = Data, DiasRetroagir = 30, Observacao = "" }.Salvar<Certificado>();
            // ConsultarNFe and ConsultarNFCe are left unset here, so the expected true and false
            // in the next assertion check the defaults that saving and reading produce.
            Certificado segundo = new Certificado { Nome = "CERT B", Cnpj = "98765432000110", UltimoNsuConsultado = "000000000000200",
                                                    ConsultarCTe = true, AvisarVencimentoCertificado = true, DiasAvisoAntecedenciaCertificado = 15,
                                                    EmailEnvio = "fiscal@teste.com", SenhaCertificado = "1234", CaminhoCertificado = @"C:\cert.pfx" }.Salvar<Certificado>();
            Assert.Equal(new object[] { "CERT B", true, false, true, true, 15, "fiscal@teste.com", "1234", @"C:\cert.pfx" },
                         new object[] { segundo.Nome, segundo.ConsultarNFe, segundo.ConsultarNFCe, segundo.ConsultarCTe, segundo.AvisarVencimentoCertificado,
                                        segundo.DiasAvisoAntecedenciaCertificado, segundo.EmailEnvio, segundo.SenhaCertificado, segundo.CaminhoCertificado });

            // After this update primeiro holds 300 against segundo's 200, so ordering by
            // ultimo_nsu_consultado descending with a limit of 1 must now return primeiro even
            // though segundo was inserted later.
            primeiro.UltimoNsuConsultado = "000000000000300";
            primeiro.Salvar<Certificado>();
            Certificado ultimo = dao.SelecionarUltimoNSU(" cnpj = '98765432000110'", "ultimo_nsu_consultado desc", 1);
            Assert.Equal(new object[] { primeiro.Id, "000000000000300", Data, 30, "SP" },
                         new object[] { ultimo.Id, ultimo.UltimoNsuConsultado, ultimo.DataVencimento, ultimo.DiasRetroagir, ultimo.UF });
            // The filter text is passed as given, with its leading space, and both rows match the
            // shared CNPJ.
            Assert.Equal(2, dao.Listar<Certificado>(" cnpj = '98765432000110'").Count);
            // An empty filter covers the whole table. Ordering by id descending returns the latest
            // insert, which is segundo, because the database was dropped and rebuilt for the
            // collection.
            Assert.Equal(segundo.Id, dao.SelecionarUltimoNSU("", "id desc", 1).Id);
            // The ids are sorted before the comparison because the order ListarObjetos returns is
            // not relied on.
            Assert.Equal(new[] { primeiro.Id, segundo.Id }, dao.ListarObjetos(" cnpj = '98765432000110'").Cast<Certificado>().Select(c => c.Id).OrderBy(i => i));

            // With segundo gone, Selecionar on the same filter has a single candidate left, so it
            // must return primeiro.
            segundo.Deletar<Certificado>();
            Assert.Equal(primeiro.Id, dao.Selecionar<Certificado>(" cnpj = '98765432000110'").Id);
            primeiro.Deletar<Certificado>();
            Assert.Empty(dao.Listar<Certificado>(" cnpj = '98765432000110'"));
        }

        [Fact]
        public void CaptchaLogComImagemInsereAtualizaListaEExclui()
        {
            CaptchaLogDAO dao = new CaptchaLogDAO();
            // The 500 bytes come from i * 7 wrapped into a byte (i = 40 gives 280, stored as 24),
            // so the content is not a plain 0..255 run.
            byte[] imagem = Enumerable.Range(0, 500).Select(i => (byte)(i * 7)).ToArray();
            CaptchaLog log = new CaptchaLog { TextoCaptcha = "AB12", ImagemCaptcha = imagem, MensagemErro = "captcha errado", ChaveAcessoConsultada = Chave,
                                              EmpresaCnpj = "12345678000195" }.Salvar<CaptchaLog>();
            Assert.Equal(imagem, log.ImagemCaptcha);
            log.DfeBaixado = true;
            // Saving with the image set to null must clear the stored image rather than keep the
            // earlier bytes; the read below expects null in that position.
            log.ImagemCaptcha = null;
            log.Salvar<CaptchaLog>();
            // Assert.Single fails if the id filter returns no rows or more than one, and returns
            // the single row for the field checks.
            CaptchaLog lido = Assert.Single(dao.Listar<CaptchaLog>(" captcha_log.id = " + log.Id));
            Assert.Equal(new object[] { "AB12", null, "captcha errado", Chave, "12345678000195", true },
                         new object[] { lido.TextoCaptcha, lido.ImagemCaptcha, lido.MensagemErro, lido.ChaveAcessoConsultada, lido.EmpresaCnpj, lido.DfeBaixado });
            log.Deletar<CaptchaLog>();
            Assert.Empty(dao.Listar<CaptchaLog>(" captcha_log.id = " + log.Id));
        }

        [Fact]
        public void DFeBaixadoEEventosInsereAtualizaListaSelecionaEExclui()
        {
            DFeBaixadosDAO dao = new DFeBaixadosDAO();
            // The document is saved before its events so that the first event can hold a reference
            // to it.
            DFeBaixados dfe = new DFeBaixados
            {
                NumeroDFe = "1234", RazaoSocialEmitente = "EMITENTE LTDA", CnpjEmitente = "12345678000195", UFEmitente = "SP", IEEmitente = "111",
                RazaoSocialDestinatario = "DESTINO SA", CnpjDestinatario = "98765432000110", UFDestinatario = "PR", IEDestinatario = "222",
                DataEmissao = Data, ChaveAcesso = Chave, ModeloDFe = "55", ValorDFe = 1234.56m, DataDownloadXml = Data.AddDays(1)
            }.Salvar<DFeBaixados>();

            DFeBaixadosEventoDAO daoEvento = new DFeBaixadosEventoDAO();
            // Only this event is linked to the document through DFeBaixado. The next one shares
            // the access key but has no link.
            DFeBaixadosEvento evento = new DFeBaixadosEvento { ChaveAcesso = Chave, TipoEvento = "210210", MensagemRetorno = "Ciencia da Operacao",
                                                               XmlRetorno = "<evento/>", DataHoraEvento = Data, DFeBaixado = dfe }.Salvar<DFeBaixadosEvento>();
            new DFeBaixadosEvento { ChaveAcesso = Chave, TipoEvento = "110111", DataHoraEvento = Data }.Salvar<DFeBaixadosEvento>();
            // The accented text checks that non-ASCII characters are written and read back
            // unchanged.
            evento.MensagemRetorno = "Ciência da Operação";
            evento.Salvar<DFeBaixadosEvento>();
            DFeBaixadosEvento lidoEvento = daoEvento.Selecionar<DFeBaixadosEvento>(string.Format(" chave_acesso = '{0}' AND tipo_evento = '210210'", Chave));
            // Reading the event also loads the linked document, since its RazaoSocialEmitente is
            // compared, not just its Id.
            Assert.Equal(new object[] { evento.Id, "Ciência da Operação", "<evento/>", Data, dfe.Id, "EMITENTE LTDA" },
                         new object[] { lidoEvento.Id, lidoEvento.MensagemRetorno, lidoEvento.XmlRetorno, lidoEvento.DataHoraEvento, lidoEvento.DFeBaixado.Id,
                                        lidoEvento.DFeBaixado.RazaoSocialEmitente });
            // Both events match the access key whether or not they are linked, so the count is 2.
            Assert.Equal(2, daoEvento.Listar<DFeBaixadosEvento>(string.Format(" chave_acesso = '{0}'", Chave)).Count);

            dfe.DfeCancelado = true;
            dfe.ValorDFe = 99.9m;
            dfe.Salvar<DFeBaixados>();
            // This Selecionar reads all document fields back after the second save; ValorDFe must
            // now be 99.9 and DfeCancelado true.
            DFeBaixados lido = dao.Selecionar<DFeBaixados>(string.Format(" chave_acesso = '{0}'", Chave));
            Assert.Equal(new object[] { "1234", "EMITENTE LTDA", "12345678000195", "SP", "111", "DESTINO SA", "98765432000110", "PR", "222", Data, "55", 99.9m, Data.AddDays(1), true },
                         new object[] { lido.NumeroDFe, lido.RazaoSocialEmitente, lido.CnpjEmitente, lido.UFEmitente, lido.IEEmitente, lido.RazaoSocialDestinatario,
                                        lido.CnpjDestinatario, lido.UFDestinatario, lido.IEDestinatario, lido.DataEmissao, lido.ModeloDFe, lido.ValorDFe,
                                        lido.DataDownloadXml, lido.DfeCancelado });
            // The document's Item list holds only the linked event. The unlinked event with the
            // same key is absent, so Item follows the link, not the access key.
            Assert.Equal(evento.Id, Assert.Single(lido.Item).Id);
            // SelecionarDFeBaixado expects the column qualified with the dfe_baixado table name.
            Assert.Equal(dfe.Id, dao.SelecionarDFeBaixado(" dfe_baixado.numero_dfe = '1234'").Id);

            // The linked event is deleted before the document it points to; afterwards the filter
            // on key and type finds nothing and returns null.
            evento.Deletar<DFeBaixadosEvento>();
            Assert.Null(daoEvento.Selecionar<DFeBaixadosEvento>(string.Format(" chave_acesso = '{0}' AND tipo_evento = '210210'", Chave)));
            dfe.Deletar<DFeBaixados>();
            Assert.Null(dao.SelecionarDFeBaixado(string.Format(" chave_acesso = '{0}'", Chave)));
        }

        [Fact]
        public void RelatorioCustomComInformacoesInsereAtualizaListaSelecionaEExclui()
        {
            RelatorioCustomDAO dao = new RelatorioCustomDAO();
            // AplicarEstiloRelGeral and ListarProdutoNovaPlanilha are left unset. The read below
            // expects false for the first and true for the second, which is set before the update.
            RelatorioCustom relatorio = new RelatorioCustom { NomeRelatorio = "NOTAS DO MES", NomePlanilhaGeral = "Geral", NomePlanilhaProdutos = "Produtos",
                                                              ListarProdutos = true, AplicarEstiloRelProd = true }.Salvar<RelatorioCustom>();
            RelatorioCustomInformacaoGeral geral = new RelatorioCustomInformacaoGeral
            {
                CampoLVL01 = "NFe", CampoLVL02 = "infNFe", CampoLVL03 = "emit", CampoLVL04 = "CNPJ", NomeCampo = "CNPJ", NomeColuna = "CNPJ Emitente",
                FormatacaoValorFixo = "@", OrdemID = 2, MostrarAbaProduto = true, RelCustom = relatorio
            }.Salvar<RelatorioCustomInformacaoGeral>();
            RelatorioCustomInformacaoProduto produto = new RelatorioCustomInformacaoProduto
            {
                CampoLVL01 = "det", CampoLVL02 = "prod", NomeCampo = "xProd", NomeColuna = "Produto", OrdemID = 1, ValorFixo = true, RelCustom = relatorio
            }.Salvar<RelatorioCustomInformacaoProduto>();

            // The report, the general field and the product field are each updated and saved
            // separately, so every table's update path runs once.
            relatorio.NomeRelatorio = "NOTAS DO ANO";
            relatorio.ListarProdutoNovaPlanilha = true;
            relatorio.Salvar<RelatorioCustom>();
            geral.NomeColuna = "CNPJ do Emitente";
            geral.Salvar<RelatorioCustomInformacaoGeral>();
            produto.OrdemID = 3;
            produto.Salvar<RelatorioCustomInformacaoProduto>();

            RelatorioCustom lido = Assert.Single(dao.Listar<RelatorioCustom>(" relatorio_custom.id = " + relatorio.Id));
            // The report is read back with its child lists filled from the two information tables.
            Assert.Equal(new object[] { "NOTAS DO ANO", "Geral", "Produtos", true, true, false, true },
                         new object[] { lido.NomeRelatorio, lido.NomePlanilhaGeral, lido.NomePlanilhaProdutos, lido.ListarProdutos, lido.ListarProdutoNovaPlanilha,
                                        lido.AplicarEstiloRelGeral, lido.AplicarEstiloRelProd });
            // The general field keeps ValorFixo at false, since it was never set, and its
            // RelCustom points back to the same report id.
            RelatorioCustomInformacaoGeral g = Assert.Single(lido.InformacoesGerais);
            Assert.Equal(new object[] { "NFe", "infNFe", "emit", "CNPJ", "CNPJ", "CNPJ do Emitente", "@", 2, true, false, relatorio.Id },
                         new object[] { g.CampoLVL01, g.CampoLVL02, g.CampoLVL03, g.CampoLVL04, g.NomeCampo, g.NomeColuna, g.FormatacaoValorFixo, g.OrdemID,
                                        g.MostrarAbaProduto, g.ValorFixo, g.RelCustom.Id });
            RelatorioCustomInformacaoProduto p = Assert.Single(lido.InformacoesProdutos);
            // The product field's report reference carries the updated name, so it reflects the
            // database after the report update, not the name at insert time.
            Assert.Equal(new object[] { "det", "prod", "xProd", "Produto", 3, true, "NOTAS DO ANO" },
                         new object[] { p.CampoLVL01, p.CampoLVL02, p.NomeCampo, p.NomeColuna, p.OrdemID, p.ValorFixo, p.RelCustom.NomeRelatorio });
            // SelecionarRelatorioCustom finds the report by its new name, which confirms that the
            // rename was stored.
            Assert.Equal("NOTAS DO ANO", dao.SelecionarRelatorioCustom(" relatorio_custom.nome_relatorio = 'NOTAS DO ANO'").NomeRelatorio);

            // Both child rows are deleted before their report.
            geral.Deletar<RelatorioCustomInformacaoGeral>();
            produto.Deletar<RelatorioCustomInformacaoProduto>();
            relatorio.Deletar<RelatorioCustom>();
            Assert.Null(dao.SelecionarRelatorioCustom(" relatorio_custom.id = " + relatorio.Id));
            // These filters are unqualified column names, which the child DAOs accept; both lists
            // must be empty once the report's fields are gone.
            Assert.Empty(new RelatorioCustomInformacaoGeralDAO().Listar<RelatorioCustomInformacaoGeral>("relatorio_custom_id = " + relatorio.Id));
            Assert.Empty(new RelatorioCustomInformacaoProdutoDAO().Listar<RelatorioCustomInformacaoProduto>("relatorio_custom_id = " + relatorio.Id));
        }

        [Fact]
        public void ScriptAdaptaBancoInsereAtualizaListaEExclui()
        {
            ScriptAdaptaBancoDAO dao = new ScriptAdaptaBancoDAO();
            // The script text is only stored as data in this table, never executed here.
            ScriptAdaptaBanco script = new ScriptAdaptaBanco { Autor = "SUPORTE", Motivo = "versao 42", Script = "ALTER TABLE cidade ADD x INT;",
                                                               DataCriacao = Data, DataInclusao = Data.AddHours(1) }.Salvar<ScriptAdaptaBanco>();
            script.Motivo = "versao 43";
            script.Salvar<ScriptAdaptaBanco>();
            // This DAO's filter uses the column name Id without a table prefix.
            ScriptAdaptaBanco lido = Assert.Single(dao.Listar<ScriptAdaptaBanco>(" Id = " + script.Id));
            Assert.Equal(new object[] { "SUPORTE", "versao 43", "ALTER TABLE cidade ADD x INT;", Data, Data.AddHours(1) },
                         new object[] { lido.Autor, lido.Motivo, lido.Script, lido.DataCriacao, lido.DataInclusao });
            // Deleting the row leaves the same id filter empty.
            script.Deletar<ScriptAdaptaBanco>();
            Assert.Empty(dao.Listar<ScriptAdaptaBanco>(" Id = " + script.Id));
        }
    }
}
