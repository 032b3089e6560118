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
		private RepPPField fldFUNCVALUE;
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
			fldFUNCVALUE = AddField("FUNCVALUE");
			fldFUNCCAT = AddField("FUNCCAT");
		}
	}
}
