/*
 * Wait form that copies caption and description updates onto its progress panel; the class is
 * marked obsolete as an error, so any use fails to compile.
 */
using System;
using DevExpress.XtraWaitForm;
using DalneBex.Properties;

namespace DalneBex.Utilitarios
{
    [Obsolete("Esse splash não está mais sendo utilizado, utiliza o Splas e não o SplashProcess", true)]
    public partial class SplashProcesso : WaitForm
    {
        public SplashProcesso()
        {
            InitializeComponent();
        }

        #region Overrides

        /// <summary>
        /// Calls the base first, then copies the text to the panel so the visible caption matches.
        /// </summary>
        public override void SetCaption(string caption)
        {
            base.SetCaption(caption);
            this.pnl_Processo.Caption = caption;
        }

        public override void SetDescription(string description)
        {
            base.SetDescription(description);
            this.pnl_Processo.Description = description;
        }

        public override void ProcessCommand(Enum cmd, object arg)
        {
            base.ProcessCommand(cmd, arg);
        }

        #endregion Overrides
    }
}
