/*
 * Lays out an editor control filling the space beside a caption label that can be docked, aligned
 * and sized. Subclasses pass in their own editor, and Caption, the caption layout properties,
 * ViewMode and TextValue forward to the label or the editor. IsMandatory, IsValueRequired and
 * UseBackColorOnFocus are only stored here.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace RaldaNo.Controls
{
    /// <summary>
    /// An input control with its caption beside it
    /// </summary>
    public class InputPanel : UserControl
    {
        public delegate void ClearControl();

        public delegate void ValueChangingHandler(object sender, ChangingEventArgs e);

        private readonly Label m_CaptionLabel = new Label { Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft };
        private bool m_ViewMode;

        protected InputPanel(Control editor)
        {
            // Every subclass reaches its own editor through this property by casting it back to
            // the type it passed in.
            this.Editor = editor;
            editor.Dock = DockStyle.Fill;
            // The editor comes first so that it fills what the docked caption leaves.
            this.Controls.Add(editor);
            this.Controls.Add(m_CaptionLabel);
        }

        protected Control Editor { get; }

        public string Caption
        {
            get { return m_CaptionLabel.Text; }
            set { m_CaptionLabel.Text = value; }
        }

        public ContentAlignment CaptionAlignment
        {
            get { return m_CaptionLabel.TextAlign; }
            set { m_CaptionLabel.TextAlign = value; }
        }

        public DockStyle CaptionDock
        {
            get { return m_CaptionLabel.Dock; }
            set { m_CaptionLabel.Dock = value; }
        }

        public int CaptionWidth
        {
            get { return m_CaptionLabel.Width; }
            set { m_CaptionLabel.Width = value; }
        }

        public bool IsMandatory { get; set; }

        public bool IsValueRequired { get; set; }

        public bool UseBackColorOnFocus { get; set; }

        /// <summary>
        /// Shows the value read only
        /// </summary>
        public bool ViewMode
        {
            get { return m_ViewMode; }
            set
            {
                m_ViewMode = value;
                // Text boxes become read only, which leaves their text selectable, while any other
                // editor is disabled outright.
                if (this.Editor is TextBoxBase textBox)
                {
                    textBox.ReadOnly = value;
                }
                else
                {
                    this.Editor.Enabled = !value;
                }
            }
        }

        public string TextValue
        {
            // Reads and writes the editor's Text directly, whatever kind of editor it is.
            get { return this.Editor.Text; }
            set { this.Editor.Text = value; }
        }
    }
}
