using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;
using seltaLia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
	/// <summary>The console as the program starts it, on a new database seeded with the given SQL.</summary>
	public sealed class Console : IDisposable
	{
		public readonly SCProtec Protec;
		public readonly frmProtecEditor Editor;
		public readonly RepPP.Application App;
		public List<string> Messages { get { return LastMessages; } }
		/// <summary>The answer given to the next questions (Yes / No / Cancel).</summary>
		public DialogResult Answer { set { NextAnswer = value; } }

		public Console(params string[] seed)
		{
			App = OpenApp("ADMIN", seed);
			SCProtec.EditorParamsStruct switches = new SCProtec.EditorParamsStruct();
			switches.bShowCategory = true;
			Protec = new SCProtec("ADMIN", "", "PROTEC", "PROTEC", "PROTEC", 0, true, false, switches);
			Editor = frmProtecEditor.CurrentProtecEditor;
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>The application opened as the user on a new database seeded with the SQL (as a host opens it).</summary>
		public static RepPP.Application OpenApp(string strUser, params string[] seed)
		{
			// Application state is static, so it is reset before each open; the test collection
			// runs without parallelization for the same reason, and LastMessages and NextAnswer
			// are shared too.
			RepPP.Application.Reset();
			string strDir = Path.Combine(Path.GetTempPath(), "ProtecTests");
			Directory.CreateDirectory(strDir);
			foreach (string f in new[] { "Protec.xml", "Protec.sql", "Protec.oia", "Protec.xsl" })
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f), Path.Combine(strDir, f), true);
			// The database and the saved UI layout are deleted so each test starts empty and no
			// column width or order carries over from an earlier test.
			File.Delete(Path.Combine(strDir, "Protec.db"));
			File.Delete(Path.Combine(strDir, "Protec.ui.xml"));
			RepPP.Application.DataFolder = strDir;
			RepPP.Toolkit.Window.UIConfigurationHelper.FilePath = Path.Combine(strDir, "Protec.ui.xml");
			// Every message goes to LastMessages instead of a box, so no test blocks on a dialog;
			// questions get NextAnswer.
			Errors.Show = (strText, strTitle, buttons) => { LastMessages.Add(strText); return NextAnswer; };
			LastMessages.Clear();
			// Reset here so an answer set by an earlier test never carries over.
			NextAnswer = DialogResult.OK;
			RepPP.Application app = RepPP.Application.Create();
			app.Init("PROTEC", "PROTEC", "PROTEC", strUser, "", LanguageCode.English);
			// Each seed statement must return 0; a failing seed fails the test before anything is
			// asserted.
			foreach (string strSql in seed) Assert.Equal(0, (int)app.DataConnection.Execute(strSql));
			return app;
		}

		/// <summary>The messages shown (Errors) since the application was opened, and the answer given to questions.</summary>
		public static readonly List<string> LastMessages = new List<string>();
		public static DialogResult NextAnswer;

		public frmSBChildEditor Current { get { return Editor.SBEditor.CurrentEditor; } }

		/// <summary>A field of the object or of one of its base classes, public or not.</summary>
		public static T Member<T>(object o, string strName)
		{
			// Base types are walked one by one because GetField does not return private fields
			// declared on a base class.
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				System.Reflection.FieldInfo f = t.GetField(strName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
				if (f != null) return (T)f.GetValue(o);
			}
			// No type has the field: null for a reference type, which is why callers add ?? "".
			return default(T);
		}

		/// <summary>Clicks a button of the barCard toolbar.</summary>
		public void Card(string strItem) { Editor.MainBar.Bars["barCard"].Items[strItem].RaiseClick(); System.Windows.Forms.Application.DoEvents(); }

		public TreeNode Node(string strText)
		{
			// Searches only the root nodes and their direct children, such as the function
			// categories; deeper nodes are not found.
			return Editor.treeView.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>())).First(n => n.Text == strText);
		}

		public void Select(string strNode) { Editor.treeView.SelectedNode = Node(strNode); System.Windows.Forms.Application.DoEvents(); }

		public string[] ListTexts { get { return Editor.ListviewSB.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); } }

		public void SelectItem(string strText)
		{
			Editor.ListviewSB.SelectItem(Editor.ListviewSB.Items.Cast<ListViewItem>().First(i => i.Text == strText).Index);
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>Types into the current editor's field.</summary>
		public void Type(string strField, string strText)
		{
			// The search goes into nested controls; [0] throws when no control has that name.
			RepPPField fld = (RepPPField)Current.Controls.Find("fld" + strField, true)[0];
			fld.InnerControl.Text = strText;
		}

		public string Field(string strField) { return ((RepPPField)Current.Controls.Find("fld" + strField, true)[0]).FieldDef.Value; }

		public string Sql(string strSql) { return Sql(App, strSql); }
		/// <summary>
		/// Gives null when the query fails or returns no row; otherwise the first column of the
		/// first row.
		/// </summary>
		public static string Sql(RepPP.Application app, string strSql) { return app.DataConnection.Execute(strSql, out SqlCursor c) == 0 && c.Fetch() == 0 ? c.GetColumnValue(0) : null; }

		/// <summary>Runs an action that opens a modal dialog; the dialog is closed at once and returned.</summary>
		public Form Modal(Action open, Action<Form> act = null) { return ModalForm(open, act); }

		public static Form ModalForm(Action open, Action<Form> act = null)
		{
			Form found = null;
			// A WinForms timer ticks through the message loop, which the modal dialog's own loop
			// keeps pumping while open() blocks.
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				// LastOrDefault takes the topmost modal form, so a message box opened by a dialog
				// is found before the dialog.
				found = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
				if (found == null) return;
				timer.Stop();
				if (act != null) act(found);
				// The act may already have closed the form, for example through its AcceptButton.
				if (found.Visible) found.Close();
			};
			timer.Start();
			try { open(); }
			finally { timer.Dispose(); }
			return found;
		}

		public void Dispose()
		{
			Editor.Close();
			Protec.Dispose();
			RepPP.Application.Reset();
		}
	}
}
