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
		}
	}
}
