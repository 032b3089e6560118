/*
 * Edits one role as an editor child of type PROTE_ROLE: the constructor passes its arguments and
 * that type to the base, InitializeComponent binds ROLEID, ROLECAT and ROLEDESC, adds the
 * ctlFunctions picker and builds a tree with 2, and OnDataRead hands the picker and the tree to
 * FillPicker with FUNCKEY.
 */
using System;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// Editor of a role.
	/// </summary>
	public class frmSecEditorChildRole : frmSecEditorChildBase
	{
		#region Members
		private RepPPField fldROLEID;
		private RepPPField fldROLECAT;
		private RepPPField fldROLEDESC;
		private ctlItemPicker ctlFunctions;
		private RowsetTree m_rsTreeAllFunction;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmSecEditorChildRole(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches)
			: base(app, frmEditor, selectionBufferUI, rowsetSelectionBuffer, switches, ProtEditorChildTypeE.PROTE_ROLE)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			fldROLEID = AddField("ROLEID");
			fldROLECAT = AddField("ROLECAT");
			fldROLEDESC = AddField("ROLEDESC");
			ctlFunctions = AddItemPicker("ctlFunctions");
			m_rsTreeAllFunction = CreateAllRowRowsetTree(2);
		}

		/// <summary>
		/// The role's functions and the other functions in the picker.
		/// </summary>
		protected override void OnDataRead()
		{
			FillPicker(ctlFunctions, m_rsTreeAllFunction, RowsetTree.Rowsets[1], "FUNCKEY");
		}
	}
}
