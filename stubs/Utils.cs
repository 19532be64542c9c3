// Stand-in for the DevExpress WinForms controls, written for this project: only the members the
// program uses. Appearance settings (colours, fonts, text alignment) and the look-and-feel holder.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum HorzAlignment
    {
        Default,
        Center
    }

    public class AppearanceOptions
    {
        private readonly AppearanceObject owner;
        private bool useBackColor;
        private bool useFont;
        private bool useTextOptions;

        internal AppearanceOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public bool UseBackColor
        {
            get { return useBackColor; }
            set { useBackColor = value; owner.OnChanged(); }
        }

        public bool UseFont
        {
            get { return useFont; }
            set { useFont = value; owner.OnChanged(); }
        }

        public bool UseTextOptions
        {
            get { return useTextOptions; }
            set { useTextOptions = value; owner.OnChanged(); }
        }
    }

    public class TextOptions
    {
        private readonly AppearanceObject owner;
        private HorzAlignment hAlignment;

        internal TextOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public HorzAlignment HAlignment
        {
            get { return hAlignment; }
            set { hAlignment = value; owner.OnChanged(); }
        }
    }

    /// <summary>
    /// Colours, font and text alignment of a control. A value counts only while its Use* option is
    /// on; the owning control applies it whenever something here changes.
    /// </summary>
    public class AppearanceObject
    {
        private Color backColor;
        private Font font;

        internal event EventHandler Changed;

        public AppearanceObject()
        {
            Options = new AppearanceOptions(this);
            TextOptions = new TextOptions(this);
        }

        public AppearanceOptions Options { get; }

        public TextOptions TextOptions { get; }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; OnChanged(); }
        }

        public Font Font
        {
            get { return font; }
            set { font = value; OnChanged(); }
        }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Font to draw with: this one when UseFont is on, else the fallback.</summary>
        internal Font GetFont(Font fallback)
        {
            return Options.UseFont && font != null ? font : fallback;
        }

        internal void ApplyTo(Control control)
        {
            if (Options.UseBackColor && !backColor.IsEmpty)
                control.BackColor = backColor;
            if (Options.UseFont && font != null)
                control.Font = font;
        }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>Skin choice of a control. Skins are not drawn here; the values are only kept.</summary>
    public class UserLookAndFeel
    {
        public string SkinName { get; set; } = "DevExpress Style";

        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}
