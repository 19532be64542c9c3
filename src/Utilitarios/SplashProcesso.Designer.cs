namespace DalneBex.Utilitarios
{
    partial class SplashProcesso
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashProcesso));
            this.pnl_Processo = new DevExpress.XtraWaitForm.ProgressPanel();
            this.SuspendLayout();
            // 
            // pnl_Processo
            // 
            this.pnl_Processo.Appearance.BackColor = System.Drawing.Color.Snow;
            this.pnl_Processo.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnl_Processo.Appearance.Options.UseBackColor = true;
            this.pnl_Processo.Appearance.Options.UseFont = true;
            this.pnl_Processo.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnl_Processo.AppearanceCaption.Options.UseFont = true;
            this.pnl_Processo.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnl_Processo.AppearanceDescription.Options.UseFont = true;
            this.pnl_Processo.BackgroundImage = global::DalneBex.Properties.Resources.welletra_img_app;
            this.pnl_Processo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnl_Processo.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnl_Processo.Caption = "Iniciando Welletra";
            this.pnl_Processo.Description = "Iniciando recursos";
            this.pnl_Processo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_Processo.ImageHorzOffset = 30;
            this.pnl_Processo.Location = new System.Drawing.Point(0, 0);
            this.pnl_Processo.LookAndFeel.SkinName = "Office 2013";
            this.pnl_Processo.LookAndFeel.UseDefaultLookAndFeel = false;
            this.pnl_Processo.Name = "pnl_Processo";
            this.pnl_Processo.Size = new System.Drawing.Size(236, 238);
            this.pnl_Processo.TabIndex = 2;
            this.pnl_Processo.TextHorzOffset = 0;
            // 
            // SplashProcesso
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Snow;
            this.BackgroundImage = global::DalneBex.Properties.Resources.welletra_img_app;
            this.ClientSize = new System.Drawing.Size(236, 238);
            this.Controls.Add(this.pnl_Processo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SplashProcesso";
            this.Text = "SplashProcesso";
            this.TransparencyKey = System.Drawing.Color.Snow;
            this.ResumeLayout(false);

        }

        #endregion

        public DevExpress.XtraWaitForm.ProgressPanel pnl_Processo;
    }
}
