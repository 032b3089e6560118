/*
 * Checks each node's child editor and the card toolbar commands New, Duplicate, Save, Delete and
 * Undo, as well as the context menu and the save question on leaving a changed record. Commands go
 * through Console.Card, which raises the toolbar item's click and pumps messages, and fields are
 * filled through Console.Type. Results are checked both in the editor fields and with SQL against
 * the database. Questions get whatever Console.Answer sets, because the Errors.Show hook returns
 * that answer and records the message text.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using seltaLia;
using Xunit;

namespace Security.Tests
{
	/// <summary>The child editors and New, Duplicate, Save, Delete, Undo.</summary>
	public class EditorTests
	{

		/// <summary>
		/// Seeds one organization, C1 named First. Organizations is the node selected at start, so
		/// C1 becomes the current record without any click.
		/// </summary>
		private static Console WithCompany() { return new Console("INSERT INTO PROTCOMPANY (COMPID, COMPNAME) VALUES ('C1', 'First')"); }

		[Fact]
		public void EachRecordOpensInItsEditor()
		{
			using (Console c = new Console("INSERT INTO PROTCOMPANY (COMPID) VALUES ('C1')", "INSERT INTO PROTUSER (USRID) VALUES ('U1')",
				"INSERT INTO PROTGROUP (USRGRPID) VALUES ('G1')", "INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID) VALUES ('PROTEC', 'F1')",
				"INSERT INTO PROTROLE (ROLEID) VALUES ('R1')", "INSERT INTO PROTPRGGROUP (PRGGRPID) VALUES ('P1')",
				"INSERT INTO PROTENTRY (ENTRYSYSTID, ENTRYID) VALUES ('PROTEC', 'E1')"))
			{
				// Each tuple holds the node text, the expected editor type, the key field and the
				// seeded key value.
				var expected = new (string, Type, string, string)[] {
					("Organizations", typeof(frmSecEditorChildCompany), "COMPID", "C1"), ("Users", typeof(frmSecEditorChildUser), "USRID", "U1"),
					("Groups", typeof(frmSecEditorChildUsrGrp), "USRGRPID", "G1"), ("Functions", typeof(frmSecEditorChildFunction), "FUNCID", "F1"),
					("Roles", typeof(frmSecEditorChildRole), "ROLEID", "R1"), ("Program groups", typeof(frmSecEditorChildPrgGrp), "PRGGRPID", "P1"),
					("Entries", typeof(frmSecEditorChildEntry), "ENTRYID", "E1") };
				foreach (var (strNode, type, strField, strValue) in expected)
				{
					// Selecting a node loads its first record into the editor of the expected
					// type.
					c.Select(strNode);
					Assert.IsType(type, c.Current);
					Assert.Equal(strValue, c.Field(strField));
				}
			}
		}

		[Fact]
		public void EmptyListShowsTheEmptyEditorWhoseNewCreatesARecord()
		{
			using (Console c = new Console())
			{
				// With no organizations the empty editor is shown, titled with the node's name.
				Assert.IsType<frmSecEditorChildEmpty>(c.Current);
				Assert.Equal("Organizations", c.Current.Controls["lblTitle"].Text);
				// New from the empty editor opens a blank organization, and Save then both writes
				// the row and lists it.
				c.Card("ItemNew");
				c.Type("COMPID", "C9");
				c.Type("COMPNAME", "Ninth");
				c.Card("ItemSave");
				Assert.Equal("Ninth", c.Sql("SELECT COMPNAME FROM PROTCOMPANY WHERE COMPID = 'C9'"));
				Assert.Equal(new[] { "C9" }, c.ListTexts);
			}
		}

		[Fact]
		public void UndoRestoresTheRecord()
		{
			using (Console c = WithCompany())
			{
				c.Type("COMPNAME", "Changed");
				// Undo drops the typed name before any save, so the field and the database both
				// keep First.
				c.Card("ItemUndo");
				Assert.Equal("First", c.Field("COMPNAME"));
				Assert.Equal("First", c.Sql("SELECT COMPNAME FROM PROTCOMPANY"));
			}
		}

		[Fact]
		public void DuplicateThenSaveAddsARowWithTheNewKey()
		{
			using (Console c = WithCompany())
			{
				// Duplicate copies the record and only the key is changed, so the name First
				// carries over to C2 when it is saved; the new row ends up selected in the list.
				c.Card("ItemDup");
				c.Type("COMPID", "C2");
				c.Card("ItemSave");
				Assert.Equal("First", c.Sql("SELECT COMPNAME FROM PROTCOMPANY WHERE COMPID = 'C2'"));
				Assert.Equal(new[] { "C1", "C2" }, c.ListTexts);
				Assert.Equal("C2", c.Editor.ListviewSB.SelectedItem.Text);
			}
		}

		[Fact]
		public void DeleteRemovesTheRow()
		{
			using (Console c = WithCompany())
			{
				// Delete removes both the row and its list item.
				c.Card("ItemDel");
				Assert.Equal("0", c.Sql("SELECT COUNT(*) FROM PROTCOMPANY"));
				Assert.Empty(c.ListTexts);
			}
		}

		[Fact]
		public void SaveWithARequiredFieldEmptyWritesNothingAndShowsTheError()
		{
			using (Console c = new Console())
			{
				// COMPNAME is required, so saving with only COMPID typed writes nothing and puts
				// "prompt - message" in the status bar.
				c.Card("ItemNew");
				c.Type("COMPID", "C3");
				c.Card("ItemSave");
				Assert.Equal("0", c.Sql("SELECT COUNT(*) FROM PROTCOMPANY"));
				Assert.Equal("Name - A value is required", c.Editor.StatusText);
			}
		}

		[Fact]
		public void ContextMenuNewAndDeleteDoWhatTheToolbarDoes()
		{
			using (Console c = WithCompany())
			{
				// The tree and the list share one context menu: item 0 acts as New and item 1 as
				// Delete.
				ContextMenu menu = c.Editor.treeView.ContextMenu;
				Assert.Same(menu, c.Editor.ListviewSB.ContextMenu);
				menu.MenuItems[1].PerformClick();
				Assert.Equal("0", c.Sql("SELECT COUNT(*) FROM PROTCOMPANY"));
				menu.MenuItems[0].PerformClick();
				c.Type("COMPID", "C4");
				c.Type("COMPNAME", "Fourth");
				c.Card("ItemSave");
				Assert.Equal(new[] { "C4" }, c.ListTexts);
			}
		}

		[Fact]
		public void LeavingAChangedRecordAsksToSave()
		{
			using (Console c = new Console("INSERT INTO PROTCOMPANY (COMPID, COMPNAME) VALUES ('C1', 'First')",
				"INSERT INTO PROTCOMPANY (COMPID, COMPNAME) VALUES ('C2', 'Second')"))
			{
				c.Type("COMPNAME", "Changed");
				// Cancel on the save question keeps the changed record in place: the list stays on
				// C1, and even the move to Users is refused.
				c.Answer = DialogResult.Cancel;
				c.SelectItem("C2");
				Assert.Equal("Changed", c.Field("COMPNAME"));
				Assert.Equal("C1", c.Editor.ListviewSB.SelectedItem.Text);
				c.Select("Users");
				Assert.Equal("Organizations", c.Editor.treeView.SelectedNode.Text);
				// Yes saves C1's change first, then moves to C2 and loads its name.
				c.Answer = DialogResult.Yes;
				c.SelectItem("C2");
				Assert.Equal("Changed", c.Sql("SELECT COMPNAME FROM PROTCOMPANY WHERE COMPID = 'C1'"));
				Assert.Equal("Second", c.Field("COMPNAME"));
			}
		}
	}
}
