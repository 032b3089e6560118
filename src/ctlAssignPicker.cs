/*
 * Shows a rowset's assigned lines in a list view with add, remove and search buttons, and keeps a
 * second rowset of available entries for the add and search dialogs. InitPicker binds the selected
 * rowset to lvwSelected and stores the available rowset; until it runs, search does nothing. Add
 * passes the list view and available rowset to frmAddAssignment, remove deletes lines from the
 * bound rowset and the list together, and both then raise DataChanged. Selection changes enable
 * the remove button, swap row icons set through SetListIcon and raise LineSelected.
 */
using System;
using System.Windows.Forms;
using RepPP.Toolkit.Window;
using System.Drawing;
using seltaLia;

using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Data;
using RepPP;
using RepPP.Framework;
using RepPP.Toolkit;


namespace seltaLia
{
    /// <summary>
    /// Event data that carries which way an entry moves between the available and selected sides;
    /// the direction is fixed at construction.
    /// </summary>
    public class UserSecEventArgs : EventArgs
    {
        public enum DestinationE
        {
            AvailableToSelected,
            SelectedToAvailable
        }
        private DestinationE m_eDestination;

        public UserSecEventArgs(DestinationE eDestination)
        {
            m_eDestination = eDestination;
        }

        public DestinationE Destination
        {
            get { return m_eDestination; }
        }
    }

    /// <summary>
    /// Picker control whose list view is public so callers can reach the bound rowset and list
    /// directly.
    /// </summary>
    public class ctlAssignPicker : UserControl
    {
        private ToolStrip toolStrip1;
        private ToolStripButton btnAdd;
        private ToolStripButton btnRemove;
        public ListViewRowset lvwSelected;
        /// <summary>
        /// Stays null until InitPicker stores it; OnSearch checks for null, and OnAdd passes it to
        /// the add dialog as is.
        /// </summary>
        private Rowset m_rowsetAvailable;
        private ImageList images;
        private System.ComponentModel.IContainer components;

        public event System.EventHandler DataChanged;
        public event System.EventHandler LineSelected;
        private ImageList m_imageList;
        /// <summary>
        /// Icon index for ordinary rows, while m_iSelectedImageIndex is the icon for the selected
        /// row; both index into m_imageList.
        /// </summary>
        private int m_iImageIndex;
        private int m_iSelectedImageIndex;
        private string m_strAvailableLabelText;
        private System.Windows.Forms.ToolStripButton btnFind;
        /// <summary>
        /// Starts as Ascending in the constructor, so the first column click sorts descending.
        /// </summary>
        private SortOrder m_eSelectedSortDir;
        private UIConfigurationHelper m_configHelper;

        public ctlAssignPicker()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Handlers are hooked only at run time so the designer does not run list logic.
            if (!DesignMode)
            {
                lvwSelected.AfterSelect += new ListViewUIExt.AfterSelectHandler(this.OnlvwAfterSelect);
                lvwSelected.SetItemInfo +=new RepPP.Toolkit.Window.ListViewBase.SetItemInfoHandler(this.OnlvwSelectedSetItemInfo);
                lvwSelected.ColumnClick += new ColumnClickEventHandler(this.OnListViewColumnClick);

                this.m_eSelectedSortDir = SortOrder.Ascending;
            }
        }

        //Fills the selected list from rowsetSelected and keeps rowsetAvailable
        //for adding and searching.
        public void InitPicker(Rowset rowsetAvailable, Rowset rowsetSelected, string strPKFieldName)
        {
            rowsetSelected.Select();

            // Set up the selection list column layout.
            lvwSelected.IsUserFlagFieldShown = false;
            // The row definition is set before Fill so the columns match the selected rowset.
            lvwSelected.RowsetDef = rowsetSelected.RowsetDef;
            lvwSelected.Fill(rowsetSelected, false);
            lvwSelected.ListViewItemSorter = null;
            lvwSelected.AllowColumnReorder = true;
            // Kept for the add and search dialogs; this control never fills a list from it.
            m_rowsetAvailable = rowsetAvailable;

            SCUtil.AutoSizeListview(lvwSelected);

            // With an empty rowset no row is selected, so the next line leaves remove disabled.
            if (rowsetSelected.LineCount > 0)
            {
                lvwSelected.SelectItem(rowsetSelected.CurrentLine);
            }
            btnRemove.Enabled = lvwSelected.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Call before rows are built so OnlvwSelectedSetItemInfo can assign the icon;
        /// MarkCurrentSelection later switches between the two indices.
        /// </summary>
        public void SetListIcon(ImageList imageList, int iImageIndex, int iSelectedImageIndex)
        {
            m_imageList = imageList;
            m_iImageIndex = iImageIndex;
            m_iSelectedImageIndex = iSelectedImageIndex;
            lvwSelected.SmallImageList = m_imageList;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public UIConfigurationHelper ConfigHelper
        {
            get { return m_configHelper; }
            set { m_configHelper = value; }
        }
        public string AvailableLabelText
        {
            get { return m_strAvailableLabelText; }
            set { m_strAvailableLabelText = value; }
        }
        private void OnlvwSelectedSetItemInfo(object sender, RepPP.Toolkit.Window.ListViewBase.SetItemInfoEventArgs e)
        {
            //rowset code call to make sure image set for lists after details
            if (m_imageList != null)
            {
                // An empty image list gets index -1, which shows no icon; with no image list set,
                // items are left unchanged.
                if (m_imageList.Images.Count > 0)
                {
                    e.Item.ImageIndex = m_iImageIndex;
                }
                else
                {
                    e.Item.ImageIndex = -1;
                }
            }
        }

        protected virtual void OnlvwAfterSelect(object sender, ListViewUIExt.AfterSelectEventArgs e)
        {
            //Selected Item has been selected, toggle various buttons
            btnRemove.Enabled = lvwSelected.SelectedItems.Count > 0;
            // Icons are refreshed before LineSelected fires, so listeners see the list already
            // marked.
            MarkCurrentSelection();

            if (LineSelected != null)
            {
                LineSelected(sender, e);
            }
        }

        //change of selected line gives the current row the selected icon
        //and all other rows the normal icon.
        private void MarkCurrentSelection()
        {
            foreach (ListViewItem item in lvwSelected.Items)
            {
                // Rows that already show the normal icon are skipped; any other non-selected row
                // is reset. The selected row always gets m_iSelectedImageIndex, so after moving
                // from row 2 to row 4, row 2 returns to the normal icon and row 4 takes the
                // selected one.
                if (item.ImageIndex != m_iImageIndex && lvwSelected.SelectedItem != item)
                {
                    item.ImageIndex = m_iImageIndex;
                }
                else if( lvwSelected.SelectedItem == item)
                {
                    item.ImageIndex = m_iSelectedImageIndex;
                }
            }
        }

        private void OnListViewColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Toggle the sorting direction on successive clicks.
            m_eSelectedSortDir = (m_eSelectedSortDir == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            bool bIsAscending = (m_eSelectedSortDir == SortOrder.Ascending) ? true : false;
            lvwSelected.SortColumn(e.Column, bIsAscending);
        }

        //Add dialog requires the selected list and the available rowset.
        private void OnAdd(object sender, System.EventArgs e)
        {
            ListViewRowset listSelected = this.lvwSelected;
            Rowset rowsetAvailable = this.m_rowsetAvailable;
            string strLabelText = this.AvailableLabelText;
            ImageList imageList = this.m_imageList;
            int iImageIndex = m_iImageIndex;
            //these fields are required to obtain parent context to add to new line
            string[] astrContextFields = new string[] { "ASSIGNPRGTYPE", "ASSIGNVAL", "PRGID", "SYSTID", "USERCONTEXT" };

            using (frmAddAssignment dlg = new frmAddAssignment(listSelected, rowsetAvailable, strLabelText, imageList, iImageIndex, astrContextFields))
            {
                // DataChanged is raised only on OK; a cancelled dialog leaves listeners untouched.
                if (dlg.ShowDialog() == DialogResult.OK)
                {

                        if (DataChanged != null)
                        {
                            DataChanged(this, EventArgs.Empty);
                        }
                        // The dialog may change the selection, so the first selected row is
                        // scrolled into view afterwards.
                        if (lvwSelected.SelectedIndices.Count > 0)
                        {
                            lvwSelected.EnsureVisible(lvwSelected.SelectedIndices[0]);
                        }
                    
                }
            }
        }

        private void OnRemove(object sender, System.EventArgs e)
        {
            // DataChanged is raised even when nothing was selected and no line was removed.
            RemoveItemsFromSelectedListView(lvwSelected.SelectedItems);
            if (DataChanged != null)
            {
                DataChanged(this, EventArgs.Empty);
            }
            if (lvwSelected.SelectedIndices.Count > 0)
            {
                lvwSelected.EnsureVisible(lvwSelected.SelectedIndices[0]);
            }
        }

        private void OnSearch(object sender, System.EventArgs e)
        {
            if (m_rowsetAvailable != null)
            {
                Hashtable htFindCriteria = new Hashtable();

                //fill out picker context
                if (lvwSelected.SelectedIndices.Count > 0)
                {
                    // Values are read from the bound rowset's fields rather than from the list
                    // item's text.
                    Rowset rs = lvwSelected.Rowset;
                    Field fldEntrySysId = rs.Fields["ENTRYSYSTID"];
                    Field fldEntryId = rs.Fields["ENTRYID"];

                    // When both entry fields exist, the key is ENTRYSYSTID plus ROLEID if
                    // ASSIGNENTRYTYPE is 2, otherwise ENTRYID; without them, the user id goes in
                    // as USRGRPID if ASSIGNUSRTYPE is 2, otherwise USRID.
                    if ((fldEntrySysId != null) && (fldEntryId != null))
                    {
                        Field fldEntryType = rs.Fields["ASSIGNENTRYTYPE"];
                        string strId = ((!fldEntryType.IsNull() && fldEntryType.ValueAsInt == 2) ? "ROLEID" : "ENTRYID");
                        htFindCriteria.Add("ENTRYSYSTID", fldEntrySysId.Value);
                        htFindCriteria.Add(strId, fldEntryId.Value);
                    }
                    else
                    {
                        Field fldUsrId = rs.Fields["USRID"];
                        Field fldUsrType = rs.Fields["ASSIGNUSRTYPE"];
                        string strId = ((!fldUsrType.IsNull() && fldUsrType.ValueAsInt == 2) ? "USRGRPID" : "USRID");
                        htFindCriteria.Add(strId, fldUsrId.Value);
                    }
                }
                // The finder's result is ignored here, so no DataChanged is raised after a search.
                AssignmentFinder.frmAssignFinder dlg = new AssignmentFinder.frmAssignFinder(htFindCriteria, m_rowsetAvailable.Application, m_configHelper);
                using (dlg)
                {
                    dlg.ShowDialog(this);
                }
            }

        }
        private void RemoveItemsFromSelectedListView(ListView.SelectedListViewItemCollection items)
        {
            Rowset rsSelected;

            rsSelected = this.lvwSelected.Rowset;
            int iLine;
            int iSelItem = -1;
            int iItemCount;
            foreach (ListViewItem obj in items)
            {
                // Get the item, Remove the line from the rowset and then the item 
                // from the listview.
                ListViewLineItem lineitem = obj as ListViewLineItem;
                if (lineitem != null)
                {
                    // The index of the current item is kept so a neighbouring row can be selected
                    // once it is gone.
                    if (obj == this.lvwSelected.SelectedItem)
                    {
                        iSelItem = obj.Index;
                    }
                    // A bookmark with no matching line gives -1; the item is then removed from the
                    // list but no rowset line is deleted.
                    iLine = rsSelected.LineFromBookmark(lineitem.LineBookmark);
                    if (iLine != -1)
                    {
                        // DeleteLine takes no line argument, so the line is made current first.
                        rsSelected.SelectLine(iLine, false, false);
                        rsSelected.DeleteLine();
                    }                 
                }
                // The rowset line goes before the list item, so the item's bookmark is still read
                // while the item exists.
                this.lvwSelected.Items.Remove(obj);
                if (iSelItem !=-1)
                {
                    // Force the next selected line to get focus and show it
                    // selected.
                    iItemCount = this.lvwSelected.Items.Count;
                    // With 5 rows, removing index 2 leaves 4 and selects index 2, the former next
                    // row; removing index 4 leaves 4, so index 3, the new last row, is selected.
                    // Removing the only row selects nothing.
                    if (iSelItem < iItemCount)
                    {
                        lvwSelected.SelectItem(iSelItem);
                    }
                    else
                    {
                        if (iItemCount > 0)
                        {
                            this.lvwSelected.SelectItem(iItemCount - 1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Disabling empties the list view but leaves the bound rowset and stored available rowset
        /// as they are.
        /// </summary>
        internal void SetEnabledState(bool bEnabled)
        {
            this.Enabled = bEnabled;
            if( !bEnabled )
            {
                this.lvwSelected.Items.Clear();
            }
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
                // The three handlers hooked in the constructor are unhooked so the list view no
                // longer calls into a disposed control.
                lvwSelected.AfterSelect -= new ListViewUIExt.AfterSelectHandler(this.OnlvwAfterSelect);
                lvwSelected.SetItemInfo -= new RepPP.Toolkit.Window.ListViewBase.SetItemInfoHandler(this.OnlvwSelectedSetItemInfo);
                lvwSelected.ColumnClick -= new ColumnClickEventHandler(this.OnListViewColumnClick);
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlAssignPicker));
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripButton();
            this.btnRemove = new System.Windows.Forms.ToolStripButton();
            this.btnFind = new System.Windows.Forms.ToolStripButton();
            this.lvwSelected = new RepPP.Toolkit.Window.ListViewRowset();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // images
            // 
            this.images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.images.ImageSize = new System.Drawing.Size(16, 16);
            this.images.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.btnRemove,
            this.btnFind});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(257, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnAdd
            // 
            this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
            this.btnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 22);
            this.btnAdd.Text = "Ajouter...";
            this.btnAdd.Click += new System.EventHandler(this.OnAdd);
            // 
            // btnRemove
            // 
            this.btnRemove.Image = ((System.Drawing.Image)(resources.GetObject("btnRemove.Image")));
            this.btnRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(60, 22);
            this.btnRemove.Text = "Retirer";
            this.btnRemove.Click += new System.EventHandler(this.OnRemove);
            // 
            // btnFind
            // 
            this.btnFind.Image = ((System.Drawing.Image)(resources.GetObject("btnFind.Image")));
            this.btnFind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(71, 22);
            this.btnFind.Text = "Chercher";
            this.btnFind.Click += new System.EventHandler(this.OnSearch);
            // 
            // lvwSelected
            // 
            this.lvwSelected.AutoArrange = false;
            this.lvwSelected.AutoMoveAllowed = false;
            this.lvwSelected.AutoRenumField = null;
            this.lvwSelected.AutoRenumIncrement = 10;
            this.lvwSelected.AutoSort = false;
            this.lvwSelected.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwSelected.DownButton = null;
            this.lvwSelected.FullRowSelect = true;
            this.lvwSelected.HideSelection = false;
            this.lvwSelected.IsUserFlagFieldShown = true;
            this.lvwSelected.KeySearch = true;
            this.lvwSelected.Location = new System.Drawing.Point(0, 25);
            this.lvwSelected.MaxColumnSize = 40;
            this.lvwSelected.MinColumnSize = 5;
            this.lvwSelected.MultiSelect = false;
            this.lvwSelected.Name = "lvwSelected";
            this.lvwSelected.Rowset = null;
            this.lvwSelected.RowsetDef = null;
            this.lvwSelected.SelectedItem = null;
            this.lvwSelected.ShadeColor = System.Drawing.Color.WhiteSmoke;
            this.lvwSelected.Size = new System.Drawing.Size(257, 180);
            this.lvwSelected.SizeMethod = RepPP.Toolkit.Window.ListViewBase.SizeMethodE.CalcColumnLength;
            this.lvwSelected.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvwSelected.TabIndex = 1;
            this.lvwSelected.UpButton = null;
            this.lvwSelected.UseCompatibleStateImageBehavior = false;
            this.lvwSelected.View = System.Windows.Forms.View.Details;
            // 
            // ctlAssignPicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lvwSelected);
            this.Controls.Add(this.toolStrip1);
            this.MinimumSize = new System.Drawing.Size(257, 205);
            this.Name = "ctlAssignPicker";
            this.Size = new System.Drawing.Size(257, 205);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
