/*
 * Checks that the console opens on a fresh database through the Console helper with its title and
 * seven root nodes, and that the nodes behave as expected. Users list with their columns, function
 * categories become child nodes that filter the list, and each node keeps its last selected
 * record. The Help About dialog and the toolbar tooltips are also checked. Each test builds its
 * own Console in a using block, so the editor is closed and the application reset before the next
 * test runs.
 */
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using seltaLia;
using Xunit;

namespace Security.Tests
{
	/// <summary>Starting the console and browsing its records.</summary>
	public class ConsoleTests
	{
		[Fact]
		public void OpensWithItsTitleAndNodes()
		{
			using (Console c = new Console())
			{
				Assert.Equal("Security console", c.Editor.Text);
				// The root nodes are compared in exact order, so adding, renaming or reordering a
				// node breaks this test.
				Assert.Equal(new[] { "Organizations", "Users", "Groups", "Functions", "Roles", "Program groups", "Entries" },
					c.Editor.treeView.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
			}
		}

		[Fact]
		public void UsersNodeListsTheUsersWithTheirColumns()
		{
			using (Console c = new Console("INSERT INTO PROTUSER (USRID, FULLNAME) VALUES ('ADAM', 'Adam A')",
				"INSERT INTO PROTUSER (USRID, FULLNAME) VALUES ('BOB', 'Bob B')"))
			{
				c.Select("Users");
				// The list's first column holds the user id, and the seed order ADAM, BOB is
				// asserted.
				Assert.Equal(new[] { "ADAM", "BOB" }, c.ListTexts);
				Assert.Equal("Full name", c.Editor.ListviewSB.Columns[1].Text);
				Assert.Equal("Bob B", c.Editor.ListviewSB.Items[1].SubItems[1].Text);
			}
		}

		[Fact]
		public void FunctionCategoriesAreChildNodesThatFilterTheList()
		{
			using (Console c = new Console("INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID, FUNCCAT) VALUES ('PROTEC', 'F1', 'CAT1')",
				"INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID, FUNCCAT) VALUES ('PROTEC', 'F2', 'CAT2')",
				"INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID) VALUES ('PROTEC', 'F3')"))
			{
				// F3 has no FUNCCAT, so it falls under "Other", which comes before the named
				// categories.
				Assert.Equal(new[] { "Other", "CAT1", "CAT2" }, c.Node("Functions").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
				c.Select("CAT2");
				// The first list column shows the application system name (PROTEC), and sub-item 1
				// holds the FUNCID.
				Assert.Equal(new[] { "PROTEC" }, c.ListTexts);
				Assert.Equal("F2", c.Editor.ListviewSB.Items[0].SubItems[1].Text);
				c.Select("Other");
				Assert.Equal("F3", c.Editor.ListviewSB.Items[0].SubItems[1].Text);
				// A tree built apart from the editor, with bShowCategory set, still has three
				// children under index 3, the Functions node in the root order asserted above.
				using (SCSecTreeView tree = new SCSecTreeView(null, new SCProtec.EditorParamsStruct { bShowCategory = true }, null))
				{
					Assert.Equal(3, tree.Nodes[3].Nodes.Count);
				}
			}
		}

		[Fact]
		public void NodeKeepsItsLastSelectedRecord()
		{
			using (Console c = new Console("INSERT INTO PROTUSER (USRID) VALUES ('ADAM')", "INSERT INTO PROTUSER (USRID) VALUES ('BOB')"))
			{
				c.Select("Users");
				// Selecting BOB, leaving for Groups and coming back must restore BOB in both the
				// list selection and the editor field.
				c.SelectItem("BOB");
				c.Select("Groups");
				c.Select("Users");
				Assert.Equal("BOB", c.Editor.ListviewSB.SelectedItem.Text);
				Assert.Equal("BOB", c.Field("USRID"));
			}
		}

		[Fact]
		public void HelpAboutOpens()
		{
			using (Console c = new Console())
			{
				ButtonItem miHelp = (ButtonItem)c.Editor.MainBar.Bars["mnuMain"].Items["miHelp"];
				// Modal closes the dialog as soon as it appears and returns it, so only its type
				// is checked.
				Form about = c.Modal(() => miHelp.SubItems["miHelpAbout"].RaiseClick());
				Assert.IsType<RepPP.About.frmAbout>(about);
			}
		}

		[Fact]
		public void ToolbarButtonsCarryTheirTooltips()
		{
			using (Console c = new Console())
			{
				Bar barCard = c.Editor.MainBar.Bars["barCard"];
				Assert.Equal("Save the record", barCard.Items["ItemSave"].Tooltip);
				Assert.Equal("Undo the changes", barCard.Items["ItemUndo"].Tooltip);
			}
		}
	}
}
