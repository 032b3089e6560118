// Stand-in for the Rep++ framework (RepPP.dll): the selection-buffer console frame (tree, list of the selected
// node, child editor of the selected line, DotNetBar menus and bars, status bar, error provider) and the child
// editor base that writes its rowset tree (New, Duplicate, Save, Delete, Undo).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using RepPP.Toolkit;
using RepPP.Toolkit.Window;
using RepPP.Toolkit.Window.Ext;

namespace RepPP.Toolkit
{
	public class BeforeExecuteEventArgs : System.ComponentModel.CancelEventArgs { }

	/// <summary>A way to read the selection buffer's rowset tree.</summary>
	public interface ISearchMethod
	{
		string Description { get; }
		int ReadRowsetTreeUsingSearchMethod(RowsetTree tree, object dataAccess);
	}
}

namespace RepPP.Toolkit.Window
{
	public class CmdHolder
	{
		public delegate void OnCommand();
		private readonly Dictionary<string, OnCommand> m_cmds = new Dictionary<string, OnCommand>();
		public void AddCmd(string strName, OnCommand cmd) { m_cmds[strName] = cmd; }
		public void AddTrigger(BaseItem item, string strName) { if (item != null) item.Click += (s, e) => Execute(strName); }
		public void Execute(string strName) { OnCommand cmd; if (m_cmds.TryGetValue(strName, out cmd)) cmd(); }
	}

	public class SCBarCmdHolder : CmdHolder { }

	/// <summary>An error provider that marks the control bound to a field.</summary>
	public class FieldErrorProvider : ErrorProvider
	{
		public ErrorIconAlignment ErrorIconAlignment = ErrorIconAlignment.MiddleRight;
		public FieldErrorProvider() { BlinkStyle = ErrorBlinkStyle.NeverBlink; }
		public void Reset() { Clear(); }
		public void AddError(Control owner, FieldDef fieldDef, string strText)
		{
			Control ctl = FindBound(owner, fieldDef) ?? owner;
			SetIconAlignment(ctl, ErrorIconAlignment);
			SetError(ctl, strText);
		}
		private static Control FindBound(Control parent, FieldDef fieldDef)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is RepPPField && ((RepPPField)c).FieldDef == fieldDef) return c;
				Control found = FindBound(c, fieldDef);
				if (found != null) return found;
			}
			return null;
		}
	}
}

namespace RepPP.Toolkit.Window.Ext
{
	public class TabColorScheme { public Color TabBackground; }

	/// <summary>The tabs of the selection buffers: the root one only.</summary>
	public class TabControlSB : TabControl, System.ComponentModel.ISupportInitialize
	{
		public readonly TabColorScheme ColorScheme = new TabColorScheme();
		public readonly ContextMenu TabContextMenu = new ContextMenu();
		public TabControlSB()
		{
			MenuItem mi = new MenuItem("Close");
			mi.Name = "miClose";
			TabContextMenu.MenuItems.Add(mi);
		}
		public void BeginInit() { }
		public void EndInit() { }
	}
}

namespace RepPP.Framework.Window
{
	public interface ISBChildEditorFactory
	{
		frmSBChildEditor CreateEditor(Rowset rowsetSelectionBuffer, int iEditorType);
	}

	public interface ISelectionBufferUI { }

	public interface ITopSBEditor
	{
		int GetEditorTypeFromRowsetDefNameI(string strRowsetName);
	}

	public class RowsetTreeDefFramework
	{
		public Rowset SelectionBufferRowset;
	}

	public class TabItemSB : TabPage
	{
		public RowsetTree RowsetTree;
	}

	/// <summary>The filter of a list node: reads the selection buffer with the node's WHERE.</summary>
	public class SBFilter
	{
		public readonly RowsetDef RowsetDef;
		public SBFilter(RowsetDef rowsetDef, bool bShow) { RowsetDef = rowsetDef; }
		public virtual void ReadRowsetTreeUsingFilterV(RowsetTree tree, string strWhere)
		{
			tree.RowsetTreeDef.Nodes[0].SetSelectSqlWhere(strWhere);
			tree.ReadFromDb();
		}
	}

	/// <summary>A search typed as a WHERE clause.</summary>
	public class DirectSearchMethod : ISearchMethod
	{
		public string WhereClause;
		public string Description { get { return WhereClause; } }
		public DirectSearchMethod(string strWhere) { WhereClause = strWhere; }
		/// <summary>Reads the tree with the clause (a leading WHERE dropped) joined (AND) to the node's own WHERE.</summary>
		public int ReadRowsetTreeUsingSearchMethod(RowsetTree tree, object dataAccess)
		{
			RowsetTreeDefNode root = tree.RowsetTreeDef.Nodes[0];
			string strNodeWhere = root.GetSelectSqlWhere();
			string strCond = Tool.DropWhere(WhereClause);
			root.SetSelectSqlWhere(string.IsNullOrEmpty(strNodeWhere) ? strCond : strNodeWhere + " AND (" + strCond + ")");
			return tree.ReadFromDb();
		}
	}

	public static class RowsetTreeDefHandlerForSelectionBuffer
	{
		/// <summary>WHERE on the key fields of the rowset's current line.</summary>
		public static void BuildWhereClause(Rowset rowset, ref string strWhere)
		{
			if (rowset.CurrentLine < 0) return;
			string strCond = string.Join(" AND ", rowset.RowsetDef.FieldDefs.Where(f => f.IsPrimaryKey)
				.Select(f => f.ColName + " = '" + rowset.Fields[f.Name].GetValue(rowset.CurrentLine, false).Replace("'", "''") + "'").ToArray());
			strWhere = string.IsNullOrEmpty(strWhere) ? "WHERE " + strCond : strWhere + " AND " + strCond;
		}
	}

	/// <summary>The editor of the selected record: reads its own rowset tree for the selection buffer's current line.</summary>
	public class frmSBChildEditor : Form
	{
		protected Application m_app;
		private readonly RowsetTreeDefFramework m_framework = new RowsetTreeDefFramework();
		private RowsetTree m_tree;
		private int m_iEditorType;

		public frmSBChildEditor() { }

		public frmSBChildEditor(Application app, Rowset rowsetSelectionBuffer, int iEditorType)
		{
			m_app = app;
			m_iEditorType = iEditorType;
			m_framework.SelectionBufferRowset = rowsetSelectionBuffer;
			TopLevel = false;
			FormBorderStyle = FormBorderStyle.None;
			Dock = DockStyle.Fill;
			AutoScroll = true;
			if (rowsetSelectionBuffer != null)
			{
				RowsetTreeDef sbDef = rowsetSelectionBuffer.Node.RowsetTreeDef;
				m_tree = app.RowsetTreeDefs[sbDef.EditorTreeDefName].RowsetTrees.Create();
			}
		}

		public int EditorType { get { return m_iEditorType; } }
		public RowsetTree RowsetTree { get { return m_tree; } }
		public RowsetTreeDefFramework RowsetTreeDefFramework { get { return m_framework; } }
		public virtual bool IsModified { get { return m_tree != null && m_tree.IsModified; } }

		/// <summary>Reads the editor's tree for the selection buffer's current line (nothing when bEmpty).</summary>
		public virtual void ReadV(bool bEmpty)
		{
			if (m_tree == null) return;
			Rowset sb = m_framework.SelectionBufferRowset;
			string strWhere = "";
			if (!bEmpty && sb.CurrentLine >= 0)
			{
				RowsetTreeDefHandlerForSelectionBuffer.BuildWhereClause(sb, ref strWhere);
				m_tree.RowsetTreeDef.Nodes[0].SetSelectSqlWhere(strWhere);
				m_tree.ReadFromDb();
			}
			else m_tree.Empty();
			m_tree.RootRowset.Select();
			m_tree.RootRowset.RowsetDef.RaiseDisplayChanged();
			OnDataRead();
		}

		/// <summary>Called after the editor's data is read, created or undone.</summary>
		protected virtual void OnDataRead() { }

		public virtual void NewV()
		{
			if (m_tree == null) return;
			m_tree.Empty();
			m_tree.RootRowset.AddBlankLine(true);
			OnDataRead();
		}

		public virtual void DupV()
		{
			Rowset root = m_tree == null ? null : m_tree.RootRowset;
			if (root == null || root.CurrentLine < 0) return;
			int iSrc = root.CurrentLine;
			Rowset copy = new Rowset(root.RowsetDef, null);
			copy.AddBlankLine(false);
			copy.SelectLine(0);
			copy.CopyLineFrom(root, CopyFieldOpt.ValuesOnly, false, false);
			root.AddBlankLine(true);
			root.CopyLineFrom(copy, CopyFieldOpt.ValuesOnly, false, false);
			root.RemoveLine(iSrc);
			for (int i = 1; i < m_tree.Rowsets.Length; i++) m_tree.Rowsets[i].Empty();
			root.SelectLine(root.LineCount - 1);
			OnDataRead();
		}

		/// <summary>Validates the required and key fields, then writes the tree. False when nothing was written.</summary>
		public virtual bool SaveV()
		{
			if (m_tree == null || !IsModified) return true;
			Rowset root = m_tree.RootRowset;
			if (root.CurrentLine >= 0 && root.LineState != LineState.Deleted && root.ValidActiveLine() != 0) return false;
			if (m_tree.WriteToDb() != 0)
			{
				m_app.Errors.Add(0, ErrorLevel.Error, m_app.DataConnection.ErrorMessage, Text, ObjType.Rowset, root);
				return false;
			}
			return true;
		}

		public virtual bool DelV()
		{
			if (m_tree == null || m_tree.RootRowset.CurrentLine < 0) return false;
			for (int i = m_tree.Rowsets.Length - 1; i >= 0; i--)
			{
				Rowset rs = m_tree.Rowsets[i];
				for (int l = rs.LineCount - 1; l >= 0; l--) { rs.SelectLine(l); rs.DeleteLine(); }
			}
			return SaveV();
		}

		public virtual void UndoV() { ReadV(false); }

		/// <summary>The key of the root's current line (the list's item key).</summary>
		public string CurrentKey
		{
			get
			{
				Rowset root = m_tree == null ? null : m_tree.RootRowset;
				if (root == null || root.CurrentLine < 0) return null;
				return string.Join(",", root.RowsetDef.FieldDefs.Where(f => f.IsPrimaryKey).Select(f => root.Fields[f.Name].GetValue(root.CurrentLine, false)).ToArray());
			}
		}

		/// <summary>With unsaved changes, asks whether to save them (No drops them). False when the user cancels (or the save fails).</summary>
		public virtual bool AskSaveB()
		{
			if (!IsModified) return true;
			DialogResult r = Errors.Show(m_app.GetAtomText("msgSaveChanges", AtomType.Message), Text, MessageBoxButtons.YesNoCancel);
			if (r == DialogResult.Cancel) return false;
			if (r == DialogResult.Yes) return SaveV();
			UndoV();
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_tree != null) { m_tree.Dispose(); m_tree = null; }
			base.Dispose(disposing);
		}
	}

	public class TreeViewSBEditor
	{
		protected Application m_app;
		protected readonly ITopSBEditor m_editorHolder;
		private frmSBChildEditor m_current;
		public TreeViewRowsetTree TreeView;
		internal Control EditorArea;
		internal ISBChildEditorFactory Factory;

		public TreeViewSBEditor(ITopSBEditor editorHolder, TreeViewRowsetTree treeView)
		{
			m_app = Application.GetApplication();
			m_editorHolder = editorHolder;
			TreeView = treeView;
		}

		public frmSBChildEditor CurrentEditor { get { return m_current; } }

		/// <summary>Creates the editor of the selection buffer's current line (or the list's empty editor) and shows it.</summary>
		public virtual void OpenChildEditorV(Rowset rowsetSB, bool bEmpty)
		{
			CloseChildEditor();
			int iType = bEmpty ? rowsetSB.Node.RowsetTreeDef.EmptyEditorType : m_editorHolder.GetEditorTypeFromRowsetDefNameI(rowsetSB.RowsetDef.Name);
			if (Factory == null) return;
			frmSBChildEditor editor = Factory.CreateEditor(rowsetSB, iType);
			if (editor == null) return;
			m_current = editor;
			editor.ReadV(bEmpty);
			if (EditorArea != null)
			{
				EditorArea.Controls.Add(editor);
				editor.Show();
			}
		}

		internal void CloseChildEditor()
		{
			if (m_current == null) return;
			if (EditorArea != null) EditorArea.Controls.Remove(m_current);
			m_current.Dispose();
			m_current = null;
		}
	}

	public class TreeViewListViewSBEditor : TreeViewSBEditor
	{
		/// <summary>A tree node whose selection lists the lines of its selection-buffer rowset tree.</summary>
		public class TreeNodeListView : TreeNode
		{
			private SBFilter m_filter;
			private bool m_bFilterBuilt;
			public readonly TreeViewRowsetTree TreeFather;
			public readonly int NodeType;
			public readonly string SelectionBufferRowsetTreeName;

			public TreeNodeListView(TreeViewRowsetTree treeFather, string strText, int iNodeType, int iImageIndex,
				int iSelectedImageIndex, string strSBRsTreeDefName, TreeNodeRowset.IRowsetChildNodeFactory childNodeFactory)
				: base(strText, iImageIndex, iSelectedImageIndex)
			{
				TreeFather = treeFather;
				NodeType = iNodeType;
				SelectionBufferRowsetTreeName = strSBRsTreeDefName;
			}

			protected virtual SBFilter CreateFilter(RowsetDef rsDefParam) { return null; }

			public SBFilter Filter
			{
				get
				{
					if (!m_bFilterBuilt)
					{
						RowsetTreeDef def = Application.GetApplication().RowsetTreeDefs[SelectionBufferRowsetTreeName];
						m_filter = def == null ? null : CreateFilter(def.Nodes[0].RowsetDef);
						m_bFilterBuilt = true;
					}
					return m_filter;
				}
			}
		}

		protected readonly ListViewRowset m_listView;
		private bool m_bSelecting;

		public TreeViewListViewSBEditor(ITopSBEditor editorHolder, TreeViewRowsetTree treeView, ListViewRowset listView)
			: base(editorHolder, treeView)
		{
			m_listView = listView;
			listView.SelectedIndexChanged += OnListSelectedIndexChanged;
			listView.SetItemInfo += OnListviewSetItemInfo;
		}

		public ListViewRowset ListviewSB { get { return m_listView; } }

		public virtual void FillListViewV(TreeNodeListView node, string strItemKey) { }

		private void OnListSelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bSelecting || m_listView.SelectedItems.Count == 0) return;
			SelectSBItem();
		}

		/// <summary>Opens the editor of the selected list line, once the current editor's changes are saved or dropped.</summary>
		protected virtual void SelectSBItem()
		{
			ListViewLineItem item = m_listView.SelectedItem as ListViewLineItem;
			if (item == null || m_listView.Rowset == null) return;
			if (CurrentEditor != null && !CurrentEditor.AskSaveB())
			{
				m_bSelecting = true;
				m_listView.SelectItemFromKey(CurrentEditor.CurrentKey);
				m_bSelecting = false;
				CurrentEditor.RowsetTree.RootRowset.Select();
				return;
			}
			Rowset sb = m_listView.Rowset;
			sb.SelectLine(sb.LineFromBookmark(item.LineBookmark));
			OpenChildEditorV(sb, false);
		}

		protected virtual void OnListviewSetItemInfo(object sender, ListViewBase.SetItemInfoEventArgs e) { }
	}
}

namespace RepPP.Framework.Window.Ext
{
	/// <summary>The console frame: tree on the left, list of the selected node below, editor of the selected line.</summary>
	public class frmMultiSBTreeViewListView : frmBaseMain, ISelectionBufferUI, ITopSBEditor
	{
		public class SCRepTreeViewListViewMultiSBEditor : TreeViewListViewSBEditor
		{
			protected bool m_bDontSaveConf;
			private readonly UIConfigurationHelper m_configHelper;
			public readonly List<ISearchMethod> SearchMethods = new List<ISearchMethod>();
			public int ActiveSearchMethodIndex = -1;
			public int NextSearchMethodIndex = -1;
			public object SelectionBufferDataAccess;

			public SCRepTreeViewListViewMultiSBEditor(ITopSBEditor editorHolder, TreeViewRowsetTree treeView, RowsetTree rsTreeView,
				ListViewRowset listView, TabControlSB tabCtrlMultiSB, UIConfigurationHelper configHelper)
				: base(editorHolder, treeView, listView)
			{
				m_configHelper = configHelper;
			}

			public bool IsSBTabRoot { get { return true; } }
			public TabPage SelectedTab { get { return null; } }

			public void SaveListViewConfigV()
			{
				if (!m_bDontSaveConf && m_configHelper != null && m_listView.RowsetDef != null)
					m_configHelper.SaveControlState(m_configHelper.FindNode(m_configHelper.RootNode, m_listView.RowsetDef.Name), m_listView);
			}

			public void LoadListViewConfigV()
			{
				if (m_configHelper != null && m_listView.RowsetDef != null)
					m_configHelper.LoadControlState(m_configHelper.FindNode(m_configHelper.RootNode, m_listView.RowsetDef.Name), m_listView);
			}
		}

		protected Application m_app;
		protected TreeViewSBEditor m_baseSBEditor;
		protected SCBarCmdHolder m_cmdHolder = new SCBarCmdHolder();
		protected UIConfigurationHelper m_configHelper;
		private readonly FieldErrorProvider m_errorProvider = new FieldErrorProvider();
		private ControlTextTranslator m_translator;
		private bool m_bMenuDone;
		private TreeNode m_lastNode;
		private TreeViewRowsetTree m_treeView;

		protected ImageList imageListTreeView16x16 = new ImageList();
		protected ImageList imageList16x16 = new ImageList();
		protected ImageList imageList32X32 = new ImageList();
		protected TabControlSB tabCtrlMultiSB = new TabControlSB();
		protected Panel panelListView = new Panel();
		protected Panel panelTreeView = new Panel();
		protected Panel panel1 = new Panel();
		protected DockSite barLeftDockSite = new DockSite();
		protected DockSite barRightDockSite = new DockSite();
		protected DockSite barTopDockSite = new DockSite();
		protected DockSite barBottomDockSite = new DockSite();
		protected StatusBar mainStatusBar = new StatusBar();
		protected StatusBarPanel statusBarPanel1 = new StatusBarPanel();
		protected ListViewRowset lvSB = new ListViewRowset();
		protected DotNetBarManager dotNetBarManagerMain = new DotNetBarManager();

		public frmMultiSBTreeViewListView() : this(null, null) { }

		public frmMultiSBTreeViewListView(frmBaseMain frmFather, object param)
		{
			statusBarPanel1.AutoSize = StatusBarPanelAutoSize.Spring;
			mainStatusBar.ShowPanels = true;
			mainStatusBar.Panels.Add(statusBarPanel1);
			mainStatusBar.Dock = DockStyle.Bottom;
			barTopDockSite.Dock = DockStyle.Top;
			barTopDockSite.Height = 53;
			barLeftDockSite.Dock = DockStyle.Left;
			barLeftDockSite.Width = 202;
			barRightDockSite.Dock = DockStyle.Right;
			barRightDockSite.Width = 0;
			barBottomDockSite.Dock = DockStyle.Bottom;
			barBottomDockSite.Height = 168;
			panelTreeView.Dock = DockStyle.Fill;
			barLeftDockSite.Controls.Add(panelTreeView);
			panelListView.Dock = DockStyle.Fill;
			lvSB.Dock = DockStyle.Fill;
			lvSB.Name = "lvSB";
			lvSB.UseDescription = true;
			panelListView.Controls.Add(lvSB);
			barBottomDockSite.Controls.Add(panelListView);
			panel1.Dock = DockStyle.Fill;
			Controls.AddRange(new Control[] { panel1, barBottomDockSite, barRightDockSite, barLeftDockSite, barTopDockSite, mainStatusBar });

			Bar mnuMain = new Bar("mnuMain", true), barNavigate = new Bar("barNavigate", false), barCard = new Bar("barCard", false);
			ButtonItem miFile = new ButtonItem("miFile", "&File"), miTools = new ButtonItem("miTools", "&Tools"), miHelp = new ButtonItem("miHelp", "&Help");
			mnuMain.Items.AddRange(new BaseItem[] { miFile, miTools, miHelp });
			miFile.SubItems.AddRange(CardItems());
			ButtonItem miExit = new ButtonItem("miFileExit", "E&xit");
			miExit.BeginGroup = true;
			miFile.SubItems.Add(miExit);
			miHelp.SubItems.AddRange(new BaseItem[] { new ButtonItem("miHelpContent", "&Contents"), new ButtonItem("miHelpAbout", "&About") });
			barCard.Items.AddRange(CardItems());
			barNavigate.Items.Add(new ButtonItem("ItemFind", "Find"));
			foreach (Bar bar in new[] { mnuMain, barNavigate, barCard })
			{
				dotNetBarManagerMain.Bars.Add(bar);
				bar.Strip.Dock = DockStyle.Top;
			}
			barTopDockSite.Controls.AddRange(new Control[] { barNavigate.Strip, barCard.Strip, mnuMain.Strip });
			barCard.Strip.Dock = DockStyle.Left;
			barCard.Strip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			barNavigate.Strip.Dock = DockStyle.Fill;
			m_configHelper = new UIConfigurationHelper();
		}

		private static BaseItem[] CardItems()
		{
			return new BaseItem[] { new ButtonItem("ItemNew", "New"), new ButtonItem("ItemDup", "Duplicate"),
				new ButtonItem("ItemSave", "Save"), new ButtonItem("ItemDel", "Delete"), new ButtonItem("ItemUndo", "Undo") };
		}

		#region Properties
		public DotNetBarManager MainBar { get { return dotNetBarManagerMain; } }
		public CmdHolder CommandHolder { get { return m_cmdHolder; } }
		public FieldErrorProvider ErrorProvider { get { return m_errorProvider; } }
		public TreeViewRowsetTree TreeView { get { return m_treeView; } }
		public ListViewRowset ListviewSB { get { return lvSB; } }
		public TreeViewSBEditor SBEditor { get { return m_baseSBEditor; } }
		public ControlTextTranslator ControlTextTranslator { get { return m_translator; } }
		public string StatusText { get { return statusBarPanel1.Text; } }
		public UIConfigurationHelper ConfigHelper { get { return m_configHelper; } set { m_configHelper = value; } }
		#endregion

		/// <summary>Joins the application, the tree and the selection-buffer editor.</summary>
		public void InitV(Application app, object dataAccess, object param, TreeViewRowsetTree treeView)
		{
			m_app = app;
			m_treeView = treeView;
			treeView.Dock = DockStyle.Fill;
			panelTreeView.Controls.Add(treeView);
			m_baseSBEditor = CreateSCTreeViewSBEditorP(this, treeView, null);
			m_baseSBEditor.EditorArea = panel1;
			treeView.BeforeSelect += OnTreeBeforeSelect;
			m_app.FldOnError += (s, e) => OnFldOnError(s, e);
			mainStatusBar.Panels[0].Text = "";
		}

		public void SetEditorFactoryV(ISBChildEditorFactory factory) { m_baseSBEditor.Factory = factory; }

		public void CreateControlTextTranslator(string strAtomName)
		{
			m_translator = new ControlTextTranslator(m_app, new[] { strAtomName });
		}

		protected virtual TreeViewSBEditor CreateSCTreeViewSBEditorP(ITopSBEditor editorHolder, TreeViewRowsetTree treeView, RowsetTree rowsetTree)
		{
			return new SCRepTreeViewListViewMultiSBEditor(editorHolder, treeView, rowsetTree, lvSB, tabCtrlMultiSB, m_configHelper);
		}

		public virtual int GetEditorTypeFromRowsetDefNameI(string strRowsetName) { return -1; }

		/// <summary>Registers the standard commands: New, Duplicate, Save, Delete, Undo, Find, Exit.</summary>
		protected virtual void InitMenu()
		{
			Bar mnuMain = dotNetBarManagerMain.Bars["mnuMain"], barCard = dotNetBarManagerMain.Bars["barCard"];
			ButtonItem miFile = (ButtonItem)mnuMain.Items["miFile"];
			var cmds = new Dictionary<string, CmdHolder.OnCommand>
			{
				{ "ItemNew", CmdNew }, { "ItemDup", CmdDup }, { "ItemSave", CmdSave }, { "ItemDel", CmdDel }, { "ItemUndo", CmdUndo }
			};
			foreach (var cmd in cmds)
			{
				m_cmdHolder.AddCmd(cmd.Key, cmd.Value);
				m_cmdHolder.AddTrigger(miFile.SubItems[cmd.Key], cmd.Key);
				m_cmdHolder.AddTrigger(barCard.Items[cmd.Key], cmd.Key);
			}
			m_cmdHolder.AddCmd("ItemFind", CmdFind);
			m_cmdHolder.AddTrigger(dotNetBarManagerMain.Bars["barNavigate"].Items["ItemFind"], "ItemFind");
			m_cmdHolder.AddCmd("miFileExit", Close);
			m_cmdHolder.AddTrigger(miFile.SubItems["miFileExit"], "miFileExit");
			if (m_translator != null)
				foreach (Bar bar in dotNetBarManagerMain.Bars) m_translator.TranslateItems(bar.Items);
			dotNetBarManagerMain.Images = dotNetBarManagerMain.Images;
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!m_bMenuDone) { m_bMenuDone = true; InitMenu(); }
			base.OnLoad(e);
		}

		#region Commands
		private frmSBChildEditor Current { get { return m_baseSBEditor == null ? null : m_baseSBEditor.CurrentEditor; } }

		private TreeViewListViewSBEditor.TreeNodeListView CurrentNode
		{
			get { return TreeView.SelectedNode as TreeViewListViewSBEditor.TreeNodeListView; }
		}

		/// <summary>Fills the list again and selects the line of the key.</summary>
		public void RefreshList(string strKey)
		{
			if (CurrentNode != null) ((TreeViewListViewSBEditor)m_baseSBEditor).FillListViewV(CurrentNode, strKey);
		}

		public void CmdNew() { if (Current != null && Current.AskSaveB()) { ErrorProvider.Reset(); Current.NewV(); } }
		public void CmdDup() { if (Current != null) Current.DupV(); }
		public void CmdSave()
		{
			if (Current == null) return;
			ErrorProvider.Reset();
			mainStatusBar.Panels[0].Text = "";
			if (Current.SaveV()) RefreshList(Current.CurrentKey);
		}
		public void CmdDel() { if (Current != null && Current.DelV()) RefreshList(null); }
		public void CmdUndo() { if (Current != null) { ErrorProvider.Reset(); Current.UndoV(); } }

		/// <summary>Asks a WHERE clause and reads the list with it.</summary>
		public void CmdFind()
		{
			string strWhere = frmInput.Ask(m_app.GetAtomText("txtFind", AtomType.Text), m_app.GetAtomText("lblWhereClause", AtomType.Text), "");
			if (!string.IsNullOrEmpty(strWhere)) Find(strWhere);
		}

		/// <summary>Runs a WHERE clause as the list's search method (after OnBeforeSearchMethodExecute).</summary>
		public void Find(string strWhere)
		{
			SCRepTreeViewListViewMultiSBEditor sb = m_baseSBEditor as SCRepTreeViewListViewMultiSBEditor;
			if (sb == null || CurrentNode == null) return;
			RowsetTreeDefNode root = m_app.RowsetTreeDefs[CurrentNode.SelectionBufferRowsetTreeName].Nodes[0];
			SqlCursor cursor;
			if (m_app.DataConnection.Execute(m_app.Tool.SetSqlWhere(root.SelectSqlCommand, strWhere), out cursor) != SqlCallStatus.SUCCESS)
			{
				m_app.Errors.Add(0, ErrorLevel.Error, m_app.DataConnection.ErrorMessage, Text, ObjType.Rowset, null);
				return;
			}
			cursor.Dispose();
			DirectSearchMethod method = new DirectSearchMethod(strWhere);
			BeforeExecuteEventArgs e = new BeforeExecuteEventArgs();
			OnBeforeSearchMethodExecute(method, e);
			if (e.Cancel) return;
			sb.SearchMethods.Add(method);
			sb.NextSearchMethodIndex = sb.SearchMethods.Count - 1;
			lvSB.Tag = null;
			sb.FillListViewV(CurrentNode, null);
			mainStatusBar.Panels[0].Text = Convert.ToString(lvSB.Tag);
		}

		protected virtual void OnBeforeSearchMethodExecute(ISearchMethod method, BeforeExecuteEventArgs e) { }
		#endregion

		protected virtual void OnFldOnError(object sender, FieldGenEventArgs e)
		{
			ErrorProvider.Reset();
			ErrorProvider.AddError(this, e.FieldDef, e.ErrorText);
			mainStatusBar.Panels[0].Text = e.FieldDef.Prompt + " - " + e.ErrorText;
		}

		private void OnTreeBeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			if (Current != null && e.Node != TreeView.SelectedNode && !Current.AskSaveB()) e.Cancel = true;
		}

		/// <summary>A list node selected: its list is read (the editor follows the list's selection).</summary>
		protected void AfterNodeSelected(object sender, TreeViewEventArgs e)
		{
			TreeViewListViewSBEditor.TreeNodeListView node = e.Node as TreeViewListViewSBEditor.TreeNodeListView;
			if (node == null || node == m_lastNode) return;
			m_lastNode = node;
			lvSB.Tag = null;
			mainStatusBar.Panels[0].Text = "";
			((TreeViewListViewSBEditor)m_baseSBEditor).FillListViewV(node, null);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (Current != null && !Current.AskSaveB()) e.Cancel = true;
			if (!e.Cancel && m_configHelper != null) { m_configHelper.SaveFormWindowState(this); m_configHelper.Save(); }
			base.OnClosing(e);
		}
	}
}
