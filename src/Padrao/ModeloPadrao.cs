/*
 * Base class for the persisted models. The constructor records the short runtime type name and,
 * when the subclass carries a DadosDB attribute, its table name. Audit fields for inclusion and
 * change, an edit lock and an inactive flag are held here for every model. Salvar and Deletar are
 * virtual and do nothing here, and subclasses override them to call their DAO. The IConvertible
 * implementation lets subclasses pass DAO results through Convert.ChangeType to a generic T: class
 * types come back as the same instance, and most primitive targets throw.
 */
using System;
using System.Reflection;
using DalneBex.DB;
using DadosDB = DalneBex.DB.DadosDBAttribute;
using DalneBex.Utilitarios;
using DalneBex.Modelos;

namespace DalneBex.Padrao
{
    public class ModeloPadrao : IConvertible
    {
        #region Atributos
        private int _Id;
        private string _nomeModelo;
        private string _observacao;
        private bool _inativo;

        private DateTime _dataInclusao;
        private DateTime _dataAlteracao;
        private Usuario _usuarioInclusao;
        private Usuario _usuarioAlteracao;
        private ModeloPadrao _this = null;
        private int? _LockEdition;
        private string _Usuario;
        
        #endregion


        #region Builders

        public ModeloPadrao()
        {
            // GetType returns the runtime type even inside the base constructor, so a subclass
            // gets its own name: "DalneBex.Modelos.CaptchaLog" becomes "CaptchaLog".
            string[] nome_classe = this.GetType().FullName.Split('.');
            _nomeModelo = nome_classe[nome_classe.Length-1];
            // GetDadosDB looks only at the attribute declared on the runtime type, so a model
            // without DadosDB leaves nome_tabela_banco_dados null.
            var dadosDB = GetDadosDB();
            if (dadosDB != null)
                nome_tabela_banco_dados = dadosDB.NomeTabela;
        }

        ~ModeloPadrao()
        {
        }

        #endregion

        #region Propriedades

        public int Id { get { return _Id; } set { _Id = value; } }
        public string NomeModelo { get { return _nomeModelo; } }

        /// <summary>
        /// The constructor fills this from DadosDB, for example "captcha_log" for CaptchaLog. The
        /// public setter lets callers replace it later.
        /// </summary>
        public string nome_tabela_banco_dados { get; set; }

        public DateTime DataInclusao { get { return _dataInclusao; } set { _dataInclusao = value; } }
        public DateTime DataAlteracao { get { return _dataAlteracao; } set { _dataAlteracao = value; } }
        public Usuario UsuarioInclusao { get { return _usuarioInclusao; } set { _usuarioInclusao = value; } }
        public Usuario UsuarioAlteracao { get { return _usuarioAlteracao; } set { _usuarioAlteracao = value; } }
        public string Observacao { get { return _observacao; } set { _observacao = value; } }
        public bool Inativo { get { return _inativo; } set { _inativo = value; } }
        /// <summary>
        /// The getter returns the instance itself.
        /// </summary>
        public ModeloPadrao This { get { return this; } set { this._this = this; } }
        public int? LockEdition { get { return _LockEdition; } set { _LockEdition = value; } }
        public string Usuario { get { return _Usuario; } set { _Usuario = value; } }
        public string LoginUsuarioInlcusao { get; set; }
        public string LoginUsuarioAlteracao { get; set; }
        #endregion

        #region Métodos

        public DadosDB GetDadosDB()
        {
            Type objGenerico = this.GetType();
            // Because inherit is false, an attribute on a parent class is not seen; a subclass of
            // CaptchaLog without its own DadosDB gets null here.
            var dadosDBs = objGenerico.GetCustomAttributes(typeof(DadosDB), false);
            if (dadosDBs.Length > 0)
                return dadosDBs[0] as DadosDB;
            return null;
        }
        public override string ToString()
        {
            // Models with a "Nome" property display that property's value, empty while it is null.
            // Models without one display their Id, for example "0" before the first save.
            return GetType().GetProperty("Nome") == null ? Id.ToString() : Convert.ToString(GetType().GetProperty("Nome").GetValue(this, null));
        }
        /// <summary>
        /// The base versions persist nothing and return default(T), which is null for a class type
        /// and 0 for int. Models override them to call their DAO, as CaptchaLog does.
        /// </summary>
        public virtual T Salvar<T>()
        {
            return default(T);
        }
        public virtual T Deletar<T>()
        {
            return default(T);
        }
        #endregion
        #region ToType

        /// <summary>
        /// The members below serve Convert.ChangeType on models. GetTypeCode is not supported and
        /// throws NotSupportedException.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            throw new NotSupportedException();
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public char ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public byte ToByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public short ToInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// This is the only numeric conversion that does not throw: every instance converts to 0,
        /// so Convert.ChangeType(model, typeof(int)) gives 0.
        /// </summary>
        public int ToInt32(IFormatProvider provider)
        {
            return 0;
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public long ToInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public float ToSingle(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public double ToDouble(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Convert.ToString(model, provider) and the String case of ToType get an empty string
        /// here, unlike the parameterless ToString above.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            return "";
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // Dispatches on the target's TypeCode. The Object case covers every class type other
            // than string, so a conversion to CaptchaLog or ModeloPadrao returns this same
            // instance; the caller's cast to T still fails if the instance is not of that type.
            // DBNull and Empty fall through to default and throw with the type name.
            switch (Type.GetTypeCode(conversionType))
            {
                case TypeCode.Boolean:
                    return ToBoolean(null);
                case TypeCode.Byte:
                    return ToByte(null);
                case TypeCode.Char:
                    return ToChar(null);
                case TypeCode.DateTime:
                    return ToDateTime(null);
                case TypeCode.Decimal:
                    return ToDecimal(null);
                case TypeCode.Double:
                    return ToDouble(null);
                case TypeCode.Int16:
                    return ToInt16(null);
                case TypeCode.Int32:
                    return ToInt32(null);
                case TypeCode.Int64:
                    return ToInt64(null);
                case TypeCode.Object:
                    return this;
                case TypeCode.SByte:
                    return ToSByte(null);
                case TypeCode.Single:
                    return ToSingle(null);
                case TypeCode.String:
                    return ToString(provider);
                case TypeCode.UInt16:
                    return ToUInt16(null);
                case TypeCode.UInt32:
                    return ToUInt32(null);
                case TypeCode.UInt64:
                    return ToUInt64(null);
                default:
                    throw new InvalidCastException(string.Format("Conversão para {0} não é suportado.", conversionType.Name));
            }
        }
        #endregion
    }
}
