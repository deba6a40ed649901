/*
 * Builds the concrete input panels on InputPanel by choosing the editor each one wraps. The
 * TextBox-based panels share Value and MaxTextLength through their common base. The one-line panel
 * adds a password character, and the memo panel is multi-line with a vertical scroll bar. The
 * check box panel keeps its caption in the panel's label and exposes Checked. The remaining
 * format, mask and display properties are only stored.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Mask;

namespace RaldaNo.Controls
{
    /// <summary>
    /// A text input over a TextBox
    /// </summary>
    public abstract class TextBoxInputPanel : InputPanel
    {
        /// <summary>
        /// Taking a TextBox here lets the TextBox property below cast Editor back without checking.
        /// </summary>
        protected TextBoxInputPanel(TextBox textBox) : base(textBox)
        {
        }

        protected TextBox TextBox => (TextBox) this.Editor;

        public string Value
        {
            // Reads the same text as the base TextValue; both go to the TextBox.
            get { return this.TextBox.Text; }
            set { this.TextBox.Text = value; }
        }

        public int MaxTextLength
        {
            get { return this.TextBox.MaxLength; }
            // Limits how much text the user can type into the box.
            set { this.TextBox.MaxLength = value; }
        }
    }

    /// <summary>
    /// A one-line text input
    /// </summary>
    public class TextInputPanel : TextBoxInputPanel
    {
        public TextInputPanel() : base(new TextBox())
        {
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
    public class TDMemoEditControl : TextBoxInputPanel
    {
        /// <summary>
        /// Vertical scroll bars only, since a multi-line box wraps its lines.
        /// </summary>
        public TDMemoEditControl() : base(new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical })
        {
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
            // Casts the editor passed to the constructor back to its CheckBox.
            set { ((CheckBox) this.Editor).Checked = value; }
        }

        public bool FullFocusRect { get; set; }
    }
}
