/*
 * Builds the fresh test database once for the "Banco" collection and checks the core tables: the
 * initial schema and default users, users, user groups, cities, companies with an address and the
 * configuration record. BancoNovo drops the program's database, then calls the program's own
 * preparation, so the schema and seed rows come from the program's start-up code. Logar rebuilds
 * the test configuration and loads a user into AppInfo.UsuarioLogado, which saves use to stamp who
 * inserted or changed a row. Tests share one database and may run in any order, so counts are
 * taken relative to a value read first.
 */
using System;
using System.Linq;
using MySql.Data.MySqlClient;
using DalneBex.DB;
using DalneBex.Modelos;
using DalneBex.ModelosDAO;
using DalneBex.Utilitarios;
using Xunit;

namespace DalneBex.Tests
{
    /// <summary>
    /// Banco novo para a coleção: apaga o banco do programa e o prepara pelo início do programa.
    /// </summary>
    public class BancoNovo
    {
        /// <summary>
        /// xUnit creates this fixture once for the collection: the configuration must be set before
        /// the drop because the database name comes from AppInfo.Configuracao.Db_nome.
        /// </summary>
        public BancoNovo()
        {
            Apoio.ConfigurarBanco();
            // The drop runs on the ConexaoSemBanco connection, so it does not need the database
            // that it removes.
            Executar(new ConexaoDB().ConexaoSemBanco, "DROP DATABASE IF EXISTS " + AppInfo.Configuracao.Db_nome);
            // PrepararBanco then recreates the database with its tables and default users, the
            // same steps the program takes when it starts.
            ConexaoDB.PrepararBanco();
        }

        /// <summary>
        /// The connection passed in is disposed when this returns, so callers must hand over a new
        /// one. ExecuteScalar yields the first column of the first row, or null for a statement
        /// such as DROP that returns no rows.
        /// </summary>
        public static object Executar(MySqlConnection conexao, string sql)
        {
            using (conexao)
            {
                conexao.Open();
                return new MySqlCommand(sql, conexao).ExecuteScalar();
            }
        }

        /// <summary>
        /// Runs on a new connection to the program's database, for single-value queries such as
        /// counts.
        /// </summary>
        public static object Consultar(string sql)
        {
            return Executar(new ConexaoDB().Conexao, sql);
        }

        /// <summary>
        /// Configuração de teste e usuário logado lido do banco, como o login do programa faria.
        /// </summary>
        public static Usuario Logar(string login)
        {
            // Replacing the configuration first lets the user lookup connect; the login is placed
            // inside the filter text as given.
            Apoio.ConfigurarBanco();
            AppInfo.UsuarioLogado = new UsuarioDAO().GetUsuario(string.Format(" usuario.Login = '{0}'", login));
            return AppInfo.UsuarioLogado;
        }
    }

    /// <summary>
    /// Ties the "Banco" name to the BancoNovo fixture, so every class marked [Collection("Banco")]
    /// shares one instance and does not run in parallel with the others.
    /// </summary>
    [CollectionDefinition("Banco")]
    public class ColecaoBanco : ICollectionFixture<BancoNovo>
    {
    }

    [Collection("Banco")]
    public class BancoDadosTestes
    {
        /// <summary>
        /// Made again with each test instance, since xUnit creates the class for every test.
        /// </summary>
        private readonly UsuarioDAO daoUsuario = new UsuarioDAO();

        /// <summary>
        /// Runs before each test, so a test that switches AppInfo.UsuarioLogado cannot leave
        /// another user logged in for the next one.
        /// </summary>
        public BancoDadosTestes()
        {
            BancoNovo.Logar("ADMIN");
        }

        [Fact]
        public void InicioCriaBancoTabelasEUsuariosPadraoESegundoInicioNaoMudaNada()
        {
            // The program's schema must hold exactly 14 tables after preparation; the count comes
            // back as a long, hence Convert.ToInt64.
            Assert.Equal(14L, Convert.ToInt64(BancoNovo.Consultar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = '" + AppInfo.Configuracao.Db_nome + "'")));
            Usuario supervisor = daoUsuario.GetUsuario(" usuario.Login = 'SUPERVISOR'");
            // The supervisor's stored password must equal the output of Utilitario.Criptografar,
            // so passwords are kept in that form.
            Assert.Equal(Utilitario.Criptografar("SENHA_SUPERVISOR_PLACEHOLDER"), supervisor.Senha);
            Assert.Equal("APLICAÇÃO", supervisor.GrupoUsuario.Nome);
            // Finding ADMIN by login and by the encrypted form of "ADMIN" checks the default admin
            // password.
            Usuario admin = daoUsuario.GetUsuario(string.Format(" usuario.Login = 'ADMIN' AND usuario.Senha = '{0}'", Utilitario.Criptografar("ADMIN")));
            Assert.Equal("ADMINISTRADOR", admin.Nome);
            Assert.Equal("ADMINISTRAÇÃO", admin.GrupoUsuario.Nome);

            // CHECKSUM TABLE returns one row per table, each with the table name and its checksum,
            // so both seeded tables are covered.
            string somas = "CHECKSUM TABLE usuario, grupo_usuario";
            string antes = string.Join(";", Soma(somas));
            // A second preparation must open no dialog, which Apoio.Dialogos reports as an empty
            // list, and must leave both checksums unchanged; together these show that the start-up
            // step can be repeated.
            Assert.Empty(Apoio.Dialogos(ConexaoDB.PrepararBanco));
            Assert.Equal(antes, string.Join(";", Soma(somas)));
        }

        /// <summary>
        /// The result array has room for two rows, matching the two tables named in the statement;
        /// each entry reads as "name=checksum".
        /// </summary>
        private static string[] Soma(string sql)
        {
            using (MySqlConnection conexao = new ConexaoDB().Conexao)
            {
                conexao.Open();
                MySqlDataReader dados = new MySqlCommand(sql, conexao).ExecuteReader();
                string[] linhas = new string[2];
                for (int i = 0; dados.Read(); i++)
                    linhas[i] = dados[0] + "=" + dados[1];
                return linhas;
            }
        }

        [Fact]
        public void UsuarioInsereAtualizaTrocaSenhaListaEExclui()
        {
            // The admin's group is borrowed so the update below can move the new user into an
            // existing group.
            GrupoUsuario grupo = daoUsuario.GetUsuario(" usuario.Login = 'ADMIN'").GrupoUsuario;
            // Salvar receives the plain password and the returned object holds its encrypted form,
            // which the next assertion checks.
            Usuario usuario = new Usuario { Nome = "MARIA", Login = "MARIA", Senha = "segredo", Observacao = "" }.Salvar<Usuario>();
            Assert.Equal(Utilitario.Criptografar("segredo"), usuario.Senha);
            Assert.Equal(usuario.Id, daoUsuario.GetUsuario(string.Format(" usuario.Login = 'MARIA' AND usuario.Senha = '{0}'", Utilitario.Criptografar("segredo"))).Id);

            usuario.Nome = "MARIA SILVA";
            usuario.GrupoUsuario = grupo;
            usuario.Salvar<Usuario>();
            // GetUsuarioRegistro reads by id; with the default argument the group is loaded, while
            // passing false below leaves GrupoUsuario null.
            Usuario lido = daoUsuario.GetUsuarioRegistro(usuario.Id);
            Assert.Equal("MARIA SILVA", lido.Nome);
            // The change keeps who changed it and when.
            Assert.Equal(AppInfo.UsuarioLogado.Id + " - ADMIN", lido.LoginUsuarioAlteracao);
            Assert.Equal(DateTime.Today, lido.DataAlteracao.Date);
            Assert.Equal(grupo.Id, lido.GrupoUsuario.Id);
            Assert.Null(daoUsuario.GetUsuarioRegistro(usuario.Id, false).GrupoUsuario);

            // AtualizarSenha takes the value already encrypted by the caller, and it returns true
            // after the update.
            lido.Senha = Utilitario.Criptografar("nova");
            Assert.True(daoUsuario.AtualizarSenha(lido));
            Assert.NotNull(daoUsuario.GetUsuario(string.Format(" usuario.Id = {0} AND usuario.Senha = '{1}'", usuario.Id, Utilitario.Criptografar("nova"))));

            // Listing with a null filter returns every user except SUPERVISOR, and an explicit
            // filter on that login also comes back empty, so this user stays hidden from listings.
            var logins = daoUsuario.Listar<Usuario>(null).Select(u => u.Login).ToList();
            Assert.Contains("MARIA", logins);
            Assert.Contains("ADMIN", logins);
            Assert.DoesNotContain("SUPERVISOR", logins);
            Assert.Empty(daoUsuario.Listar<Usuario>(" usuario.Login = 'SUPERVISOR'"));
            Assert.Single(daoUsuario.Listar<Usuario>(" usuario.Login = 'MARIA'"));

            // Deletar returns null here, and afterwards the id no longer finds a row.
            Assert.Null(usuario.Deletar<Usuario>());
            Assert.Null(daoUsuario.GetUsuarioRegistro(usuario.Id));
        }

        [Fact]
        public void LoginRepetidoDaMensagemDeJaCadastrado()
        {
            Usuario repetido = null;
            // No responder is given, so Apoio closes the dialog with its accept button's result
            // (or OK). Salvar returns null for the duplicate login, and exactly one dialog carries
            // the message.
            var dialogos = Apoio.Dialogos(() => repetido = new Usuario { Nome = "OUTRO", Login = "ADMIN", Senha = "x" }.Salvar<Usuario>());
            Assert.Null(repetido);
            Assert.Contains("Usuário já cadastrado.", Assert.Single(dialogos));
        }

        [Fact]
        public void UsuarioReferenciadoFicaInativoEmVezDeExcluido()
        {
            // A new user becomes the logged-in one, so the city saved next records this user,
            // which gives the user a reference.
            Usuario usuario = new Usuario { Nome = "JOSE", Login = "JOSE", Senha = "x" }.Salvar<Usuario>();
            AppInfo.UsuarioLogado = usuario;
            new Cidade { Nome = "CAMPINAS", Uf = "SP", CodigoIbge = 3509502, Observacao = "" }.Salvar<Cidade>();
            // ADMIN must be logged in again before the delete, so the deletion is done by another
            // user than the one being deleted.
            BancoNovo.Logar("ADMIN");

            // The single dialog warns that the user will become inactive. Accepting it leaves the
            // row in place with Inativo set, instead of removing it.
            var dialogos = Apoio.Dialogos(() => usuario.Deletar<Usuario>());
            Assert.Contains("tornará um usuário inativo", Assert.Single(dialogos));
            Assert.True(daoUsuario.GetUsuarioRegistro(usuario.Id).Inativo);
        }

        [Fact]
        public void GrupoUsuarioInsereAtualizaListaEExclui()
        {
            GrupoUsuarioDAO dao = new GrupoUsuarioDAO();
            GrupoUsuario grupo = new GrupoUsuario { Nome = "FISCAL", Observacao = "" }.Salvar<GrupoUsuario>();
            // The inclusion stamp ends with the logged-in login, with the user id before it, as in
            // "id - ADMIN".
            Assert.Equal("ADMIN", grupo.LoginUsuarioInlcusao.Split(' ').Last());
            grupo.Nome = "FISCAL SP";
            grupo.Salvar<GrupoUsuario>();
            Assert.Equal("FISCAL SP", dao.GetGrupoUsuario(string.Format(" grupo_usuario.id = {0}", grupo.Id)).Nome);

            var nomes = dao.Listar<GrupoUsuario>(null).Select(g => g.Nome).ToList();
            Assert.Contains("FISCAL SP", nomes);
            // As with SUPERVISOR for users, the APLICAÇÃO group is left out of listings.
            Assert.DoesNotContain("APLICAÇÃO", nomes);

            grupo.Deletar<GrupoUsuario>();
            Assert.Null(dao.GetGrupoUsuario(string.Format(" grupo_usuario.id = {0}", grupo.Id)));

            // A group saved without an observation is read back and listed like any other; one
            // with no name yet shows as empty.
            Assert.Equal("", new GrupoUsuario().ToString());
            GrupoUsuario semObservacao = new GrupoUsuario { Nome = "SEM OBSERVACAO" }.Salvar<GrupoUsuario>();
            Assert.Equal("SEM OBSERVACAO", semObservacao.Nome);
            Assert.Contains("SEM OBSERVACAO", dao.Listar<GrupoUsuario>(null).Select(g => g.Nome));
            Assert.Contains("SEM OBSERVACAO", dao.ListarObjetos(null).Select(g => g.ToString()));
            semObservacao.Deletar<GrupoUsuario>();
        }

        [Fact]
        public void CidadeInsereAtualizaFiltraContaEExclui()
        {
            CidadeDAO dao = new CidadeDAO();
            // The count is taken first because other tests add cities to the shared database; from
            // then on only the difference is checked.
            int antes = dao.VerificarTemCidade();
            Cidade cidade = new Cidade { Nome = "SÃO JOSÉ DOS CAMPOS", Uf = "SP", CodigoIbge = 3549904, Observacao = "" }.Salvar<Cidade>();
            Assert.Equal("SÃO JOSÉ DOS CAMPOS", cidade.Nome);
            Assert.Equal(antes + 1, dao.VerificarTemCidade());

            cidade.Nome = "SÃO JOSÉ DOS PINHAIS";
            cidade.Uf = "PR";
            cidade.CodigoIbge = 4125506;
            cidade.Salvar<Cidade>();
            // The city is found by its new IBGE code, which confirms that the update changed the
            // code along with the name and UF.
            Cidade lida = dao.Selecionar<Cidade>(" cidade.codigo_ibge = 4125506");
            Assert.Equal(new object[] { "SÃO JOSÉ DOS PINHAIS", "PR", cidade.Id }, new object[] { lida.Nome, lida.Uf, lida.Id });
            // After the rename only this city starts with "SÃO JOSÉ", so the LIKE filter matches
            // one row.
            Assert.Single(dao.Listar<Cidade>(" cidade.nome LIKE 'SÃO JOSÉ%'"));

            cidade.Deletar<Cidade>();
            Assert.Null(dao.Selecionar<Cidade>(" cidade.id = " + cidade.Id));
            // The count returns to its starting value once the city is deleted.
            Assert.Equal(antes, dao.VerificarTemCidade());

            // A city without an observation is listed.
            Cidade semObservacao = new Cidade { Nome = "SEM OBSERVACAO", Uf = "SP", CodigoIbge = 1 }.Salvar<Cidade>();
            // Listar and ListarObjetos must each return the row saved without an observation.
            Assert.Single(dao.Listar<Cidade>(" cidade.id = " + semObservacao.Id));
            Assert.Single(dao.ListarObjetos(" cidade.id = " + semObservacao.Id));
            semObservacao.Deletar<Cidade>();
        }

        [Fact]
        public void EmpresaComEnderecoECidadeInsereAtualizaEExclui()
        {
            Cidade cidade = new Cidade { Nome = "CURITIBA", Uf = "PR", CodigoIbge = 4106902, Observacao = "" }.Salvar<Cidade>();
            // The CNPJ is saved with its punctuation and read back as "12345678000195", so only
            // its digits are stored; the filter on cnpj_cpf below also uses the digits.
            Empresa empresa = new Empresa
            {
                CpfCnpj = "12.345.678/0001-95", IncricaoEstadual = "1234567890", IncricaoMunicipal = "998877",
                RazaoSocial = "COMERCIO DE TESTE LTDA", NomeFantasia = "TESTE", Observacao = "matriz"
            };
            // The address lives inside the company object and is saved with it in the same Salvar
            // call, together with its city reference.
            empresa.Endereco.Logradouro = "RUA XV DE NOVEMBRO";
            empresa.Endereco.Numero = "100";
            empresa.Endereco.Bairro = "CENTRO";
            empresa.Endereco.Cidade = cidade;
            empresa.Endereco.Uf = "PR";
            empresa.Endereco.Complemento = "SALA 2";
            empresa.Endereco.Cep = "80020-310";
            empresa.Endereco.Telefone = "(41) 3333-4444";
            empresa = empresa.Salvar<Empresa>();

            EmpresaDAO dao = new EmpresaDAO();
            Empresa lida = dao.Selecionar<Empresa>(" empresa.id = " + empresa.Id);
            // The read fills the address and its city, whose name is compared, not only its id.
            Assert.Equal(new object[] { "12345678000195", "1234567890", "998877", "COMERCIO DE TESTE LTDA", "TESTE", "matriz" },
                         new object[] { lida.CpfCnpj, lida.IncricaoEstadual, lida.IncricaoMunicipal, lida.RazaoSocial, lida.NomeFantasia, lida.Observacao });
            Assert.Equal(new object[] { "RUA XV DE NOVEMBRO", "100", "CENTRO", "CURITIBA", "PR", "SALA 2", "80020-310", "(41) 3333-4444" },
                         new object[] { lida.Endereco.Logradouro, lida.Endereco.Numero, lida.Endereco.Bairro, lida.Endereco.Cidade.Nome,
                                        lida.Endereco.Uf, lida.Endereco.Complemento, lida.Endereco.Cep, lida.Endereco.Telefone });

            lida.RazaoSocial = "COMERCIO ALTERADO LTDA";
            // Clearing the city and saving must store no city, so the next read gives a null
            // Cidade, not the old one.
            lida.Endereco.Cidade = null;
            lida.Salvar<Empresa>();
            lida = dao.Selecionar<Empresa>(" cnpj_cpf = '12345678000195'");
            Assert.Equal("COMERCIO ALTERADO LTDA", lida.RazaoSocial);
            Assert.Null(lida.Endereco.Cidade);

            lida.Deletar<Empresa>();
            Assert.Null(dao.Selecionar<Empresa>(" empresa.id = " + empresa.Id));
        }

        [Fact]
        public void ConfiguracaoComEnderecoLogoEVersaoInsereAtualizaEExclui()
        {
            Cidade cidade = new Cidade { Nome = "SANTOS", Uf = "SP", CodigoIbge = 3548500, Observacao = "" }.Salvar<Cidade>();
            // The logo is 3000 bytes, with (byte)i repeating 0..255, so a blob longer than 255
            // bytes is checked.
            byte[] logo = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            // VersaoDB takes AppInfo.VersaoBancoDados, and the read expects 41, so that assertion
            // holds only while that constant is 41.
            Configuracao config = new Configuracao
            {
                CnpjCpf = "11222333000181", IeRg = "111222333444", Im = "5566", RazaoSocial = "EMPRESA CONFIG LTDA", NomeFantasia = "CONFIG",
                Licenca = "LICENCA-TESTE", LogoEmpresa = logo, VersaoDB = AppInfo.VersaoBancoDados, LocalSalvamentoXML = @"C:\XML",
                DiasAvisoAnteVencCertSemCad = 30, Observacao = "obs"
            };
            config.Endereco.Logradouro = "AV ANA COSTA";
            config.Endereco.Numero = "50";
            config.Endereco.Bairro = "GONZAGA";
            config.Endereco.Cidade = cidade;
            config.Endereco.Uf = "SP";
            config.Endereco.Complemento = "";
            config.Endereco.Cep = "11060-000";
            config.Endereco.Telefone = "(13) 3222-1111";
            config = config.Salvar<Configuracao>();

            ConfiguracaoDAO dao = new ConfiguracaoDAO();
            Configuracao lida = dao.Selecionar<Configuracao>(" configuracao.id = " + config.Id);
            // Inativo is never set before the first save and reads back as false.
            Assert.Equal(new object[] { "11222333000181", "111222333444", "5566", "EMPRESA CONFIG LTDA", "CONFIG", "LICENCA-TESTE", 41, @"C:\XML", 30, "obs", false },
                         new object[] { lida.CnpjCpf, lida.IeRg, lida.Im, lida.RazaoSocial, lida.NomeFantasia, lida.Licenca, lida.VersaoDB,
                                        lida.LocalSalvamentoXML, lida.DiasAvisoAnteVencCertSemCad, lida.Observacao, lida.Inativo });
            Assert.Equal(new object[] { "AV ANA COSTA", "50", "GONZAGA", cidade.Id, "SP", "11060-000", "(13) 3222-1111" },
                         new object[] { lida.Endereco.Logradouro, lida.Endereco.Numero, lida.Endereco.Bairro, lida.Endereco.Cidade.Id,
                                        lida.Endereco.Uf, lida.Endereco.Cep, lida.Endereco.Telefone });
            Assert.Equal(logo, lida.LogoEmpresa);

            // The version, the logo and Inativo all change in one update; the smaller three-byte
            // logo must replace the old one completely.
            lida.VersaoDB = 42;
            lida.LogoEmpresa = new byte[] { 1, 2, 3 };
            lida.Inativo = true;
            lida.Salvar<Configuracao>();
            lida = dao.Selecionar<Configuracao>(" configuracao.id = " + config.Id);
            Assert.Equal(42, lida.VersaoDB);
            Assert.Equal(new byte[] { 1, 2, 3 }, lida.LogoEmpresa);
            Assert.True(lida.Inativo);

            // Deleting the configuration leaves nothing under its id; the city saved at the start
            // is left in place.
            lida.Deletar<Configuracao>();
            Assert.Null(dao.Selecionar<Configuracao>(" configuracao.id = " + config.Id));
        }
    }
}
