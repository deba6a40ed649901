using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Mask;

namespace RaldaNo.Controls
{
    /// <summary>
    /// A one-line text input
    /// </summary>
    public class TextInputPanel : InputPanel
    {
        public TextInputPanel() : base(new TextBox())
        {
        }

        private TextBox TextBox => (TextBox) this.Editor;

        public string Value
        {
            get { return this.TextBox.Text; }
            set { this.TextBox.Text = value; }
        }

        public int MaxTextLength
        {
            get { return this.TextBox.MaxLength; }
            set { this.TextBox.MaxLength = value; }
        }

        public char PasswordChar
        {
            get { return this.TextBox.PasswordChar; }
            set { this.TextBox.PasswordChar = value; }
        }

        public string NullText { get; set; }

        public bool DisplayClearButton { get; set; }

        public FormatInfo DisplayFormat { get; set; }

        public FormatInfo EditFormat { get; set; }

        public MaskProperties Mask { get; set; }

        public bool IsEnterInputKey { get; set; }
    }

    /// <summary>
    /// A multi-line text input
    /// </summary>
    public class TDMemoEditControl : InputPanel
    {
        public TDMemoEditControl() : base(new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical })
        {
        }

        private TextBox TextBox => (TextBox) this.Editor;

        public string Value
        {
            get { return this.TextBox.Text; }
            set { this.TextBox.Text = value; }
        }

        public int MaxTextLength
        {
            get { return this.TextBox.MaxLength; }
            set { this.TextBox.MaxLength = value; }
        }

        public int SelectionLength
        {
            get { return this.TextBox.SelectionLength; }
            set { this.TextBox.SelectionLength = value; }
        }
    }

    /// <summary>
    /// A check box with its caption
    /// </summary>
    public class TDCheckBoxControl : InputPanel
    {
        public TDCheckBoxControl() : base(new CheckBox())
        {
        }

        public bool Checked
        {
            get { return ((CheckBox) this.Editor).Checked; }
            set { ((CheckBox) this.Editor).Checked = value; }
        }

        public bool FullFocusRect { get; set; }
    }
}
