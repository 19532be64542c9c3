namespace DalneBex.Properties {

  /// <summary>
  ///   Uma classe de recurso de tipo de alta segurança, para pesquisar cadeias de caracteres localizadas etc.
  /// </summary>
  // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
  // através de uma ferramenta como ResGen ou Visual Studio.
  // Para adicionar ou remover um membro, edite o arquivo .ResX e execute ResGen novamente
  // com a opção /str, ou recrie o projeto do VS.
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public class Resources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources() {
    }
    
    /// <summary>
    ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager {
      get {
        if ((resourceMan == null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DalneBex.Properties.Resources", typeof(Resources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }
    
    /// <summary>
    ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
    ///   pesquisas de recursos que usam essa classe de recurso de tipo de alta segurança.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }
    
    public static string AdaptarBancoDeDados {
      get {
        return ResourceManager.GetString("AdaptarBancoDeDados", resourceCulture);
      }
    }
    
    public static string ConsultaAvisoObrigacao {
      get {
        return ResourceManager.GetString("ConsultaAvisoObrigacao", resourceCulture);
      }
    }
    
    public static string CreateAcessoMenu {
      get {
        return ResourceManager.GetString("CreateAcessoMenu", resourceCulture);
      }
    }
    
    public static string CreateCargoFuncionario {
      get {
        return ResourceManager.GetString("CreateCargoFuncionario", resourceCulture);
      }
    }
    
    public static string CreateCertificado {
      get {
        return ResourceManager.GetString("CreateCertificado", resourceCulture);
      }
    }
    
    public static string CreateCidade {
      get {
        return ResourceManager.GetString("CreateCidade", resourceCulture);
      }
    }
    
    public static string CreateConfiguracao {
      get {
        return ResourceManager.GetString("CreateConfiguracao", resourceCulture);
      }
    }
    
    public static string CreateConstraints {
      get {
        return ResourceManager.GetString("CreateConstraints", resourceCulture);
      }
    }
    
    public static string CreateDFeBaixado {
      get {
        return ResourceManager.GetString("CreateDFeBaixado", resourceCulture);
      }
    }
    
    public static string CreateEmpresa {
      get {
        return ResourceManager.GetString("CreateEmpresa", resourceCulture);
      }
    }
    
    public static string CreateFeriado {
      get {
        return ResourceManager.GetString("CreateFeriado", resourceCulture);
      }
    }
    
    public static string CreateFuncionario {
      get {
        return ResourceManager.GetString("CreateFuncionario", resourceCulture);
      }
    }
    
    public static string CreateGrupoObrigacao {
      get {
        return ResourceManager.GetString("CreateGrupoObrigacao", resourceCulture);
      }
    }
    
    public static string CreateGrupoUsuario {
      get {
        return ResourceManager.GetString("CreateGrupoUsuario", resourceCulture);
      }
    }
    
    public static string CreateLogCaptcha {
      get {
        return ResourceManager.GetString("CreateLogCaptcha", resourceCulture);
      }
    }
    
    public static string CreateMenu {
      get {
        return ResourceManager.GetString("CreateMenu", resourceCulture);
      }
    }
    
    public static string CreateObrigacao {
      get {
        return ResourceManager.GetString("CreateObrigacao", resourceCulture);
      }
    }
    
    public static string CreatePerfilPerfilItem {
      get {
        return ResourceManager.GetString("CreatePerfilPerfilItem", resourceCulture);
      }
    }
    
    public static string CreateRegimeEmpresa {
      get {
        return ResourceManager.GetString("CreateRegimeEmpresa", resourceCulture);
      }
    }
    
    public static string CreateRelatorioCustomizado {
      get {
        return ResourceManager.GetString("CreateRelatorioCustomizado", resourceCulture);
      }
    }
    
    public static string CreateRetornoWS {
      get {
        return ResourceManager.GetString("CreateRetornoWS", resourceCulture);
      }
    }
    
    public static string CreateScriptAdaptacao {
      get {
        return ResourceManager.GetString("CreateScriptAdaptacao", resourceCulture);
      }
    }
    
    public static string CreateUsuario {
      get {
        return ResourceManager.GetString("CreateUsuario", resourceCulture);
      }
    }
    
    public static byte[] ExmploArquivoAdaptacao {
      get {
        object obj = ResourceManager.GetObject("ExmploArquivoAdaptacao", resourceCulture);
        return ((byte[])(obj));
      }
    }
    
    /// <summary>
    ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap filtrar_periodo {
      get {
        object obj = ResourceManager.GetObject("filtrar_periodo", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    public static string FiltroArquivoCertificadoDigital {
      get {
        return ResourceManager.GetString("FiltroArquivoCertificadoDigital", resourceCulture);
      }
    }
    
    public static string FiltroArquivoNFeDANFE {
      get {
        return ResourceManager.GetString("FiltroArquivoNFeDANFE", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap info_16x16 {
      get {
        object obj = ResourceManager.GetObject("info_16x16", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    /// <summary>
    ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap information_bola_azul {
      get {
        object obj = ResourceManager.GetObject("information_bola_azul", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    /// <summary>
    ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap logotipo_welletra {
      get {
        object obj = ResourceManager.GetObject("logotipo_welletra", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    /// <summary>
    ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap welletra_img_app {
      get {
        object obj = ResourceManager.GetObject("welletra_img_app", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    /// <summary>
    ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap welletra_new {
      get {
        object obj = ResourceManager.GetObject("welletra_new", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    /// <summary>
    ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap question_bola_azul {
      get {
        object obj = ResourceManager.GetObject("question_bola_azul", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    /// <summary>
    ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap thumbs_down {
      get {
        object obj = ResourceManager.GetObject("thumbs_down", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    /// <summary>
    ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap thumbs_up {
      get {
        object obj = ResourceManager.GetObject("thumbs_up", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    public static string validacaoCNPJ {
      get {
        return ResourceManager.GetString("validacaoCNPJ", resourceCulture);
      }
    }
    
    public static string validacaoCPF {
      get {
        return ResourceManager.GetString("validacaoCPF", resourceCulture);
      }
    }
    
    public static string validacaoDocumentoInvalido {
      get {
        return ResourceManager.GetString("validacaoDocumentoInvalido", resourceCulture);
      }
    }
    
    public static string validacaoModeloNaoDisponivel {
      get {
        return ResourceManager.GetString("validacaoModeloNaoDisponivel", resourceCulture);
      }
    }
    
    public static string validacaoPreechimentoZerado {
      get {
        return ResourceManager.GetString("validacaoPreechimentoZerado", resourceCulture);
      }
    }
    
    public static string validacaoPreenchimento {
      get {
        return ResourceManager.GetString("validacaoPreenchimento", resourceCulture);
      }
    }
    
    public static string validacaoPreenchimentoIncorreto {
      get {
        return ResourceManager.GetString("validacaoPreenchimentoIncorreto", resourceCulture);
      }
    }
    
    public static string validacaoValorMenor {
      get {
        return ResourceManager.GetString("validacaoValorMenor", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap warning_azul {
      get {
        object obj = ResourceManager.GetObject("warning_azul", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
  }
}
