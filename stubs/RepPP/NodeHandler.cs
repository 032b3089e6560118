// Stand-in for the Rep++ framework (RepPP.dll): the handler of a rowset-tree node's commands (append, delete) and
// line selection, and the choice-list popup.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RepPP.Framework.Window
{
	public class RowsetTreeDefNodeHandler
	{
		public class LineSelectedEventArgs : EventArgs
		{
			public int Line;
			public LineSelectedEventArgs(int iLine) { Line = iLine; }
		}
		public delegate void LineSelectedEventHandler(object sender, LineSelectedEventArgs e);
		public class ExecuteCmdEventArgs : CancelEventArgs
		{
			public sdToolbarCmd Cmd;
			public ExecuteCmdEventArgs(sdToolbarCmd eCmd) { Cmd = eCmd; }
		}
		public delegate void ExecuteCmdEventHandler(object sender, ExecuteCmdEventArgs e);

		public event LineSelectedEventHandler LineSelected;
		public event ExecuteCmdEventHandler BeforeExecuteCmd;
		public event ExecuteCmdEventHandler AfterExecuteCmd;
		/// <summary>Raised when the handler's state (the current line) was changed by its user.</summary>
		public event EventHandler AdjustState;

		public readonly Rowset Rowset;
		public RowsetTreeDefNode RowsetTreeDefNode { get { return Rowset.Node; } }

		public RowsetTreeDefNodeHandler(Rowset rowset) { Rowset = rowset; }

		public void SelectLine(int iLine)
		{
			Rowset.SelectLine(iLine);
			if (LineSelected != null) LineSelected(this, new LineSelectedEventArgs(iLine));
		}

		/// <summary>Runs a command on the rowset (append a line, delete the current one) unless BeforeExecuteCmd cancels it.</summary>
		public bool ExecuteCmd(sdToolbarCmd eCmd)
		{
			ExecuteCmdEventArgs e = new ExecuteCmdEventArgs(eCmd);
			if (BeforeExecuteCmd != null) BeforeExecuteCmd(this, e);
			if (e.Cancel) return false;
			Rowset.Select();
			if (eCmd == sdToolbarCmd.eRecDeleteCurrentLn) Rowset.DeleteLine();
			else Rowset.AddBlankLine(true);
			if (AfterExecuteCmd != null) AfterExecuteCmd(this, e);
			return true;
		}

		public void RaiseAdjustState() { if (AdjustState != null) AdjustState(this, EventArgs.Empty); }
	}
}

namespace RepPP.Toolkit.Window
{
	/// <summary>Lets the user pick one choice of a list.</summary>
	public class frmChoicePopup : frmPlainDialog
	{
		public static Func<ChoiceList, string, string, string> Pick = (list, strDefault, strTitle) =>
		{
			using (frmChoicePopup frm = new frmChoicePopup(list, strDefault, strTitle))
				return frm.ShowDialog() == DialogResult.OK && frm.m_lst.SelectedIndex >= 0 ? list.GetCode(frm.m_lst.SelectedIndex) : string.Empty;
		};

		private readonly ListBox m_lst = new ListBox();

		public frmChoicePopup(ChoiceList list, string strDefault, string strTitle) : base(strTitle, 240, 220, true)
		{
			m_lst.SetBounds(8, 8, 224, 170);
			m_lst.Items.AddRange(list.Descriptions.Cast<object>().ToArray());
			m_lst.SelectedIndex = Math.Max(list.FindCode(strDefault), list.Count > 0 ? 0 : -1);
			Controls.Add(m_lst);
		}
	}
}
