/*
 * Keeps the available and selected list views of a ctlItemPicker in step by moving or copying
 * their rowset lines between them. The constructor hooks add and remove buttons and both lists'
 * selection-change and key-up events, and Dispose unhooks the same handlers. An add or remove,
 * from a button click or the space key, copies the chosen items into the other list's rowset,
 * renumbering them if that list has an AutoRenumField. It then drops them from the source list and
 * raises AfterDataAdd or AfterDataRemove.
 */
using System;
using System.Windows.Forms;

namespace seltaLia
{
	/// <summary>
	/// SCDoubleSelectList moves items between the available and the
	/// selected lists of a ctlItemPicker. Call the Dispose
	/// method when finished using it to detach the event handlers.
	/// </summary>

	public class SCDoubleSelectList : System.IDisposable
	{
		/// <summary>
		/// Supplies both list views and the ParentForm whose cursor shows the wait state during a
		/// move.
		/// </summary>
		private ctlItemPicker m_ctlItemPicker; // parent ctlItemPicker control
		private RepPP.Toolkit.Window.ListViewRowset m_lvAvailable;
		private RepPP.Toolkit.Window.ListViewRowset m_lvSelected;
		private System.Windows.Forms.Button m_butAdd;
		private System.Windows.Forms.Button m_butRemove;
		public event AfterDataAddChangedEventHandler AfterDataAdd;
		public event AfterDataRemoveChangedEventHandler AfterDataRemove;
		private bool m_bAvPhysRemoved; // remove from available?
		private bool m_bSelPhysRemoved; // remove from selected?
		/// <summary>
		/// When true, items stay in the available list after an add, so a remove does not copy them
		/// back.
		/// </summary>
		private bool m_bAllowAvailablePersistance; // allow items to stay in available?

		public delegate void AfterDataAddChangedEventHandler(Object sender, System.EventArgs e);
		public delegate void AfterDataRemoveChangedEventHandler(Object sender, System.EventArgs e);

		/// <summary>
		/// Either button may be null; the list views come from the picker and must exist, because
		/// their events are hooked without a null check.
		/// </summary>
		public SCDoubleSelectList(ctlItemPicker ctlItemPicker, bool bAvPhysRemoved, bool bSelPhysRemoved, Button butAdd, Button butRemove, bool bAllowPersistance)
		{
			m_ctlItemPicker = ctlItemPicker;
			m_lvAvailable = ctlItemPicker.lvwAvailable;
			m_bAvPhysRemoved = bAvPhysRemoved;
			m_lvSelected = ctlItemPicker.lvwSelected;
			m_bSelPhysRemoved = bSelPhysRemoved;
			m_butAdd = butAdd;
			m_butRemove = butRemove;
			m_bAllowAvailablePersistance = bAllowPersistance;

			if (m_butAdd != null)
			{
				m_butAdd.Click += new System.EventHandler(OnAddClick);
				// Starts each button in the state its selection handler would give, so it is
				// disabled when nothing is selected.
				m_butAdd.Enabled = (m_lvAvailable.SelectedItems.Count != 0);
			}
			if (m_butRemove != null)
			{
				m_butRemove.Click += new System.EventHandler(OnRemoveClick);
				m_butRemove.Enabled = (m_lvSelected.SelectedItems.Count != 0);
			}
			m_lvAvailable.SelectedIndexChanged += new System.EventHandler(OnAvailableSelIndexChanged);
			m_lvAvailable.KeyUp += new System.Windows.Forms.KeyEventHandler(m_lvAvailable_KeyUp);
			m_lvSelected.SelectedIndexChanged += new System.EventHandler(OnSelectedSelIndexChanged);
			m_lvSelected.KeyUp += new System.Windows.Forms.KeyEventHandler(m_lvSelected_KeyUp);
		}

		/*
		* Dispose of this object (detach from event handlers).
		*/
		public void Dispose()
		{
			// Unsubscribing with a new delegate works because delegates compare equal by target
			// and method.
			if (m_butAdd != null)
				m_butAdd.Click -= new System.EventHandler(OnAddClick);

			if (m_butRemove != null)
				m_butRemove.Click -= new System.EventHandler(OnRemoveClick);

			if (m_lvAvailable != null) 
			{				
				m_lvAvailable.SelectedIndexChanged -= new System.EventHandler(OnAvailableSelIndexChanged);
				m_lvAvailable.KeyUp -= new System.Windows.Forms.KeyEventHandler(m_lvAvailable_KeyUp);
			}

			if (m_lvSelected != null) 
			{
				m_lvSelected.SelectedIndexChanged -= new System.EventHandler(OnSelectedSelIndexChanged);
				m_lvSelected.KeyUp -= new System.Windows.Forms.KeyEventHandler(m_lvSelected_KeyUp);
			}
		}

		/*
		* Determines the maximum numeric rowset value
		*/
		public static int GetMaxFieldValuei(RepPP.Rowset rowset, RepPP.FieldDef fldDef)
		{
			// Starting at 0 means an empty rowset, or one with only negative values, returns 0.
			int nMax = 0;

			// SelectLine moves the current line during the scan, so the scan is bracketed by
			// SaveLinePos and RestoreLinePos.
			rowset.SaveLinePos();
			for (int i = 0; i < rowset.LineCount; i++)
			{
				rowset.SelectLine(i, false, false);
				// The field's Value is read after each SelectLine, so each pass reads the line
				// just selected.
				int iVal = Convert.ToInt32(fldDef.Value);
				if (iVal > nMax)
					nMax = iVal;
			}
			rowset.RestoreLinePos(false);

			return nMax;
		}

		private void CopyItemsToListView(RepPP.Toolkit.Window.ListViewRowset lvSrc, RepPP.Toolkit.Window.ListViewRowset lvDest, System.Windows.Forms.ListViewItem[] items)
		{
			RepPP.Rowset rsSrc = lvSrc.Rowset;
			RepPP.Rowset rsDest = lvDest.Rowset;
			int iMax = 0;

			// The highest existing number in the destination is found once; each copied line then
			// takes the next step of 10.
			if (lvDest.AutoRenumField != null)
				iMax = SCDoubleSelectList.GetMaxFieldValuei(rsDest, lvDest.AutoRenumField);

			lvDest.BeginUpdate();
			try
			{
				foreach (ListViewItem item in items)
				{
					RepPP.Toolkit.Window.ListViewLineItem lvi;

					lvi = item as RepPP.Toolkit.Window.ListViewLineItem;
					if (lvi != null) 
					{
						// Items whose bookmark no longer maps to a source line (-1) are skipped
						// and not copied.
						int iLine = rsSrc.LineFromBookmark(lvi.LineBookmark);
						if (iLine == -1) 
							continue;

						rsSrc.SelectLine(iLine, false, false);
						rsDest.AddBlankLine();
						// The blank line is added first so that CopyLineFrom has a destination
						// line to fill.
						rsDest.CopyLineFrom(rsSrc, RepPP.CopyFieldOpt.rpCopyAll, false, false);

						if (lvDest.AutoRenumField != null)
						{
							// Set after the copy so the copied value is overwritten; for example,
							// an existing maximum of 30 and two items gives 40 and 50.
							iMax += 10;
							lvDest.AutoRenumField.Value = Convert.ToString(iMax);
						}

						lvDest.InsertItem(-1);
					}
				}
			}
			finally
			{
				lvDest.EndUpdate();
			}
		}

		private void RemoveItemsFromListView(RepPP.Toolkit.Window.ListViewRowset lv, bool bPhysRemoved, System.Windows.Forms.ListViewItem[] items)
		{
			lv.BeginUpdate();
			RepPP.Rowset rs;
			int i;
			int iSel;
			try
			{
				rs = lv.Rowset;
				// The selected item's index is taken before any removal so the selection can be
				// put back at the same position afterwards.
				iSel = ((RepPP.Toolkit.Window.ListViewUIExt)lv).SelectedItem.Index;
				foreach (ListViewItem item in items)
				{
					RepPP.Toolkit.Window.ListViewLineItem lvi;

					lvi = item as RepPP.Toolkit.Window.ListViewLineItem;
					if (lvi != null) 
					{
						i = rs.LineFromBookmark(lvi.LineBookmark);
						if (i != -1)
						{
							rs.SelectLine(i, false, false);
							if (bPhysRemoved)
								rs.RemoveLine();
							else
								rs.DeleteLine();
						}
					}
					// The list item is removed even when it is not a line item or its bookmark has
					// no line.
					lv.Items.Remove(item);
				}
			}
			finally
			{
				lv.EndUpdate();
			}
			// After removals, the item now at the old index, usually the next one, is selected if
			// the list is still long enough. Removing index 2 from 5 items selects what was index
			// 3.
			if (lv.Items.Count > iSel) 
			{
				((RepPP.Toolkit.Window.ListViewUIExt)lv).SelectedItem = lv.Items[iSel];
				((RepPP.Toolkit.Window.ListViewUIExt)lv).SelectedItem.EnsureVisible();
			}
		}

		protected void OnAddClick(System.Object sender, System.EventArgs e)
		{
			m_ctlItemPicker.ParentForm.Cursor = Cursors.WaitCursor;
			try
			{
				// The selection is copied into an array because removing items changes
				// SelectedItems while it is being used.
				ListViewItem[] itemsSelected = new ListViewItem[m_lvAvailable.SelectedItems.Count];
				m_lvAvailable.SelectedItems.CopyTo(itemsSelected, 0);

				CopyItemsToListView(m_lvAvailable, m_lvSelected, itemsSelected);
				// With persistence allowed, an add copies items without removing them from the
				// available list.
				if (!m_bAllowAvailablePersistance)
					RemoveItemsFromListView(m_lvAvailable, m_bAvPhysRemoved, itemsSelected);

				if (AfterDataAdd != null)
				{
					this.AfterDataAdd(sender, e);
				}
			}
			finally
			{
				// Runs even on failure, returning focus to the source list and restoring the
				// cursor.
				m_lvAvailable.Select();
				m_ctlItemPicker.ParentForm.Cursor = Cursors.Default;
			}
		}

		protected void OnRemoveClick(System.Object sender, System.EventArgs e)
		{
			m_ctlItemPicker.ParentForm.Cursor = Cursors.WaitCursor;
			try
			{
				ListViewItem[] itemsSelected = new ListViewItem[m_lvSelected.SelectedItems.Count];
				m_lvSelected.SelectedItems.CopyTo(itemsSelected, 0);

				// With persistence allowed, the items never left the available list, so they are
				// only removed from the selected list.
				if (!m_bAllowAvailablePersistance)
					CopyItemsToListView(m_lvSelected, m_lvAvailable, itemsSelected);
				RemoveItemsFromListView(m_lvSelected, m_bSelPhysRemoved, itemsSelected);

				if (AfterDataRemove != null)
				{
					this.AfterDataRemove(sender, e);
				}
			}
			finally
			{
				m_lvSelected.Select();
				m_ctlItemPicker.ParentForm.Cursor = Cursors.Default;
			}
		}

		private void OnAvailableSelIndexChanged(object sender, System.EventArgs e)
		{
			if (m_butAdd != null)
				m_butAdd.Enabled = (m_lvAvailable.SelectedItems.Count != 0);
		}

		private void OnSelectedSelIndexChanged(object sender, System.EventArgs e)
		{
			if (m_butRemove != null)
				m_butRemove.Enabled = (m_lvSelected.SelectedItems.Count != 0);
		}

		private void m_lvSelected_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Space with a selection acts like the remove button and passes that button as sender,
			// which may be null.
			if (m_lvSelected.SelectedItems.Count != 0 && e.KeyCode == Keys.Space)
				OnRemoveClick(m_butRemove, System.EventArgs.Empty);
		}

		private void m_lvAvailable_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Space with a selection acts like the add button and passes that button as sender,
			// which may be null.
			if (m_lvAvailable.SelectedItems.Count != 0 && e.KeyCode == Keys.Space)
				OnAddClick(m_butAdd, System.EventArgs.Empty);
		}
	}
}
