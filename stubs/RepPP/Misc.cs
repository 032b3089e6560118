// Stand-in for the Rep++ framework (RepPP.dll): the main-form base, control-text translation, the UI
// configuration helper (layout remembered in an XML file), the plain login, input and About dialogs, the XSL
// report generator and the report preview (Mono has no HTML renderer: it shows the report's text).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using DevComponents.DotNetBar;

namespace RepPP.Framework.Window
{
	public class frmBaseMain : Form { }
}

namespace RepPP.Toolkit.Window
{
	/// <summary>Texts of controls and items from atoms whose lines read "item.Property=text".</summary>
	public class ControlTextTranslator
	{
		private readonly Dictionary<string, string> m_texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public ControlTextTranslator(Application app, string[] arrAtomNames)
		{
			foreach (string strAtom in arrAtomNames)
				foreach (string strLine in app.GetAtomText(strAtom, AtomType.atStaticText).Split('\n'))
				{
					string[] parts = strLine.Trim().Split(new[] { '=' }, 2);
					if (parts.Length == 2) m_texts[parts[0].Trim()] = parts[1];
				}
		}

		public string GetItemText(string strItem, string strProperty)
		{
			string strText;
			return m_texts.TryGetValue(strItem + "." + strProperty, out strText) ? strText : strItem;
		}

		private bool TryText(string strItem, out string strText) { return m_texts.TryGetValue(strItem + ".Text", out strText); }

		public void TranslateControl(Control ctl)
		{
			string strText;
			if (TryText(ctl.Name, out strText)) ctl.Text = strText;
			foreach (Control c in ctl.Controls) TranslateControl(c);
			ToolStrip strip = ctl as ToolStrip;
			if (strip != null) TranslateStripItems(strip.Items);
			ListView lv = ctl as ListView;
			if (lv != null) foreach (ColumnHeader col in lv.Columns) if (TryText(col.Name, out strText)) col.Text = strText;
		}

		private void TranslateStripItems(ToolStripItemCollection items)
		{
			string strText;
			foreach (ToolStripItem item in items)
			{
				if (TryText(item.Name, out strText)) item.Text = strText;
				if (item is ToolStripDropDownItem) TranslateStripItems(((ToolStripDropDownItem)item).DropDownItems);
			}
		}

		public void TranslateItems(SubItemsCollection items)
		{
			string strText;
			foreach (BaseItem item in items)
			{
				if (TryText(item.Name, out strText)) item.Text = strText;
				TranslateItems(item.SubItems);
			}
		}
	}

	public class BarControlTextTranslator : ControlTextTranslator
	{
		public BarControlTextTranslator(Application app, string[] arrAtomNames) : base(app, arrAtomNames) { }
	}

	/// <summary>A form or control whose layout the configuration helper loads and saves.</summary>
	public interface IUIConfiguration
	{
		void LoadState(UIConfigurationHelper helper, XmlNode node);
		void SaveState(UIConfigurationHelper helper, XmlNode node);
	}

	/// <summary>Remembers window states and list layouts in an XML file.</summary>
	public class UIConfigurationHelper
	{
		public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RepPP", "Protec.ui.xml");
		private readonly XmlDocument m_doc = new XmlDocument();
		public Form AttachedForm;

		public UIConfigurationHelper()
		{
			if (File.Exists(FilePath)) m_doc.Load(FilePath);
			else m_doc.AppendChild(m_doc.CreateElement("UIConfiguration"));
		}

		public XmlNode RootNode { get { return m_doc.DocumentElement; } }

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			m_doc.Save(FilePath);
		}

		public XmlNode FindNode(XmlNode node, string strName)
		{
			string strTag = XmlConvert.EncodeLocalName(strName);
			foreach (XmlNode child in node.ChildNodes) if (child.Name == strTag) return child;
			return node.AppendChild(m_doc.CreateElement(strTag));
		}

		public XmlNode FindFormNode(Form form) { return FindNode(RootNode, form.Name); }

		/// <summary>The form's LoadState runs when it loads, its SaveState (and the file's save) when it closes.</summary>
		public void RegisterForm(IUIConfiguration config)
		{
			Form form = AttachedForm;
			form.Load += (s, e) => config.LoadState(this, FindFormNode(form));
			form.FormClosed += (s, e) => { config.SaveState(this, FindFormNode(form)); Save(); };
		}

		public string GetNodeAttribute(XmlNode node, string strName)
		{
			XmlAttribute attr = node.Attributes[strName];
			return attr == null ? null : attr.Value;
		}

		public bool GetNodeAttribute(XmlNode node, string strName, bool bDefault)
		{
			string strValue = GetNodeAttribute(node, strName);
			return strValue == null ? bDefault : strValue == "True";
		}

		public void SetNodeAttribute(XmlNode node, string strName, string strValue) { ((XmlElement)node).SetAttribute(strName, strValue ?? ""); }
		public void SetNodeAttribute(XmlNode node, string strName, bool bValue) { SetNodeAttribute(node, strName, bValue.ToString()); }

		public int GetNodeAttribute(XmlNode node, string strName, int iDefault)
		{
			int i;
			return int.TryParse(GetNodeAttribute(node, strName), out i) ? i : iDefault;
		}
		public void SetNodeAttribute(XmlNode node, string strName, int iValue) { SetNodeAttribute(node, strName, iValue.ToString()); }

		/// <summary>The list's own layout (widths, order, sort) under the node.</summary>
		public void SaveControlState(XmlNode node, ListViewBase lv) { lv.SaveState(this, FindNode(node, lv.Name)); }
		public void LoadControlState(XmlNode node, ListViewBase lv) { lv.LoadState(this, FindNode(node, lv.Name)); }

		public void SaveFormWindowState(Form form)
		{
			XmlNode node = FindFormNode(form);
			SetNodeAttribute(node, "WindowState", form.WindowState.ToString());
			Rectangle r = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			SetNodeAttribute(node, "Bounds", r.X + "," + r.Y + "," + r.Width + "," + r.Height);
		}

		public void LoadFormWindowState(Form form)
		{
			XmlNode node = FindFormNode(form);
			string strBounds = GetNodeAttribute(node, "Bounds");
			if (strBounds != null)
			{
				int[] b = strBounds.Split(',').Select(int.Parse).ToArray();
				form.Bounds = new Rectangle(b[0], b[1], b[2], b[3]);
			}
			string strState = GetNodeAttribute(node, "WindowState");
			if (strState != null) form.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), strState);
		}
	}

	/// <summary>The frame of the plain dialogs: fixed size, centered, OK (and Cancel) at the bottom right.</summary>
	public class frmPlainDialog : Form
	{
		public frmPlainDialog(string strTitle, int iWidth, int iHeight, bool bCancel)
		{
			Text = strTitle;
			ClientSize = new Size(iWidth, iHeight);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(iWidth - (bCancel ? 164 : 84), iHeight - 32) };
			Controls.Add(ok);
			AcceptButton = ok;
			CancelButton = ok;
			if (!bCancel) return;
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(iWidth - 84, iHeight - 32) };
			Controls.Add(cancel);
			CancelButton = cancel;
		}
	}

	/// <summary>A plain dialog that asks one line of text.</summary>
	public class frmInput : frmPlainDialog
	{
		public static Func<string, string, string, string> Ask = (strTitle, strPrompt, strDefault) =>
		{
			using (frmInput frm = new frmInput(strTitle, strPrompt, strDefault))
				return frm.ShowDialog() == DialogResult.OK ? frm.m_txt.Text : null;
		};

		private readonly TextBox m_txt = new TextBox();

		public frmInput(string strTitle, string strPrompt, string strDefault) : base(strTitle, 400, 90, true)
		{
			m_txt.Text = strDefault;
			m_txt.SetBounds(8, 28, 384, 20);
			Controls.AddRange(new Control[] { new Label { Text = strPrompt, Location = new Point(8, 8), AutoSize = true }, m_txt });
			ActiveControl = m_txt;
		}
	}
}

namespace RepPP
{
	/// <summary>Stand-in for the Rep++ login prompt: user, password and connection.</summary>
	public class frmLogin : Toolkit.Window.frmPlainDialog
	{
		private readonly TextBox m_txtUser = new TextBox(), m_txtPassword = new TextBox { UseSystemPasswordChar = true }, m_txtConnection = new TextBox();

		public static string[] Prompt()
		{
			using (frmLogin frm = new frmLogin())
				return frm.ShowDialog() == DialogResult.OK ? new[] { frm.m_txtUser.Text, frm.m_txtPassword.Text, frm.m_txtConnection.Text } : null;
		}

		public frmLogin() : base("Login", 300, 130, true)
		{
			StartPosition = FormStartPosition.CenterScreen;
			string[] labels = { "User", "Password", "Connection" };
			TextBox[] boxes = { m_txtUser, m_txtPassword, m_txtConnection };
			for (int i = 0; i < 3; i++)
			{
				Controls.Add(new Label { Text = labels[i], Location = new Point(8, 10 + i * 26), AutoSize = true });
				boxes[i].SetBounds(100, 8 + i * 26, 190, 20);
				Controls.Add(boxes[i]);
			}
		}
	}
}

namespace RepPP.About
{
	/// <summary>Stand-in for the Rep++ About box: the program and system names and the version.</summary>
	public class frmAbout : Toolkit.Window.frmPlainDialog
	{
		public frmAbout(Application app) : base(app.GetAtomText("txtAbout", AtomType.Text), 320, 110, false)
		{
			Controls.Add(new Label
			{
				Text = app.GetAtomText("txtPrgTitle", AtomType.Text) + "\n" + app.SystemName + " / " + app.ProgramName + "\n" +
					typeof(Application).Assembly.GetName().Version,
				Location = new Point(10, 10), Size = new Size(300, 60)
			});
		}
	}
}

namespace RepPP.HtmlReportPreview
{
	/// <summary>Stand-in for the HTML report preview: Mono has no HTML renderer, so it shows the report's text, a line an item.</summary>
	public class frmHtmlReportPreview : Form
	{
		public readonly string ReportText;
		public frmHtmlReportPreview(Application app, string strFile)
		{
			ReportText = File.ReadAllText(strFile);
			Text = Path.GetFileName(strFile);
			ClientSize = new Size(700, 500);
			ListBox lstLines = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, HorizontalScrollbar = true };
			lstLines.ItemHeight = lstLines.Font.Height + 2;
			lstLines.Items.AddRange(ReportText.Split('\n'));
			Controls.Add(lstLines);
		}
	}
}

namespace RepPP.Toolkit
{
	/// <summary>The logo written beside the reports: a blank placeholder image.</summary>
	public static class ReportImages
	{
		public static Image RepPPLogo { get { return new Bitmap(32, 32); } }
	}

	/// <summary>Writes rowsets as XML and turns them into an HTML file with an XSL.</summary>
	public class GenXSLReport
	{
		public string TemporaryPath = Path.GetTempPath();

		/// <summary>The rowset tree's root lines (and, with bDisplayTree, their child lines) through the XSL file. The
		/// tree is not read: the current line's children are shown as they are (unsaved changes included), the other
		/// lines' children are read into a tree of the report's own.</summary>
		public string GenerateReport(RowsetTree tree, string strXsl, bool bDisplayTree)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement report = (XmlElement)doc.AppendChild(doc.CreateElement("Report"));
			report.SetAttribute("title", tree.RowsetTreeDef.Name);
			Rowset root = tree.RootRowset;
			int iSaved = root.CurrentLine;
			using (RowsetTree other = bDisplayTree ? tree.RowsetTreeDef.RowsetTrees.Create() : null)
			{
				for (int i = 0; i < root.LineCount; i++)
				{
					if (root.ThisLineState(i) == LineState.Deleted) continue;
					XmlElement line = AppendLine(report, root, i);
					if (!bDisplayTree) continue;
					RowsetTree children = tree;
					if (i != iSaved)
					{
						children = other;
						root.SelectLine(i);
						other.RootRowset.Empty();
						other.RootRowset.AddBlankLine(true);
						other.RootRowset.CopyLineFrom(root, CopyFieldOpt.ValuesOnly, false, false);
						other.ReadChildren();
					}
					for (int n = 1; n < children.Rowsets.Length; n++)
						for (int c = 0; c < children.Rowsets[n].LineCount; c++)
							if (children.Rowsets[n].ThisLineState(c) != LineState.Deleted) AppendLine(line, children.Rowsets[n], c);
				}
			}
			root.SelectLine(iSaved);
			return Transform(doc, strXsl);
		}

		public string GenerateHTMLReport(Rowset rowset, string strTitle)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement report = (XmlElement)doc.AppendChild(doc.CreateElement("Report"));
			report.SetAttribute("title", strTitle);
			for (int i = 0; i < rowset.LineCount; i++) AppendLine(report, rowset, i);
			return Transform(doc, rowset.Application.GetAtomText("xslHtmlReport", AtomType.Atom));
		}

		private static XmlElement AppendLine(XmlElement parent, Rowset rowset, int iLine)
		{
			XmlElement line = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement("Line"));
			line.SetAttribute("rowset", rowset.RowsetDef.Name);
			foreach (FieldDef f in rowset.RowsetDef.FieldDefs.Where(f => f.IsVisible))
			{
				XmlElement field = (XmlElement)line.AppendChild(parent.OwnerDocument.CreateElement("Field"));
				field.SetAttribute("name", f.Prompt);
				field.InnerText = rowset.Fields[f.Name].GetValue(iLine, true);
			}
			return line;
		}

		private string Transform(XmlDocument doc, string strXsl)
		{
			string strPath = Path.Combine(TemporaryPath, "RepPPReport" + Guid.NewGuid().ToString("N") + ".html");
			XslCompiledTransform xslt = new XslCompiledTransform();
			xslt.Load(Path.IsPathRooted(strXsl) ? strXsl : Path.Combine(Application.DataFolder, strXsl));
			using (XmlWriter w = XmlWriter.Create(strPath, xslt.OutputSettings)) xslt.Transform(doc, w);
			return strPath;
		}
	}
}
