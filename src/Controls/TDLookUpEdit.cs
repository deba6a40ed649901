/*
 * Wraps a drop-down-only ComboBox so that it shows one property of each data source item while
 * selecting by another. Setting DataSource, DisplayMember or ValueMember refills the list and
 * keeps the current value where it still exists. Programmatic selection sets a flag so the change
 * handler ignores it. Only a user's change raises ValueChangingEvent, and a cancelled change is
 * reverted to the last committed index. The remaining look-up options are only stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace RaldaNo.Controls
{
    /// <summary>
    /// A drop-down list of the DataSource's items, showing DisplayMember and selecting by ValueMember. A change the
    /// user makes raises ValueChangingEvent first and is undone when cancelled; the Delete key raises ClearControlEvent.
    /// </summary>
    public class TDLookUpEdit : InputPanel
    {
        /// <summary>
        /// Values in the same order as the combo box's display texts, so index i in one matches
        /// index i in the other.
        /// </summary>
        private readonly List<object> m_Values = new List<object>();
        private object m_DataSource;
        private string m_DisplayMember;
        private string m_ValueMember;
        /// <summary>
        /// The committed selection, or -1 for none; it changes only in Select, after the combo box
        /// has been set.
        /// </summary>
        private int m_Index = -1;
        /// <summary>
        /// Set while this code changes the combo box itself, so that the change handler does not
        /// treat it as the user's choice.
        /// </summary>
        private bool m_Selecting;

        public TDLookUpEdit() : base(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList })
        {
            this.ComboBox.SelectedIndexChanged += ComboBox_SelectedIndexChanged;
            this.ComboBox.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Delete)
                {
                    ClearControlEvent?.Invoke();
                }
            };
        }

        public event ClearControl ClearControlEvent;

        public event ValueChangingHandler ValueChangingEvent;

        private ComboBox ComboBox => (ComboBox) this.Editor;

        public object DataSource
        {
            get { return m_DataSource; }
            set
            {
                m_DataSource = value;
                Fill();
            }
        }

        public string DisplayMember
        {
            get { return m_DisplayMember; }
            set
            {
                m_DisplayMember = value;
                Fill();
            }
        }

        public string ValueMember
        {
            get { return m_ValueMember; }
            set
            {
                m_ValueMember = value;
                Fill();
            }
        }

        /// <summary>
        /// The selected value; a value not in the list selects nothing
        /// </summary>
        public object EditValue
        {
            get { return m_Index < 0 ? null : m_Values[m_Index]; }
            // Equals compares values rather than references, so a boxed 2 matches an item value of
            // 2. A value not in the list gives index -1, which clears the selection.
            set { Select(m_Values.FindIndex(item => Equals(item, value))); }
        }

        public object CurrentIdValue
        {
            get { return this.EditValue; }
            set { this.EditValue = value; }
        }

        public Color LookUpEditBackColor
        {
            get { return this.ComboBox.BackColor; }
            set { this.ComboBox.BackColor = value; }
        }

        public bool AllowSelectInactiveItems { get; set; }

        public BestFitMode BestFitMode { get; set; }

        public bool HideDisplayColumn { get; set; }

        public bool HighlightInactiveItems { get; set; }

        public bool MultiColumnSearch { get; set; }

        public PopupFilterMode PopupFilterMode { get; set; }

        public bool RaiseExceptionForMissingValue { get; set; }

        public int RightValueMargin { get; set; }

        public GridLookUpSearchMode SearchMode { get; set; }

        public ShowDropDown ShowDropDown { get; set; }

        private void Fill()
        {
            // The value is read before the lists are cleared and set again afterwards, so a refill
            // keeps the selection when that value is still among the new items.
            var value = this.EditValue;
            m_Selecting = true;
            try
            {
                this.ComboBox.Items.Clear();
                m_Values.Clear();
                // A null or non-enumerable data source leaves the list empty.
                foreach (var item in m_DataSource as IEnumerable ?? new object[0])
                {
                    this.ComboBox.Items.Add(Convert.ToString(Member(item, m_DisplayMember)));
                    m_Values.Add(Member(item, m_ValueMember));
                }
            }
            finally
            {
                m_Selecting = false;
            }
            this.EditValue = value;
        }

        private static object Member(object item, string name)
        {
            // An empty member name uses the item itself; a name the item has no property for gives
            // null.
            return string.IsNullOrEmpty(name) ? item : TypeDescriptor.GetProperties(item)[name]?.GetValue(item);
        }

        private void Select(int index)
        {
            m_Selecting = true;
            try
            {
                this.ComboBox.SelectedIndex = index;
            }
            finally
            {
                m_Selecting = false;
            }
            // Recorded only after the combo box accepted the index, so an invalid index that
            // throws leaves m_Index unchanged.
            m_Index = index;
        }

        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_Selecting)
            {
                return;
            }
            var index = this.ComboBox.SelectedIndex;
            // Listeners get the value at the newly chosen index, or null when nothing is selected.
            var args = new ChangingEventArgs(index < 0 ? null : m_Values[index]);
            ValueChangingEvent?.Invoke(this, args);
            // A cancelled change selects the old index again: with 1 committed and the user
            // choosing 3, a cancel calls Select(1), and the m_Selecting flag stops that revert
            // from raising the event a second time.
            Select(args.Cancel ? m_Index : index);
        }
    }
}
