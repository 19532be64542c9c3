// Stand-in for the DevExpress WinForms controls, written for this project: only the members the
// program uses. Forms, editors, labels, group boxes and the message box.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>A form with an Appearance, which is only kept.</summary>
    public class XtraForm : Form
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class LabelControl : Label
    {
    }

    /// <summary>
    /// Common base of the editors: a frame around an inner Windows Forms editor, with the error
    /// indication (an ErrorProvider icon beside the editor, its tooltip the error text).
    /// Click, GotFocus and LostFocus of the inner editor are raised as this control's own.
    /// </summary>
    public class BaseEdit : Control
    {
        private ErrorProvider errorProvider;
        private Icon defaultErrorIcon;
        private Icon customErrorIcon;
        private string errorText = "";
        private Image errorIcon;
        private ErrorIconAlignment errorIconAlignment = ErrorIconAlignment.MiddleRight;
        private bool movingFocus;

        internal BaseEdit(Control editor)
        {
            Editor = editor;
            editor.Dock = DockStyle.Fill;
            Controls.Add(editor);
            editor.Click += (sender, e) => OnClick(e);
            editor.GotFocus += (sender, e) => base.OnGotFocus(e);
            editor.LostFocus += (sender, e) => base.OnLostFocus(e);
            Size = new Size(100, 20);
        }

        internal Control Editor { get; }

        public virtual object EditValue { get; set; }

        /// <summary>Error shown beside the editor; empty removes the indication.</summary>
        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value ?? ""; UpdateError(); }
        }

        /// <summary>Image of the error indication; null uses the standard error icon.</summary>
        public Image ErrorIcon
        {
            get { return errorIcon; }
            set
            {
                errorIcon = value;
                customErrorIcon?.Dispose();
                customErrorIcon = value == null ? null : ToIcon(value);
                UpdateError();
            }
        }

        public ErrorIconAlignment ErrorIconAlignment
        {
            get { return errorIconAlignment; }
            set { errorIconAlignment = value; UpdateError(); }
        }

        private void UpdateError()
        {
            if (errorProvider == null)
            {
                if (errorText.Length == 0)
                    return;
                errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
                defaultErrorIcon = errorProvider.Icon;
            }
            errorProvider.Icon = customErrorIcon ?? defaultErrorIcon;
            errorProvider.SetIconAlignment(this, errorIconAlignment);
            errorProvider.SetError(this, errorText);
        }

        private static Icon ToIcon(Image image)
        {
            try
            {
                using (Bitmap bitmap = new Bitmap(image, 16, 16))
                    return Icon.FromHandle(bitmap.GetHicon());
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Focus given to the frame goes on to the inner editor, which then reports it.
        protected override void OnGotFocus(EventArgs e)
        {
            if (Editor.CanFocus)
            {
                movingFocus = true;
                try
                {
                    if (Editor.Focus())
                        return;
                }
                finally
                {
                    movingFocus = false;
                }
            }
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (movingFocus || Editor.Focused)
                return;
            base.OnLostFocus(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                errorProvider?.Dispose();
                customErrorIcon?.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A text box editor.</summary>
    public class TextEdit : BaseEdit
    {
        private readonly RepositoryItemTextEdit properties;

        public TextEdit()
            : this(new TextBox())
        {
        }

        internal TextEdit(Control editor)
            : base(editor)
        {
            properties = CreateProperties();
            properties.Changed += (sender, e) => ApplyProperties();
        }

        public RepositoryItemTextEdit Properties
        {
            get { return properties; }
        }

        public override string Text
        {
            get { return Editor == null ? base.Text : Editor.Text; }
            set
            {
                if (Editor == null)
                    base.Text = value;
                else
                    Editor.Text = value;
            }
        }

        /// <summary>The text of the editor.</summary>
        public override object EditValue
        {
            get { return Text; }
            set { Text = value == null || value == DBNull.Value ? "" : value.ToString(); }
        }

        /// <summary>Selects length characters of the text from start.</summary>
        public void Select(int start, int length)
        {
            if (Editor is TextBoxBase box)
                box.Select(start, length);
        }

        internal virtual RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemTextEdit();
        }

        /// <summary>
        /// Empty in this stub, so a standalone text editor ignores the CharacterCasing, MaxLength
        /// and Mask of its Properties. DevExpress applies them to what the user may type.
        /// </summary>
        internal virtual void ApplyProperties()
        {
        }
    }

    /// <summary>A combo box. With TextEditStyle DisableTextEditor it is a drop-down list.</summary>
    public class ComboBoxEdit : TextEdit
    {
        public ComboBoxEdit()
            : base(new ComboBox())
        {
            Combo.SelectedIndexChanged += (sender, e) => SelectedIndexChanged?.Invoke(this, e);
        }

        public event EventHandler SelectedIndexChanged;

        public new RepositoryItemComboBox Properties
        {
            get { return (RepositoryItemComboBox)base.Properties; }
        }

        public int SelectedIndex
        {
            get { return Combo.SelectedIndex; }
            set { Combo.SelectedIndex = value; }
        }

        private ComboBox Combo
        {
            get { return (ComboBox)Editor; }
        }

        internal override RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemComboBox();
        }

        /// <summary>
        /// This runs only when Properties.EndInit raises Changed, so items added to
        /// Properties.Items later stay out of the drop-down list until EndInit runs again.
        /// DevExpress shows changes to the item collection at once.
        /// </summary>
        internal override void ApplyProperties()
        {
            RepositoryItemComboBox p = Properties;
            Combo.DropDownStyle = p.TextEditStyle == TextEditStyles.DisableTextEditor
                ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            Combo.Items.Clear();
            foreach (object item in p.Items)
                Combo.Items.Add(item);
        }
    }

    /// <summary>
    /// A date editor: a masked text box for the short date of the current culture (typed digits
    /// advance over the separators) and a button that drops down a calendar. Without a value
    /// EditValue is null and Text is empty.
    /// </summary>
    public class DateEdit : TextEdit
    {
        private readonly string format;
        private readonly Button dropButton;
        private DateTime? value;
        private bool showing;

        public DateEdit()
            : base(new MaskedTextBox())
        {
            format = ShortDateFormat();
            Box.Mask = MaskOf(format);
            Box.HidePromptOnLeave = true;
            Box.TextChanged += (sender, e) => ReadTypedDate();
            Box.Leave += (sender, e) => ShowValue();
            dropButton = new Button { Dock = DockStyle.Right, Width = 20, Text = "▾", TabStop = false };
            dropButton.Click += (sender, e) => ShowCalendar();
            Controls.Add(dropButton);
        }

        public new RepositoryItemDateEdit Properties
        {
            get { return (RepositoryItemDateEdit)base.Properties; }
        }

        /// <summary>The date, or DateTime.MinValue when there is none.</summary>
        public DateTime DateTime
        {
            get { return value ?? DateTime.MinValue; }
            set { SetValue(value); }
        }

        /// <summary>The date as a DateTime, or null when empty.</summary>
        public override object EditValue
        {
            get { return value; }
            set
            {
                if (value == null || value == DBNull.Value)
                    SetValue(null);
                else if (value is DateTime date)
                    SetValue(date);
            }
        }

        /// <summary>The date as shown, or empty when there is none.</summary>
        public override string Text
        {
            get { return value.HasValue ? value.Value.ToString(format, CultureInfo.CurrentCulture) : ""; }
            set
            {
                DateTime date;
                if (string.IsNullOrWhiteSpace(value))
                    SetValue(null);
                else if (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                    SetValue(date);
            }
        }

        public bool ReadOnly
        {
            get { return Box.ReadOnly; }
            set { Box.ReadOnly = value; dropButton.Enabled = !value; }
        }

        /// <summary>Clears the date.</summary>
        public override void ResetText()
        {
            SetValue(null);
        }

        private MaskedTextBox Box
        {
            get { return (MaskedTextBox)Editor; }
        }

        internal override RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemDateEdit();
        }

        private void SetValue(DateTime? date)
        {
            value = date;
            ShowValue();
        }

        private void ShowValue()
        {
            showing = true;
            Box.Text = Text;
            showing = false;
        }

        // A complete typed date becomes the value; erasing every digit clears it.
        private void ReadTypedDate()
        {
            if (showing)
                return;
            DateTime date;
            if (!Regex.IsMatch(Box.Text, "[0-9]"))
                value = null;
            else if (Box.MaskCompleted && DateTime.TryParseExact(Box.Text, format, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                value = date;
        }

        private void ShowCalendar()
        {
            MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1 };
            if (value.HasValue)
                calendar.SetDate(value.Value);
            ToolStripControlHost host = new ToolStripControlHost(calendar) { AutoSize = false, Size = calendar.Size, Margin = Padding.Empty, Padding = Padding.Empty };
            ToolStripDropDown dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            dropDown.Items.Add(host);
            host.Size = calendar.Size;
            calendar.DateSelected += (sender, e) =>
            {
                SetValue(e.Start.Date);
                dropDown.Close();
            };
            dropDown.Closed += (sender, e) => BeginInvoke((MethodInvoker)dropDown.Dispose);
            dropDown.Show(this, new Point(0, Height));
        }

        // The culture's short date with two-digit day and month and four-digit year, e.g. dd/MM/yyyy.
        private static string ShortDateFormat()
        {
            string pattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            pattern = Regex.Replace(pattern, "d+", "dd");
            pattern = Regex.Replace(pattern, "M+", "MM");
            return Regex.Replace(pattern, "y+", "yyyy");
        }

        // A digit placeholder for every digit of a formatted sample date, the rest as literals.
        private static string MaskOf(string format)
        {
            StringBuilder mask = new StringBuilder();
            foreach (char c in new DateTime(2000, 11, 22).ToString(format, CultureInfo.CurrentCulture))
                mask.Append(char.IsDigit(c) ? "0" : "\\" + c);
            return mask.ToString();
        }
    }

    /// <summary>A group box showing the caption; Appearance and CaptionImage are only kept.</summary>
    public class GroupControl : GroupBox, ISupportInitialize
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public Image CaptionImage { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// Modal message box. The window is an XtraForm named "XtraMessageBox" with one button per
    /// choice; each button closes it with its DialogResult.
    /// </summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (MessageForm form = new MessageForm(text, caption, buttons, icon))
            {
                Form owner = Form.ActiveForm;
                if (owner == null || !owner.Visible)
                    return form.ShowDialog();
                // Focus goes back where it was once the box closes.
                Control focused = owner.ActiveControl;
                form.StartPosition = FormStartPosition.CenterParent;
                DialogResult result = form.ShowDialog(owner);
                if (focused != null && !focused.IsDisposed && focused.CanFocus && !focused.ContainsFocus)
                    focused.Focus();
                return result;
            }
        }

        private sealed class MessageForm : XtraForm
        {
            public MessageForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            {
                Name = "XtraMessageBox";
                Text = caption ?? "";
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = false;
                MinimizeBox = false;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterScreen;

                int left = 12;
                Icon shownIcon = IconOf(icon);
                if (shownIcon != null)
                {
                    Controls.Add(new PictureBox { Image = shownIcon.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom });
                    left = 56;
                }
                Size textSize = TextRenderer.MeasureText(text ?? "", Font, new Size(380, 0), TextFormatFlags.WordBreak);
                Label label = new Label { Name = "lblMensagem", Text = text ?? "", Location = new Point(left, 12), Size = new Size(textSize.Width + 4, textSize.Height + 4) };
                Controls.Add(label);

                List<Button> created = new List<Button>();
                foreach (DialogResult result in ResultsOf(buttons))
                    created.Add(new Button { Name = result.ToString(), Text = "&" + result, DialogResult = result, Size = new Size(75, 23) });

                int buttonsWidth = created.Count * 81 - 6;
                int top = Math.Max(label.Bottom, shownIcon != null ? 44 : 0) + 12;
                ClientSize = new Size(Math.Max(Math.Max(label.Right + 12, buttonsWidth + 24), 220), top + 23 + 12);
                int x = ClientSize.Width - 12 - buttonsWidth;
                foreach (Button button in created)
                {
                    button.Location = new Point(x, top);
                    Controls.Add(button);
                    x += 81;
                }

                AcceptButton = created[0];
                CancelButton = created.Find(b => b.DialogResult == DialogResult.No);
            }

            /// <summary>
            /// Only Question gets an icon in this stub; Error, Warning and Information show none,
            /// unlike DevExpress, which shows the matching system icon.
            /// </summary>
            private static Icon IconOf(MessageBoxIcon icon)
            {
                switch (icon)
                {
                    case MessageBoxIcon.Question: return SystemIcons.Question;
                    default: return null;
                }
            }

            /// <summary>
            /// Only YesNo gives two buttons in this stub. Any other choice, such as OKCancel or
            /// YesNoCancel, gives a single OK button, unlike DevExpress, which shows the buttons
            /// asked for.
            /// </summary>
            private static DialogResult[] ResultsOf(MessageBoxButtons buttons)
            {
                switch (buttons)
                {
                    case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                    default: return new[] { DialogResult.OK };
                }
            }
        }
    }
}
