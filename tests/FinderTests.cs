/*
 * Checks the assignment finder window: its default criteria, searching by user, cancelling a
 * search, and keeping hidden columns, widths, order and sort when it is reopened. Editing a result
 * line and printing are covered as well. Private fields of the form are reached by name through
 * Console.Member, so renaming them breaks these tests. A search runs on a worker thread, and the
 * Search helper pumps messages until the form's worker field is null again.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using RepPP;
using RepPP.HtmlReportPreview;
using seltaLia.AssignmentFinder;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace Security.Tests
{
	/// <summary>The Entry finder: criteria, search, columns, properties, print, layout.</summary>
	public class FinderTests
	{
		/// <summary>
		/// U1 has a direct assignment E1 = 'T' and a role assignment R1 (ASSIGNENTRYTYPE 2, no
		/// value), and U2 has E1 = 'F'. So U1 yields 2 lines and "U%" yields 3.
		/// </summary>
		private static Console WithAssignments()
		{
			return new Console("INSERT INTO PROTUSER (USRID) VALUES ('U1')", "INSERT INTO PROTUSER (USRID) VALUES ('U2')",
				"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNVAL) VALUES ('U1', 1, 'PROTEC', 'E1', 'T')",
				"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNENTRYTYPE) VALUES ('U1', 1, 'PROTEC', 'R1', 2)",
				"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNVAL) VALUES ('U2', 1, 'PROTEC', 'E1', 'F')");
		}


		private static frmAssignFinder Open(Console c)
		{
			// The finder is built from the console's application and layout helper and shown
			// modeless, so the test can drive it and reopen it.
			frmAssignFinder finder = new frmAssignFinder(c.App, c.Editor.ConfigHelper);
			finder.Show();
			Application.DoEvents();
			return finder;
		}

		/// <summary>Criterion 1 = user with the value, the others cleared; then Search and wait for the result.</summary>
		private static ListView Search(frmAssignFinder finder, string strUser)
		{
			Rowset criterias = Console.Member<Rowset>(finder, "m_rsCriterias");
			// Criterion 1 gets code "3" with the user value, and the other values are cleared so
			// that only the user filters the search.
			criterias.Fields["Criteria1"].Value = "3";
			criterias.Fields["CriteriaValue1"].Value = strUser;
			for (int i = 2; i <= 4; i++) criterias.Fields["CriteriaValue" + i].Value = "";
			Console.Member<Button>(finder, "btnSearch").PerformClick();
			while (Console.Member<object>(finder, "m_threadWorker") != null) Application.DoEvents();
			// One more pass of the message loop lets the worker's result reach the list.
			Application.DoEvents();
			return Console.Member<ListView>(finder, "lvSearchRes");
		}

		[Fact]
		public void ToolsEntryFinderOpensTheFinder()
		{
			using (Console c = new Console())
			{
				ButtonItem miTools = (ButtonItem)c.Editor.MainBar.Bars["mnuMain"].Items["miTools"];
				Assert.IsType<frmAssignFinder>(c.Modal(() => miTools.SubItems["miToolsEntryFinder"].RaiseClick()));
			}
		}

		[Fact]
		public void DefaultCriteriaAreGroupEntrySystemProgram()
		{
			using (Console c = WithAssignments())
			using (frmAssignFinder finder = Open(c))
			{
				Rowset criterias = Console.Member<Rowset>(finder, "m_rsCriterias");
				// The four default criterion codes are compared in order.
				Assert.Equal(new[] { "4", "1", "0", "5" }, Enumerable.Range(1, 4).Select(i => criterias.Fields["Criteria" + i].Value).ToArray());
				RepPPField value1 = Console.Member<RepPPField>(finder, "fldCriteriaValue1");
				Assert.Equal(CtlType.ctlAutoComplCombo, value1.ControlType);
			}
		}

		[Fact]
		public void SearchByUserListsItsAssignmentsWithTheCount()
		{
			using (Console c = WithAssignments())
			using (frmAssignFinder finder = Open(c))
			{
				ListView lv = Search(finder, "U1");
				Assert.Equal(2, lv.Items.Count);
				Assert.Equal("2 assignment(s) found", Console.Member<ToolStripStatusLabel>(finder, "tsInfos").Text);
				// Each line's image key comes from its entry type: U1 has one Entry line and one
				// Role line.
				Assert.Equal(new[] { "Entry", "Role" }, lv.Items.Cast<ListViewItem>().Select(i => i.ImageKey).OrderBy(k => k).ToArray());
				// "U%" matches as a LIKE pattern, giving 3 lines, and "NOBODY" gives none; with an
				// empty result, Print and Edit are disabled.
				Assert.Equal(3, Search(finder, "U%").Items.Count);
				Assert.Empty(Search(finder, "NOBODY").Items);
				Assert.False(Console.Member<ToolStripMenuItem>(finder, "printToolStripMenuItem").Enabled);
				Assert.False(Console.Member<ToolStripMenuItem>(finder, "editAssignToolStripMenuItem").Enabled);
			}
		}

		[Fact]
		public void CancelStopsTheSearch()
		{
			using (Console c = WithAssignments())
			using (frmAssignFinder finder = Open(c))
			{
				// Each line read clicks Cancel, so the search stops after its first line.
				c.App.DbAfterReadLine += (s, e) => Console.Member<ToolStripButton>(finder, "tsCancel").PerformClick();
				Assert.Single(Search(finder, "U%").Items);
			}
		}

		[Fact]
		public void HiddenColumnStaysHiddenAfterReopening()
		{
			using (Console c = WithAssignments())
			{
				FieldDef fldValue = c.App.RowsetDefs["SearchEntryRes"].FieldDefs["ASSIGNVAL"];
				using (frmAssignFinder finder = Open(c))
				{
					Search(finder, "U1");
					// Unchecking the value column's prompt in the column chooser and accepting it
					// hides the field.
					c.Modal(() => Console.Member<ToolStripMenuItem>(finder, "selColToolStripMenuItem").PerformClick(), frm =>
					{
						CheckedListBox lst = ((frmSelectCol)frm).Columns;
						lst.SetItemChecked(lst.Items.IndexOf(fldValue.Prompt), false);
						frm.AcceptButton.PerformClick();
					});
					Assert.False(fldValue.IsVisible);
					finder.Close();
				}
				// The visibility is forced back on by hand; reopening the finder must hide the
				// column again from the saved layout.
				fldValue.IsVisible = true;
				using (frmAssignFinder finder = Open(c))
					Assert.False(fldValue.IsVisible);
			}
		}

		/// <summary>Raises a list event as the user's action does.</summary>
		private static void Raise(ListView lv, string strMethod, System.EventArgs e)
		{
			// The protected ListView On* methods are invoked through reflection, as a user's drag
			// or header click would raise them.
			typeof(ListView).GetMethod(strMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lv, new object[] { e });
			Application.DoEvents();
		}

		[Fact]
		public void ResultColumnsKeepWidthOrderAndSort()
		{
			using (Console c = WithAssignments())
			{
				using (frmAssignFinder finder = Open(c))
				{
					ListView lv = Search(finder, "U%");
					// ENTRYID is set to width 123, ASSIGNVAL is moved first, and its header is
					// clicked twice. The second click reverses the sort, so the reopened list
					// reads T, F, "" (descending).
					lv.Columns["ENTRYID"].Width = 123;
					ColumnHeader value = lv.Columns["ASSIGNVAL"];
					int iOldIndex = value.DisplayIndex;
					value.DisplayIndex = 0;
					Raise(lv, "OnColumnReordered", new ColumnReorderedEventArgs(iOldIndex, 0, value));
					Raise(lv, "OnColumnClick", new ColumnClickEventArgs(value.Index));
					Raise(lv, "OnColumnClick", new ColumnClickEventArgs(value.Index));
					finder.Close();
				}
				using (frmAssignFinder finder = Open(c))
				{
					// The saved column order is applied when the finder opens, before any search.
					Assert.Equal(0, Console.Member<ListView>(finder, "lvSearchRes").Columns["ASSIGNVAL"].DisplayIndex);
					ListView lv = Search(finder, "U%");
					Assert.Equal(123, lv.Columns["ENTRYID"].Width);
					Assert.Equal(0, lv.Columns["ASSIGNVAL"].DisplayIndex);
					int iValue = lv.Columns["ASSIGNVAL"].Index;
					Assert.Equal(new[] { "T", "F", "" }, lv.Items.Cast<ListViewItem>().Select(i => i.SubItems[iValue].Text).ToArray());
				}
			}
		}

		[Fact]
		public void EditingALineUpdatesTheDatabaseAndTheLine()
		{
			using (Console c = WithAssignments())
			using (frmAssignFinder finder = Open(c))
			{
				ListView lv = Search(finder, "U2");
				// In the edit dialog the value is set to T and accepted; both the PROTASSIGN row
				// and the displayed line must then show T.
				c.Modal(() => Console.Member<ToolStripMenuItem>(finder, "editAssignToolStripMenuItem").PerformClick(), frm =>
				{
					((RepPPField)frm.Controls.Find("fldASSIGNVAL", false)[0]).InnerControl.Text = "T";
					frm.AcceptButton.PerformClick();
				});
				Assert.Equal("T", c.Sql("SELECT ASSIGNVAL FROM PROTASSIGN WHERE USRID = 'U2'"));
				Assert.Contains("T", lv.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
			}
		}

		[Fact]
		public void PrintShowsTheResultLines()
		{
			using (Console c = WithAssignments())
			using (frmAssignFinder finder = Open(c))
			{
				Search(finder, "U%");
				Form preview = c.Modal(() => Console.Member<ToolStripMenuItem>(finder, "printToolStripMenuItem").PerformClick());
				// The preview's report text holds the title and lines from both users, including
				// the role R1.
				string strReport = ((frmHtmlReportPreview)preview).ReportText;
				Assert.Contains("Assignments found", strReport);
				Assert.Contains("U2", strReport);
				Assert.Contains("R1", strReport);
			}
		}
	}
}
