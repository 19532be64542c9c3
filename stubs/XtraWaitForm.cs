// Stand-in for the DevExpress WinForms controls, written for this project: only the members the
// program uses. The wait form and its progress panel.
using System;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraWaitForm
{
    /// <summary>Base of a form shown while work runs; derived forms show caption and description.</summary>
    public class WaitForm : XtraForm
    {
        public virtual void SetCaption(string caption)
        {
        }

        public virtual void SetDescription(string description)
        {
        }

        public virtual void ProcessCommand(Enum cmd, object arg)
        {
        }
    }

    /// <summary>Panel with a caption and, below it, a description. The values are only kept.</summary>
    public class ProgressPanel : Control
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();

        public AppearanceObject AppearanceDescription { get; } = new AppearanceObject();

        public string Caption { get; set; } = "";

        public string Description { get; set; } = "";

        public BorderStyles BorderStyle { get; set; }

        public int ImageHorzOffset { get; set; }

        public int TextHorzOffset { get; set; }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }
}
