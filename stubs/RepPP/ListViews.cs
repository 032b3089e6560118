// Stand-in for the Rep++ framework (RepPP.dll): tree and list views over rowsets.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RepPP.Toolkit.Window
{
	public class ListViewLineItem : ListViewItem
	{
		public IntPtr LineBookmark;
		public ListViewLineItem(string strText) : base(strText) { }
	}

	public class ListViewBase : ListView
	{
		public enum SizeMethodE { EmptyCols, Content, No_Autosize, CalcColumnLength }
		public class SetItemInfoEventArgs : EventArgs
		{
			public ListViewItem Item;
			public SetItemInfoEventArgs(ListViewItem item) { Item = item; }
		}
		public delegate void SetItemInfoHandler(object sender, SetItemInfoEventArgs e);

		/// <summary>Field names whose code, not the choice description, is shown.</summary>
		public static Dictionary<string, bool> UseDescriptionOverride = new Dictionary<string, bool>();

		public event SetItemInfoHandler SetItemInfo;
		public int MinColumnSize = 5, MaxColumnSize = 20;
		public bool UseDescription { get; set; }
		public bool IsUserFlagFieldShown { get; set; }
		public bool AutoMoveAllowed { get; set; }
		public bool AutoSort { get; set; }
		public bool KeySearch { get; set; }
		public bool Shaded { get; set; }
		public Color ShadeColor { get; set; }
		public Control UpButton { get; set; }
		public Control DownButton { get; set; }
		public SizeMethodE SizeMethod { get; set; }

		protected int m_iSortColumn = -1;
		protected bool m_bAscending = true;

		public ListViewBase()
		{
			View = View.Details;
			FullRowSelect = true;
			HideSelection = false;
			MultiSelect = false;
			ColumnClick += (s, e) => SortColumn(e.Column, m_iSortColumn != e.Column || !m_bAscending);
		}

		/// <summary>Sorts the items by the texts of a column.</summary>
		public void SortColumn(int iColumn, bool bAscending)
		{
			m_iSortColumn = iColumn;
			m_bAscending = bAscending;
			ListViewItemSorter = new ItemComparer(iColumn, bAscending ? 1 : -1);
			Sort();
		}

		private class ItemComparer : System.Collections.IComparer
		{
			private readonly int m_iCol, m_iSign;
			public ItemComparer(int iCol, int iSign) { m_iCol = iCol; m_iSign = iSign; }
			public int Compare(object a, object b)
			{
				ListViewItem x = (ListViewItem)a, y = (ListViewItem)b;
				return m_iSign * string.Compare(m_iCol < x.SubItems.Count ? x.SubItems[m_iCol].Text : "", m_iCol < y.SubItems.Count ? y.SubItems[m_iCol].Text : "", StringComparison.CurrentCulture);
			}
		}

		/// <summary>Saves the column widths and order, and the sort column and direction, under the node.</summary>
		public virtual void SaveState(UIConfigurationHelper helper, System.Xml.XmlNode node)
		{
			foreach (ColumnHeader col in Columns)
			{
				System.Xml.XmlNode colNode = helper.FindNode(node, "COL" + col.Name);
				helper.SetNodeAttribute(colNode, "WIDTH", col.Width);
				helper.SetNodeAttribute(colNode, "ORDER", col.DisplayIndex);
			}
			helper.SetNodeAttribute(node, "SORT", m_iSortColumn >= 0 && m_iSortColumn < Columns.Count ? Columns[m_iSortColumn].Name : "");
			helper.SetNodeAttribute(node, "ASCENDING", m_bAscending);
		}

		public virtual void LoadState(UIConfigurationHelper helper, System.Xml.XmlNode node)
		{
			foreach (ColumnHeader col in Columns)
			{
				int iWidth = helper.GetNodeAttribute(helper.FindNode(node, "COL" + col.Name), "WIDTH", -1);
				if (iWidth != -1) col.Width = iWidth;
			}
			foreach (ColumnHeader col in Columns.Cast<ColumnHeader>().OrderBy(c => helper.GetNodeAttribute(helper.FindNode(node, "COL" + c.Name), "ORDER", c.Index)).ToArray())
				col.DisplayIndex = Math.Min(helper.GetNodeAttribute(helper.FindNode(node, "COL" + col.Name), "ORDER", col.Index), Columns.Count - 1);
			int iSort = Columns.IndexOfKey(helper.GetNodeAttribute(node, "SORT") ?? "");
			m_bAscending = helper.GetNodeAttribute(node, "ASCENDING", true);
			m_iSortColumn = iSort;
			ListViewItemSorter = iSort < 0 ? null : new ItemComparer(iSort, m_bAscending ? 1 : -1);
		}

		protected void RaiseSetItemInfo(ListViewItem item) { if (SetItemInfo != null) SetItemInfo(this, new SetItemInfoEventArgs(item)); }

		public ListViewItem SelectedItem
		{
			get { return SelectedItems.Count > 0 ? SelectedItems[0] : null; }
			set
			{
				foreach (ListViewItem i in SelectedItems.Cast<ListViewItem>().ToArray()) if (i != value) i.Selected = false;
				if (value != null) value.Selected = true;
			}
		}

		public void SelectItem(int iIndex)
		{
			if (iIndex >= 0 && iIndex < Items.Count) { SelectedItem = Items[iIndex]; FocusedItem = Items[iIndex]; }
		}
	}

	/// <summary>A list that raises AfterSelect when an item is selected.</summary>
	public class ListViewUIExt : ListViewBase
	{
		public class AfterSelectEventArgs : EventArgs
		{
			public ListViewItem Item;
			public AfterSelectEventArgs(ListViewItem item) { Item = item; }
		}
		public delegate void AfterSelectHandler(object sender, AfterSelectEventArgs e);
		public event AfterSelectHandler AfterSelect;

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (AfterSelect != null && SelectedItem != null) AfterSelect(this, new AfterSelectEventArgs(SelectedItem));
		}
	}

	/// <summary>The lines of a rowset, one item each, in the columns of its def's visible fields.</summary>
	public class ListViewRowset : ListViewUIExt
	{
		private RowsetDef m_def;
		public Rowset Rowset { get; set; }
		/// <summary>A numeric field renumbered when lines move in (none here).</summary>
		public FieldDef AutoRenumField { get; set; }
		public int AutoRenumIncrement { get; set; }

		/// <summary>The selected item's line becomes the rowset's current line.</summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			ListViewLineItem item = SelectedItem as ListViewLineItem;
			int iLine = item == null || Rowset == null ? -1 : Rowset.LineFromBookmark(item.LineBookmark);
			if (iLine >= 0) Rowset.SelectLine(iLine);
			base.OnSelectedIndexChanged(e);
		}

		public RowsetDef RowsetDef
		{
			get { return m_def; }
			set
			{
				m_def = value;
				Columns.Clear();
				if (m_def == null) return;
				foreach (FieldDef f in m_def.FieldDefs.Where(f => f.IsVisible))
				{
					ColumnHeader col = Columns.Add(f.Name, f.Prompt, Math.Max(MinColumnSize, Math.Min(MaxColumnSize, Math.Max(f.Length, f.Prompt.Length))) * 7);
					col.Tag = f;
				}
			}
		}

		/// <summary>Shows the rowset's lines: all added, then sorted once by the list's sort.</summary>
		public void Fill(Rowset rowset, bool bKeepSelection)
		{
			Rowset = rowset;
			if (m_def != rowset.RowsetDef) RowsetDef = rowset.RowsetDef;
			System.Collections.IComparer sorter = ListViewItemSorter;
			ListViewItemSorter = null;
			BeginUpdate();
			Items.Clear();
			List<ListViewLineItem> items = new List<ListViewLineItem>();
			for (int i = 0; i < rowset.LineCount; i++)
			{
				if (rowset.ThisLineState(i) == LineState.Deleted) continue;
				ListViewLineItem item = new ListViewLineItem("");
				item.LineBookmark = rowset.LineBookmark(i);
				SetTexts(item, i);
				items.Add(item);
			}
			Items.AddRange(items.ToArray());
			foreach (ListViewLineItem item in items) RaiseSetItemInfo(item);
			ListViewItemSorter = sorter;
			EndUpdate();
		}

		private void SetTexts(ListViewLineItem item, int iLine)
		{
			item.SubItems.Clear();
			bool bFirst = true;
			foreach (ColumnHeader col in Columns)
			{
				FieldDef f = (FieldDef)col.Tag;
				string strText = Rowset.Fields[f.Name].GetValue(iLine, true);
				bool bDesc;
				if (UseDescription && f.HasChoiceList && !(UseDescriptionOverride.TryGetValue(f.Name, out bDesc) && !bDesc))
				{
					int iChoice = f.ChoiceList.FindCode(strText);
					if (iChoice >= 0) strText = f.ChoiceList.GetDesc(iChoice);
				}
				if (bFirst) { item.Text = strText; bFirst = false; } else item.SubItems.Add(strText);
			}
		}

		/// <summary>Adds the item of the rowset's current line at the position (-1: at the end).</summary>
		public ListViewLineItem InsertItem(int iPos)
		{
			ListViewLineItem item = new ListViewLineItem("");
			item.LineBookmark = Rowset.LineBookmark(Rowset.CurrentLine);
			SetTexts(item, Rowset.CurrentLine);
			if (iPos < 0 || iPos > Items.Count) Items.Add(item); else Items.Insert(iPos, item);
			RaiseSetItemInfo(item);
			return item;
		}

		/// <summary>Shows again the values of the rowset's lines in their items.</summary>
		public void RefreshItemInSelectionBuffer(Rowset rowset)
		{
			if (Rowset == null) return;
			foreach (ListViewLineItem item in Items)
			{
				int iLine = Rowset.LineFromBookmark(item.LineBookmark);
				if (iLine >= 0) SetTexts(item, iLine);
			}
		}

		public ListViewLineItem FindItemFromLineBookmark(IntPtr bookmark)
		{
			return Items.Cast<ListViewLineItem>().FirstOrDefault(i => i.LineBookmark == bookmark);
		}

		/// <summary>The key of a line: its primary-key values joined by commas.</summary>
		public string GetLineKey(int iLine)
		{
			return string.Join(",", Rowset.RowsetDef.FieldDefs.Where(f => f.IsPrimaryKey).Select(f => Rowset.Fields[f.Name].GetValue(iLine, false)).ToArray());
		}

		public string GetItemKey()
		{
			ListViewLineItem item = SelectedItem as ListViewLineItem;
			int iLine = item == null || Rowset == null ? -1 : Rowset.LineFromBookmark(item.LineBookmark);
			return iLine < 0 ? null : GetLineKey(iLine);
		}

		public bool SelectItemFromKey(string strKey)
		{
			if (string.IsNullOrEmpty(strKey) || Rowset == null) return false;
			foreach (ListViewLineItem item in Items)
			{
				int iLine = Rowset.LineFromBookmark(item.LineBookmark);
				if (iLine >= 0 && GetLineKey(iLine) == strKey) { SelectItem(item.Index); return true; }
			}
			return false;
		}
	}

	public class BeforeChildReadEventArgs : EventArgs
	{
		public TreeNode Node;
		public BeforeChildReadEventArgs(TreeNode node) { Node = node; }
	}

	public class SetNodeInfoEventArgs : EventArgs
	{
		public TreeNode Node;
		public SetNodeInfoEventArgs(TreeNode node) { Node = node; }
	}

	/// <summary>A tree node that shows a line of a rowset.</summary>
	public class TreeNodeRowset : TreeNode
	{
		public interface IRowsetChildNodeFactory
		{
			TreeNode CreateChildNode(TreeNodeRowset parent, Rowset rowset);
		}
		public Rowset Rowset;
		public TreeNodeRowset(Rowset rowset, string strText) : base(strText) { Rowset = rowset; }
	}

	/// <summary>A tree whose nodes can show rowset lines; its virtuals let a subclass add children and set images.</summary>
	public class TreeViewRowsetTree : TreeView
	{
		public TreeViewRowsetTree() { HideSelection = false; }

		public virtual void OnBeforeChildRead(BeforeChildReadEventArgs e) { }
		public virtual void OnSetNodeInfo(SetNodeInfoEventArgs e) { }
	}
}
