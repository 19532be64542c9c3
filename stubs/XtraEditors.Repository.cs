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
        Default,
        NoBorder
    }

    public enum ExceptionMode
    {
        NoAction,
        DisplayError,
        ThrowException,
        Ignore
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

    /// <summary>Items of a combo box; every change is passed on to the editor showing them.</summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        private readonly Action changed;

        internal ComboBoxItemCollection(Action changed)
        {
            this.changed = changed;
        }

        public void AddRange(object[] items)
        {
            foreach (object item in items)
                Items.Add(item);
            changed();
        }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            changed();
        }

        protected override void SetItem(int index, object item)
        {
            base.SetItem(index, item);
            changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            changed();
        }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType
    {
        None,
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
                char typed = box is TextBox tb && tb.CharacterCasing == CharacterCasing.Upper ? char.ToUpper(e.KeyChar)
                    : box is TextBox tl && tl.CharacterCasing == CharacterCasing.Lower ? char.ToLower(e.KeyChar) : e.KeyChar;
                int start = Math.Min(box.SelectionStart, box.Text.Length);
                int length = Math.Min(box.SelectionLength, box.Text.Length - start);
                string result = box.Text.Remove(start, length).Insert(start, typed.ToString());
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
    /// (its ColumnEdit). Editors showing it re-apply the settings when they change.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private int initCount;

        internal event EventHandler Changed;

        public RepositoryItem()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += (sender, e) => OnChanged();
        }

        public string Name { get; set; } = "";

        public AppearanceObject Appearance { get; }

        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            if (initCount > 0 && --initCount == 0)
                OnChanged();
        }

        protected void OnChanged()
        {
            if (initCount == 0)
                Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private CharacterCasing characterCasing;
        private int maxLength;

        public bool AutoHeight { get; set; } = true;

        public CharacterCasing CharacterCasing
        {
            get { return characterCasing; }
            set { characterCasing = value; OnChanged(); }
        }

        /// <summary>Largest number of characters the user may type; 0 means no limit.</summary>
        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; OnChanged(); }
        }

        public MaskProperties Mask { get; } = new MaskProperties();

        /// <summary>Applies casing and length to a text box that edits with these settings.</summary>
        internal void ApplyTo(TextBox box)
        {
            box.CharacterCasing = characterCasing;
            box.MaxLength = maxLength > 0 ? maxLength : 32767;
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        private TextEditStyles textEditStyle;

        public RepositoryItemComboBox()
        {
            Items = new ComboBoxItemCollection(OnChanged);
        }

        public ComboBoxItemCollection Items { get; }

        /// <summary>DisableTextEditor turns the editor into a drop-down list the user cannot type in.</summary>
        public TextEditStyles TextEditStyle
        {
            get { return textEditStyle; }
            set { textEditStyle = value; OnChanged(); }
        }
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();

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
