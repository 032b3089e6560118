/*
 * Covers the Users and Groups screens: password confirmation on save, new users made through an
 * input prompt, the language choice list, the member and parent pickers, and the assignments panel
 * with its Add, Find and Remove actions. Seed chains G1 under G2 and G2 under G3, and defines a
 * numeric entry E1, role R1 and program P1. Dialogs are handled through c.Modal, whose callback
 * gets the dialog and whose return is any further form opened inside it. frmInput.Ask is replaced
 * so the new-user prompt answers without showing.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RepPP;
using RepPP.Toolkit.Window;
using seltaLia;
using seltaLia.AssignmentFinder;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace Security.Tests
{
	/// <summary>Users (password, new user, languages), groups (members, parents) and the assignments of both.</summary>
	public class UserGroupTests
	{
		private static readonly string[] Seed = {
			"INSERT INTO PROTUSER (USRID, FULLNAME) VALUES ('U1', 'User one')", "INSERT INTO PROTUSER (USRID) VALUES ('U2')",
			"INSERT INTO PROTGROUP (USRGRPID) VALUES ('G1')", "INSERT INTO PROTGROUP (USRGRPID) VALUES ('G2')", "INSERT INTO PROTGROUP (USRGRPID) VALUES ('G3')",
			"INSERT INTO PROTMEMBER (USRGRPID, MBRID, MBRTYPE) VALUES ('G2', 'G1', 2)", "INSERT INTO PROTMEMBER (USRGRPID, MBRID, MBRTYPE) VALUES ('G3', 'G2', 2)",
			"INSERT INTO PROTENTRY (ENTRYSYSTID, ENTRYID, DATATYPE, DEFAULTVAL) VALUES ('PROTEC', 'E1', 2, '0')",
			"INSERT INTO PROTROLE (ROLEID) VALUES ('R1')", "INSERT INTO PROTPROGRAM (SYSTID, PRGID) VALUES ('PROTEC', 'P1')" };



		private static T Find<T>(Control parent, string strName) where T : Control { return (T)parent.Controls.Find(strName, true)[0]; }

		/// <summary>Save after a password change, the confirmation answered with the text; the message shown, if any.</summary>
		private static Form SaveConfirming(Console c, string strConfirm)
		{
			// Stays null unless clicking OK opens another form, so null means the confirmation was
			// accepted without a message.
			Form message = null;
			c.Modal(() => c.Card("ItemSave"), dlg =>
			{
				Find<RepPPField>(dlg, "fldConfirmPassword").FieldDef.Value = strConfirm;
				message = c.Modal(() => ((Button)dlg.AcceptButton).PerformClick());
			});
			return message;
		}

		[Fact]
		public void ChangedPasswordIsSavedOnlyWhenConfirmed()
		{
			using (Console c = new Console(Seed))
			{
				c.Select("Users");
				c.Type("PASSWORD", "secret");
				Assert.NotNull(SaveConfirming(c, "wrong"));
				// A wrong confirmation leaves PASSWORD unset.
				Assert.Equal("", c.Sql("SELECT COALESCE(PASSWORD, '') FROM PROTUSER WHERE USRID = 'U1'"));
				Assert.Null(SaveConfirming(c, "secret"));
				Assert.Equal("secret", c.Sql("SELECT PASSWORD FROM PROTUSER WHERE USRID = 'U1'"));
			}
		}

		[Fact]
		public void NewUserIsAddedInUpperCaseAndAnExistingOneRefused()
		{
			using (Console c = new Console(Seed))
			{
				c.Select("Users");
				frmInput.Ask = (strTitle, strPrompt, strDefault) => "jdoe";
				c.Card("ItemNew");
				// 'jdoe' is stored upper-cased as both USRID and FULLNAME and becomes the selected
				// list item.
				Assert.Equal("JDOE", c.Sql("SELECT FULLNAME FROM PROTUSER WHERE USRID = 'JDOE'"));
				Assert.Equal("JDOE", c.Editor.ListviewSB.SelectedItem.Text);
				// The same answer again is refused with one message and no second row.
				c.Card("ItemNew");
				Assert.Equal(new[] { "This user is already defined" }, c.Messages);
				Assert.Equal("1", c.Sql("SELECT COUNT(*) FROM PROTUSER WHERE USRID = 'JDOE'"));
			}
		}

		[Fact]
		public void LanguagesAreThoseOfTheSystem()
		{
			using (Console c = new Console(Seed))
			{
				c.Select("Users");
				ChoiceList languages = Find<RepPPField>(c.Current, "fldLANGUAGE").FieldDef.ChoiceList;
				Assert.Equal(new[] { "English", "French" }, Enumerable.Range(0, languages.Count).Select(languages.GetDesc).ToArray());
			}
		}

		[Fact]
		public void GroupPickersOfferNoCircularMembershipAndSaveMembers()
		{
			using (Console c = new Console(Seed))
			{
				c.Select("Groups");
				ctlItemPicker members = Find<ctlItemPicker>(c.Current, "ctlMembers"), parents = Find<ctlItemPicker>(c.Current, "ctlParents");
				string[] available = members.lvwAvailable.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
				// G1 is current; only the users are offered as members, since G1 and its ancestors
				// G2 and G3 would close a circle.
				Assert.Equal(new[] { "U1", "U2" }, available);
				Assert.Equal(new[] { "G2" }, parents.lvwSelected.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
				members.lvwAvailable.Items.Cast<ListViewItem>().First(i => i.Text == "U1").Selected = true;
				Console.Member<Button>(members, "btnToSelected").PerformClick();
				c.Card("ItemSave");
				// A user member is saved with MBRTYPE 3.
				Assert.Equal("3", c.Sql("SELECT MBRTYPE FROM PROTMEMBER WHERE USRGRPID = 'G1' AND MBRID = 'U1'"));
				c.SelectItem("G3");
				parents = Find<ctlItemPicker>(c.Current, "ctlParents");
				// G3's descendants G2 and G1 are not offered as its parents.
				Assert.Empty(parents.lvwAvailable.Items.Cast<ListViewItem>().Select(i => i.Text).Intersect(new[] { "G1", "G2" }));
			}
		}

		/// <summary>Adds the available lines (by their entry id) through the picker's Add dialog.</summary>
		private static void Add(Console c, ctlUserSecurityEntries entries, params string[] ids)
		{
			ctlAssignPicker picker = Find<ctlAssignPicker>(entries, "ctlEntriesPicker");
			c.Modal(() => Console.Member<ToolStripButton>(picker, "btnAdd").PerformClick(), dlg =>
			{
				// Selects the available lines whose second column holds one of the ids and
				// deselects all others.
				foreach (ListViewItem item in ((frmAddAssignment)dlg).lvwAvailable.Items) item.Selected = ids.Contains(item.SubItems[1].Text);
				((Button)dlg.AcceptButton).PerformClick();
			});
		}

		[Fact]
		public void AssignmentsAreAddedWithTheirContextRemovedAndFound()
		{
			using (Console c = new Console(Seed))
			{
				c.Select("Users");
				ctlUserSecurityEntries entries = Find<ctlUserSecurityEntries>(c.Current, "ctlSecurityEntries");
				Add(c, entries, "E1");
				// PRGID and the numeric value are set on the current line after E1 is added.
				c.App.RowsetDefs["P_USERASSIGN"].FieldDefs["PRGID"].Value = "P1";
				ctlValueType value = Find<ctlValueType>(entries, "ctlValue");
				value.Controls.OfType<RepPPField>().First(f => f.FieldName == "DEFAULTVAL_NUM").InnerControl.Text = "7";
				Add(c, entries, "R1");
				c.Card("ItemSave");
				// The role added second is saved with the same value 7 and program P1 as E1;
				// ASSIGNENTRYTYPE is 1 for the entry and 2 for the role.
				Assert.Equal("E1|1|7|P1;R1|2|7|P1", c.Sql("SELECT GROUP_CONCAT(ENTRYID || '|' || ASSIGNENTRYTYPE || '|' || COALESCE(ASSIGNVAL, '') || '|' || PRGID, ';') " +
					"FROM (SELECT * FROM PROTASSIGN WHERE USRID = 'U1' AND ASSIGNUSRTYPE = 1 ORDER BY ENTRYID)"));

				entries = Find<ctlUserSecurityEntries>(c.Current, "ctlSecurityEntries");
				ctlAssignPicker picker = Find<ctlAssignPicker>(entries, "ctlEntriesPicker");
				picker.lvwSelected.SelectItem(0);
				string[] criterias = null;
				// The Find dialog opens pre-filled from the selected line, and its criteria rowset
				// is read while it is shown.
				c.Modal(() => Console.Member<ToolStripButton>(picker, "btnFind").PerformClick(), finder => criterias = new[] { "Criteria1", "CriteriaValue1",
					"Criteria2", "CriteriaValue2" }.Select(f => Console.Member<Rowset>(finder, "m_rsCriterias").Fields[f].Value).ToArray());
				Assert.Equal(new[] { "0", "", "2", "R1" }, criterias);

				// Removing the selected R1 line and saving leaves only E1.
				Console.Member<ToolStripButton>(picker, "btnRemove").PerformClick();
				c.Card("ItemSave");
				Assert.Equal("E1", c.Sql("SELECT GROUP_CONCAT(ENTRYID) FROM PROTASSIGN WHERE USRID = 'U1'"));
			}
		}

		[Fact]
		public void ADuplicateAssignmentIsRefused()
		{
			// G1 already has E1, so adding it again is refused at save with one message and the
			// table keeps one row.
			using (Console c = new Console(Seed.Concat(new[] { "INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNENTRYTYPE) VALUES ('G1', 2, 'PROTEC', 'E1', 1)" }).ToArray()))
			{
				c.Select("Groups");
				Add(c, Find<ctlUserSecurityEntries>(c.Current, "ctlSecurityEntries"), "E1");
				c.Card("ItemSave");
				Assert.Equal(new[] { "This assignment is already defined" }, c.Messages);
				Assert.Equal("1", c.Sql("SELECT COUNT(*) FROM PROTASSIGN"));
			}
		}
	}
}
