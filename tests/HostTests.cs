/*
 * Exercises the Rep++ Studio side of security against seeded tables: resolving a security profile,
 * the rights checks of seltaLia.Security, the frmSecurity dialog and the host's language node.
 * Seed makes U1 a member of G1 and G1 a member of G2, defines three $SYSTEM entries, and assigns
 * rights to G1, U1 and G2 under different USERCONTEXT strings, so each right is reached by a
 * different path. Tests open the application for a given user with Console.OpenApp, add rows
 * through Exec while a profile or dialog is live, and check that later calls see them. The
 * language tests replace frmChoicePopup.Pick with a lambda, so the popup answers with a chosen
 * code without being shown.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RepPP;
using RepPP.Toolkit.Window;
using seltaLia;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace Security.Tests
{
	/// <summary>Rep++ Studio's side: profiles, rights checks, the module security dialog, the language node.</summary>
	public class HostTests
	{
		/// <summary>
		/// MBRTYPE 3 marks a user member and 2 a group member, matching ASSIGNUSRTYPE 1 for the
		/// user U1 and 2 for the groups.
		/// </summary>
		private static readonly string[] Seed = {
			"INSERT INTO PROTUSER (USRID) VALUES ('U1')", "INSERT INTO PROTUSER (USRID) VALUES ('U2')",
			"INSERT INTO PROTGROUP (USRGRPID) VALUES ('G1')", "INSERT INTO PROTGROUP (USRGRPID) VALUES ('G2')",
			"INSERT INTO PROTMEMBER VALUES ('G1', 'U1', 3)", "INSERT INTO PROTMEMBER VALUES ('G2', 'G1', 2)",
			"INSERT INTO PROTENTRY (ENTRYSYSTID, ENTRYID, ENTRYDESC, DATATYPE, DEFAULTVAL) VALUES ('$SYSTEM', '$REP_ADMIN_SYS', 'Administer', 1, 'F')",
			"INSERT INTO PROTENTRY (ENTRYSYSTID, ENTRYID, ENTRYDESC, DATATYPE, DEFAULTVAL) VALUES ('$SYSTEM', '$REP_EXPORT_SYS', 'Export', 1, 'F')",
			"INSERT INTO PROTENTRY (ENTRYSYSTID, ENTRYID, ENTRYDESC, DATATYPE, DEFAULTVAL) VALUES ('$SYSTEM', '$REP_VERSION', 'Version', 2, '0')",
			"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNENTRYTYPE, ASSIGNVAL, USERCONTEXT) VALUES ('G1', 2, '$SYSTEM', '$REP_ADMIN_SYS', 1, 'T', 'SYS:S1')",
			"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNENTRYTYPE, ASSIGNVAL, USERCONTEXT) VALUES ('U1', 1, '$SYSTEM', '$REP_EXPORT_SYS', 1, 'T', 'SYS:S1,SEC:A.B.,MOD:M')",
			"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNENTRYTYPE, ASSIGNVAL, USERCONTEXT) VALUES ('G2', 2, '$SYSTEM', '$REP_EXPORT_SYS', 1, 'T', 'SYS:*')" };


		/// <summary>
		/// Fails the test unless Execute returns 0.
		/// </summary>
		private static void Exec(RepPP.Application app, string strSql) { Assert.Equal(0, (int)app.DataConnection.Execute(strSql)); }

		[Fact]
		public void ProfileTakesTheUserThenItsGroupsThenTheDefault()
		{
			// G3 also holds U1 and refuses $REP_ADMIN_SYS in S1 while G1 grants it; role R1,
			// assigned to G2 in S2, carries function F1 whose value for $REP_VERSION is '2'.
			RepPP.Application app = Console.OpenApp("U1", Seed.Concat(new[] {
				"INSERT INTO PROTGROUP (USRGRPID) VALUES ('G3')", "INSERT INTO PROTMEMBER VALUES ('G3', 'U1', 3)",
				"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNVAL, USERCONTEXT) VALUES ('G3', 2, '$SYSTEM', '$REP_ADMIN_SYS', 'F', 'SYS:S1')",
				"INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID, ENTRYSYSTID, ENTRYID, FUNCVALUE) VALUES ('$SYSTEM', 'F1', '$SYSTEM', '$REP_VERSION', '2')",
				"INSERT INTO PROTROLE (ROLEID) VALUES ('R1')", "INSERT INTO PROTROLEFUNC VALUES ('R1', '$SYSTEM', 'F1')",
				"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNENTRYTYPE, USERCONTEXT) VALUES ('G2', 2, '', 'R1', 2, 'SYS:S2')" }).ToArray());
			using (SecurityProfile profile = app.SecurityProfiles.Create("U1", "$SYSTEM", "$ALL"))
			{
				// In S1 the 'T' reached through G1 wins over G3's 'F'.
				Assert.Equal("T", profile.GetValueForThisContext("$SYSTEM", "$REP_ADMIN_SYS", "SYS:S1"));
				// S2 has no admin assignment, so the entry default 'F' is returned.
				Assert.Equal("F", profile.GetValueForThisContext("$SYSTEM", "$REP_ADMIN_SYS", "SYS:S2"));
				// In S2 the value comes from F1 through role R1 on G2, which U1 reaches through
				// G1.
				Assert.Equal("2", profile.GetValueForThisContext("$SYSTEM", "$REP_VERSION", "SYS:S2"));
				// G2's 'SYS:*' assignment answers the wildcard context.
				Assert.Equal("T", profile.GetValueForThisContext("$SYSTEM", "$REP_EXPORT_SYS", "SYS:*"));
				// A direct user row inserted after Create overrides the group 'T', so the profile
				// sees rows added after it was made.
				Exec(app, "INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNVAL, USERCONTEXT) VALUES ('U1', 1, '$SYSTEM', '$REP_ADMIN_SYS', 'F', 'SYS:S1')");
				Assert.Equal("F", profile.GetValueForThisContext("$SYSTEM", "$REP_ADMIN_SYS", "SYS:S1"));
			}
		}

		[Fact]
		public void RightsChecksFollowTheAssignments()
		{
			using (seltaLia.Security security = new seltaLia.Security(Console.OpenApp("U1", Seed)))
			{
				// U1 gets admin of S1 through G1 but has no admin for every system.
				Assert.True(security.CanAdminSys("S1"));
				Assert.False(security.CanAdminAll());
				// U1's own export row names section and module, and G2's names 'SYS:*', yet
				// neither grants export of the bare system S1.
				Assert.False(security.CanExportSys("S1"));
				// A row whose context is just 'S1' grants export for S1 but not for S9.
				Exec(security.Application, "INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNVAL, USERCONTEXT) VALUES ('U1', 1, '$SYSTEM', '$REP_EXPORT_SYS', 'T', 'S1')");
				Assert.True(security.CanExportSys("S1"));
				Assert.False(security.CanExportSys("S9"));
				// A '$DEFAULT' context extends export to any other system, such as S9.
				Exec(security.Application, "INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNVAL, USERCONTEXT) VALUES ('U1', 1, '$SYSTEM', '$REP_EXPORT_SYS', 'T', '$DEFAULT')");
				Assert.True(security.CanExportSys("S9"));
				// ASSIGNVAL 0, 1 and 2 of $REP_VERSION map to Version 8, Version 8 with warning
				// and Version 7.
				foreach (var (strValue, eLevel) in new[] { ("0", CompatibilityLevelE.eVersion8), ("1", CompatibilityLevelE.eVersion8WithWarning), ("2", CompatibilityLevelE.eVersion7) })
				{
					// The previous round's row is deleted first, so one $REP_VERSION assignment
					// exists at a time.
					Exec(security.Application, "DELETE FROM PROTASSIGN WHERE ENTRYID = '$REP_VERSION'");
					Exec(security.Application, "INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNVAL, USERCONTEXT) VALUES ('U1', 1, '$SYSTEM', '$REP_VERSION', '" + strValue + "', 'SYS:S1,SEC:A.B.')");
					Assert.Equal(eLevel, security.GetSectionCompatbility("S1", "A.B."));
				}
				// An unmapped value such as '7' makes GetSectionCompatbility throw.
				Exec(security.Application, "UPDATE PROTASSIGN SET ASSIGNVAL = '7' WHERE ENTRYID = '$REP_VERSION'");
				Assert.Throws<Exception>(() => security.GetSectionCompatbility("S1", "A.B."));
				// This row carries its system in the SYSTID column with an empty context, and
				// counts only for S1.
				Exec(security.Application, "INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNVAL, USERCONTEXT, SYSTID) VALUES ('U1', 1, '$SYSTEM', '$VCS_CONTROLLED', 'T', '', 'S1')");
				Assert.True(security.IsVCSControlled("S1"));
				Assert.False(security.IsVCSControlled("S2"));
			}
			// U2 belongs to no group, so admin of S1 is refused.
			using (seltaLia.Security security = new seltaLia.Security(Console.OpenApp("U2", Seed)))
				Assert.False(security.CanAdminSys("S1"));
		}

		private static string[] Items(ListView lv) { return lv.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }

		[Fact]
		public void ModuleSecurityDialogListsAddsAndRemovesAssignments()
		{
			RepPP.Application app = Console.OpenApp("U1", Seed);
			using (frmSecurity dlg = new frmSecurity(app, "S1", "A.B.", "M", SecurityEdit.TypeE.Module))
			{
				dlg.Show();
				ListView lvUsers = Console.Member<ListView>(dlg, "lvUsers"), lvPermissions = Console.Member<ListView>(dlg, "lvPermissions");
				// Only U1 has a row in exactly the context SYS:S1,SEC:A.B.,MOD:M, so it alone is
				// listed.
				Assert.Equal(new[] { "U1" }, Items(lvUsers));
				Form added = Console.ModalForm(() => Console.Member<Button>(dlg, "btnAdd").PerformClick(), frm =>
				{
					ListView lv = ((frmUsersAndGroups)frm).lvUsers;
					// The add dialog offers the users and groups not yet listed, so U1 is missing.
					Assert.Equal(new[] { "U2", "G1", "G2" }, Items(lv));
					lv.Items[0].Selected = true;
					((Button)frm.AcceptButton).PerformClick();
				});
				lvUsers.Items.Cast<ListViewItem>().First(i => i.Text == "U2").Selected = true;
				// Every permission except $REP_VERSION is checked for U2 before Apply.
				foreach (ListViewItem item in lvPermissions.Items.Cast<ListViewItem>().Where(i => (string)i.Tag != "$REP_VERSION")) item.Checked = true;
				Console.Member<Button>(dlg, "btnApply").PerformClick();
				// Apply writes one row per checked entry in the module's full context.
				Assert.Equal("$REP_ADMIN_SYS,$REP_EXPORT_SYS", Console.Sql(app, "SELECT GROUP_CONCAT(ENTRYID) FROM (SELECT ENTRYID FROM PROTASSIGN WHERE USRID = 'U2' AND USERCONTEXT = 'SYS:S1,SEC:A.B.,MOD:M' ORDER BY ENTRYID)"));
				Assert.Equal(new[] { "U1", "U2" }, Items(lvUsers).OrderBy(s => s).ToArray());

				lvUsers.Items.Cast<ListViewItem>().First(i => i.Text == "U2").Selected = true;
				// Remove followed by Cancel leaves the applied rows: U2 still has two.
				Console.Member<Button>(dlg, "btnRemove").PerformClick();
				Console.Member<Button>(dlg, "btnCancel").PerformClick();
				Assert.Equal("2", Console.Sql(app, "SELECT COUNT(*) FROM PROTASSIGN WHERE USRID = 'U2'"));
			}
		}

		[Fact]
		public void GrantingARefusedRightReplacesItsRowOnly()
		{
			// Two refusals of admin in the same context: one without a program and one for P1.
			RepPP.Application app = Console.OpenApp("U1", Seed.Concat(new[] {
				"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNENTRYTYPE, ASSIGNVAL, USERCONTEXT) VALUES ('U1', 1, '$SYSTEM', '$REP_ADMIN_SYS', 1, 'F', 'SYS:S1,SEC:A.B.,MOD:M')",
				"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNENTRYTYPE, ASSIGNVAL, USERCONTEXT, PRGID) VALUES ('U1', 1, '$SYSTEM', '$REP_ADMIN_SYS', 1, 'F', 'SYS:S1,SEC:A.B.,MOD:M', 'P1')" }).ToArray());
			using (frmSecurity dlg = new frmSecurity(app, "S1", "A.B.", "M", SecurityEdit.TypeE.Module))
			{
				dlg.Show();
				Console.Member<ListView>(dlg, "lvUsers").Items[0].Selected = true;
				ListViewItem admin = Console.Member<ListView>(dlg, "lvPermissions").Items.Cast<ListViewItem>().First(i => (string)i.Tag == "$REP_ADMIN_SYS");
				string strRows = "SELECT GROUP_CONCAT(PRGID || '=' || ASSIGNVAL) FROM (SELECT * FROM PROTASSIGN WHERE ENTRYID = '$REP_ADMIN_SYS' AND USRID = 'U1' ORDER BY PRGID)";
				// Checking admin replaces only the program-less row with 'T'; the P1 row stays
				// 'F'.
				admin.Checked = true;
				Console.Member<Button>(dlg, "btnApply").PerformClick();
				Assert.Equal("=T,P1=F", Console.Sql(app, strRows));
				// Unchecking deletes that row instead of writing 'F', which leaves only P1.
				admin.Checked = false;
				Console.Member<Button>(dlg, "btnApply").PerformClick();
				Assert.Equal("P1=F", Console.Sql(app, strRows));
			}
		}

		[Fact]
		public void EffectiveRightsShowTheirLevel()
		{
			RepPP.Application app = Console.OpenApp("U1", Seed.Concat(new[] {
				"INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNENTRYTYPE, ASSIGNVAL, USERCONTEXT) VALUES ('U1', 1, '$SYSTEM', '$REP_ADMIN_SYS', 1, 'F', 'SYS:S1')" }).ToArray());
			using (frmSecurity dlg = new frmSecurity(app, "S1", "A.B.", "M", SecurityEdit.TypeE.Module))
			{
				dlg.Show();
				ListView lvInherited = Console.Member<ListView>(dlg, "lvInheritedUsers");
				// DoEvents lets the selection of U1 fill the inherited permissions list before it
				// is read.
				lvInherited.Items.Cast<ListViewItem>().First(i => i.Text == "U1").Selected = true;
				Application.DoEvents();
				string[] rights = Console.Member<ListView>(dlg, "lvInheritedPermissions").Items.Cast<ListViewItem>()
					.Select(i => i.Text + ":" + i.SubItems[1].Text + ":" + i.SubItems[2].Text).ToArray();
				// Each line is description, Yes or No, and the sources: Administer is No since
				// U1's own 'F' in S1 outweighs G1's 'T', and Export comes from G2 globally and
				// from U1's module row.
				Assert.Equal(new[] { "Administer:No:", "Export:Yes:global (G2), module", "Version:No:" }, rights);
			}
		}

		/// <summary>The host's language node, with the mandatory English, and the popup's answer.</summary>
		private static Host.frmHost Languages(string strPick)
		{
			// Returns the code of the choice whose description equals strPick, or an empty string
			// when strPick is null; First throws if no description matches.
			RepPP.Toolkit.Window.frmChoicePopup.Pick = (list, strDefault, strTitle) =>
				strPick == null ? string.Empty : list.GetCode(Enumerable.Range(0, list.Count).First(i => list.GetDesc(i) == strPick));
			Host.frmHost host = new Host.frmHost(Console.OpenApp("U1", Seed), "S1", "A.B.", "M");
			host.Show();
			return host;
		}

		[Fact]
		public void AddingALanguageOffersTheRemainingOnesAndTakesTheChosenCode()
		{
			using (Host.frmHost host = Languages("French"))
			{
				// The first append takes French through the Pick set by Languages.
				host.LanguageNode.ExecuteCmd(sdToolbarCmd.eRecAppendOnSibling);
				string strOffered = null;
				// For the second append the replacement records the offered list and answers '3'.
				RepPP.Toolkit.Window.frmChoicePopup.Pick = (list, strDefault, strTitle) => { strOffered = list.List; return "3"; };
				host.LanguageNode.ExecuteCmd(sdToolbarCmd.eRecAppendOnSibling);
				// French, code 2, is no longer offered once it is defined.
				Assert.Equal("1=English,3=German", strOffered);
				Rowset rs = host.LanguageNode.Rowset;
				// Lines hold codes 2 and 3 in the order they were appended.
				Assert.Equal(new[] { "2", "3" }, Enumerable.Range(0, rs.LineCount).Select(i => rs.Fields["LANGUE"].GetValue(i, false)).ToArray());
				// An empty answer makes the append return false.
				RepPP.Toolkit.Window.frmChoicePopup.Pick = (list, strDefault, strTitle) => string.Empty;
				Assert.False(host.LanguageNode.ExecuteCmd(sdToolbarCmd.eRecAppendOnSibling));
			}
		}

		[Fact]
		public void MandatoryLanguageIsKeptAndAnotherDeleted()
		{
			using (Host.frmHost host = Languages("English"))
			{
				// English comes from Languages, then code 2 is appended.
				host.LanguageNode.ExecuteCmd(sdToolbarCmd.eRecAppendOnSibling);
				RepPP.Toolkit.Window.frmChoicePopup.Pick = (list, strDefault, strTitle) => "2";
				host.LanguageNode.ExecuteCmd(sdToolbarCmd.eRecAppendOnSibling);
				// With English current, delete brings up a message form and both lines stay.
				host.fldDefinedLang.FieldDef.Value = "1";
				Form message = Console.ModalForm(() => host.LanguageNode.ExecuteCmd(sdToolbarCmd.eRecDeleteCurrentLn));
				Assert.NotNull(message);
				Assert.Equal(2, host.LanguageNode.Rowset.UndelLineCount);
				((ComboBox)host.fldDefinedLang.InnerControl).SelectedIndex = 1;
				// Selecting combo index 1 makes code 2 current, which deletes normally, and
				// LastDeletedLanguage records it.
				Assert.Equal("2", host.LanguageNode.Rowset.Fields["LANGUE"].Value);
				host.LanguageNode.ExecuteCmd(sdToolbarCmd.eRecDeleteCurrentLn);
				Assert.Equal("2", host.LangHandler.LastDeletedLanguage);
				Assert.Equal(1, host.LanguageNode.Rowset.UndelLineCount);
			}
		}

		[Fact]
		public void AMissingMandatoryLanguageFailsTheValidation()
		{
			using (Host.frmHost host = Languages("French"))
			{
				host.LanguageNode.ExecuteCmd(sdToolbarCmd.eRecAppendOnSibling);
				// Only French is defined, so validation fails and the message names the missing
				// english.
				Assert.False(host.LangHandler.ValidateLangInfoB());
				Assert.Equal(new[] { "Missing languages:\nenglish\n" }, Console.LastMessages);
			}
		}
	}
}
