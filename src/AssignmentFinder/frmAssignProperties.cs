/*
 * Reads one assignment into a P_ASSIGNPROPERTIES rowset tree, lets the user edit it in a dialog,
 * and writes it back when OK is pressed. The assignment is the one keyed by the current line of
 * SearchEntryRes. The constructor builds a where clause from that line and reads the tree, then
 * reports through bCancel whether the read gave exactly one line. It lays out one label-and-editor
 * row per field of the root rowset. After an OK the caller reads RowsetAssignProperties, and the
 * form disposes the tree.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RepPP;
using RepPP.Toolkit.Window;

namespace seltaLia.AssignmentFinder
{
	/// <summary>
	/// Edits the assignment of the selected search result line: reads it, edits it, saves it.
	/// </summary>
	public class frmAssignProperties : Form
	{
		private RepPP.Application m_app;
		private RowsetTree m_rstAssign;
		private Button btnOk;
		private Button btnCancel;

		/// <summary>
		/// Reads the assignment whose key is the current line of the search result (SearchEntryRes).
		/// </summary>
		/// <param name="bCancel">True when the assignment cannot be read.</param>
		public frmAssignProperties(RepPP.Application app, BarControlTextTranslator translator, out bool bCancel)
		{
			m_app = app;
			InitializeComponent();

			string strWhere = "";
			Rowset rsSearchRes = app.RowsetDefs["SearchEntryRes"].ActiveRowset;
			m_rstAssign = app.RowsetTreeDefs["P_ASSIGNPROPERTIES"].RowsetTrees.Create();
			RepPP.Framework.Window.RowsetTreeDefHandlerForSelectionBuffer.BuildWhereClause(rsSearchRes, ref strWhere);
			m_rstAssign.RowsetTreeDef.Nodes[0].SetSelectSqlWhere(strWhere);
			// Cancel is set when no where clause was built, when ReadFromDb returns nonzero, or
			// when zero or several lines came back; the layout below runs in every case.
			bCancel = strWhere == "" || m_rstAssign.ReadFromDb() != 0 || m_rstAssign.RootRowset.LineCount != 1;

			// Rows start at 8 and step by 26. With three fields the rows sit at 8, 34 and 60, and
			// iTop ends at 86, so both buttons go to 94 and the client height is 126.
			int iTop = 8;
			foreach (FieldDef fldDef in m_rstAssign.RootRowset.RowsetDef.FieldDefs)
			{
				frmSecEditorChildBase.AddFieldRow(this, fldDef.RowsetDef.Name, fldDef.Name, iTop, 240);
				iTop += 26;
			}
			btnOk.Top = btnCancel.Top = iTop + 8;
			ClientSize = new Size(388, iTop + 40);
			m_rstAssign.RootRowset.Select();
			translator.TranslateControl(this);
		}

		/// <summary>
		/// The assignment as edited, for the finder to copy back into its result line.
		/// </summary>
		public Rowset RowsetAssignProperties
		{
			get { return m_rstAssign.RootRowset; }
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// The dialog stays open if the active line fails validation. Only a zero result from
			// WriteToDb closes it with OK; any other result shows the connection's error text.
			if (m_rstAssign.RootRowset.ValidActiveLine() != 0)
			{
				return;
			}
			if (m_rstAssign.WriteToDb() == 0)
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show(m_app.DataConnection.ErrorMessage, Text);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_rstAssign != null)
			{
				m_rstAssign.Dispose();
				m_rstAssign = null;
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.btnOk.Location = new Point(220, 8);
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = "OK";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(301, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.Controls.AddRange(new Control[] { this.btnOk, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAssignProperties";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Assignment";
		}
		#endregion
	}
}
