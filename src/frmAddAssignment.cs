/*
 * Shows the available rowset in a multi-select list. On OK or a double-click it appends one line
 * to the selected list's rowset for each chosen item. Each new line takes the item's values, then
 * the context fields captured from the line that was current before anything was added. Finally
 * the selected list is refilled and the last added line is selected in it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RepPP;
using RepPP.Toolkit.Window;

namespace seltaLia
{
	/// <summary>
	/// Chooses the entries and roles to assign: each one chosen becomes a new line of the assignments, with the context
	/// fields of the current assignment line.
	/// </summary>
	public class frmAddAssignment : Form
	{
		private ListViewRowset m_lvwSelected;
		private Rowset m_rowsetAvailable;
		private string[] m_astrContextFields;
		private Label lblAvailable;
		public ListViewRowset lvwAvailable;
		private Button btnOk;
		private Button btnCancel;

		public frmAddAssignment(ListViewRowset lvwSelected, Rowset rowsetAvailable, string strLabelText, ImageList imageList,
			int iImageIndex, string[] astrContextFields)
		{
			InitializeComponent();
			m_lvwSelected = lvwSelected;
			m_rowsetAvailable = rowsetAvailable;
			m_astrContextFields = astrContextFields;
			lblAvailable.Text = strLabelText;
			lvwAvailable.SmallImageList = imageList;
			lvwAvailable.RowsetDef = rowsetAvailable.RowsetDef;
			lvwAvailable.Fill(rowsetAvailable, false);
			foreach (ListViewItem item in lvwAvailable.Items)
			{
				item.ImageIndex = iImageIndex;
			}
			SCUtil.AutoSizeListview(lvwAvailable);
		}

		/// <summary>
		/// Each chosen entry or role is added to the assignments, with the current line's context.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			Rowset rsSelected = m_lvwSelected.Rowset;
			// The context is captured before the loop so that every new line gets the values of
			// the line that was current when OK was pressed. A missing field, or no current line
			// (below 0), gives an empty string.
			string[] astrContext = new string[m_astrContextFields.Length];
			for (int i = 0; i < astrContext.Length; i++)
			{
				Field fldContext = rsSelected.Fields[m_astrContextFields[i]];
				astrContext[i] = fldContext == null || rsSelected.CurrentLine < 0 ? string.Empty : fldContext.Value;
			}
			foreach (ListViewLineItem item in lvwAvailable.SelectedItems)
			{
				// The bookmark maps the list item back to its line in the available rowset, which
				// must be selected before CopyLineFrom reads from it.
				m_rowsetAvailable.SelectLine(m_rowsetAvailable.LineFromBookmark(item.LineBookmark), false, false);
				rsSelected.Select();
				rsSelected.AddBlankLine(true);
				rsSelected.CopyLineFrom(m_rowsetAvailable, CopyFieldOpt.ValuesOnly, false, false);
				for (int i = 0; i < astrContext.Length; i++)
				{
					if (rsSelected.Fields[m_astrContextFields[i]] != null)
					{
						rsSelected.Fields[m_astrContextFields[i]].Value = astrContext[i];
					}
				}
			}
			// After the loop the current line is the last one added. Its bookmark is taken before
			// Fill so that its item can be found again in the refilled list.
			int iNewLine = rsSelected.CurrentLine;
			m_lvwSelected.Fill(rsSelected, false);
			ListViewItem itemNew = m_lvwSelected.FindItemFromLineBookmark(rsSelected.LineBookmark(iNewLine));
			if (itemNew != null)
			{
				m_lvwSelected.SelectItem(itemNew.Index);
			}
			DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblAvailable = new Label();
			this.lvwAvailable = new ListViewRowset();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.lblAvailable.Location = new Point(8, 8);
			this.lblAvailable.Name = "lblAvailable";
			this.lblAvailable.Size = new Size(300, 16);
			this.lvwAvailable.Location = new Point(8, 28);
			this.lvwAvailable.MultiSelect = true;
			this.lvwAvailable.Name = "lvwAvailable";
			this.lvwAvailable.Size = new Size(420, 260);
			this.lvwAvailable.DoubleClick += new EventHandler(this.btnOk_Click);
			this.btnOk.Location = new Point(272, 296);
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = "OK";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(353, 296);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(436, 328);
			this.Controls.AddRange(new Control[] { this.lblAvailable, this.lvwAvailable, this.btnOk, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAddAssignment";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Add";
		}
		#endregion
	}
}
