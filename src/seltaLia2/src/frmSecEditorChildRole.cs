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
		}
	}
}
