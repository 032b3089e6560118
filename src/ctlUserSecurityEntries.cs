/*
 * Pairs a two-list picker of available and selected entries with a role-assignment editor, showing
 * the editor only while the selected list has items. SetData must run first: it stores the
 * application, icon indexes and selected rowset, then sets up the picker and editor from them. The
 * picker's data-changed and line-selected events and the editor's assignment-modified event are
 * hooked at runtime and unhooked in Dispose. Selecting a line loads the editor's value control
 * from the current line, and editor changes are passed on to the host through AssignmentModified.
 * ValidSecurityEntries rejects duplicate primary keys and invalid lines, leaving the offending
 * line selected in the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;		// Need this for Path.Combine
using RepPP;
using RepPP.Toolkit;
using RepPP.Toolkit.Window;
using seltaLia;
using RepPP.Toolkit.FldControlUtil;

namespace seltaLia
{
	/// <summary>
	/// Summary description for ctlUserSecurityEntries.
	/// </summary>
	public class ctlUserSecurityEntries : System.Windows.Forms.UserControl
	{
        #region Instance Variables
        private RepPP.Application m_app;
        private System.ComponentModel.IContainer components;
        private ctlRoleAssignation ctlRoleAssign;
        /// <summary>
        /// Rowset behind the Selected list, set by SetData; its current line feeds the value editor
        /// and it is the rowset that ValidSecurityEntries checks.
        /// </summary>
        private Rowset m_rowsetSelected;	// Use this when we need to as ChkRange functions
        /// <summary>
        /// Icon indexes kept from SetData and handed to the picker's SetListIcon.
        /// </summary>
        private int m_iPickerIconIndex;
        private int m_iSelectedIconIndex;
        /// <summary>
        /// When null, OnCtlEntriesPickerLineSelected falls back to the DATATYPE field of the
        /// selected rowset's definition.
        /// </summary>
        private FieldDef m_fldDataType;
        /// <summary>
        /// Its value is passed to UpdateValueCtl as the default; when null, null is passed.
        /// </summary>
        private FieldDef m_fldDefaultVal;
        private RepPP.Toolkit.Window.UIConfigurationHelper m_configHelper;

        /// <summary>
        /// Raised after the picker's data changes; the event args always carry
        /// DestinationE.AvailableToSelected, whichever way items moved.
        /// </summary>
        public event ctlItemPicker.DataChangedEventHandler PickerDataChanged;
        /// <summary>
        /// Raised from OnAssignmentModified, after any bookmark repair, with this control as
        /// sender.
        /// </summary>
        public event EventHandler AssignmentModified;
        
        private System.Windows.Forms.Panel panel1;
        private ctlAssignPicker ctlEntriesPicker;
        private RepPP.RepPPInfo repPPInfo;
        #endregion Instance Variables


        /// <summary>
        /// Passes straight through to ctlRoleAssign; there is no backing field here.
        /// </summary>
        [DefaultValue("")]
        public string SelectEntryPromptText
        {
            get { return ctlRoleAssign.SelectEntryPromptText; }
            set { ctlRoleAssign.SelectEntryPromptText = value; }
        }

        [DefaultValue("")]
        public string AvailableLabelText
        {
            get { return ctlEntriesPicker.AvailableLabelText; }
            set { ctlEntriesPicker.AvailableLabelText = value; }
        }

        /// <summary>
        /// Also read by SetPickersUI, which hides the editor when this is false.
        /// </summary>
        [DefaultValue(false)]
        [Description("Display Value Editor")]
        [Category("Behavior")]
        public bool ShowValue
        {
            get { return ctlRoleAssign.ShowValue; }
            set { ctlRoleAssign.ShowValue = value; }
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public FieldDef AlternateDataTypeField
        {
            get { return m_fldDataType; }
            set { m_fldDataType = value; }
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public FieldDef AlternateDefaultValField
        {
            get { return m_fldDefaultVal; }
            set { m_fldDefaultVal = value; }
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public RepPP.Toolkit.Window.UIConfigurationHelper ConfigHelper
        {
            get { return m_configHelper; }
            // The helper is pushed into the picker as well, so both hold the same instance.
            set
            {
                m_configHelper = value;
                ctlEntriesPicker.ConfigHelper = value;
            }
        }


        /// <summary>
        /// InitializeComponent has to come first: ShowContext reads the picker's selected list,
        /// which does not exist before it.
        /// </summary>
        public ctlUserSecurityEntries()
        {
            InitializeComponent();

            m_fldDataType = null;
            m_fldDefaultVal = null;
            // Starts with the editor hidden until SetData or a selection shows it.
            ShowContext(false);

            if (!DesignMode)
            {
                ctlEntriesPicker.DataChanged += new System.EventHandler(this.OnCtlEntriesPickerDataChanged);
                ctlEntriesPicker.LineSelected += new System.EventHandler(this.OnCtlEntriesPickerLineSelected);
                ctlRoleAssign.AssignmentModified += new System.EventHandler(this.OnAssignmentModified);
            }
        }
		protected override void Dispose(bool disposing )
		{
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }

                // Removing with a new delegate works because delegates compare equal by target and
                // method.
                ctlEntriesPicker.DataChanged -= new System.EventHandler(this.OnCtlEntriesPickerDataChanged);
                ctlEntriesPicker.LineSelected -= new System.EventHandler(this.OnCtlEntriesPickerLineSelected);
                ctlRoleAssign.AssignmentModified -= new System.EventHandler(this.OnAssignmentModified);
            }

            base.Dispose(disposing);
        }

		/// <summary>
		/// Fields are stored before SetPickersUI because that call reads m_app and both icon
		/// indexes.
		/// </summary>
		public void SetData(RepPP.Application app, RepPP.Rowset rowsetEntries, RepPP.Rowset rowsetEntriesAvail, ImageList Icons, int iPickerIconIndex, int iSelectedIconIndex, string strPKName, string ProgIDAtomName, string PrgGrpIDAtomName)
        {
            m_app = app;
            m_iPickerIconIndex = iPickerIconIndex;
            m_iSelectedIconIndex = iSelectedIconIndex;
            m_rowsetSelected = rowsetEntries;

            SetPickersUI(Icons);

            // Initialize Picker List
            ctlEntriesPicker.InitPicker(rowsetEntriesAvail, m_rowsetSelected, strPKName);
            ctlRoleAssign.SetChoiceListAtomNames(ProgIDAtomName, PrgGrpIDAtomName);
            ctlRoleAssign.UpdateControlsRowsetDefName(m_rowsetSelected.RowsetDef.Name);

            // Asks for the editor only when the rowset has lines; ShowContext still requires the
            // selected list to hold items.
            if (m_rowsetSelected.LineCount != 0)
                ShowContext(true);
        }

        protected void SetPickersUI(ImageList Icons)
        {
            ctlEntriesPicker.AvailableLabelText = m_app.GetAtomText("lblAvailable", AtomType.Control);

            ctlEntriesPicker.SetListIcon(Icons, m_iPickerIconIndex, m_iSelectedIconIndex);

            if (!this.ShowValue)
                ShowContext(false);
        }

        /// <summary>
        /// Disabling also hides the editor; enabling does not show it again, which is left to the
        /// next selection.
        /// </summary>
        public void SetEnabledState(bool bEnabled)
        {
            Enabled = bEnabled;
            ctlEntriesPicker.SetEnabledState(bEnabled);
            if (!bEnabled)
                ShowContext(false);
        }

		/// <summary>
		/// The request is ANDed with a non-empty selected list, so ShowContext(true) with 0 items
		/// still hides the editor.
		/// </summary>
		public void ShowContext(bool bVisible)
		{
            bVisible = bVisible && (ctlEntriesPicker.lvwSelected.Items.Count != 0);

            ctlRoleAssign.SetState(bVisible);
        }

        private void OnCtlEntriesPickerDataChanged(object sender, EventArgs e)
        {
            ShowContext(ctlEntriesPicker.lvwSelected.Items.Count != 0);
            if (PickerDataChanged != null)
                PickerDataChanged(sender, new UserSecEventArgs(UserSecEventArgs.DestinationE.AvailableToSelected));
        }

        /// <summary>
        /// Select makes the selected rowset active before its fields are read, and the value
        /// control is refreshed only when undeleted lines exist.
        /// </summary>
        private void OnCtlEntriesPickerLineSelected(object sender, EventArgs e)
        {
            m_rowsetSelected.Select();
            if (m_rowsetSelected.UndelLineCount > 0)
            {
                FieldDef fldValue;
                if (m_fldDataType == null)
                    fldValue = m_rowsetSelected.RowsetDef.FieldDefs["DATATYPE"];
                else
                    fldValue = m_fldDataType;
                if (fldValue != null)
                    ctlRoleAssign.UpdateValueCtl(fldValue.Value, m_fldDefaultVal == null ? null : m_fldDefaultVal.Value);
            }

            // The sender is expected to be a ListView; the editor stays visible only while it has
            // a selected item.
            ShowContext((sender as ListView).SelectedItems.Count > 0);

            ctlRoleAssign.RefreshDisplay();
            ctlEntriesPicker.Refresh();
        }

        /// <summary>
        /// Ensures the validity of the collected entries
        /// </summary>
        /// <returns>True if collected entries are valid; False if not.</returns>
        public bool ValidSecurityEntries()
        {            
            // rowst keeps the rowset that was active on entry, so it can be reactivated once the
            // checks pass.
            Rowset rowst = null;
            ListViewRowset lvwSelected = null;
            ListViewItem lvi = null;
            int savLine = 0;
            bool rez = true;
            bool hasDuplicates = false;
		
            // Proceed only if the rowst object is not detached.
            if (m_rowsetSelected != null && !m_rowsetSelected.IsDetached)
            {
                lvwSelected = ctlEntriesPicker.lvwSelected;
            
                // Activate the primary rowset.
                rowst = m_rowsetSelected.ActiveRowset;
                m_rowsetSelected.Select();
			
                // Make sure there are no duplicate entries in m_rowsetSelected.
                rez = EnsureUniqueEntries();
                // Only after keys are unique is each undeleted line checked; a nonzero
                // ValidActiveLine result stops the loop.
                if (rez)
                {
                    // Store the curently active line.
                    savLine = m_rowsetSelected.CurrentLine;
				
                    // Validate each and every line that is not deleted.
                    for (int i = 0; i < m_rowsetSelected.LineCount && rez != false; i++)
                        if (m_rowsetSelected.ThisLineState(i) != LineState.Deleted)
                        {
                            // SelectLine makes line i current because ValidActiveLine checks the
                            // current line; on failure that line stays current for the branch
                            // below.
                            m_rowsetSelected.SelectLine(i, false, false);
                            rez = (m_rowsetSelected.ValidActiveLine() == 0);
                        }
                }
                else
                    hasDuplicates = true;
			
                // On success the current line and active rowset are put back as they were on
                // entry.
                if (rez)
                {
                    // Reset the ative line in the rowset.
                    if (savLine != m_rowsetSelected.CurrentLine)
                        m_rowsetSelected.SelectLine(savLine, false, false);

                    if (rowst != null && m_rowsetSelected.ActiveRowset != rowst)
                        rowst.Select();

                    lvwSelected.RefreshItemInSelectionBuffer(m_rowsetSelected);
				
                    // SelectedItem is cleared and then set to the same item, so that item is
                    // assigned again after the buffer refresh.
                    if (lvwSelected.SelectedItem != null)
                    {
                        lvi = lvwSelected.SelectedItem;
                        lvwSelected.SelectedItem = null;
                        lvwSelected.SelectedItem = lvi;
                    }
                }
                else
                {
                    // On failure the current line is the offending one, chosen either by
                    // EnsureUniqueEntries or by the loop, and its list item is found by bookmark,
                    // selected and scrolled into view.
                    lvi = lvwSelected.FindItemFromLineBookmark(m_rowsetSelected.LineBookmark(m_rowsetSelected.CurrentLine));
                    lvwSelected.SelectItem(lvi.Index);
                    lvwSelected.EnsureVisible(lvi.Index);
				
                    // The warning is added only for duplicate keys.
                    if (hasDuplicates)
                        // Warn the user that there are more asociated entries for the same record.
                        m_app.Errors.Add(0, ErrorLevel.Warning,
                            m_app.GetAtomText("errDuplicateAssignment", AtomType.Message),
                            m_rowsetSelected.RowsetDef.Name, ObjType.Rowset, m_rowsetSelected);
                }
            }
            return rez;
        }
	
        /// <summary>
        /// Builds one key per undeleted line by joining its primary-key values, each followed by a
        /// comma: values 7 and 12 give "7,12,". The first key seen twice makes that line current
        /// and stops the scan with false. With no primary-key fields every key is empty, so any two
        /// undeleted lines count as duplicates.
        /// </summary>
        private bool EnsureUniqueEntries()
        {
            int rowsetCount;
            int i;
            bool rez = true;
            List<Field> pklist;
            List<string> pkvals = new List<string>();
            pklist = new List<Field>();

            // Create a list for the primary key fields.
            foreach (Field fieldLoop in m_rowsetSelected.Fields)
                if (fieldLoop.FieldDef.IsPrimaryKey)
                    pklist.Add(fieldLoop);

            // Concanate the values of the primary key fields for each line in the list.
            string catAns;
            LineState state;
            for (rowsetCount = m_rowsetSelected.LineCount, i = 0; i < rowsetCount && rez != false; i++)
            {
                state = m_rowsetSelected.ThisLineState(i);
                if (state != LineState.Deleted)
                {
                    catAns = string.Empty;
                    foreach (Field fldLoop in pklist)
                        catAns += fldLoop.GetValue(i, false) + ",";

                    // If the key is new we add it.
                    if (!pkvals.Contains(catAns))
                        pkvals.Add(catAns);
                    else
                    {
                        m_rowsetSelected.SelectLine(i, false, false);
                    	rez = false;
                    }
                }
            }
            return rez;
        }


        /// <summary>
        /// Works only when the rowset is in the Changed state and the selected item's bookmark
        /// resolves to a deleted line. In that case the item is pointed at the current line's
        /// bookmark, and then the event is passed on.
        /// </summary>
        private void OnAssignmentModified(object sender, EventArgs e)
        {
            Rowset rowsetSelected;
            ListViewRowset lvwSelected;
            ListViewLineItem itemToCompare;
            int lineToCompare;
            IntPtr bookmarkToCompare;
            lvwSelected = ctlEntriesPicker.lvwSelected;
            rowsetSelected = lvwSelected.Rowset;
            //
            // There is a bug in LV control that causes that the line bookmark is no updated when
            // the item is moved form Availble to Selected and the rowset is in the Changed state.
            //
            if (rowsetSelected.LineState == LineState.Changed)
            {
                itemToCompare = lvwSelected.SelectedItem as ListViewLineItem;
                if (itemToCompare != null)
                {
                    lineToCompare = rowsetSelected.LineFromBookmark(itemToCompare.LineBookmark);
                    // -1 means the bookmark matched no line, and such an item is left alone.
                    if (lineToCompare != -1 && rowsetSelected.ThisLineState(lineToCompare) == LineState.Deleted)
                    {
                        bookmarkToCompare = rowsetSelected.LineBookmark(rowsetSelected.CurrentLine);
                        if (itemToCompare.LineBookmark != bookmarkToCompare)
                            itemToCompare.LineBookmark = bookmarkToCompare;
                    }
                }
            }
            if (AssignmentModified != null)
                AssignmentModified(this, e);
        }


        #region Windows.Forms Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.repPPInfo = new RepPP.RepPPInfo(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.ctlEntriesPicker = new seltaLia.ctlAssignPicker();
            this.ctlRoleAssign = new seltaLia.ctlRoleAssignation();
            this.SuspendLayout();

            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(258, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(5, 209);
            this.panel1.TabIndex = 1;

            this.ctlEntriesPicker.AvailableLabelText = null;
            this.ctlEntriesPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlEntriesPicker.Location = new System.Drawing.Point(3, 3);
            this.ctlEntriesPicker.MinimumSize = new System.Drawing.Size(257, 205);
            this.ctlEntriesPicker.Name = "ctlEntriesPicker";
            this.ctlEntriesPicker.Size = new System.Drawing.Size(257, 209);
            this.ctlEntriesPicker.TabIndex = 0;

            this.ctlRoleAssign.Dock = System.Windows.Forms.DockStyle.Right;
            this.ctlRoleAssign.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctlRoleAssign.Location = new System.Drawing.Point(263, 3);
            this.ctlRoleAssign.MarginHeight = 25;
            this.ctlRoleAssign.MinimumSize = new System.Drawing.Size(469, 205);
            this.ctlRoleAssign.Name = "ctlRoleAssign";
            this.ctlRoleAssign.ShowValue = true;
            this.ctlRoleAssign.Size = new System.Drawing.Size(469, 209);
            this.ctlRoleAssign.TabIndex = 2;


            this.Controls.Add(this.ctlEntriesPicker);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.ctlRoleAssign);
            this.MinimumSize = new System.Drawing.Size(735, 215);
            this.Name = "ctlUserSecurityEntries";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(735, 215);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
