using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// Base of the Security Editor childs: the editor of one record (or of a list) of the console.
	/// </summary>
	public class frmSecEditorChildBase : frmSBChildEditor
	{
		#region Module Data
		/// <summary>
		/// The editor types; the record types agree with frmProtecEditor.GetEditorTypeFromRowsetDefNameI.
		/// </summary>
		public enum ProtEditorChildTypeE
		{
			/// <summary>
			/// Each number is passed to the base as the editor type, so a value must keep its
			/// number.
			/// </summary>
			PROTE_USER = 0,
			PROTE_GROUP = 1,
			PROTE_ROLE = 2,
			PROTE_USERS = 3,
			PROTE_GROUPS = 4,
			PROTE_ROLESCAT = 5,
			PROTE_ROLES = 6,
			PROTE_SECURITYS = 7,
			PROTE_FUNCTIONSCAT = 8,
			PROTE_FUNCTIONS = 9,
			PROTE_FUNCTION = 10,
			PROTE_PROGGROUPS = 11,
			PROTE_PROGGROUP = 12,
			PROTE_COMPANIES = 13,
			PROTE_COMPANY = 14,
			PROTE_ENTRIES = 15,
			PROTE_ENTRY = 16
		}

		protected frmProtecEditor m_frmEditor;
		protected ISelectionBufferUI m_selectionBufferUI;
		protected SCProtec.EditorParamsStruct m_switches;
		/// <summary>
		/// The top of the next row. Fields step it by 26 and controls by their height plus 6, so
		/// fields sit at 12, 38, 64 and so on.
		/// </summary>
		private int m_iNextTop = 12;
		/// <summary>
		/// These trees are created for this editor and disposed in Dispose.
		/// </summary>
		private List<RowsetTree> m_lstOwnTrees = new List<RowsetTree>();
		#endregion

		#region Module creation and destruction
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="app">Application Object.</param>
		/// <param name="frmEditor">Editor Window Form.</param>
		/// <param name="selectionBufferUI">ISelectionBufferUI Object.</param>
		/// <param name="rowsetSelectionBuffer">Rowset Selection Buffer.</param>
		/// <param name="switches">Protec Editor switches activated.</param>
		/// <param name="eType">Editor type.</param>
		public frmSecEditorChildBase(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches, ProtEditorChildTypeE eType)
			: base(app, rowsetSelectionBuffer, (int)eType)
		{
			m_frmEditor = frmEditor;
			m_selectionBufferUI = selectionBufferUI;
			m_switches = switches;
			Font = new Font("Tahoma", 8.25F);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The list is cleared after the trees are disposed, so a second Dispose does not
				// dispose them again.
				foreach (RowsetTree rsTree in m_lstOwnTrees)
				{
					rsTree.Dispose();
				}
				m_lstOwnTrees.Clear();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Module methods
		/// <summary>
		/// Adds the label and the editor of a field of the editor's record, below the previous ones.
		/// </summary>
		/// <param name="strFieldName">Field name in the record's rowset def.</param>
		/// <returns>The field editor.</returns>
		protected RepPPField AddField(string strFieldName)
		{
			// The field takes the root rowset's def name and is 300 wide.
			RepPPField fldField = AddFieldRow(this, RowsetTree.RootRowset.RowsetDef.Name, strFieldName, m_iNextTop, 300);
			// A field with a choice list is edited in a combo box.
			if (fldField.FieldDef.HasChoiceList)
			{
				fldField.ControlType = CtlType.ComboBox;
			}
			// A row is 26 high: the 21 of the field and a gap of 5. The third field goes at 12 +
			// 26 + 26 = 64.
			m_iNextTop += 26;
			return fldField;
		}

		/// <summary>
		/// Adds to the parent a row made of the field's label and its editor.
		/// </summary>
		/// <param name="parent">Control that receives the row.</param>
		/// <param name="strRowsetName">Rowset def name of the field (may be set later).</param>
		/// <param name="strFieldName">Field name.</param>
		/// <param name="iTop">Top of the row.</param>
		/// <param name="iWidth">Width of the field editor.</param>
		/// <returns>The field editor.</returns>
		public static RepPPField AddFieldRow(Control parent, string strRowsetName, string strFieldName, int iTop, int iWidth)
		{
			// The label is 3 lower than the field so their text lines up. It ends at 128, and the
			// field starts at 136.
			RepPPStat staField = new RepPPStat();
			staField.RowsetName = strRowsetName;
			staField.FieldName = strFieldName;
			staField.Name = "sta" + strFieldName;
			staField.SetBounds(8, iTop + 3, 120, 16);

			RepPPField fldField = new RepPPField();
			fldField.RowsetName = strRowsetName;
			fldField.FieldName = strFieldName;
			fldField.Name = "fld" + strFieldName;
			fldField.SetBounds(136, iTop, iWidth, 21);

			parent.Controls.Add(staField);
			parent.Controls.Add(fldField);
			return fldField;
		}

		/// <summary>
		/// Adds a control below the previous ones.
		/// </summary>
		protected void AddControl(Control ctl)
		{
			// A control of height 100 placed at 64 moves the next top to 64 + 100 + 6 = 170.
			ctl.Location = new Point(8, m_iNextTop);
			Controls.Add(ctl);
			m_iNextTop += ctl.Height + 6;
		}

		/// <summary>
		/// Adds an item picker below the previous controls: text buttons, the lists' titles from the atoms
		/// lblAvailable and "lbl" + the name less its "ctl" (ctlFunctions: lblFunctions).
		/// </summary>
		protected ctlItemPicker AddItemPicker(string strName)
		{
			ctlItemPicker picker = new ctlItemPicker();
			picker.Name = strName;
			picker.ButtonDisplayMode = ctlItemPicker.ButtonsDisplayModeE.BDM_Windows;
			picker.AvailableLabelText = m_app.GetAtomText("lblAvailable", AtomType.Control);
			// Substring(3) needs a name of at least three characters. A shorter one throws
			// ArgumentOutOfRangeException.
			picker.SelectedLabelText = m_app.GetAtomText("lbl" + strName.Substring(3), AtomType.Control);
			AddControl(picker);
			return picker;
		}

		/// <summary>
		/// A rowset tree of the rowset-tree def, disposed with the editor.
		/// </summary>
		protected RowsetTree CreateOwnRowsetTree(string strRowsetTreeDefName)
		{
			// The tree is listed so that it is disposed with the editor.
			RowsetTree rsTree = m_app.RowsetTreeDefs[strRowsetTreeDefName].RowsetTrees.Create();
			m_lstOwnTrees.Add(rsTree);
			return rsTree;
		}

		/// <summary>
		/// Fills an item picker: the chosen lines, and the available ones (read again) less those chosen.
		/// </summary>
		/// <param name="picker">Item picker.</param>
		/// <param name="rsTreeAvailable">Rowset tree of all the items.</param>
		/// <param name="rowsetSelected">Rowset of the chosen items.</param>
		/// <param name="strPKFieldName">Field that identifies an item.</param>
		protected void FillPicker(ctlItemPicker picker, RowsetTree rsTreeAvailable, Rowset rowsetSelected, string strPKFieldName)
		{
			FillPicker(picker, rsTreeAvailable, null, rowsetSelected, strPKFieldName);
		}

		/// <summary>
		/// Fills an item picker whose available items are only those of the allowed list (null: all).
		/// </summary>
		protected void FillPicker(ctlItemPicker picker, RowsetTree rsTreeAvailable, ArrayList arrAllowed, Rowset rowsetSelected, string strPKFieldName)
		{
			// The tree is read again so that the items filtered out by an earlier fill come back.
			rsTreeAvailable.ReadFromDb();
			if (arrAllowed != null)
			{
				new SCSecurityRelationManagement(m_app).FilterRowsetFromArray(rsTreeAvailable.RootRowset, arrAllowed, strPKFieldName, true, true);
			}
			ArrayList arrChosen = new ArrayList();
			// Each key is taken once, even when several chosen lines share it.
			for (int i = 0; i < rowsetSelected.LineCount; i++)
			{
				string strKey = rowsetSelected.Fields[strPKFieldName].GetValue(i, false);
				if (!arrChosen.Contains(strKey))
				{
					arrChosen.Add(strKey);
				}
			}
			// The chosen keys are removed from the available ones, so no item shows in both lists.
			new SCSecurityRelationManagement(m_app).FilterRowsetFromArray(rsTreeAvailable.RootRowset, arrChosen, strPKFieldName, false, true);
			picker.InitPicker(rsTreeAvailable.RootRowset, rowsetSelected, strPKFieldName);
			picker.AllowDoubleClickMoveItem = true;
			picker.HideControls(false);
			// The editor's own root rowset is selected again after the reads and filters on the
			// other rowsets.
			RowsetTree.RootRowset.Select();
		}

		/// <summary>
		/// Creates the rowset trees of all the users, groups, functions, roles, entries, programs and program groups
		/// and keeps the one asked for, disposed with the editor.
		/// </summary>
		/// <param name="iTree">0 users, 1 groups, 2 functions, 3 roles, 4 entries, 5 programs, 6 program groups.</param>
		protected RowsetTree CreateAllRowRowsetTree(int iTree)
		{
			// There are seven slots, in the order given above. iTree must be 0 to 6. The trees not
			// asked for are disposed, and null ones are skipped.
			RowsetTree[] arrTrees = new RowsetTree[7];
			SCUtil.CreateAllRowRowsetTree(m_app, ref arrTrees[0], ref arrTrees[1], ref arrTrees[2], ref arrTrees[3], ref arrTrees[4], ref arrTrees[5], ref arrTrees[6]);
			for (int i = 0; i < arrTrees.Length; i++)
			{
				if (i != iTree && arrTrees[i] != null)
				{
					arrTrees[i].Dispose();
				}
			}
			m_lstOwnTrees.Add(arrTrees[iTree]);
			return arrTrees[iTree];
		}

		/// <summary>
		/// Adds the security assignments of the record (its child rowset) with the entries and roles to assign.
		/// </summary>
		protected ctlUserSecurityEntries AddSecurityEntries(ref RowsetTree rsTreeAllEntry)
		{
			ctlUserSecurityEntries ctlEntries = new ctlUserSecurityEntries();
			ctlEntries.Name = "ctlSecurityEntries";
			ctlEntries.SelectEntryPromptText = m_app.GetAtomText("lblSelectEntry", AtomType.Text);
			ctlEntries.ConfigHelper = m_frmEditor.ConfigHelper;
			AddControl(ctlEntries);
			// Index 4 is the tree of the entries.
			rsTreeAllEntry = CreateAllRowRowsetTree(4);
			return ctlEntries;
		}

		/// <summary>
		/// Reads the entries and roles to assign and shows the record's assignments.
		/// </summary>
		protected void FillSecurityEntries(ctlUserSecurityEntries ctlEntries, RowsetTree rsTreeAllEntry, Rowset rowsetAssignments)
		{
			rsTreeAllEntry.ReadFromDb();
			ctlEntries.SetData(m_app, rowsetAssignments, rsTreeAllEntry.RootRowset, m_frmEditor.imlTVSecurity16, 8, 4, "ENTRYID",
				"SelectProgramChoiceList", "SelectPrgGroupChoiceList");
			RowsetTree.RootRowset.Select();
		}

		/// <summary>
		/// A duplicate assignment is refused before the save.
		/// </summary>
		protected bool SaveWithSecurityEntries(ctlUserSecurityEntries ctlEntries)
		{
			// The save is not tried when the assignments are refused.
			return ctlEntries.ValidSecurityEntries() && base.SaveV();
		}

		/// <summary>
		/// The record's value must be given for its data type: it is put into the record before the save.
		/// </summary>
		/// <param name="ctlValue">Value control of the record.</param>
		/// <param name="strDataType">Data type of the value.</param>
		protected bool SaveWithValue(ctlValueType ctlValue, string strDataType)
		{
			Rowset root = RowsetTree.RootRowset;
			// The check is made only for a changed current line that is not deleted. With no line
			// or a deleted line, the save goes ahead unchecked.
			if (IsModified && root.CurrentLine >= 0 && root.LineState != LineState.Deleted)
			{
				if (!ctlValue.ValidAnsB(strDataType))
				{
					m_app.Errors.Add(0, ErrorLevel.Error, m_app.GetAtomText("errValueOfDataType", AtomType.Error), Text, ObjType.Rowset, root);
					return false;
				}
				// The control's values go into the record before the root is selected again and
				// saved.
				ctlValue.GetValues(strDataType);
				root.Select();
			}
			return base.SaveV();
		}

		/// <summary>
		/// The top of the next free row of the editor.
		/// </summary>
		protected int NextTop
		{
			get { return m_iNextTop; }
			set { m_iNextTop = value; }
		}

		/// <summary>
		/// Before a search replaces the list, the editor's changes are saved or dropped as the user says; Cancel cancels the search.
		/// </summary>
		/// <param name="method">Search method to execute.</param>
		/// <param name="e">Event argument.</param>
		public virtual void OnBeforeSearchMethodExecute(RepPP.Toolkit.ISearchMethod method, RepPP.Toolkit.BeforeExecuteEventArgs e)
		{
			// AskSaveB false means the user cancelled, so the search does not run.
			if (!AskSaveB())
			{
				e.Cancel = true;
			}
		}
		#endregion
	}
}
