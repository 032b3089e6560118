using System;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// Editor of a user: its id, full name, password and language.
	/// </summary>
	public class frmSecEditorChildUser : frmSecEditorChildBase
	{
		#region Members
		private RepPPField fldUSRID;
		private RepPPField fldFULLNAME;
		private RepPPField fldPASSWORD;
		private RepPPField fldLANGUAGE;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmSecEditorChildUser(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches)
			: base(app, frmEditor, selectionBufferUI, rowsetSelectionBuffer, switches, ProtEditorChildTypeE.PROTE_USER)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			fldUSRID = AddField("USRID");
			fldFULLNAME = AddField("FULLNAME");
			fldPASSWORD = AddField("PASSWORD");
			fldLANGUAGE = AddField("LANGUAGE");
		}
	}
}
