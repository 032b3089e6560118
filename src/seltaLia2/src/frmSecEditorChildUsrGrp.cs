using System;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// Editor of a group of users.
	/// </summary>
	public class frmSecEditorChildUsrGrp : frmSecEditorChildBase
	{
		#region Members
		private RepPPField fldUSRGRPID;
		private RepPPField fldGRPDESC;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmSecEditorChildUsrGrp(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches)
			: base(app, frmEditor, selectionBufferUI, rowsetSelectionBuffer, switches, ProtEditorChildTypeE.PROTE_GROUP)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			fldUSRGRPID = AddField("USRGRPID");
			fldGRPDESC = AddField("GRPDESC");
		}
	}
}
