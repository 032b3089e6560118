/*
 * Checks Find on the console list. The where clause typed in the input box filters the current
 * node's list, is kept in the list's Tag and is shown in the status bar. A rejected clause shows
 * its error and leaves the list as it was. A record with unsaved changes triggers the save
 * question before anything is filtered.
 */
using System.Windows.Forms;
using RepPP.Toolkit.Window;
using Xunit;

namespace Security.Tests
{
	/// <summary>Find in the console list.</summary>
	public class FindTests
	{
		private static Console WithUsers()
		{
			return new Console("INSERT INTO PROTUSER (USRID) VALUES ('ADAM')", "INSERT INTO PROTUSER (USRID) VALUES ('ALICE')",
				"INSERT INTO PROTUSER (USRID) VALUES ('BOB')");
		}

		private static void Find(Console c, string strWhere)
		{
			// Replacing frmInput.Ask makes the prompt return the given clause without showing a
			// dialog.
			frmInput.Ask = (strTitle, strPrompt, strDefault) => strWhere;
			c.Editor.MainBar.Bars["barNavigate"].Items["ItemFind"].RaiseClick();
			Application.DoEvents();
		}

		[Fact]
		public void FindListsTheMatchingRecordsAndShowsTheClause()
		{
			using (Console c = WithUsers())
			{
				c.Select("Users");
				Find(c, "USRID LIKE 'A%'");
				Assert.Equal(new[] { "ADAM", "ALICE" }, c.ListTexts);
				Assert.Equal("USRID LIKE 'A%'", c.Editor.ListviewSB.Tag);
				Assert.Equal("USRID LIKE 'A%'", c.Editor.StatusText);
			}
		}

		[Fact]
		public void ARejectedClauseShowsItsErrorAndKeepsTheList()
		{
			using (Console c = WithUsers())
			{
				c.Select("Users");
				Find(c, "NOSUCHCOLUMN = 1");
				// The database's error text names the column and reaches Messages through the
				// Errors.Show hook.
				Assert.Contains("NOSUCHCOLUMN", c.Messages[0]);
				Assert.Equal(new[] { "ADAM", "ALICE", "BOB" }, c.ListTexts);
			}
		}

		[Fact]
		public void CancelWithUnsavedChangesKeepsTheChangeAndTheList()
		{
			using (Console c = WithUsers())
			{
				c.Select("Users");
				c.Type("FULLNAME", "Adam Changed");
				// Cancel on the save question means Find does not run: the only message is the
				// question itself, and the list and the change stay.
				c.Answer = DialogResult.Cancel;
				Find(c, "USRID LIKE 'B%'");
				Assert.Single(c.Messages);
				Assert.Equal(new[] { "ADAM", "ALICE", "BOB" }, c.ListTexts);
				Assert.Equal("Adam Changed", c.Field("FULLNAME"));
			}
		}

		[Fact]
		public void NoDropsTheChangeAndIsAskedOnce()
		{
			using (Console c = WithUsers())
			{
				c.Select("Users");
				c.Type("FULLNAME", "Adam Changed");
				// No discards the change and Find runs, leaving BOB current; ADAM's name in the
				// database stays empty.
				c.Answer = DialogResult.No;
				Find(c, "USRID LIKE 'B%'");
				Assert.Single(c.Messages);
				Assert.Equal("BOB", c.Field("USRID"));
				Assert.Equal("", c.Sql("SELECT FULLNAME FROM PROTUSER WHERE USRID = 'ADAM'"));
			}
		}

		[Fact]
		public void FindNarrowsTheNodeListOnAnyListedColumn()
		{
			using (Console c = new Console("INSERT INTO PROTENTRY (ENTRYSYSTID, ENTRYID) VALUES ('PROTEC', 'E1')",
				"INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID, FUNCCAT, ENTRYSYSTID, ENTRYID) VALUES ('PROTEC', 'F_A', 'CATA', 'PROTEC', 'E1')",
				"INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID, FUNCCAT) VALUES ('PROTEC', 'F_B', 'CATB')"))
			{
				c.Select("CATA");
				// In "F_%" the underscore is a LIKE wildcard, so both F_A and F_B match. Only F_A
				// is listed, which shows the clause is combined with the CATA category filter.
				Find(c, "FUNCID LIKE 'F_%'");
				Assert.Equal("F_A", c.Editor.ListviewSB.Items[0].SubItems[1].Text);
				Assert.Single(c.ListTexts);
				// A clause given with a leading WHERE gives the same result.
				Find(c, "WHERE FUNCID LIKE 'F_%'");
				Assert.Equal("F_A", c.Editor.ListviewSB.Items[0].SubItems[1].Text);
				Assert.Single(c.ListTexts);
				// Selecting another node clears the clause shown in the status bar.
				c.Select("Functions");
				Assert.Equal("", c.Editor.StatusText);
				// ENTRYID is a listed column of Functions, so filtering on it raises no error and
				// leaves only F_A.
				Find(c, "ENTRYID = 'E1'");
				Assert.Empty(c.Messages);
				Assert.Equal("F_A", c.Field("FUNCID"));
				Assert.Single(c.ListTexts);
			}
		}
	}
}
