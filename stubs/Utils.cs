// Stand-in for the DevExpress WinForms controls, written for this project: only the members the
// program uses. Appearance settings (colours, fonts, text alignment) and the look-and-feel holder.
using System.Drawing;

namespace DevExpress.Utils
{
    public enum HorzAlignment
    {
        Center
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }

        public bool UseFont { get; set; }

        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    /// <summary>Colours, font and text alignment of a control. The values are only kept.</summary>
    public class AppearanceObject
    {
        public AppearanceOptions Options { get; } = new AppearanceOptions();

        public TextOptions TextOptions { get; } = new TextOptions();

        public Color BackColor { get; set; }

        public Font Font { get; set; }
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
