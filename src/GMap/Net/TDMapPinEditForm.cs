/*
 * A dialog that edits one map pin's code, notes, temporary flag and optional pin type, and shows
 * the pin's coordinates read-only. Callers get an instance from GetInstance, assign Pin and
 * optional settings, then show the form. Buttons report OK, Cancel or Abort through DialogResult
 * and then hide the form. Property setters write straight into the pin, going through Invoke when
 * called off the UI thread. UpdateData copies pin values into the controls whenever the form
 * becomes visible and after each edit, while m_IsInit keeps pin type changes from being handled
 * until Load has filled the lookup.
 */
using RaldaNo;
using RaldaNo.Controls;
using RaldaNo.GMap.Net.Properties;
using RaldaNo.TDMapCore;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;


namespace RaldaNo.GMap.Net
{
    public class TDMapPinEditForm : Form
    {
        #region properties ===================================================

        /// <summary>
        /// The getter creates a MapPinView(null, true) when no pin has been assigned, so the other
        /// properties never get a null pin. The setter holds m_IsInit true while SetMapPin runs and
        /// restores the earlier value in finally, even if SetMapPin throws.
        /// </summary>
        public IMapPinObject Pin
        {
            get
            {
                if (m_Pin == null) m_Pin = new MapPinView(null, true);
                return m_Pin;
            }
            set
            {
                bool initValueTemp = m_IsInit;
                try
                {
                    m_IsInit = true;
                    SetMapPin(value);
                }
                finally
                {
                    m_IsInit = initValueTemp;
                }
            }
        }

        /// <summary>
        /// Static, so shared by every instance; a null assignment becomes an empty list, so Load
        /// and the change handler can call into it without a null check.
        /// </summary>
        public static TDList<IMapPinType> MapPinTypeList
        {
            get { return m_MapPinTypeList; }
            set
            {
                if (value == null) value = new TDList<IMapPinType>();
                m_MapPinTypeList = value;
            }
        }

        /// <summary>
        /// When false, Init hides the type lookup and UpdateData skips the type-based rules for the
        /// temporary check box.
        /// </summary>
        public static bool UseMapPinType { get; set; }

        private IBaseMapControl m_BaseForm;
        private IMapPinObject m_Pin;
        private bool m_EnableDeletePin = false;

        public bool EnableDeletePin
        {
            get { return m_EnableDeletePin; }
            set { SetEnableDeletePin(value); }
        }

        /// <summary>
        /// These coordinate, code and notes accessors read from the pin and write through the Set
        /// methods; Code and Notes live on Pin.MapPin.
        /// </summary>
        public double Longitude { get { return Pin.Longitude; } set { SetLongitude(value); } }

        public double Latitude { get { return Pin.Latitude; } set { SetLatitude(value); } }

        public string Code { get { return Pin.MapPin.Code; } set { SetCode(value); } }

        public string Notes { get { return Pin.MapPin.Notes; } set { SetNotes(value); } }

        /// <summary>
        /// Reads the check box rather than the pin state.
        /// </summary>
        public bool IsTemporary { get { return this.temporaryCheckEdit.Checked; } }
        #endregion

        #region initialize and destroy =======================================

        /// <summary>
        /// Starts true, is cleared at the end of Load, and is raised again only while the Pin
        /// setter runs.
        /// </summary>
        private bool m_IsInit = true;

        private TDMapPinEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When pin types are off, the lookup is hidden and its height is added to the notes memo
        /// so no gap is left. Returns this so GetInstance can chain it.
        /// </summary>
        private TDMapPinEditForm Init(IBaseMapControl baseForm)
        {
            if (!UseMapPinType)
            {
                this.mapPinTypeTDLookUpEdit.Visible = false;
                this.notesMemoEdit.Height = this.notesMemoEdit.Height + this.mapPinTypeTDLookUpEdit.Height;
            }

            m_BaseForm = baseForm;
            return this;
        }

        /// <summary>
        /// The constructor is private, so this is the only way to build the form; with a null
        /// baseForm the insert address button does nothing.
        /// </summary>
        public static TDMapPinEditForm GetInstance(IBaseMapControl baseForm = null) { return new TDMapPinEditForm().Init(baseForm); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region events =======================================================

        private void codeTextEdit_Validated(object sender, EventArgs e)
        {
            Code = codeTextInputPanel.Value;
        }

        private void notesMemoEdit_Validated(object sender, EventArgs e)
        {
            Notes = notesMemoEdit.Value;
        }

        /// <summary>
        /// Appends the address from GetAddress(Latitude, Longitude, 30) to the notes on a new line,
        /// or uses it alone when the notes are empty. For example, "Gate B" becomes "Gate B\r\n"
        /// followed by the address. A null result adds nothing after the prefix. UpdateData then
        /// copies the new notes back into the memo.
        /// </summary>
        private void insertAddressSimpleButton_Click(object sender, EventArgs e)
        {
            if (m_BaseForm == null)
            {
                return;
            }

            Notes = (String.IsNullOrEmpty(Notes) ? String.Empty : (Notes + "\r\n"))
                                + m_BaseForm.GetAddress(Latitude, Longitude, 30)?.ToString();
            UpdateData();
        }

        /// <summary>
        /// OK, Cancel and Delete map to DialogResult OK, Cancel and Abort. Code and notes have
        /// already been written to the pin by the Validated handlers, and this handler does not
        /// undo them.
        /// </summary>
        private void saveSimpleButton_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Hide();
        }

        private void cancelSimpleButton_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Hide();
        }

        private void deleteSimpleButton_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.Hide();
        }
        #endregion

        #region overrided methods ============================================

        /// <summary>
        /// Refreshes the controls each time the form is shown, so values set while it was hidden
        /// appear.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                UpdateData();
            }
        }

        #endregion

        #region private methods

        private void UpdateData()
        {
            this.deleteSimpleButton.Visible = EnableDeletePin;

            // "000.#####" pads the whole part to three digits and keeps up to five decimals:
            // 151.698971 gives "151.69897" and -31.6577 gives "-031.6577".
            this.lonLabelControl.Text = Longitude.ToString("000.#####");
            this.latLabelControl.Text = Latitude.ToString("000.#####");
            // Address lookup is disabled when either coordinate is exactly zero.
            this.insertAddressSimpleButton.Enabled = !Latitude.Equals(0) && !Longitude.Equals(0);
            this.codeTextInputPanel.Value = Code;
            this.notesMemoEdit.Value = Notes;

            // The temporary check box is shown only when the pin state includes the Temporary
            // flag.
            if ((Pin.State & MapPinObjectState.Temporary) == MapPinObjectState.Temporary)
            {
                this.temporaryCheckEdit.Visible = true;
                this.temporaryCheckEdit.Enabled = true;
            }
            else
            {
                this.temporaryCheckEdit.Visible = false;
            }

            if (UseMapPinType)
            {
                this.mapPinTypeTDLookUpEdit.Enabled = true;
                // With pin types on, a pin without a type is forced to temporary and its check box
                // is locked.
                if (Pin.MapPin.MapPinType == null)
                {
                    this.temporaryCheckEdit.Checked = true;
                    this.temporaryCheckEdit.Enabled = false;
                }
                else
                {
                    this.temporaryCheckEdit.Enabled = true;
                }
            }

            this.Refresh();
        }

        #region set methods

        private void SetMapPin(IMapPinObject pin)
        {
            // Calls from other threads re-enter this method on the UI thread through Invoke and
            // stop there.
            if (this.InvokeRequired)
            {
                this.Invoke(new MapPinDelegate(SetMapPin), pin);
                return;
            }

            m_Pin = pin;
            // Checked only when the state has neither the Generale nor the Permanent flag.
            temporaryCheckEdit.Checked = ((pin.State & MapPinObjectState.Generale) != MapPinObjectState.Generale) &&
                        !((pin.State & MapPinObjectState.Permanent) == MapPinObjectState.Permanent);
        }

        private void SetLongitude(double value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetDoubleValueDelegate(SetLongitude), value);
                return;
            }

            Pin.Longitude = value;
        }

        private void SetLatitude(double value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetDoubleValueDelegate(SetLatitude), value);
                return;
            }

            Pin.Latitude = value;
        }

        private void SetCode(string value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetStringValueDelegate(SetCode), value);
                return;
            }

            // Unlike the other setters, this one also calls Pin.Refresh after the change.
            Pin.MapPin.Code = value;
            Pin.Refresh();
        }

        private void SetNotes(string value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetStringValueDelegate(SetNotes), value);
                return;
            }

            Pin.MapPin.Notes = value;
        }

        private void SetEnableDeletePin(bool value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetBoolValueDelegate(SetEnableDeletePin), value);
                return;
            }

            m_EnableDeletePin = value;
        }

        #endregion

        private static TDList<IMapPinType> m_MapPinTypeList = new TDList<IMapPinType>();
        
        #endregion

        /// <summary>
        /// In design mode the method returns early, but finally still clears m_IsInit, as it does
        /// on an exception. Setting CurrentIdValue runs while m_IsInit is still true, so the change
        /// handler ignores that first value.
        /// </summary>
        private void TDMapPinEditForm_Load(object sender, EventArgs e)
        {
            try
            {
                if (Tools.IsDesignMode(this.DesignMode))
                {
                    return;
                }

                this.mapPinTypeTDLookUpEdit.DataSource = MapPinTypeList;
                this.mapPinTypeTDLookUpEdit.CurrentIdValue = Pin.MapPin.MapPinType?.Id;
            }
            finally
            {
                m_IsInit = false;
            }
        }

        /// <summary>
        /// The new id is looked up in MapPinTypeList. A missing type, or one with a null or
        /// negative id, counts as clearing the type. Temporary pins may drop their type; for any
        /// other pin the change is cancelled and the lookup keeps its previous value. A valid pick
        /// sets both RefMapPinType and MapPinType.
        /// </summary>
        private void mapPinTypeTDLookUpEdit_ValueChangingEvent(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (m_IsInit)
            {
                return;
            }

            IMapPinType mapPinType = MapPinTypeList.GetById(e.NewValue);
            if (mapPinType == null || mapPinType.Id == null || mapPinType.Id < 0)
            {
                if ((this.Pin.State & MapPinObjectState.Temporary) == MapPinObjectState.Temporary)
                {
                    this.Pin.MapPin.RefMapPinType = null;
                    this.Pin.MapPin.MapPinType = null;
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                this.Pin.MapPin.RefMapPinType = mapPinType.Id;
                this.Pin.MapPin.MapPinType = mapPinType;
            }

            UpdateData();

        }
        /// <summary>
        /// Sets the lookup to -1, the negative id the change handler reads as no type. It clears
        /// both pin fields without checking the temporary flag and without calling UpdateData.
        /// </summary>
        private void mapPinTypeTDLookUpEdit_ClearControlEvent()
        {
            this.mapPinTypeTDLookUpEdit.EditValue = -1;
            this.Pin.MapPin.RefMapPinType = null;
            this.Pin.MapPin.MapPinType = null;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.SimpleButton saveSimpleButton;
        private DevExpress.XtraEditors.SimpleButton cancelSimpleButton;
        private DevExpress.XtraEditors.LabelControl lonLabelControl;
        private DevExpress.XtraEditors.LabelControl latLabelControl;
        private DevExpress.XtraEditors.SimpleButton deleteSimpleButton;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private RaldaNo.Controls.TDCheckBoxControl temporaryCheckEdit;
        private RaldaNo.Controls.TextInputPanel codeTextInputPanel;
        private RaldaNo.Controls.TDLookUpEdit mapPinTypeTDLookUpEdit;
        private RaldaNo.Controls.TDMemoEditControl notesMemoEdit;
        private DevExpress.XtraEditors.SimpleButton insertAddressSimpleButton;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.PanelControl panelControl1;

        /// <summary>
        /// Wires the button, Validated, lookup and Load handlers. The lookup shows Description and
        /// stores Id, code input is limited to 10 characters and notes to 255.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.Utils.FormatInfo formatInfo1 = new DevExpress.Utils.FormatInfo();
            DevExpress.Utils.FormatInfo formatInfo2 = new DevExpress.Utils.FormatInfo();
            DevExpress.XtraEditors.Mask.MaskProperties maskProperties1 = new DevExpress.XtraEditors.Mask.MaskProperties();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.saveSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.lonLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.latLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.deleteSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.temporaryCheckEdit = new RaldaNo.Controls.TDCheckBoxControl();
            this.codeTextInputPanel = new RaldaNo.Controls.TextInputPanel();
            this.mapPinTypeTDLookUpEdit = new RaldaNo.Controls.TDLookUpEdit();
            this.notesMemoEdit = new RaldaNo.Controls.TDMemoEditControl();
            this.insertAddressSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(78, 6);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(43, 13);
            this.labelControl4.TabIndex = 0;
            this.labelControl4.Text = "Latitude:";
            // 
            // saveSimpleButton
            // 
            this.saveSimpleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveSimpleButton.ImageOptions.Image = Resources.pin24;
            this.saveSimpleButton.Location = new System.Drawing.Point(199, 226);
            this.saveSimpleButton.Name = "saveSimpleButton";
            this.saveSimpleButton.Size = new System.Drawing.Size(75, 23);
            this.saveSimpleButton.TabIndex = 6;
            this.saveSimpleButton.Text = "OK";
            this.saveSimpleButton.Click += new System.EventHandler(this.saveSimpleButton_Click);
            // 
            // cancelSimpleButton
            // 
            this.cancelSimpleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelSimpleButton.Location = new System.Drawing.Point(291, 226);
            this.cancelSimpleButton.Name = "cancelSimpleButton";
            this.cancelSimpleButton.Size = new System.Drawing.Size(75, 23);
            this.cancelSimpleButton.TabIndex = 7;
            this.cancelSimpleButton.Text = "Cancel";
            this.cancelSimpleButton.Click += new System.EventHandler(this.cancelSimpleButton_Click);
            // 
            // lonLabelControl
            // 
            this.lonLabelControl.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lonLabelControl.Appearance.Options.UseFont = true;
            this.lonLabelControl.Location = new System.Drawing.Point(271, 6);
            this.lonLabelControl.Name = "lonLabelControl";
            this.lonLabelControl.Size = new System.Drawing.Size(59, 13);
            this.lonLabelControl.TabIndex = 0;
            this.lonLabelControl.Text = "151.69897";
            // 
            // latLabelControl
            // 
            this.latLabelControl.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.latLabelControl.Appearance.Options.UseFont = true;
            this.latLabelControl.Location = new System.Drawing.Point(127, 6);
            this.latLabelControl.Name = "latLabelControl";
            this.latLabelControl.Size = new System.Drawing.Size(71, 13);
            this.latLabelControl.TabIndex = 0;
            this.latLabelControl.Text = "-031.657687";
            // 
            // deleteSimpleButton
            // 
            this.deleteSimpleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.deleteSimpleButton.ImageOptions.Image = Resources.pin24del;
            this.deleteSimpleButton.Location = new System.Drawing.Point(8, 226);
            this.deleteSimpleButton.Name = "deleteSimpleButton";
            this.deleteSimpleButton.Size = new System.Drawing.Size(75, 23);
            this.deleteSimpleButton.TabIndex = 5;
            this.deleteSimpleButton.Text = "Delete";
            this.deleteSimpleButton.Visible = false;
            this.deleteSimpleButton.Click += new System.EventHandler(this.deleteSimpleButton_Click);
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.temporaryCheckEdit);
            this.panelControl2.Controls.Add(this.codeTextInputPanel);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Margin = new System.Windows.Forms.Padding(0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(375, 36);
            this.panelControl2.TabIndex = 15;
            // 
            // temporaryCheckEdit
            // 
            this.temporaryCheckEdit.Caption = "Temporary";
            this.temporaryCheckEdit.CaptionAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.temporaryCheckEdit.CaptionDock = System.Windows.Forms.DockStyle.Right;
            this.temporaryCheckEdit.CaptionWidth = 60;
            this.temporaryCheckEdit.Checked = false;
            this.temporaryCheckEdit.Dock = System.Windows.Forms.DockStyle.Right;
            this.temporaryCheckEdit.FullFocusRect = false;
            this.temporaryCheckEdit.IsMandatory = false;
            this.temporaryCheckEdit.IsValueRequired = false;
            this.temporaryCheckEdit.Location = new System.Drawing.Point(295, 0);
            this.temporaryCheckEdit.Name = "temporaryCheckEdit";
            this.temporaryCheckEdit.Size = new System.Drawing.Size(80, 36);
            this.temporaryCheckEdit.TabIndex = 2;
            this.temporaryCheckEdit.UseBackColorOnFocus = false;
            this.temporaryCheckEdit.ViewMode = false;
            // 
            // codeTextInputPanel
            // 
            this.codeTextInputPanel.Caption = "Code";
            this.codeTextInputPanel.CaptionAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.codeTextInputPanel.CaptionDock = System.Windows.Forms.DockStyle.Left;
            this.codeTextInputPanel.CaptionWidth = 77;
            this.codeTextInputPanel.DisplayClearButton = false;
            this.codeTextInputPanel.DisplayFormat = formatInfo1;
            this.codeTextInputPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.codeTextInputPanel.EditFormat = formatInfo2;
            this.codeTextInputPanel.IsEnterInputKey = false;
            this.codeTextInputPanel.IsMandatory = true;
            this.codeTextInputPanel.IsValueRequired = false;
            this.codeTextInputPanel.Location = new System.Drawing.Point(0, 0);
            this.codeTextInputPanel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.codeTextInputPanel.Mask = maskProperties1;
            this.codeTextInputPanel.MaxTextLength = 10;
            this.codeTextInputPanel.Name = "codeTextInputPanel";
            this.codeTextInputPanel.NullText = "";
            this.codeTextInputPanel.PasswordChar = '\0';
            this.codeTextInputPanel.Size = new System.Drawing.Size(260, 36);
            this.codeTextInputPanel.TabIndex = 1;
            this.codeTextInputPanel.TextValue = "";
            this.codeTextInputPanel.UseBackColorOnFocus = false;
            this.codeTextInputPanel.ViewMode = false;
            this.codeTextInputPanel.Validated += new System.EventHandler(this.codeTextEdit_Validated);
            // 
            // mapPinTypeTDLookUpEdit
            // 
            this.mapPinTypeTDLookUpEdit.AllowSelectInactiveItems = false;
            this.mapPinTypeTDLookUpEdit.BestFitMode = DevExpress.XtraEditors.Controls.BestFitMode.None;
            this.mapPinTypeTDLookUpEdit.Caption = "Map Pin Type";
            this.mapPinTypeTDLookUpEdit.CaptionAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.mapPinTypeTDLookUpEdit.CaptionDock = System.Windows.Forms.DockStyle.Left;
            this.mapPinTypeTDLookUpEdit.CaptionWidth = 77;
            this.mapPinTypeTDLookUpEdit.CurrentIdValue = null;
            this.mapPinTypeTDLookUpEdit.DataSource = null;
            this.mapPinTypeTDLookUpEdit.DisplayMember = "Description";
            this.mapPinTypeTDLookUpEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.mapPinTypeTDLookUpEdit.EditValue = null;
            this.mapPinTypeTDLookUpEdit.HideDisplayColumn = false;
            this.mapPinTypeTDLookUpEdit.HighlightInactiveItems = true;
            this.mapPinTypeTDLookUpEdit.IsMandatory = true;
            this.mapPinTypeTDLookUpEdit.IsValueRequired = false;
            this.mapPinTypeTDLookUpEdit.Location = new System.Drawing.Point(0, 36);
            this.mapPinTypeTDLookUpEdit.LookUpEditBackColor = System.Drawing.Color.Wheat;
            this.mapPinTypeTDLookUpEdit.MultiColumnSearch = false;
            this.mapPinTypeTDLookUpEdit.Name = "mapPinTypeTDLookUpEdit";
            this.mapPinTypeTDLookUpEdit.PopupFilterMode = DevExpress.XtraEditors.PopupFilterMode.Contains;
            this.mapPinTypeTDLookUpEdit.RaiseExceptionForMissingValue = false;
            this.mapPinTypeTDLookUpEdit.RightValueMargin = 5;
            this.mapPinTypeTDLookUpEdit.SearchMode = DevExpress.XtraEditors.Repository.GridLookUpSearchMode.AutoComplete;
            this.mapPinTypeTDLookUpEdit.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.SingleClick;
            this.mapPinTypeTDLookUpEdit.Size = new System.Drawing.Size(375, 39);
            this.mapPinTypeTDLookUpEdit.TabIndex = 3;
            this.mapPinTypeTDLookUpEdit.TextValue = "";
            this.mapPinTypeTDLookUpEdit.UseBackColorOnFocus = false;
            this.mapPinTypeTDLookUpEdit.ValueMember = "Id";
            this.mapPinTypeTDLookUpEdit.ViewMode = false;
            this.mapPinTypeTDLookUpEdit.ClearControlEvent += new InputPanel.ClearControl(this.mapPinTypeTDLookUpEdit_ClearControlEvent);
            this.mapPinTypeTDLookUpEdit.ValueChangingEvent += new InputPanel.ValueChangingHandler(this.mapPinTypeTDLookUpEdit_ValueChangingEvent);
            // 
            // notesMemoEdit
            // 
            this.notesMemoEdit.Caption = "Notes";
            this.notesMemoEdit.CaptionAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.notesMemoEdit.CaptionDock = System.Windows.Forms.DockStyle.Left;
            this.notesMemoEdit.CaptionWidth = 50;
            this.notesMemoEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.notesMemoEdit.Enabled = true;
            this.notesMemoEdit.IsMandatory = false;
            this.notesMemoEdit.IsValueRequired = false;
            this.notesMemoEdit.Location = new System.Drawing.Point(0, 75);
            this.notesMemoEdit.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.notesMemoEdit.MaxTextLength = 255;
            this.notesMemoEdit.Name = "notesMemoEdit";
            this.notesMemoEdit.SelectionLength = 0;
            this.notesMemoEdit.Size = new System.Drawing.Size(375, 117);
            this.notesMemoEdit.TabIndex = 4;
            this.notesMemoEdit.TextValue = "";
            this.notesMemoEdit.UseBackColorOnFocus = false;
            this.notesMemoEdit.Value = "";
            this.notesMemoEdit.ViewMode = false;
            this.notesMemoEdit.Validated += new System.EventHandler(this.notesMemoEdit_Validated);
            // 
            // insertAddressSimpleButton
            // 
            this.insertAddressSimpleButton.ImageOptions.Image = Resources.job_edit;
            this.insertAddressSimpleButton.Location = new System.Drawing.Point(7, 147);
            this.insertAddressSimpleButton.Name = "insertAddressSimpleButton";
            this.insertAddressSimpleButton.Size = new System.Drawing.Size(34, 36);
            this.insertAddressSimpleButton.TabIndex = 4;
            this.insertAddressSimpleButton.ToolTip = "Insert nearest address";
            this.insertAddressSimpleButton.Click += new System.EventHandler(this.insertAddressSimpleButton_Click);
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Controls.Add(this.labelControl4);
            this.panelControl3.Controls.Add(this.labelControl3);
            this.panelControl3.Controls.Add(this.lonLabelControl);
            this.panelControl3.Controls.Add(this.latLabelControl);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl3.Location = new System.Drawing.Point(0, 192);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(375, 28);
            this.panelControl3.TabIndex = 16;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(214, 6);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(51, 13);
            this.labelControl3.TabIndex = 0;
            this.labelControl3.Text = "Longitude:";
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.panelControl3);
            this.panelControl1.Controls.Add(this.insertAddressSimpleButton);
            this.panelControl1.Controls.Add(this.notesMemoEdit);
            this.panelControl1.Controls.Add(this.mapPinTypeTDLookUpEdit);
            this.panelControl1.Controls.Add(this.panelControl2);
            this.panelControl1.Controls.Add(this.deleteSimpleButton);
            this.panelControl1.Controls.Add(this.cancelSimpleButton);
            this.panelControl1.Controls.Add(this.saveSimpleButton);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(375, 260);
            this.panelControl1.TabIndex = 0;
            // 
            // TDMapPinEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(375, 260);
            this.ControlBox = false;
            this.Controls.Add(this.panelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TDMapPinEditForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.TDMapPinEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.panelControl3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
