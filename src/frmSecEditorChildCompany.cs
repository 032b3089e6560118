/*
 * Record editor for an organization. AddField stacks the COMPID and COMPNAME rows from 12 down, 26
 * apart, each a label and an editor bound to the root rowset's definition. A field with a choice
 * list gets a combo box.
 */
using System;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// Editor of an organization.
	/// </summary>
	public class frmSecEditorChildCompany : frmSecEditorChildBase
	{
		#region Members
		private RepPPField fldCOMPID;
		private RepPPField fldCOMPNAME;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmSecEditorChildCompany(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches)
			: base(app, frmEditor, selectionBufferUI, rowsetSelectionBuffer, switches, ProtEditorChildTypeE.PROTE_COMPANY)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			fldCOMPID = AddField("COMPID");
			fldCOMPNAME = AddField("COMPNAME");
		}
	}
}
