/*
 * Drives the File > Report menu of the console and reads the HTML text of the preview form it
 * opens. WithUsers seeds three users, two assignments of ALICE and one company. Report clicks the
 * chosen sub-item, closes any preview that opened and returns its text. Count counts occurrences
 * of a marker string in that text.
 */
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using RepPP.HtmlReportPreview;
using Xunit;

namespace Security.Tests
{
	/// <summary>Reports of the selected record and of the whole list.</summary>
	public class ReportTests
	{
		private static Console WithUsers()
		{
			return new Console("INSERT INTO PROTUSER (USRID) VALUES ('ADAM')", "INSERT INTO PROTUSER (USRID) VALUES ('ALICE')",
				"INSERT INTO PROTUSER (USRID) VALUES ('BOB')",
				"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNVAL) VALUES ('ALICE', 1, 'PROTEC', 'E1', 'T')",
				"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNVAL) VALUES ('ALICE', 1, 'PROTEC', 'E2', 'F')",
				"INSERT INTO PROTCOMPANY (COMPID, COMPNAME) VALUES ('C1', 'First')");
		}

		/// <summary>Runs File > Report > (Selected | All); the preview's text, or null when none opened.</summary>
		private static string Report(Console c, string strItem)
		{
			ButtonItem miFile = (ButtonItem)c.Editor.MainBar.Bars["mnuMain"].Items["miFile"];
			miFile.SubItems["miToolsReport"].SubItems[strItem].RaiseClick();
			// No open preview form means no report, which Report returns as null.
			frmHtmlReportPreview preview = Application.OpenForms.OfType<frmHtmlReportPreview>().FirstOrDefault();
			if (preview == null) return null;
			preview.Close();
			return preview.ReportText;
		}

		/// <summary>
		/// Splitting yields one more piece than there are matches: 'a,b,c' on ',' gives 3 pieces,
		/// so 2.
		/// </summary>
		private static int Count(string strText, string strWord) { return strText.Split(new[] { strWord }, System.StringSplitOptions.None).Length - 1; }

		[Fact]
		public void SelectedUserReportHoldsTheUserAndItsAssignments()
		{
			using (Console c = WithUsers())
			{
				c.Select("Users");
				c.SelectItem("ALICE");
				string strReport = Report(c, "miToolsReportSel");
				Assert.Contains("ALICE", strReport);
				Assert.DoesNotContain("BOB", strReport);
				Assert.Contains("E1", strReport);
				Assert.Contains("E2", strReport);
			}
		}

		[Fact]
		public void AllReportListsTheWholeList()
		{
			using (Console c = WithUsers())
			{
				c.Select("Users");
				string strReport = Report(c, "miToolsReportAll");
				// Three user blocks, and one assignment line for each of ALICE's two rows.
				Assert.Equal(3, Count(strReport, "class=\"P_TVUSER\""));
				Assert.Equal(2, Count(strReport, "class=\"P_USERASSIGN\""));
				// The whole-list report leaves the current record on the first user.
				Assert.Equal("ADAM", c.Field("USRID"));
			}
		}

		[Fact]
		public void SelectedReportShowsAndKeepsTheUnsavedChanges()
		{
			using (Console c = new Console("INSERT INTO PROTROLE (ROLEID) VALUES ('R1')", "INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID) VALUES ('PROTEC', 'F_GONE')",
				"INSERT INTO PROTROLEFUNC VALUES ('R1', 'PROTEC', 'F_GONE')"))
			{
				c.Select("Roles");
				seltaLia.ctlItemPicker picker = (seltaLia.ctlItemPicker)c.Current.Controls.Find("ctlFunctions", true)[0];
				Console.Member<Button>(picker, "btnToAvailableAll").PerformClick();
				// The preview reflects the unsaved removal of F_GONE, and the save afterwards
				// still writes that removal.
				Assert.DoesNotContain("F_GONE", Report(c, "miToolsReportSel"));
				c.Card("ItemSave");
				Assert.Equal("0", c.Sql("SELECT COUNT(*) FROM PROTROLEFUNC"));
			}
		}

		[Fact]
		public void OrganizationReportHasNoChildLinesAndAnEmptyListNoReport()
		{
			using (Console c = WithUsers())
			{
				// Before any node is selected, the report holds a single div with no child lines.
				Assert.Equal(1, Count(Report(c, "miToolsReportSel"), "<div"));
				c.Select("Groups");
				// Groups has no rows, so no preview opens.
				Assert.Null(Report(c, "miToolsReportSel"));
			}
		}
	}
}
