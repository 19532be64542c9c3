using System;
using System.ComponentModel;
using System.Windows.Forms;
using DalneBex.Utilitarios;
using DalneBex.Properties;

namespace DalneBex
{
    public class frmConexao : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private AppConfiguracao config { get; set; }
        public DevExpress.XtraGrid.GridControl grd_conexao;
        public DevExpress.XtraGrid.Views.Grid.GridView grv_conexao;
        private DevExpress.XtraGrid.Columns.GridColumn colNomeConexao;
        private DevExpress.XtraGrid.Columns.GridColumn colServidor;
        private DevExpress.XtraGrid.Columns.GridColumn colPorta;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit rptitxt_NomeConexao;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit rptitxt_NomeServidor;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit rptitxt_PortaConexao;
        private System.Windows.Forms.BindingSource bsConexoes;

        #region Construtor
        public frmConexao()
        {
            InitializeComponent();
            config = AppConfiguracao.CarregarConfiguracao();
            bsConexoes.DataSource = config;
        }
        public frmConexao(AppConfiguracao conf)
        {
            InitializeComponent();
            config = conf;
            bsConexoes.DataSource = config;
        }
        #endregion


       
        /// <summary>
        ///  Validações de campos e Excessão
        /// </summary>
        private void grv_conexao_InvalidRowException(object sender,
          DevExpress.XtraGrid.Views.Base.InvalidRowExceptionEventArgs e)
        {
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.NoAction;
            Utilitario.Mensagem("Cadastro de conexões", e.Exception.Message , DalneBex.Properties.Resources.warning_azul,DialogResult.OK);
        }

        private void frmConexao_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                Close();
        }

        private void grv_conexao_ValidateRow(object sender, DevExpress.XtraGrid.Views.Base.ValidateRowEventArgs e)
        {
            AppConfiguracao.Conexoes conexao = grv_conexao.GetFocusedRow() as AppConfiguracao.Conexoes;
            if (conexao == null) return;
            if (Utilitario.StringIsNullOrEmptyOrWhiteSpace(conexao.NomeConexao))
            {
                e.ErrorText = "Favor preencha o campo nome da conexão";
                e.Valid = false;
            }
            else if (Utilitario.StringIsNullOrEmptyOrWhiteSpace(conexao.Porta))
            {
                e.ErrorText = "Favor preencha o campo porta da conexão";
                e.Valid = false;
            }
            else if (Utilitario.StringIsNullOrEmptyOrWhiteSpace(conexao.Servidor))
            {
                e.ErrorText = "Favor preencha o campo nome do servidor";
                e.Valid = false;
            }
            else
                config.Salvar();
        }

        /// <summary>
        /// Excluir linha selecionada
        /// </summary>
        private void grd_conexao_ProcessGridKey(object sender, KeyEventArgs e)
        {
            DevExpress.XtraGrid.GridControl grid = sender as DevExpress.XtraGrid.GridControl;
            DevExpress.XtraGrid.Views.Grid.GridView view = grid.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView;

            // Check the Delete key. 
            if (e.KeyData == Keys.Delete)
            {
                this.bsConexoes.ResetCurrentItem();
                // Invoke a custom confirmation dialog. 
                AppConfiguracao.Conexoes conexao = view.GetFocusedRow() as AppConfiguracao.Conexoes;
                if (conexao == null) return;
                if (DevExpress.XtraEditors.XtraMessageBox.Show(
                    conexao == null ? "Deseja excluir a linha selecionada?" : "Deseja excluir a informação da conexão " + conexao, 
                    "Conexão", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    this.config.ListaConexoes.RemoveAt(this.config.ListaConexoes.FindIndex(f => f.ToString() == conexao.ToString()));
                    config.Salvar();
                    this.bsConexoes.DataSource = this.config;
                }
                // Stop processing the key.
                e.Handled = true;
                bsConexoes.ResetCurrentItem();
                this.grd_conexao.RefreshDataSource();
            }
        }
        #region CONFIGURAÇÕES

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DalneBex.frmConexao));
            this.grd_conexao = new DevExpress.XtraGrid.GridControl();
            this.bsConexoes = new System.Windows.Forms.BindingSource(this.components);
            this.grv_conexao = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colNomeConexao = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rptitxt_NomeConexao = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.colServidor = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rptitxt_NomeServidor = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.colPorta = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rptitxt_PortaConexao = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.grd_conexao)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsConexoes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grv_conexao)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rptitxt_NomeConexao)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rptitxt_NomeServidor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rptitxt_PortaConexao)).BeginInit();
            this.SuspendLayout();
            // 
            // grd_conexao
            // 
            this.grd_conexao.DataMember = "ListaConexoes";
            this.grd_conexao.DataSource = this.bsConexoes;
            this.grd_conexao.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grd_conexao.Location = new System.Drawing.Point(0, 0);
            this.grd_conexao.MainView = this.grv_conexao;
            this.grd_conexao.Name = "grd_conexao";
            this.grd_conexao.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rptitxt_NomeServidor,
            this.rptitxt_NomeConexao,
            this.rptitxt_PortaConexao});
            this.grd_conexao.Size = new System.Drawing.Size(372, 188);
            this.grd_conexao.TabIndex = 3;
            this.grd_conexao.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grv_conexao});
            this.grd_conexao.ProcessGridKey += new System.Windows.Forms.KeyEventHandler(this.grd_conexao_ProcessGridKey);
            // 
            // bsConexoes
            // 
            this.bsConexoes.DataSource = typeof(DalneBex.Utilitarios.AppConfiguracao);
            // 
            // grv_conexao
            // 
            this.grv_conexao.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colNomeConexao,
            this.colServidor,
            this.colPorta});
            this.grv_conexao.GridControl = this.grd_conexao;
            this.grv_conexao.Name = "grv_conexao";
            this.grv_conexao.NewItemRowText = "Adicionar uma nova informação";
            this.grv_conexao.OptionsBehavior.EditingMode = DevExpress.XtraGrid.Views.Grid.GridEditingMode.EditFormInplaceHideCurrentRow;
            this.grv_conexao.OptionsEditForm.EditFormColumnCount = 1;
            this.grv_conexao.OptionsEditForm.FormCaptionFormat = "Cadastrar uma nova conexão";
            this.grv_conexao.OptionsEditForm.PopupEditFormWidth = 300;
            this.grv_conexao.OptionsFind.AllowFindPanel = false;
            this.grv_conexao.OptionsFind.ShowClearButton = false;
            this.grv_conexao.OptionsFind.ShowCloseButton = false;
            this.grv_conexao.OptionsFind.ShowFindButton = false;
            this.grv_conexao.OptionsLayout.Columns.StoreAllOptions = true;
            this.grv_conexao.OptionsLayout.Columns.StoreAppearance = true;
            this.grv_conexao.OptionsLayout.StoreAllOptions = true;
            this.grv_conexao.OptionsLayout.StoreAppearance = true;
            this.grv_conexao.OptionsLayout.StoreFormatRules = true;
            this.grv_conexao.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Top;
            this.grv_conexao.OptionsView.ShowGroupPanel = false;
            this.grv_conexao.OptionsView.ShowViewCaption = true;
            this.grv_conexao.ViewCaption = "Conexões";
            this.grv_conexao.InvalidRowException += new DevExpress.XtraGrid.Views.Base.InvalidRowExceptionEventHandler(this.grv_conexao_InvalidRowException);
            this.grv_conexao.ValidateRow += new DevExpress.XtraGrid.Views.Base.ValidateRowEventHandler(this.grv_conexao_ValidateRow);
            // 
            // colNomeConexao
            // 
            this.colNomeConexao.Caption = "Nome da conexão";
            this.colNomeConexao.ColumnEdit = this.rptitxt_NomeConexao;
            this.colNomeConexao.FieldName = "NomeConexao";
            this.colNomeConexao.Name = "colNomeConexao";
            this.colNomeConexao.Visible = true;
            this.colNomeConexao.VisibleIndex = 0;
            // 
            // rptitxt_NomeConexao
            // 
            this.rptitxt_NomeConexao.AutoHeight = false;
            this.rptitxt_NomeConexao.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.rptitxt_NomeConexao.MaxLength = 20;
            this.rptitxt_NomeConexao.Name = "rptitxt_NomeConexao";
            // 
            // colServidor
            // 
            this.colServidor.Caption = "Nome do servidor";
            this.colServidor.ColumnEdit = this.rptitxt_NomeServidor;
            this.colServidor.FieldName = "Servidor";
            this.colServidor.Name = "colServidor";
            this.colServidor.Visible = true;
            this.colServidor.VisibleIndex = 1;
            // 
            // rptitxt_NomeServidor
            // 
            this.rptitxt_NomeServidor.AutoHeight = false;
            this.rptitxt_NomeServidor.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.rptitxt_NomeServidor.MaxLength = 100;
            this.rptitxt_NomeServidor.Name = "rptitxt_NomeServidor";
            // 
            // colPorta
            // 
            this.colPorta.Caption = "Porta da conexão";
            this.colPorta.ColumnEdit = this.rptitxt_PortaConexao;
            this.colPorta.FieldName = "Porta";
            this.colPorta.Name = "colPorta";
            this.colPorta.Visible = true;
            this.colPorta.VisibleIndex = 2;
            // 
            // rptitxt_PortaConexao
            // 
            this.rptitxt_PortaConexao.AutoHeight = false;
            this.rptitxt_PortaConexao.Mask.EditMask = "\\d{0,5}";
            this.rptitxt_PortaConexao.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.rptitxt_PortaConexao.Mask.ShowPlaceHolders = false;
            this.rptitxt_PortaConexao.Mask.UseMaskAsDisplayFormat = true;
            this.rptitxt_PortaConexao.Name = "rptitxt_PortaConexao";
            // 
            // frmConexao
            // 
            this.Appearance.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(372, 188);
            this.Controls.Add(this.grd_conexao);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConexao";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Conexão";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmConexao_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grd_conexao)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsConexoes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grv_conexao)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rptitxt_NomeConexao)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rptitxt_NomeServidor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rptitxt_PortaConexao)).EndInit();
            this.ResumeLayout(false);
            

        }

        #endregion
        #endregion
    }
}
