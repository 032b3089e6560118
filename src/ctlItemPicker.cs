/*
 * Provides a WinForms control with two rowset-backed list views, available on the left and
 * selected on the right, plus buttons that move items between them. InitPicker fills both lists
 * from their rowsets and builds an SCDoubleSelectList around the single-arrow buttons; its add and
 * remove notifications are passed on as PickerDataChanged. The move-all buttons are handled here.
 * They walk every item, copy or revive the matching row in the other rowset by primary key, delete
 * it from the source, and then refill both lists. Double-click and MoveItemByID work by clicking
 * the same single-arrow buttons. While a bulk move runs, SelectedAll is set and the selector
 * buttons are disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RepPP.Toolkit.Window;
using RepPP;

namespace seltaLia
{
    public class ctlItemPicker : System.Windows.Forms.UserControl
    {
        public delegate void DataChangedEventHandler(object sender, UserSecEventArgs e);
        public delegate void LineSelectedEventHandler(object sender, ListViewUIExt.AfterSelectEventArgs e);
        public delegate void ListSelectedEventHandler(object sender, bool bAvailableList);
        /// <summary>
        /// bOverrided is passed by reference so a subscriber can set it true and stop the default
        /// icon assignment. All subscribers share the same variable.
        /// </summary>
        public delegate void SetItemInfoEventHandler(object sender, bool bAvailableList, ListViewBase.SetItemInfoEventArgs e, ref bool bOverrided);

        public event DataChangedEventHandler PickerDataChanged;
        public event LineSelectedEventHandler LineSelected;
        public event ListSelectedEventHandler ListSelected;
        public event SetItemInfoEventHandler PickerSetItemInfo;

        /// <summary>
        /// Created by InitPicker. It is unhooked and disposed before each re-creation and in
        /// Dispose.
        /// </summary>
        private SCDoubleSelectList m_scDoubleSelectList = null;
        private ImageList m_imageList = new ImageList();
        private ImageList m_imageListButtons = new ImageList();
        private ButtonsDisplayModeE m_eButtonDisplayMode = ButtonsDisplayModeE.BDM_Default;
        /// <summary>
        /// Four entries, indexed by ActionButtonsE; entries stay null until
        /// SetCustomButtonAppearance fills them.
        /// </summary>
        private string[] m_strCustomButtonText = null;
        private string m_strSelectedLabelText;
        private string m_strAvailableLabelText;
        /// <summary>
        /// Field name used by the move-all handlers to match rows between the two rowsets.
        /// </summary>
        private string m_strPKFieldName = "";

        private bool m_bAllowDblClickMove = false;
        private bool m_bSelectorButtonsEnabled = true;
        private System.Windows.Forms.SortOrder m_eAvailSortDir = System.Windows.Forms.SortOrder.Ascending;
        private System.Windows.Forms.SortOrder m_eSelectedSortDir = System.Windows.Forms.SortOrder.Ascending;
        private int m_iAvailListWidth;
        private int m_iSelectedListWidth;
        /// <summary>
        /// Set only by the move-all handlers. MovedDataKeys splits it on ';', so "~;0" yields the
        /// two entries "~" and "0". The default empty string yields one empty entry.
        /// </summary>
        string  m_strMovedDataKeys = "";
        /// <summary>
        /// Read only when InitPicker constructs the SCDoubleSelectList. A change made after
        /// InitPicker takes effect on the next InitPicker call.
        /// </summary>
        private bool m_bAllowAvailablePersistance = false;
        private bool m_bVisible;
        /// <summary>
        /// Stays true for the duration of a move-all loop and forces ctlVisible to false meanwhile.
        /// </summary>
        private bool m_bSelectedAll;
        public ButtonsDisplayModeE ButtonDisplayMode
        {
            get
            {
                return this.m_eButtonDisplayMode;
            }
            set
            {
                this.m_eButtonDisplayMode = value;
                this.SetButtonDisplayMode();
            }
        }
        public string[] MovedDataKeys
        {
            get
            {
                return this.m_strMovedDataKeys.Split(new char[] { ';' });
            }
        }
        public bool AllowDoubleClickMoveItem
        {
            get
            {
                return this.m_bAllowDblClickMove;
            }
            set
            {
                this.m_bAllowDblClickMove = value;
            }
        }
        public bool SelectedAll
        {
            get
            {
                return this.m_bSelectedAll;
            }
            set
            {
                this.m_bSelectedAll = value;
            }
        }
        public bool ctlVisible
        {
            get
            {
                return this.m_bVisible;
            }
            set
            {
                // Whatever value is assigned, the flag ends up false while SelectedAll is true.
                this.m_bVisible = value;
                if (this.SelectedAll)
                    this.m_bVisible = false;
            }
        }

        /// <summary>
        /// A column width of -2 tells the WinForms list view to size each column to fit both its
        /// header text and its contents.
        /// </summary>
        private void AutoSizeListview(ListView lv)
        {
            foreach (ColumnHeader ch in lv.Columns)
            {
                ch.Width = -2;
            }
        }
        /// <summary>
        /// Can be called again to reload the lists. The previous SCDoubleSelectList is unhooked and
        /// disposed first, so PickerDataChanged is not raised twice for one move.
        /// </summary>
        public void InitPicker(Rowset rowsetAvailable, Rowset rowsetSelected, string strPKFieldName)
        {
            RowsetDef rsdfSelected, rsdfAvailable;

            rowsetSelected.Select();
            this.m_strPKFieldName = strPKFieldName;
            rsdfSelected = rowsetSelected.RowsetDef;

            this.lvwSelected.IsUserFlagFieldShown = false;
            this.lvwSelected.RowsetDef = rsdfSelected;
            this.lvwSelected.BeginUpdate();
            this.lvwSelected.Fill(rowsetSelected, false);
            this.lvwSelected.EndUpdate();
            // The sorter is cleared after filling, so items stay in the order Fill produced until
            // a column header is clicked.
            this.lvwSelected.ListViewItemSorter = null;
            this.lvwSelected.AllowColumnReorder = true;

            rowsetAvailable.Select();
            rsdfAvailable = rowsetAvailable.RowsetDef;

            this.lvwAvailable.IsUserFlagFieldShown = false;
            this.lvwAvailable.RowsetDef = rsdfAvailable;
            this.lvwAvailable.BeginUpdate();
            this.lvwAvailable.Fill(rowsetAvailable, false);
            this.lvwAvailable.EndUpdate();
            this.lvwAvailable.ListViewItemSorter = null;

            if (this.m_scDoubleSelectList != null)
            {
                this.m_scDoubleSelectList.AfterDataAdd -= new SCDoubleSelectList.AfterDataAddChangedEventHandler(this.OnAfterDataAdd);
                this.m_scDoubleSelectList.AfterDataRemove -= new SCDoubleSelectList.AfterDataRemoveChangedEventHandler(this.OnAfterDataRemove);
                this.m_scDoubleSelectList.Dispose();
                this.m_scDoubleSelectList = null;
            }

            AutoSizeListview(this.lvwSelected);
            AutoSizeListview(this.lvwAvailable);

            // The two single-arrow buttons are handed over here. This class wires no Click handler
            // of its own for them, so single moves depend on this object existing.
            this.m_scDoubleSelectList = new SCDoubleSelectList(this, false, false, this.btnToSelected, this.btnToAvailable, this.m_bAllowAvailablePersistance);
            this.m_scDoubleSelectList.AfterDataAdd += new SCDoubleSelectList.AfterDataAddChangedEventHandler(this.OnAfterDataAdd);
            this.m_scDoubleSelectList.AfterDataRemove += new SCDoubleSelectList.AfterDataRemoveChangedEventHandler(this.OnAfterDataRemove);
        }
        public bool AllowAvailablePersistance
        {
            get
            {
                return this.m_bAllowAvailablePersistance;
            }
            set
            {
                this.m_bAllowAvailablePersistance = value;
            }
        }
        public System.Drawing.Image SetListIcon
        {
            get
            {
                return this.m_imageList.Images.Count > 0 ? this.m_imageList.Images[0] : null;
            }
            set
            {
                // The setter replaces the whole image list. Icons added earlier with AddListIcon
                // are dropped, and a null value leaves the lists with an empty image list.
                this.m_imageList = new ImageList();
                if (value != null)
                    this.m_imageList.Images.Add(value);
                this.lvwSelected.SmallImageList = this.m_imageList;
                this.lvwAvailable.SmallImageList = this.m_imageList;
            }
        }

        public string AvailableLabelText
        {
            get
            {
                return this.m_strAvailableLabelText;
            }
            set
            {
                this.m_strAvailableLabelText = value;
                this.lblAvailTitle.Text = this.m_strAvailableLabelText;
            }
        }

        public string SelectedLabelText
        {
            get
            {
                return this.m_strSelectedLabelText;
            }
            set
            {
                this.m_strSelectedLabelText = value;
                this.lblSelTitle.Text = this.m_strSelectedLabelText;
            }
        }

        /// <summary>
        /// Despite the name, the argument is the new enabled state: false disables all four
        /// buttons. The recorded flag also gates double-click moves.
        /// </summary>
        public void DisableSelectorButtons(bool bEnable)
        {
            this.btnToAvailable.Enabled = bEnable;
            this.btnToSelected.Enabled = bEnable;
            this.btnToAvailableAll.Enabled = bEnable;
            this.btnToSelectedAll.Enabled = bEnable;
            this.m_bSelectorButtonsEnabled = bEnable;
            this.Refresh();
        }
        /// <summary>
        /// Disabling clears only the displayed items. The rowsets behind the lists are left
        /// attached, so DestroyLists or InitPicker is needed to discard them.
        /// </summary>
        public void SetEnabledState(bool bEnabled)
        {
            this.Enabled = bEnabled;
            if (!bEnabled)
            {
                this.lvwAvailable.Items.Clear();
                this.lvwSelected.Items.Clear();
            }
        }

        /// <summary>
        /// Runs per item as the selected list fills. Subscribers get bAvailableList false;
        /// otherwise the item shows the first list icon, or no icon when the image list is empty.
        /// </summary>
        private void OnlvwSelectedSetItemInfo(object sender, ListViewBase.SetItemInfoEventArgs e)
        {
            ListViewItem lvwi = null;
            bool bOverrided = false;

            if (this.PickerSetItemInfo != null)
                this.PickerSetItemInfo(sender, false, e, ref bOverrided);

            if (!bOverrided)
            {
                lvwi = e.Item as ListViewItem;

                if (this.m_imageList.Images.Count > 0)
                    lvwi.ImageIndex = 0;
                else
                    lvwi.ImageIndex = -1;
            }
            
        }

        /// <summary>
        /// Same as the selected-list handler, but subscribers get bAvailableList true.
        /// </summary>
        private void OnlvwAvailableSetItemInfo(object sender, ListViewBase.SetItemInfoEventArgs e)
        {
            ListViewItem lvwi = null;
            bool bOverrided = false;

            if (this.PickerSetItemInfo != null)
                this.PickerSetItemInfo(sender, true, e, ref bOverrided);

            if (!bOverrided)
            {
                lvwi = e.Item as ListViewItem;

                if (this.m_imageList.Images.Count > 0)
                    lvwi.ImageIndex = 0;
                else
                    lvwi.ImageIndex = -1;
            }
        }

        public void ClearIcons()
        {
            this.m_imageList.Images.Clear();
        }

        /// <summary>
        /// Does not make the control visible while a move-all is running, because SelectedAll is
        /// checked first.
        /// </summary>
        protected virtual void OnlvwSelectedAfterSelect(object sender, ListViewUIExt.AfterSelectEventArgs e)
        {
            if (!this.SelectedAll)
                this.ctlVisible = true;

            if (this.LineSelected != null)
                this.LineSelected(sender, e);
        }

        /// <summary>
        /// Items are cleared before Rowset and RowsetDef are set to null. After this, the move-all
        /// handlers and MoveItemByID need InitPicker to run again before use.
        /// </summary>
        public void DestroyLists()
        {
            this.lvwAvailable.Items.Clear();
            this.lvwAvailable.Rowset = null;
            this.lvwAvailable.RowsetDef = null;
            this.lvwSelected.Items.Clear();
            this.lvwSelected.Rowset = null;
            this.lvwSelected.RowsetDef = null;
        }

        public void UnselectCurrent()
        {
            this.lvwAvailable.SelectedItem = null;
            this.lvwSelected.SelectedItem = null;
        }

        private void OnlvwAvailableDoubleClick(object sender, System.EventArgs e)
        {
            // Both the option and the enabled flag must hold, so a double-click during a move-all,
            // when the buttons are disabled, does nothing.
            if (this.m_bAllowDblClickMove && this.m_bSelectorButtonsEnabled)
            {
                this.btnToSelected.PerformClick();
            }
        }

        private void OnlvwSelectedDoubleClick(object sender, System.EventArgs e)
        {
            if (this.m_bAllowDblClickMove && this.m_bSelectorButtonsEnabled)
            {
                this.btnToAvailable.PerformClick();
            }
        }

        /// <summary>
        /// Moves every row from the selected list back to the available list.
        /// </summary>
        private void OnBtnToAvailableAllClick(object sender, System.EventArgs e)
        {
            ListViewLineItem lvi;
            string strPKValue = "";
            FieldDef fldDef;
            int iLine;

            // Disabling first blocks double-click moves until the loop and the refill are done.
            this.DisableSelectorButtons(false);
            this.SelectedAll = true;

            // The list views are refilled only after the loop, so this method does not rebuild the
            // Items collection being enumerated.
            foreach (ListViewItem lvwi in this.lvwSelected.Items)
            {
                this.lvwSelected.Rowset.Select();
                // Setting SelectedItem makes the item's row the current one, so the key is read
                // from the PK field value on the next line.
                this.lvwSelected.SelectedItem = lvwi;
                fldDef = this.lvwSelected.Rowset.RowsetDef.FieldDefs[this.m_strPKFieldName];
                strPKValue = fldDef.Value; 
                lvi = lvwi as ListViewLineItem;

                // The item's bookmark is turned back into a line index. A result of -1 means no
                // matching line, and the line is not re-selected.
                iLine = this.lvwSelected.Rowset.LineFromBookmark(lvi.LineBookmark);
                if (iLine != -1)
                    this.lvwSelected.Rowset.SelectLine(iLine, true, false);

                this.lvwAvailable.Rowset.Select();
                // A FindValue result of 0 means a row with this key already exists in the
                // available rowset. That row's state is reset to Blank, so no duplicate line is
                // added.
                if (this.lvwAvailable.Rowset.FindValue(false, this.m_strPKFieldName, strPKValue) == 0)
                {
                    this.lvwAvailable.Rowset.LineState = LineState.Blank;
                }
                else
                {
                    // Otherwise a new blank line receives a values-only copy of the current
                    // selected row.
                    this.lvwAvailable.Rowset.AddBlankLine(true);
                    this.lvwAvailable.Rowset.CopyLineFrom(this.lvwSelected.Rowset, CopyFieldOpt.ValuesOnly, false, false);
                }

                this.lvwSelected.Rowset.Select();
                // The source row is deleted only after its values have been copied or revived on
                // the other side.
                this.lvwSelected.Rowset.DeleteLine();
            }
            this.lvwAvailable.Rowset.Select();
            this.lvwAvailable.Fill(this.lvwAvailable.Rowset, false);
            this.lvwSelected.Rowset.Select();
            this.lvwSelected.Fill(this.lvwSelected.Rowset, false);

            this.DisableSelectorButtons(true);
            // SelectedAll is still true at this point unless something reset it during the loop,
            // so this block normally runs. It records "~;1" and raises a single change event for
            // the whole bulk move.
            if (this.SelectedAll)
            {
                this.m_strMovedDataKeys = "~;1";

                if (this.PickerDataChanged != null)
                    this.PickerDataChanged(this, new UserSecEventArgs(UserSecEventArgs.DestinationE.SelectedToAvailable));
            }
            // Cleared last, after the event, so subscribers still see SelectedAll true while
            // handling PickerDataChanged.
            this.SelectedAll = false;
        }

        /// <summary>
        /// Passes an SCDoubleSelectList add notification on as a change in the
        /// available-to-selected direction.
        /// </summary>
        private void OnAfterDataAdd(object sender, System.EventArgs e)
        {
            if (this.PickerDataChanged != null)
                this.PickerDataChanged(this, new UserSecEventArgs(UserSecEventArgs.DestinationE.AvailableToSelected));
        }

        private void OnAfterDataRemove(object sender, System.EventArgs e)
        {
            if (this.PickerDataChanged != null)
                this.PickerDataChanged(this, new UserSecEventArgs(UserSecEventArgs.DestinationE.SelectedToAvailable));
        }

        /// <summary>
        /// Mirror of the move-all-to-available handler, copying every available row into the
        /// selected rowset. Here the moved-keys marker and the event are set unconditionally.
        /// </summary>
        private void OnBtnToSelectedAllClick(object sender, System.EventArgs e)
        {
            ListViewLineItem lvi;
            string strPKValue = "";
            FieldDef fldDef;
            int iLine;

            this.SelectedAll = true;
            this.DisableSelectorButtons(false);
            //copy available items to selected
            foreach (ListViewItem lvwi in this.lvwAvailable.Items)
            {
                this.lvwAvailable.Rowset.Select();
                this.lvwAvailable.SelectedItem = lvwi;

                fldDef = this.lvwAvailable.Rowset.RowsetDef.FieldDefs[this.m_strPKFieldName];
                strPKValue = fldDef.Value;

                lvi = lvwi as ListViewLineItem;

                iLine = this.lvwAvailable.Rowset.LineFromBookmark(lvi.LineBookmark);
                // The third argument is true here, unlike the false used in the opposite
                // direction.
                if (iLine != -1)
                    this.lvwAvailable.Rowset.SelectLine(iLine, true, true);

                this.lvwSelected.Rowset.Select();
                if (this.lvwSelected.Rowset.FindValue(false, this.m_strPKFieldName, strPKValue) == 0)
                {
                    this.lvwSelected.Rowset.LineState = LineState.Blank;
                }
                else
                {
                    this.lvwSelected.Rowset.AddBlankLine(true);
                    this.lvwSelected.Rowset.CopyLineFrom(this.lvwAvailable.Rowset, CopyFieldOpt.ValuesOnly, false, false);
                }

                this.lvwAvailable.Rowset.Select();
                this.lvwAvailable.Rowset.DeleteLine();
            }
            this.lvwSelected.Rowset.Select();
            this.lvwSelected.Fill(this.lvwSelected.Rowset, false);
            this.lvwAvailable.Rowset.Select();
            this.lvwAvailable.Fill(this.lvwAvailable.Rowset, false);

            this.DisableSelectorButtons(true);
            this.m_strMovedDataKeys = "~;0";

            if (this.PickerDataChanged != null)
                this.PickerDataChanged(this, new UserSecEventArgs(UserSecEventArgs.DestinationE.AvailableToSelected));
        }
        private void OnlvwAvailableEnter(object sender, System.EventArgs e)
        {
            if (this.ListSelected != null)
            {
                // Only clears visibility and notifies when ListSelected has a subscriber.
                this.ctlVisible = false;
                this.ListSelected(sender, true);
            }
        }
        private void OnlvwSelectedEnter(object sender, System.EventArgs e)
        {
            // The empty catch absorbs any exception from this block, including one raised by
            // invoking ListSelected when it has no subscribers.
            try
            {
                this.ctlVisible = true;
                this.ListSelected(sender, false);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Focuses the chosen list. When asked, and when the list has items, it also selects item 0
        /// and scrolls it into view; an empty list just takes focus.
        /// </summary>
        public void SelectList(bool bAvailableList, bool bSelectFirstItem)
        {
            if (bAvailableList)
            {
                this.lvwAvailable.Select();

                if (bSelectFirstItem && this.lvwAvailable.Items.Count > 0)
                {
                    this.lvwAvailable.SelectItem(0);
                    this.lvwAvailable.EnsureVisible(0);
                }
            }
            else
            {
                this.lvwSelected.Select();
                if (bSelectFirstItem && this.lvwSelected.Items.Count > 0)
                {
                    this.lvwSelected.SelectItem(0);
                    this.lvwSelected.EnsureVisible(0);
                }
            }
        }
        /// <summary>
        /// Hides the selected side and all four buttons, shrinks the button panel from 62 to 5
        /// pixels, and stops the available list from scrolling. The available title label stays
        /// visible. HideControls(false) also shows the two move-all buttons, which start hidden.
        /// </summary>
        public void HideControls(bool bHide)
        {
            this.lblSelTitle.Visible = !bHide;
            this.btnToAvailable.Visible = !bHide;
            this.btnToSelected.Visible = !bHide;
            this.btnToAvailableAll.Visible = !bHide;
            this.btnToSelectedAll.Visible = !bHide;
            this.pnlButtons.Width = (bHide) ? 5 : 62;

            this.lvwSelected.Visible = !bHide;
            this.lvwAvailable.Scrollable = !bHide;

            this.Refresh();
        }
        public void ResizeColumnWidth(bool bAvailableList, int iColumnIndex, int iWidth)
        {
            ColumnHeader ch = null;
            ListView lv = null;
            // Widths of zero or less are ignored, as is a column index at or beyond the column
            // count.
            if (iWidth > 0)
            {
                lv = (bAvailableList) ? this.lvwAvailable : this.lvwSelected;

                ch = (lv.Columns.Count > iColumnIndex) ? lv.Columns[iColumnIndex] : null;
                if (ch != null)
                    ch.Width = iWidth;
            }
        }

        private void SetButtonDisplayMode()
        {
            ImageList myImageList = null;

            // Only the two single-arrow buttons get a new FlatStyle. Text and image list change on
            // all four buttons.
            switch (this.m_eButtonDisplayMode)
            {
                case ButtonsDisplayModeE.BDM_Default:
                    //set flat style
                    this.btnToAvailable.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    this.btnToSelected.FlatStyle = System.Windows.Forms.FlatStyle.Standard;

                    //set text
                    this.btnToAvailable.Text = "";
                    this.btnToAvailableAll.Text = "";
                    this.btnToSelected.Text = "";
                    this.btnToSelectedAll.Text = "";

                    //set image
                    myImageList = this.images;
                    break;

                case ButtonsDisplayModeE.BDM_Custom:
                    //set flat style
                    this.btnToAvailable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    this.btnToSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;

                    //set text
                    this.btnToAvailable.Text = this.m_strCustomButtonText[2];
                    this.btnToAvailableAll.Text = this.m_strCustomButtonText[3];
                    this.btnToSelected.Text = this.m_strCustomButtonText[0];
                    this.btnToSelectedAll.Text = this.m_strCustomButtonText[1];

                    //set image
                    myImageList = ((this.m_imageListButtons.Images.Count == 4)) ? this.m_imageListButtons : this.images;

                    break;

                // myImageList stays null in this mode, so the buttons show the arrow text with no
                // images.
                case ButtonsDisplayModeE.BDM_Windows:
                    //set flat style
                    this.btnToAvailable.FlatStyle = System.Windows.Forms.FlatStyle.System;
                    this.btnToSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;

                    //set text
                    this.btnToAvailable.Text = "<";
                    this.btnToAvailableAll.Text = "<<";
                    this.btnToSelected.Text = ">";
                    this.btnToSelectedAll.Text = ">>";
                    break;
            }

            this.btnToAvailable.ImageList = myImageList;
            this.btnToAvailableAll.ImageList = myImageList;
            this.btnToSelected.ImageList = myImageList;
            this.btnToSelectedAll.ImageList = myImageList;

            this.btnToAvailable.Refresh();
            this.btnToAvailableAll.Refresh();
            this.btnToSelected.Refresh();
            this.btnToSelectedAll.Refresh();

        }

        /// <summary>
        /// Changes only the stored text and image at the enum's index. Buttons show them the next
        /// time ButtonDisplayMode is set to BDM_Custom.
        /// </summary>
        public void SetCustomButtonAppearance(ActionButtonsE eButton, System.Drawing.Image imgImage, string strText)
        {
            int iIndex = 0;

            iIndex = (int)eButton;
            this.m_strCustomButtonText[iIndex] = strText;
            this.m_imageListButtons.Images[iIndex] = imgImage;
        }
        /// <summary>
        /// Looks up the first non-deleted row whose ID field equals strItemID in the source rowset,
        /// selects its list item and clicks the matching single-arrow button. It returns false when
        /// no row matches, including for an empty rowset.
        /// </summary>
        public bool MoveItemByID(string strItemID, bool bToSelected, string strIDFieldName)
        {
            Rowset rowset=null;
            ListView lvw=null;
            Button btnMove=null;
            int i = 0;
            bool bFound = false;

            rowset = (bToSelected) ? this.lvwAvailable.Rowset : this.lvwSelected.Rowset;
            btnMove = (bToSelected) ? this.btnToSelected : this.btnToAvailable;
            lvw = (bToSelected) ? this.lvwAvailable : this.lvwSelected;

            // Clearing the selection first makes the click move only the found item.
            lvw.SelectedItems.Clear();

            for (i = 0; i < rowset.LineCount; i++)
            {
                rowset.SelectLine(i);
                if (rowset.RowsetDef.FieldDefs[strIDFieldName].Value == strItemID && rowset.LineState != LineState.Deleted)
                {
                    ((ListViewRowset)lvw).FindItemFromLineBookmark(rowset.LineBookmark(i)).Selected = true;
                    btnMove.PerformClick();
                    bFound = true;
                    break;
                }
            }

            return bFound;
        }

        /// <summary>
        /// Each list keeps one direction for all its columns and toggles it on every header click.
        /// Starting from Ascending, the first click sorts Descending and the second sorts
        /// Ascending, whichever column is clicked.
        /// </summary>
        private void OnListViewColumnClick(object sender, ColumnClickEventArgs e)
        {
            ListViewRowset lvw = null;
            bool bIsAscending = false;

            lvw = (ListViewRowset)sender;
            if (lvw == this.lvwAvailable)
            {
                this.m_eAvailSortDir = (this.m_eAvailSortDir == System.Windows.Forms.SortOrder.Ascending) ? System.Windows.Forms.SortOrder.Descending : System.Windows.Forms.SortOrder.Ascending;
                bIsAscending = (this.m_eAvailSortDir == System.Windows.Forms.SortOrder.Ascending);
            }
            else
            {
                this.m_eSelectedSortDir = (this.m_eSelectedSortDir == System.Windows.Forms.SortOrder.Ascending) ? System.Windows.Forms.SortOrder.Descending : System.Windows.Forms.SortOrder.Ascending;
                bIsAscending = (this.m_eSelectedSortDir == System.Windows.Forms.SortOrder.Ascending);
            }

            lvw.SortColumn(e.Column, bIsAscending);
        }

        private void OnlvwSelectedClick(object sender, System.EventArgs e)
        {
            if (this.ListSelected != null)
                this.ListSelected(sender, false);
        }

        /// <summary>
        /// Null images are ignored. Only the image at index 0 is used by the item handlers.
        /// </summary>
        public void AddListIcon(System.Drawing.Image NewImage)
        {
            if (NewImage != null)
                this.m_imageList.Images.Add(NewImage);
        }

        /// <summary>
        /// The values 0 to 3 index both m_strCustomButtonText and m_imageListButtons.
        /// </summary>
        public enum ActionButtonsE
        {
            AB_ToSelected = 0,
            AB_ToSelectedAll,
            AB_ToAvailable,
            AB_ToAvailableAll
        }
        public enum ButtonsDisplayModeE
        {
            BDM_Default = 0,
            BDM_Windows,
            BDM_Custom
        }

        #region Designer

        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.ImageList images;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnToAvailable;
        private System.Windows.Forms.Button btnToSelected;
        private System.Windows.Forms.Button btnToSelectedAll;
        private System.Windows.Forms.Button btnToAvailableAll;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlSelected;
        public RepPP.Toolkit.Window.ListViewRowset lvwSelected;
        private System.Windows.Forms.Label lblSelTitle;
        private System.Windows.Forms.Panel pnlAvailable;
        public RepPP.Toolkit.Window.ListViewRowset lvwAvailable;
        private System.Windows.Forms.Label lblAvailTitle;

        /// <summary>
        /// Event wiring for the list views happens after InitializeComponent, because the list
        /// views must exist first.
        /// </summary>
        public ctlItemPicker()
        {
            InitializeComponent();

            this.lvwSelected.SetItemInfo += new ListViewBase.SetItemInfoHandler(this.OnlvwSelectedSetItemInfo);
            this.lvwSelected.AfterSelect += new ListViewUIExt.AfterSelectHandler(this.OnlvwSelectedAfterSelect);
            this.lvwAvailable.SetItemInfo += new ListViewBase.SetItemInfoHandler(this.OnlvwAvailableSetItemInfo);

            // Overrides the designer's false, so several rows can be selected for a single-arrow
            // move.
            this.lvwSelected.MultiSelect = true;
            this.lvwAvailable.MultiSelect = true;

            this.m_iAvailListWidth = this.lvwAvailable.Width;
            this.m_iSelectedListWidth = this.lvwSelected.Width;

            this.m_eButtonDisplayMode = ButtonsDisplayModeE.BDM_Default;
            this.m_strCustomButtonText = new string[4];
            this.m_imageListButtons.ImageSize = new System.Drawing.Size(32, 16);
            this.m_eAvailSortDir = System.Windows.Forms.SortOrder.Ascending;
            this.m_eSelectedSortDir = System.Windows.Forms.SortOrder.Ascending;
            this.m_imageListButtons.TransparentColor = System.Drawing.Color.Magenta;
            this.m_bAllowAvailablePersistance = false;
            // Four blank 32 by 16 placeholders with magenta as the transparent color.
            // SetCustomButtonAppearance replaces them by index, and their count is what lets
            // BDM_Custom use this list.
            for (int i = 0; i < 4; i++)
                this.m_imageListButtons.Images.Add(new Bitmap(32, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb), System.Drawing.Color.Magenta);

            this.SelectedAll = false;

            SCUtil.SetListviewDoubleBuffer(this.lvwAvailable);
            SCUtil.SetListviewDoubleBuffer(this.lvwSelected);
        }

        /// <summary>
        /// Unhooks the handlers added in the constructor and in InitPicker, and disposes the
        /// SCDoubleSelectList, before the base dispose.
        /// </summary>
        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                this.lvwSelected.SetItemInfo -= new ListViewBase.SetItemInfoHandler(this.OnlvwSelectedSetItemInfo);
                this.lvwSelected.AfterSelect -= new ListViewUIExt.AfterSelectHandler(this.OnlvwSelectedAfterSelect);
                this.lvwAvailable.SetItemInfo -= new ListViewBase.SetItemInfoHandler(this.OnlvwAvailableSetItemInfo);

                if (this.m_scDoubleSelectList != null)
                {
                    this.m_scDoubleSelectList.AfterDataAdd -= new SCDoubleSelectList.AfterDataAddChangedEventHandler(this.OnAfterDataAdd);
                    this.m_scDoubleSelectList.AfterDataRemove -= new SCDoubleSelectList.AfterDataRemoveChangedEventHandler(this.OnAfterDataRemove);
                    this.m_scDoubleSelectList.Dispose();
                }
            }
            base.Dispose(bDisposing);
        }

        /// <summary>
        /// Lays out a one-row, three-column table. The available panel goes in column 0 and the
        /// selected panel in column 2, each taking 50 percent, with a fixed 64-pixel button panel
        /// in column 1. The two move-all buttons start hidden, and only they get Click handlers
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlItemPicker));
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnToAvailableAll = new System.Windows.Forms.Button();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.btnToSelectedAll = new System.Windows.Forms.Button();
            this.btnToAvailable = new System.Windows.Forms.Button();
            this.btnToSelected = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlSelected = new System.Windows.Forms.Panel();
            this.lvwSelected = new RepPP.Toolkit.Window.ListViewRowset();
            this.lblSelTitle = new System.Windows.Forms.Label();
            this.pnlAvailable = new System.Windows.Forms.Panel();
            this.lvwAvailable = new RepPP.Toolkit.Window.ListViewRowset();
            this.lblAvailTitle = new System.Windows.Forms.Label();
            this.pnlButtons.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlSelected.SuspendLayout();
            this.pnlAvailable.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnToAvailableAll);
            this.pnlButtons.Controls.Add(this.btnToSelectedAll);
            this.pnlButtons.Controls.Add(this.btnToAvailable);
            this.pnlButtons.Controls.Add(this.btnToSelected);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlButtons.Location = new System.Drawing.Point(249, 3);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(58, 261);
            this.pnlButtons.TabIndex = 1;
            // 
            // btnToAvailableAll
            // 
            this.btnToAvailableAll.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnToAvailableAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnToAvailableAll.ImageIndex = 3;
            this.btnToAvailableAll.ImageList = this.images;
            this.btnToAvailableAll.Location = new System.Drawing.Point(6, 162);
            this.btnToAvailableAll.Name = "btnToAvailableAll";
            this.btnToAvailableAll.Size = new System.Drawing.Size(48, 24);
            this.btnToAvailableAll.TabIndex = 3;
            this.btnToAvailableAll.Visible = false;
            this.btnToAvailableAll.Click += new System.EventHandler(this.OnBtnToAvailableAllClick);
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Magenta;
            this.images.Images.SetKeyName(0, "RightArrowGreen16x16.bmp");
            this.images.Images.SetKeyName(1, "RightAllGreen16x16.bmp");
            this.images.Images.SetKeyName(2, "LeftArrowGreen16x16.bmp");
            this.images.Images.SetKeyName(3, "LeftAllGreen16x16.bmp");
            // 
            // btnToSelectedAll
            // 
            this.btnToSelectedAll.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnToSelectedAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnToSelectedAll.ImageIndex = 1;
            this.btnToSelectedAll.ImageList = this.images;
            this.btnToSelectedAll.Location = new System.Drawing.Point(6, 70);
            this.btnToSelectedAll.Name = "btnToSelectedAll";
            this.btnToSelectedAll.Size = new System.Drawing.Size(48, 24);
            this.btnToSelectedAll.TabIndex = 0;
            this.btnToSelectedAll.Visible = false;
            this.btnToSelectedAll.Click += new System.EventHandler(this.OnBtnToSelectedAllClick);
            // 
            // btnToAvailable
            // 
            this.btnToAvailable.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnToAvailable.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnToAvailable.ImageIndex = 2;
            this.btnToAvailable.ImageList = this.images;
            this.btnToAvailable.Location = new System.Drawing.Point(6, 134);
            this.btnToAvailable.Name = "btnToAvailable";
            this.btnToAvailable.Size = new System.Drawing.Size(48, 24);
            this.btnToAvailable.TabIndex = 2;
            // 
            // btnToSelected
            // 
            this.btnToSelected.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnToSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnToSelected.ImageIndex = 0;
            this.btnToSelected.ImageList = this.images;
            this.btnToSelected.Location = new System.Drawing.Point(6, 98);
            this.btnToSelected.Name = "btnToSelected";
            this.btnToSelected.Size = new System.Drawing.Size(48, 24);
            this.btnToSelected.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 64F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.pnlSelected, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlButtons, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlAvailable, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(556, 267);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // pnlSelected
            // 
            this.pnlSelected.Controls.Add(this.lvwSelected);
            this.pnlSelected.Controls.Add(this.lblSelTitle);
            this.pnlSelected.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSelected.Location = new System.Drawing.Point(313, 3);
            this.pnlSelected.Name = "pnlSelected";
            this.pnlSelected.Size = new System.Drawing.Size(240, 261);
            this.pnlSelected.TabIndex = 2;
            // 
            // lvwSelected
            // 
            this.lvwSelected.AutoArrange = false;
            this.lvwSelected.AutoMoveAllowed = false;
            this.lvwSelected.AutoSort = false;
            this.lvwSelected.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwSelected.DownButton = null;
            this.lvwSelected.FullRowSelect = true;
            this.lvwSelected.HideSelection = false;
            this.lvwSelected.IsUserFlagFieldShown = true;
            this.lvwSelected.KeySearch = true;
            this.lvwSelected.Location = new System.Drawing.Point(0, 16);
            this.lvwSelected.MaxColumnSize = 40;
            this.lvwSelected.MinColumnSize = 5;
            this.lvwSelected.MultiSelect = false;
            this.lvwSelected.Name = "lvwSelected";
            this.lvwSelected.SelectedItem = null;
            this.lvwSelected.ShadeColor = System.Drawing.Color.WhiteSmoke;
            this.lvwSelected.Shaded = false;
            this.lvwSelected.Size = new System.Drawing.Size(240, 245);
            this.lvwSelected.SizeMethod = RepPP.Toolkit.Window.ListViewBase.SizeMethodE.No_Autosize;
            this.lvwSelected.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvwSelected.TabIndex = 1;
            this.lvwSelected.UpButton = null;
            this.lvwSelected.UseCompatibleStateImageBehavior = false;
            this.lvwSelected.UseDescription = true;
            this.lvwSelected.View = System.Windows.Forms.View.Details;
            this.lvwSelected.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnListViewColumnClick);
            this.lvwSelected.Click += new System.EventHandler(this.OnlvwSelectedClick);
            this.lvwSelected.DoubleClick += new System.EventHandler(this.OnlvwSelectedDoubleClick);
            // 
            // lblSelTitle
            // 
            this.lblSelTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblSelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSelTitle.Location = new System.Drawing.Point(0, 0);
            this.lblSelTitle.Name = "lblSelTitle";
            this.lblSelTitle.Size = new System.Drawing.Size(240, 16);
            this.lblSelTitle.TabIndex = 0;
            // 
            // pnlAvailable
            // 
            this.pnlAvailable.Controls.Add(this.lvwAvailable);
            this.pnlAvailable.Controls.Add(this.lblAvailTitle);
            this.pnlAvailable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAvailable.Location = new System.Drawing.Point(3, 3);
            this.pnlAvailable.Name = "pnlAvailable";
            this.pnlAvailable.Size = new System.Drawing.Size(240, 261);
            this.pnlAvailable.TabIndex = 0;
            // 
            // lvwAvailable
            // 
            this.lvwAvailable.AutoArrange = false;
            this.lvwAvailable.AutoMoveAllowed = false;
            this.lvwAvailable.AutoSort = true;
            this.lvwAvailable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwAvailable.DownButton = null;
            this.lvwAvailable.FullRowSelect = true;
            this.lvwAvailable.HideSelection = false;
            this.lvwAvailable.IsUserFlagFieldShown = true;
            this.lvwAvailable.KeySearch = true;
            this.lvwAvailable.Location = new System.Drawing.Point(0, 16);
            this.lvwAvailable.MaxColumnSize = 40;
            this.lvwAvailable.MinColumnSize = 5;
            this.lvwAvailable.MultiSelect = false;
            this.lvwAvailable.Name = "lvwAvailable";
            this.lvwAvailable.SelectedItem = null;
            this.lvwAvailable.ShadeColor = System.Drawing.Color.WhiteSmoke;
            this.lvwAvailable.Shaded = false;
            this.lvwAvailable.Size = new System.Drawing.Size(240, 245);
            this.lvwAvailable.SizeMethod = RepPP.Toolkit.Window.ListViewBase.SizeMethodE.No_Autosize;
            this.lvwAvailable.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvwAvailable.TabIndex = 1;
            this.lvwAvailable.UpButton = null;
            this.lvwAvailable.UseCompatibleStateImageBehavior = false;
            this.lvwAvailable.UseDescription = true;
            this.lvwAvailable.View = System.Windows.Forms.View.Details;
            this.lvwAvailable.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnListViewColumnClick);
            this.lvwAvailable.DoubleClick += new System.EventHandler(this.OnlvwAvailableDoubleClick);
            this.lvwAvailable.Enter += new System.EventHandler(this.OnlvwAvailableEnter);
            // 
            // lblAvailTitle
            // 
            this.lblAvailTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblAvailTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblAvailTitle.Location = new System.Drawing.Point(0, 0);
            this.lblAvailTitle.Name = "lblAvailTitle";
            this.lblAvailTitle.Size = new System.Drawing.Size(240, 16);
            this.lblAvailTitle.TabIndex = 0;
            // 
            // ctlItemPicker
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ctlItemPicker";
            this.Size = new System.Drawing.Size(556, 267);
            this.pnlButtons.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlSelected.ResumeLayout(false);
            this.pnlAvailable.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
