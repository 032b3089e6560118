/*
 * Edits a function: its system, id, name, entry system, entry and category, plus a value control
 * for FUNCVALUE typed by the root rowset's DATATYPE. A change to the entry or entry system rereads
 * the entry choice list and rebinds the value control. That happens only while the editor is
 * visible, through the FldChange subscription that Dispose removes. Saving checks and copies the
 * value through SaveWithValue.
 */
using System;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// Editor of a function.
	/// </summary>
	public class frmSecEditorChildFunction : frmSecEditorChildBase
	{
		#region Members
		private RepPPField fldAPPSYSTNAME;
		private RepPPField fldFUNCID;
		private RepPPField fldFUNCNAME;
		private RepPPField fldENTRYSYSTID;
		private RepPPField fldENTRYID;
		private ctlValueType ctlFuncValue;
		private RepPPField fldFUNCCAT;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmSecEditorChildFunction(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches)
			: base(app, frmEditor, selectionBufferUI, rowsetSelectionBuffer, switches, ProtEditorChildTypeE.PROTE_FUNCTION)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			fldAPPSYSTNAME = AddField("APPSYSTNAME");
			fldFUNCID = AddField("FUNCID");
			fldFUNCNAME = AddField("FUNCNAME");
			fldENTRYSYSTID = AddField("ENTRYSYSTID");
			fldENTRYID = AddField("ENTRYID");
			fldFUNCCAT = AddField("FUNCCAT");
			ctlFuncValue = new ctlValueType();
			ctlFuncValue.Name = "ctlFuncValue";
			AddControl(ctlFuncValue);
			m_app.FldChange += new FldChangeEventHandler(OnFldChange);
		}

		/// <summary>
		/// New: the key dialog sets the system, the function id and its entry; Cancel creates nothing.
		/// </summary>
		public override void NewV()
		{
			// The base creates the record before the key dialog fills in its key. A dialog closed
			// without OK empties the tree, and OnDataRead still runs to rebind the controls.
			base.NewV();
			using (frmSecEditorChildFunctionPK dlgKey = new frmSecEditorChildFunctionPK(m_app, RowsetTree.RootRowset))
			{
				if (dlgKey.ShowDialog(this) != DialogResult.OK)
				{
					RowsetTree.Empty();
				}
			}
			OnDataRead();
		}

		/// <summary>
		/// The entries of the function's system, and its value edited by the control of the entry's data type.
		/// </summary>
		protected override void OnDataRead()
		{
			fldENTRYID.FieldDef.ReadChoiceList();
			FieldDef fldFuncValue = RowsetTree.RootRowset.RowsetDef.FieldDefs["FUNCVALUE"];
			ctlFuncValue.BindValueFields(fldFuncValue, fldFuncValue.Prompt);
			ctlFuncValue.SetValue(RowsetTree.RootRowset.RowsetDef.FieldDefs["DATATYPE"].Value);
			RowsetTree.RootRowset.Select();
		}

		public override bool SaveV()
		{
			return SaveWithValue(ctlFuncValue, RowsetTree.RootRowset.RowsetDef.FieldDefs["DATATYPE"].Value);
		}

		private void OnFldChange(object sender, FieldGenEventArgs e)
		{
			// Changes made while the editor is hidden are ignored.
			if (Visible && (e.FieldDef == fldENTRYID.FieldDef || e.FieldDef == fldENTRYSYSTID.FieldDef))
			{
				OnDataRead();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_app.FldChange -= new FldChangeEventHandler(OnFldChange);
			}
			base.Dispose(disposing);
		}
	}
}
