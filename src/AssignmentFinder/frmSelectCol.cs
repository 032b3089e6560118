/*
 * Lists every field of a rowset def by its prompt in a checked list, checked when the field is
 * visible. On OK it writes each check back to the field's IsVisible. Cancel leaves the definition
 * untouched, since only btnOk_Click changes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RepPP;
using RepPP.Toolkit.Window;

namespace seltaLia.AssignmentFinder
{
	/// <summary>
	/// Chooses the columns of the search result: the result's fields, checked when visible; OK applies.
	/// </summary>
	public class frmSelectCol : Form
	{
		private RowsetDef m_rowsetDef;
		private CheckedListBox lstColumns;
		private Button btnOk;
		private Button btnCancel;

		public frmSelectCol(BarControlTextTranslator translator, RowsetDef rowsetDef)
		{
			InitializeComponent();
			m_rowsetDef = rowsetDef;
			foreach (FieldDef fldDef in rowsetDef.FieldDefs)
			{
				lstColumns.Items.Add(fldDef.Prompt, fldDef.IsVisible);
			}
			translator.TranslateControl(this);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Item i matches field i because the constructor added one item per field in the same
			// order. Every item is written back, whether checked or not.
			for (int i = 0; i < lstColumns.Items.Count; i++)
			{
				m_rowsetDef.FieldDefs[i].IsVisible = lstColumns.GetItemChecked(i);
			}
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The list of the columns (checked when shown).
		/// </summary>
		public CheckedListBox Columns
		{
			get { return lstColumns; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lstColumns = new CheckedListBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.lstColumns.CheckOnClick = true;
			this.lstColumns.Location = new Point(8, 8);
			this.lstColumns.Name = "lstColumns";
			this.lstColumns.Size = new Size(260, 244);
			this.btnOk.Location = new Point(112, 260);
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = "OK";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(193, 260);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(276, 292);
			this.Controls.AddRange(new Control[] { this.lstColumns, this.btnOk, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSelectCol";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Select Columns";
		}
		#endregion
	}
}
