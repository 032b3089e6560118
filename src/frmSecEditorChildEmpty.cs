using System;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// The editor of a list: no record, the list's title. New opens the record editor of the list.
	/// </summary>
	public class frmSecEditorChildEmpty : frmSecEditorChildBase
	{
		private Label lblTitle;

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmSecEditorChildEmpty(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches, ProtEditorChildTypeE eType)
			: base(app, frmEditor, selectionBufferUI, rowsetSelectionBuffer, switches, eType)
		{
			lblTitle = new Label();
			lblTitle.Name = "lblTitle";
			lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			lblTitle.SetBounds(8, 12, 400, 24);
			// With no selected node the title stays empty.
			if (frmEditor.treeView.SelectedNode != null)
			{
				lblTitle.Text = frmEditor.treeView.SelectedNode.Text;
			}
			Controls.Add(lblTitle);
		}

		/// <summary>
		/// New: the list's record editor takes the place of this one and creates the record.
		/// </summary>
		public override void NewV()
		{
			TreeViewSBEditor sbEditor = m_frmEditor.SBEditor;
			sbEditor.OpenChildEditorV(RowsetTreeDefFramework.SelectionBufferRowset, false);
			// NewV is passed on only to a record editor. If another empty editor opened, calling
			// it would repeat this same step.
			if (sbEditor.CurrentEditor != null && !(sbEditor.CurrentEditor is frmSecEditorChildEmpty))
			{
				sbEditor.CurrentEditor.NewV();
			}
		}
	}
}
