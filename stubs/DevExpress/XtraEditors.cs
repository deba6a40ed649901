// Stand-in for the DevExpress WinForms editors that the map pin dialog uses: plain Windows Forms controls with
// only the members that the dialog's code sets or calls.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Utils
{
    public class FormatInfo
    {
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }

    public class AppearanceObject
    {
        public Font Font { get; set; }

        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public class MaskProperties
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public enum GridLookUpSearchMode
    {
        AutoComplete
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        NoBorder
    }

    public enum BestFitMode
    {
        None
    }

    public enum ShowDropDown
    {
        SingleClick
    }

    /// <summary>
    /// A value about to change; Cancel keeps the old one
    /// </summary>
    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object newValue)
        {
            this.NewValue = newValue;
        }

        public object NewValue { get; }
    }
}

namespace DevExpress.XtraEditors
{
    public enum PopupFilterMode
    {
        Contains
    }

    /// <summary>
    /// A label drawn with the appearance's font when UseFont is set
    /// </summary>
    public class LabelControl : Label
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public override Font Font
        {
            get { return this.Appearance.Options.UseFont && this.Appearance.Font != null ? this.Appearance.Font : base.Font; }
            set { base.Font = value; }
        }
    }

    public class SimpleButtonImageOptions
    {
        private readonly Button m_Owner;

        internal SimpleButtonImageOptions(Button owner)
        {
            m_Owner = owner;
        }

        public Image Image
        {
            get { return m_Owner.Image; }
            set
            {
                m_Owner.Image = value;
                m_Owner.ImageAlign = ContentAlignment.MiddleLeft;
            }
        }
    }

    /// <summary>
    /// A button with an image and a tool tip
    /// </summary>
    public class SimpleButton : Button
    {
        private readonly System.Windows.Forms.ToolTip m_ToolTip = new System.Windows.Forms.ToolTip();
        private string m_ToolTipText;

        public SimpleButton()
        {
            this.ImageOptions = new SimpleButtonImageOptions(this);
        }

        public SimpleButtonImageOptions ImageOptions { get; }

        public string ToolTip
        {
            get { return m_ToolTipText; }
            set
            {
                m_ToolTipText = value;
                m_ToolTip.SetToolTip(this, value);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_ToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public new BorderStyles BorderStyle { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
