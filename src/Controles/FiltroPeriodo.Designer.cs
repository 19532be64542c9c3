using DalneBex.Enumerados;
using DalneBex.Utilitarios;
using System;
using System.Windows.Forms;

namespace DalneBex.Controles
{
    public class FiltroPeriodo : UserControl
    {
        TipoFiltroPeriodo tpFiltro;

        public TipoFiltroPeriodo TipoFiltro
        {
            get { return   tpFiltro;  }
            set { tpFiltro = value; cbPeriodoPersonalizado.SelectedIndex = (int)tpFiltro; }
        }
        public DateTime DataInicial { get { return string.IsNullOrEmpty(dtInicial.Text) ? DateTime.MinValue : dtInicial.DateTime; } }
        public DateTime DataFinal { get{ return string.IsNullOrEmpty(dtFinal.Text) ? DateTime.MaxValue : dtFinal.DateTime;} }

        public FiltroPeriodo()
        {
            this.InitializeComponent();
            TipoFiltro = TipoFiltroPeriodo.HOJE;
        }

        private void FiltroPeriodo_Load(object sender, EventArgs e)
        {
            AlterarComboPeriodo();
        }

        private void cbPeriodoPersonalizado_SelectedIndexChanged(object sender, EventArgs e)
        {
            AlterarComboPeriodo();
        }

        private void AlterarComboPeriodo()
        {
            if (!string.IsNullOrEmpty(cbPeriodoPersonalizado.Text))
            {
                switch ((TipoFiltroPeriodo)cbPeriodoPersonalizado.SelectedIndex)
                {
                    case TipoFiltroPeriodo.HOJE:
                        this.dtInicial.DateTime = DateTime.Today;
                        this.dtFinal.DateTime = DateTime.Today;
                        this.dtInicial.ReadOnly = true;
                        this.dtFinal.ReadOnly = true;
                        TipoFiltro = TipoFiltroPeriodo.HOJE;
                        break;
                    case TipoFiltroPeriodo.ESTA_SEMANA:
                        this.dtInicial.DateTime = Utilitario.RetornarPrimeiroDiaSemana(DateTime.Today);
                        this.dtFinal.DateTime = this.dtInicial.DateTime.AddDays(6);
                        this.dtInicial.ReadOnly = true;
                        this.dtFinal.ReadOnly = true;
                        TipoFiltro = TipoFiltroPeriodo.ESTA_SEMANA;
                        break;
                    case TipoFiltroPeriodo.ESTE_MES:
                        this.dtInicial.DateTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                        this.dtFinal.DateTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month));
                        this.dtInicial.ReadOnly = true;
                        this.dtFinal.ReadOnly = true;
                        TipoFiltro = TipoFiltroPeriodo.ESTE_MES;
                        break;
                    case TipoFiltroPeriodo.ESTE_ANO:
                        this.dtInicial.DateTime = new DateTime(DateTime.Today.Year, 1, 1);
                        this.dtFinal.DateTime = new DateTime(DateTime.Today.Year, 12, 31);
                        this.dtInicial.ReadOnly = true;
                        this.dtFinal.ReadOnly = true;
                        TipoFiltro = TipoFiltroPeriodo.ESTE_ANO;
                        break;
                    case TipoFiltroPeriodo.TODOS:
                        this.dtInicial.ResetText();
                        this.dtFinal.ResetText();
                        this.dtInicial.ReadOnly = true;
                        this.dtFinal.ReadOnly = true;
                        TipoFiltro = TipoFiltroPeriodo.TODOS;
                        break;
                    case TipoFiltroPeriodo.PERSONALIZADO:
                        this.dtInicial.DateTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                        this.dtFinal.DateTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month));
                        this.dtInicial.ReadOnly = false;
                        this.dtFinal.ReadOnly = false;
                        TipoFiltro = TipoFiltroPeriodo.PERSONALIZADO;
                        break;
                    default:
                        TipoFiltro = TipoFiltroPeriodo.NAO_FILTRAR;
                        break;
                }
            }
        }

        #region Controles

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gpcPeriodo = new DevExpress.XtraEditors.GroupControl();
            this.lblPeriodoFinal = new System.Windows.Forms.Label();
            this.dtFinal = new DevExpress.XtraEditors.DateEdit();
            this.lblPeriodoInicial = new System.Windows.Forms.Label();
            this.dtInicial = new DevExpress.XtraEditors.DateEdit();
            this.cbPeriodoPersonalizado = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.gpcPeriodo)).BeginInit();
            this.gpcPeriodo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtFinal.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtFinal.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtInicial.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtInicial.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPeriodoPersonalizado.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gpcPeriodo
            // 
            this.gpcPeriodo.Appearance.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.gpcPeriodo.Appearance.Options.UseBackColor = true;
            this.gpcPeriodo.CaptionImage = global::DalneBex.Properties.Resources.filtrar_periodo;
            this.gpcPeriodo.Controls.Add(this.lblPeriodoFinal);
            this.gpcPeriodo.Controls.Add(this.dtFinal);
            this.gpcPeriodo.Controls.Add(this.lblPeriodoInicial);
            this.gpcPeriodo.Controls.Add(this.dtInicial);
            this.gpcPeriodo.Controls.Add(this.cbPeriodoPersonalizado);
            this.gpcPeriodo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gpcPeriodo.Location = new System.Drawing.Point(0, 0);
            this.gpcPeriodo.Name = "gpcPeriodo";
            this.gpcPeriodo.Size = new System.Drawing.Size(203, 110);
            this.gpcPeriodo.TabIndex = 6;
            this.gpcPeriodo.Text = "Período";
            // 
            // lblPeriodoFinal
            // 
            this.lblPeriodoFinal.AutoSize = true;
            this.lblPeriodoFinal.Location = new System.Drawing.Point(97, 65);
            this.lblPeriodoFinal.Name = "lblPeriodoFinal";
            this.lblPeriodoFinal.Size = new System.Drawing.Size(66, 13);
            this.lblPeriodoFinal.TabIndex = 4;
            this.lblPeriodoFinal.Text = "Período final";
            // 
            // dtFinal
            // 
            this.dtFinal.EditValue = null;
            this.dtFinal.Location = new System.Drawing.Point(100, 82);
            this.dtFinal.Name = "dtFinal";
            this.dtFinal.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dtFinal.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dtFinal.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTimeAdvancingCaret;
            this.dtFinal.Properties.NullValuePromptShowForEmptyValue = true;
            this.dtFinal.Size = new System.Drawing.Size(98, 20);
            this.dtFinal.TabIndex = 3;
            // 
            // lblPeriodoInicial
            // 
            this.lblPeriodoInicial.AutoSize = true;
            this.lblPeriodoInicial.Location = new System.Drawing.Point(7, 65);
            this.lblPeriodoInicial.Name = "lblPeriodoInicial";
            this.lblPeriodoInicial.Size = new System.Drawing.Size(71, 13);
            this.lblPeriodoInicial.TabIndex = 2;
            this.lblPeriodoInicial.Text = "Período inicial";
            // 
            // dtInicial
            // 
            this.dtInicial.EditValue = null;
            this.dtInicial.Location = new System.Drawing.Point(10, 82);
            this.dtInicial.Name = "dtInicial";
            this.dtInicial.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dtInicial.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dtInicial.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTimeAdvancingCaret;
            this.dtInicial.Properties.NullValuePromptShowForEmptyValue = true;
            this.dtInicial.Size = new System.Drawing.Size(84, 20);
            this.dtInicial.TabIndex = 1;
            // 
            // cbPeriodoPersonalizado
            // 
            this.cbPeriodoPersonalizado.EditValue = "HOJE";
            this.cbPeriodoPersonalizado.Location = new System.Drawing.Point(9, 42);
            this.cbPeriodoPersonalizado.Name = "cbPeriodoPersonalizado";
            this.cbPeriodoPersonalizado.Properties.Appearance.Options.UseTextOptions = true;
            this.cbPeriodoPersonalizado.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.cbPeriodoPersonalizado.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbPeriodoPersonalizado.Properties.Items.AddRange(new object[] {
            "HOJE",
            "ESTA SEMANA",
            "ESTE MÊS",
            "ESTE ANO",
            "TODOS",
            "PERSONALIZADO",
            "NÃO FILTRAR"});
            this.cbPeriodoPersonalizado.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbPeriodoPersonalizado.Size = new System.Drawing.Size(189, 20);
            this.cbPeriodoPersonalizado.TabIndex = 0;
            this.cbPeriodoPersonalizado.SelectedIndexChanged += new System.EventHandler(this.cbPeriodoPersonalizado_SelectedIndexChanged);
            // 
            // FiltroPeriodo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gpcPeriodo);
            this.Name = "FiltroPeriodo";
            this.Size = new System.Drawing.Size(203, 110);
            this.Load += new System.EventHandler(this.FiltroPeriodo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gpcPeriodo)).EndInit();
            this.gpcPeriodo.ResumeLayout(false);
            this.gpcPeriodo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtFinal.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtFinal.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtInicial.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtInicial.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPeriodoPersonalizado.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public DevExpress.XtraEditors.ComboBoxEdit cbPeriodoPersonalizado;
        public DevExpress.XtraEditors.DateEdit dtInicial;
        private System.Windows.Forms.Label lblPeriodoInicial;
        public DevExpress.XtraEditors.DateEdit dtFinal;
        public System.Windows.Forms.Label lblPeriodoFinal;
        public DevExpress.XtraEditors.GroupControl gpcPeriodo;
    }
}
