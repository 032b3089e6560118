// Stand-in for DevComponents DotNetBar (a vendor's library, not served by any registry): the bar manager, bars,
// button items and dock sites the project uses. Bars are shown as WinForms tool strips, items as menu items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class DotNetBarManager : Component
	{
		public readonly Bars Bars = new Bars();
		private ImageList m_images;
		public ImageList Images { get { return m_images; } set { m_images = value; foreach (Bar b in Bars) b.ApplyImages(value); } }
	}

	public class Bars : IEnumerable<Bar>
	{
		private readonly List<Bar> m_list = new List<Bar>();
		public void Add(Bar bar) { m_list.Add(bar); }
		public Bar this[string strName] { get { return m_list.Find(b => b.Name == strName); } }
		public IEnumerator<Bar> GetEnumerator() { return m_list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_list.GetEnumerator(); }
	}

	/// <summary>A menu bar or a tool bar.</summary>
	public class Bar
	{
		public string Name;
		public readonly ToolStrip Strip;
		public readonly SubItemsCollection Items;

		public Bar(string strName, bool bMenuBar)
		{
			Name = strName;
			Strip = bMenuBar ? new MenuStrip() : new ToolStrip();
			Strip.Name = strName;
			Items = new SubItemsCollection(Strip.Items);
		}

		internal void ApplyImages(ImageList images) { foreach (BaseItem item in Items) item.ApplyImages(images); }
	}

	public class SubItemsCollection : IEnumerable<BaseItem>
	{
		private readonly List<BaseItem> m_list = new List<BaseItem>();
		private readonly ToolStripItemCollection m_strip;
		internal SubItemsCollection(ToolStripItemCollection strip) { m_strip = strip; }

		public int Count { get { return m_list.Count; } }
		public BaseItem this[string strName] { get { return m_list.Find(i => i.Name == strName); } }
		public BaseItem this[int i] { get { return m_list[i]; } }
		public void Add(BaseItem item) { Insert(m_list.Count, item); }
		public void AddRange(BaseItem[] items) { foreach (BaseItem i in items) Add(i); }
		public void Insert(int iPos, BaseItem item)
		{
			int iStrip = iPos < m_list.Count ? m_strip.IndexOf(m_list[iPos].GroupStart) : m_strip.Count;
			m_list.Insert(iPos, item);
			m_strip.Insert(iStrip, item.MenuItem);
			if (item.Separator != null) m_strip.Insert(iStrip, item.Separator);
		}
		public IEnumerator<BaseItem> GetEnumerator() { return m_list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_list.GetEnumerator(); }
	}

	public class BaseItem
	{
		public readonly ToolStripMenuItem MenuItem = new ToolStripMenuItem();
		/// <summary>
		/// Insert is the only place that puts Separator into the strip, so setting BeginGroup after
		/// the item has been added shows no line in this stub, whereas DotNetBar draws it at once.
		/// </summary>
		internal ToolStripSeparator Separator;
		public readonly SubItemsCollection SubItems;
		private int m_iImageIndex = -1;
		public event EventHandler Click;

		public BaseItem()
		{
			SubItems = new SubItemsCollection(MenuItem.DropDownItems);
			MenuItem.Click += (s, e) => RaiseClick();
		}

		public string Name { get { return MenuItem.Name; } set { MenuItem.Name = value; } }
		public string Text { get { return MenuItem.Text; } set { MenuItem.Text = value; } }
		public string Tooltip { get { return MenuItem.ToolTipText; } set { MenuItem.ToolTipText = value; } }
		public bool Visible { get { return MenuItem.Available; } set { MenuItem.Available = value; } }
		public bool Enabled { get { return MenuItem.Enabled; } set { MenuItem.Enabled = value; } }
		/// <summary>
		/// Unlike DotNetBar, which redraws the item when ImageIndex changes, this stub applies the
		/// image only when DotNetBarManager.Images is set again.
		/// </summary>
		public int ImageIndex { get { return m_iImageIndex; } set { m_iImageIndex = value; } }
		internal ToolStripItem GroupStart { get { return (ToolStripItem)Separator ?? MenuItem; } }

		/// <summary>A separator line before the item.</summary>
		public bool BeginGroup
		{
			get { return Separator != null; }
			// Setting false is ignored here and an existing separator stays, whereas DotNetBar
			// removes the group line.
			set { if (value && Separator == null) Separator = new ToolStripSeparator(); }
		}

		internal void ApplyImages(ImageList images)
		{
			if (images != null && m_iImageIndex >= 0 && m_iImageIndex < images.Images.Count) MenuItem.Image = images.Images[m_iImageIndex];
			foreach (BaseItem item in SubItems) item.ApplyImages(images);
		}

		public void RaiseClick() { if (Click != null && Enabled) Click(this, EventArgs.Empty); }
	}

	public class ButtonItem : BaseItem
	{
		public ButtonItem() { }
		public ButtonItem(string strName) { Name = strName; }
		public ButtonItem(string strName, string strText) { Name = strName; Text = strText; }
	}

	/// <summary>An area of the form's edge where bars dock.</summary>
	public class DockSite : Panel
	{
	}
}
