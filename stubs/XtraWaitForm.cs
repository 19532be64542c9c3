// Stand-in for the DevExpress WinForms controls, written for this project: only the members the
// program uses. The wait form and its progress panel.
using System;
using System.Drawing;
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
            Text = caption;
        }

        public virtual void SetDescription(string description)
        {
        }

        public virtual void ProcessCommand(Enum cmd, object arg)
        {
        }
    }

    /// <summary>Panel that shows a caption and, below it, a description.</summary>
    public class ProgressPanel : Control
    {
        private string caption = "";
        private string description = "";

        public ProgressPanel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            Appearance.Changed += (sender, e) => { Appearance.ApplyTo(this); Invalidate(); };
            AppearanceCaption.Changed += (sender, e) => Invalidate();
            AppearanceDescription.Changed += (sender, e) => Invalidate();
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();

        public AppearanceObject AppearanceDescription { get; } = new AppearanceObject();

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; Invalidate(); }
        }

        public string Description
        {
            get { return description; }
            set { description = value ?? ""; Invalidate(); }
        }

        public BorderStyles BorderStyle { get; set; }

        public int ImageHorzOffset { get; set; }

        public int TextHorzOffset { get; set; }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderStyle != BorderStyles.NoBorder)
                e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            Font captionFont = AppearanceCaption.GetFont(Font);
            Font descriptionFont = AppearanceDescription.GetFont(Font);
            int x = ImageHorzOffset + TextHorzOffset;
            int height = captionFont.Height + descriptionFont.Height + 4;
            int y = (Height - height) / 2;
            TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            TextRenderer.DrawText(e.Graphics, caption, captionFont, new Rectangle(x, y, Math.Max(0, Width - x), captionFont.Height), ForeColor, flags);
            TextRenderer.DrawText(e.Graphics, description, descriptionFont, new Rectangle(x, y + captionFont.Height + 4, Math.Max(0, Width - x), descriptionFont.Height), ForeColor, flags);
        }
    }
}
