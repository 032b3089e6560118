/*
 * Edits a security entry: its system, id, description and data type, then a value control for the
 * default value. The value control is bound to DEFAULTVAL and typed by DATATYPE each time data is
 * read. It is rebound whenever DATATYPE changes, through the application-wide FldChange
 * subscription that Dispose removes. Saving goes through SaveWithValue, which checks the default
 * value against the data type and copies it in first.
 */
using System;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// Editor of a security entry.
	/// </summary>
	public class frmSecEditorChildEntry : frmSecEditorChildBase
	{
		#region Members
		private RepPPField fldENTRYSYSTID;
		private RepPPField fldENTRYID;
		private RepPPField fldENTRYDESC;
		private RepPPField fldDATATYPE;
		private ctlValueType ctlDefaultVal;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmSecEditorChildEntry(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches)
			: base(app, frmEditor, selectionBufferUI, rowsetSelectionBuffer, switches, ProtEditorChildTypeE.PROTE_ENTRY)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			fldENTRYSYSTID = AddField("ENTRYSYSTID");
			fldENTRYID = AddField("ENTRYID");
			fldENTRYDESC = AddField("ENTRYDESC");
			fldDATATYPE = AddField("DATATYPE");
			ctlDefaultVal = new ctlValueType();
			ctlDefaultVal.Name = "ctlDefaultVal";
			AddControl(ctlDefaultVal);
			m_app.FldChange += new FldChangeEventHandler(OnFldChange);
		}

		/// <summary>
		/// The default value is edited by the control of the entry's data type.
		/// </summary>
		protected override void OnDataRead()
		{
			FieldDef fldDefaultVal = RowsetTree.RootRowset.RowsetDef.FieldDefs["DEFAULTVAL"];
			ctlDefaultVal.BindValueFields(fldDefaultVal, fldDefaultVal.Prompt);
			ctlDefaultVal.SetValue(fldDATATYPE.FieldDef.Value);
			RowsetTree.RootRowset.Select();
		}

		public override bool SaveV()
		{
			return SaveWithValue(ctlDefaultVal, fldDATATYPE.FieldDef.Value);
		}

		private void OnFldChange(object sender, FieldGenEventArgs e)
		{
			// This compares references, so only a change to this editor's DATATYPE definition
			// rebinds the value control.
			if (e.FieldDef == fldDATATYPE.FieldDef)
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
