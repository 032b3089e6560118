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
		private RepPPField fldDEFAULTVAL;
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
			fldDEFAULTVAL = AddField("DEFAULTVAL");
		}
	}
}
