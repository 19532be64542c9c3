// Stand-in for the DevExpress WinForms controls, written for this project: only the members the
// program uses. Editor settings (repository items), editor buttons, masks and the shared enums.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Combo
    }

    public enum TextEditStyles
    {
        Standard,
        DisableTextEditor
    }

    public enum BorderStyles
    {
        NoBorder
    }

    public enum ExceptionMode
    {
        NoAction
    }

    /// <summary>
    /// A button of a button editor. The only kind used, the drop-down button, is the editor's own
    /// drop-down arrow, so nothing more is kept.
    /// </summary>
    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
        }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
                Add(button);
        }
    }

    /// <summary>Items of a combo box.</summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        public void AddRange(object[] items)
        {
            foreach (object item in items)
                Items.Add(item);
        }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType
    {
        DateTimeAdvancingCaret,
        RegEx
    }

    public class MaskProperties
    {
        public string EditMask { get; set; } = "";

        public MaskType MaskType { get; set; }

        public bool ShowPlaceHolders { get; set; } = true;

        public bool UseMaskAsDisplayFormat { get; set; }

        /// <summary>
        /// True when the text is allowed: any text without a RegEx mask, otherwise only text that the
        /// whole expression matches (so "\d{0,4}" allows up to four digits).
        /// </summary>
        internal bool Accepts(string text)
        {
            if (MaskType != MaskType.RegEx || string.IsNullOrEmpty(EditMask))
                return true;
            return Regex.IsMatch(text, "^(?:" + EditMask + ")$");
        }

        /// <summary>
        /// Makes the text box refuse a typed character that would break the mask of the settings
        /// given by <paramref name="settings"/> at the time of the key press.
        /// </summary>
        internal static void Attach(TextBoxBase box, Func<MaskProperties> settings)
        {
            box.KeyPress += (sender, e) =>
            {
                MaskProperties mask = settings();
                if (mask == null || char.IsControl(e.KeyChar))
                    return;
                int start = Math.Min(box.SelectionStart, box.Text.Length);
                int length = Math.Min(box.SelectionLength, box.Text.Length - start);
                string result = box.Text.Remove(start, length).Insert(start, e.KeyChar.ToString());
                if (!mask.Accepts(result))
                    e.Handled = true;
            };
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Settings of an editor, shared by a standalone editor (its Properties) or by a grid column
    /// (its ColumnEdit). A standalone editor applies the settings when they are complete (EndInit).
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        internal event EventHandler Changed;

        public string Name { get; set; } = "";

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public bool AutoHeight { get; set; } = true;

        public CharacterCasing CharacterCasing { get; set; }

        /// <summary>Largest number of characters the user may type; 0 means no limit.</summary>
        public int MaxLength { get; set; }

        public MaskProperties Mask { get; } = new MaskProperties();

        /// <summary>Applies casing and length to a text box that edits with these settings.</summary>
        internal void ApplyTo(TextBox box)
        {
            box.CharacterCasing = CharacterCasing;
            box.MaxLength = MaxLength > 0 ? MaxLength : 32767;
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();

        /// <summary>DisableTextEditor turns the editor into a drop-down list the user cannot type in.</summary>
        public TextEditStyles TextEditStyle { get; set; }
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemButtonEdit CalendarTimeProperties { get; } = new RepositoryItemButtonEdit();

        public bool NullValuePromptShowForEmptyValue { get; set; }
    }

    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items)
        {
            foreach (RepositoryItem item in items)
                Add(item);
        }
    }
}
