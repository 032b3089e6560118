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
				c.Answer = DialogResult.Cancel;
				Find(c, "USRID LIKE 'B%'");
				Assert.Single(c.Messages);
				Assert.Equal(new[] { "ADAM", "ALICE", "BOB" }, c.ListTexts);
				Assert.Equal("Adam Changed", c.Field("FULLNAME"));
			}
		}
	}
}
