/*
 * Edits one program group as an editor child of type PROTE_PROGGROUP: the constructor passes its
 * arguments and that type to the base, InitializeComponent binds two fields, the ctlPrograms
 * picker and a tree built with 5, and OnDataRead hands the picker and the tree to FillPicker.
 */
using System;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// Editor of a program group.
	/// </summary>
	public class frmSecEditorChildPrgGrp : frmSecEditorChildBase
	{
		#region Members
		private RepPPField fldPRGGRPID;
		private RepPPField fldPRGGRPDESC;
		private ctlItemPicker ctlPrograms;
		private RowsetTree m_rsTreeAllProg;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmSecEditorChildPrgGrp(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches)
			: base(app, frmEditor, selectionBufferUI, rowsetSelectionBuffer, switches, ProtEditorChildTypeE.PROTE_PROGGROUP)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			fldPRGGRPID = AddField("PRGGRPID");
			fldPRGGRPDESC = AddField("PRGGRPDESC");
			ctlPrograms = AddItemPicker("ctlPrograms");
			m_rsTreeAllProg = CreateAllRowRowsetTree(5);
		}

		/// <summary>
		/// The group's programs and the other programs in the picker.
		/// </summary>
		protected override void OnDataRead()
		{
			// Rowsets[1] is the second rowset of this editor's tree, and PRGKEY is the field name
			// passed with it.
			FillPicker(ctlPrograms, m_rsTreeAllProg, RowsetTree.Rowsets[1], "PRGKEY");
		}
	}
}
