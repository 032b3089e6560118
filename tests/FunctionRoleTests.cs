/*
 * Drives the security console's Functions, Entries, Roles and Program groups screens through their
 * real forms and controls, then checks both what the screen shows and the rows read back by SQL.
 * Each test builds a fresh Console from the Seed statements, selects a tree node, changes fields
 * or pickers, and runs a card command such as ItemNew or ItemSave before querying the tables. Key
 * filtering is checked by invoking a field's protected OnKeyPress through reflection and reading
 * whether the event came back handled. MoveAndSave holds the shared steps of the role and
 * program-group picker tests, which differ only in node, picker, table and item count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RepPP;
using seltaLia;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace Security.Tests
{
	/// <summary>Functions (key dialog, typed value), entries' typed default value, roles' functions, program groups' programs.</summary>
	public class FunctionRoleTests
	{
		/// <summary>
		/// Four entries cover DATATYPE 1 to 4, each with a default that the value tests expect
		/// back. F1 to F3 are the three function rows that the duplicate-key test counts. One role,
		/// one program group and two programs give the pickers their items.
		/// </summary>
		private static readonly string[] Seed = {
			"INSERT INTO PROTENTRY (ENTRYSYSTID, ENTRYID, DATATYPE, DEFAULTVAL) VALUES ('PROTEC', 'E1', 1, 'F')",
			"INSERT INTO PROTENTRY (ENTRYSYSTID, ENTRYID, DATATYPE, DEFAULTVAL) VALUES ('PROTEC', 'E2', 2, '5')",
			"INSERT INTO PROTENTRY (ENTRYSYSTID, ENTRYID, DATATYPE, DEFAULTVAL) VALUES ('PROTEC', 'E3', 3, 'x')",
			"INSERT INTO PROTENTRY (ENTRYSYSTID, ENTRYID, DATATYPE, DEFAULTVAL) VALUES ('PROTEC', 'E4', 4, '2020-01-01')",
			"INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID, ENTRYSYSTID, ENTRYID, FUNCVALUE) VALUES ('PROTEC', 'F1', 'PROTEC', 'E1', 'T')",
			"INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID, ENTRYSYSTID, ENTRYID) VALUES ('PROTEC', 'F2', 'PROTEC', 'E2')",
			"INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID, ENTRYSYSTID, ENTRYID) VALUES ('PROTEC', 'F3', 'PROTEC', 'E3')",
			"INSERT INTO PROTROLE (ROLEID) VALUES ('R1')", "INSERT INTO PROTPRGGROUP (PRGGRPID) VALUES ('G1')",
			"INSERT INTO PROTPROGRAM (SYSTID, PRGID) VALUES ('PROTEC', 'P1')", "INSERT INTO PROTPROGRAM (SYSTID, PRGID) VALUES ('PROTEC', 'P2')" };



		/// <summary>
		/// Searches the form's whole control tree and casts the first match; an absent name throws
		/// on the [0] index instead of returning null.
		/// </summary>
		private static RepPPField Fld(Form frm, string strName) { return (RepPPField)frm.Controls.Find(strName, true)[0]; }

		/// <summary>Calls the control's protected event method (OnKeyPress, OnDoubleClick...) with the arguments.</summary>
		private static void Raise(Control ctl, string strMethod, System.EventArgs e)
		{
			// Looks the method up by name and by the runtime type of e, which selects
			// OnKeyPress(KeyPressEventArgs) for a key event and OnDoubleClick(EventArgs) for
			// EventArgs.Empty; if nothing matches, GetMethod yields null and the Invoke call
			// throws.
			ctl.GetType().GetMethod(strMethod, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(ctl, new object[] { e });
		}

		/// <summary>
		/// A control rejects a key by setting Handled, so the result is true only when the inner
		/// editor let the character through.
		/// </summary>
		private static bool KeyAccepted(RepPPField fld, char c)
		{
			KeyPressEventArgs e = new KeyPressEventArgs(c);
			Raise(fld.InnerControl, "OnKeyPress", e);
			return !e.Handled;
		}

		[Fact]
		public void NewFunctionTakesItsKeyFromTheDialogAndTheDefaultOfItsEntry()
		{
			using (Console c = new Console(Seed))
			{
				c.Select("Functions");
				c.Modal(() => c.Card("ItemNew"), dlg =>
				{
					// '#' must be refused and 'A' accepted, so the key field filters characters as
					// they are typed.
					Assert.False(KeyAccepted(Fld(dlg, "fldFUNCID"), '#'));
					Assert.True(KeyAccepted(Fld(dlg, "fldFUNCID"), 'A'));
					Fld(dlg, "fldAPPSYSTNAME").FieldDef.Value = "PROTEC";
					Fld(dlg, "fldFUNCID").FieldDef.Value = "F9";
					// FUNCVALUE is set before the entry is chosen, so picking E2 afterwards gets a
					// chance to replace this text.
					c.App.RowsetDefs["P_TVFUNCTION"].FieldDefs["FUNCVALUE"].Value = "abc";
					Fld(dlg, "fldENTRYSYSTID").FieldDef.Value = "PROTEC";
					Fld(dlg, "fldENTRYID").FieldDef.Value = "E2";
					dlg.AcceptButton.PerformClick();
				});
				// The accepted dialog only fills the screen; this save is what writes the row
				// queried next.
				c.Card("ItemSave");
				// FUNCNAME takes the key F9, and FUNCVALUE becomes '5', E2's DEFAULTVAL, because
				// 'abc' does not fit E2's numeric type.
				Assert.Equal("F9|5", c.Sql("SELECT FUNCNAME || '|' || FUNCVALUE FROM PROTFUNCTION WHERE FUNCID = 'F9'"));
			}
		}

		[Fact]
		public void AnExistingKeyIsRefusedAndCancelCreatesNothing()
		{
			using (Console c = new Console(Seed))
			{
				c.Select("Functions");
				Form message = null;
				c.Modal(() => c.Card("ItemNew"), dlg =>
				{
					Fld(dlg, "fldAPPSYSTNAME").FieldDef.Value = "PROTEC";
					Fld(dlg, "fldFUNCID").FieldDef.Value = "F1";
					Fld(dlg, "fldENTRYSYSTID").FieldDef.Value = "PROTEC";
					Fld(dlg, "fldENTRYID").FieldDef.Value = "E1";
					// Accepting with the taken key F1 opens a message form, which c.Modal returns;
					// the dialog must still be visible, so the error keeps it open.
					message = c.Modal(() => dlg.AcceptButton.PerformClick());
					Assert.True(dlg.Visible);
				});
				// The text may sit in a child control, in the form caption or in the private
				// msgbox_text member, so all three are joined before the search.
				Assert.Contains("This key already exists", message.Controls.Cast<Control>().Select(ctl => ctl.Text).Concat(new[] { message.Text, Console.Member<string>(message, "msgbox_text") ?? "" }).Aggregate((a, b) => a + b));
				// Once the dialog is left without accepting, the root rowset has no line and the
				// table still holds only the three seeded functions.
				Assert.Equal(0, c.Current.RowsetTree.RootRowset.LineCount);
				Assert.Equal("3", c.Sql("SELECT COUNT(*) FROM PROTFUNCTION"));
			}
		}

		[Fact]
		public void ValueThatDoesNotFitTheDataTypeIsReplacedByTheEntryDefault()
		{
			using (Console c = new Console(Seed))
			{
				c.Select("Functions");
				c.Modal(() => c.Card("ItemNew"), dlg =>
				{
					FieldDef value = c.App.RowsetDefs["P_TVFUNCTION"].FieldDefs["FUNCVALUE"];
					Fld(dlg, "fldENTRYSYSTID").FieldDef.Value = "PROTEC";
					// Each tuple is entry, typed value, expected value: 'X' is not a boolean, so
					// E1's default 'F' replaces it; 'T' is kept; '12' fits E2's number; 'soon' is
					// not a date, so E4's '2020-01-01' comes back.
					foreach (var (strEntry, strValue, strExpected) in new[] { ("E1", "X", "F"), ("E1", "T", "T"), ("E2", "12", "12"), ("E4", "soon", "2020-01-01") })
					{
						value.Value = strValue;
						// Clearing ENTRYID first makes the next assignment a real change even when
						// the same entry repeats, as E1 does in the first two cases.
						Fld(dlg, "fldENTRYID").FieldDef.Value = "";
						Fld(dlg, "fldENTRYID").FieldDef.Value = strEntry;
						Assert.Equal(strExpected, value.Value);
					}
				});
			}
		}

		[Fact]
		public void TheValueControlFollowsTheDataTypeAndWritesTheField()
		{
			using (Console c = new Console(Seed))
			{
				c.Select("Entries");
				string[] fronts = new string[4];
				// For each of the four PROTEC entries, the system is reselected and the i-th list
				// item chosen, and the name of the visible typed field inside ctlDefaultVal is
				// recorded.
				for (int i = 0; i < 4; i++)
				{
					c.SelectItem("PROTEC");
					c.Editor.ListviewSB.SelectItem(i);
					// DoEvents lets the selection change reach the editor before its controls are
					// searched.
					Application.DoEvents();
					ctlValueType ctl = (ctlValueType)c.Current.Controls.Find("ctlDefaultVal", true)[0];
					fronts[i] = ctl.Controls.OfType<RepPPField>().First(f => f.FieldDef.IsVisible).FieldName;
				}
				// DATATYPE 1 to 4 map in order to the bool, numeric, char and date fields.
				Assert.Equal(new[] { "DEFAULTVAL_BOOL", "DEFAULTVAL_NUM", "DEFAULTVAL_CHAR", "DEFAULTVAL_DATE" }, fronts);
				c.Editor.ListviewSB.SelectItem(1);
				Application.DoEvents();
				ctlValueType value = (ctlValueType)c.Current.Controls.Find("ctlDefaultVal", true)[0];
				// Text typed into the numeric editor must flow into the single DEFAULTVAL field of
				// the entry rowset.
				value.Controls.OfType<RepPPField>().First(f => f.FieldName == "DEFAULTVAL_NUM").InnerControl.Text = "42";
				// The check on ENTRYID turns a wrong current record into a null mismatch rather
				// than letting it pass.
				Assert.Equal("42", c.Field("ENTRYID") == "E2" ? c.App.RowsetDefs["P_TVENTRY"].FieldDefs["DEFAULTVAL"].Value : null);
				c.Card("ItemSave");
				Assert.Equal("42", c.Sql("SELECT DEFAULTVAL FROM PROTENTRY WHERE ENTRYID = 'E2'"));
			}
		}

		[Fact]
		public void AValueNotGivenForItsDataTypeRefusesTheSave()
		{
			using (Console c = new Console(Seed))
			{
				c.Select("Entries");
				// Switching E1 from bool to numeric leaves no numeric value, so the save is
				// refused with the message and the row keeps '1|F'.
				c.App.RowsetDefs["P_TVENTRY"].FieldDefs["DATATYPE"].Value = "2";
				c.Card("ItemSave");
				Assert.Equal(new[] { "A value of the data type is required" }, c.Messages);
				Assert.Equal("1|F", c.Sql("SELECT DATATYPE || '|' || DEFAULTVAL FROM PROTENTRY WHERE ENTRYID = 'E1'"));
				RepPPField num = Fld(c.Current, "fldDEFAULTVAL_NUM");
				// The numeric editor refuses letters; a digit string typed next makes the save
				// succeed as '2|42'.
				Assert.False(KeyAccepted(num, 'a'));
				num.InnerControl.Text = "42";
				c.Card("ItemSave");
				Assert.Equal("2|42", c.Sql("SELECT DATATYPE || '|' || DEFAULTVAL FROM PROTENTRY WHERE ENTRYID = 'E1'"));
				// Messages accumulates across saves, so it is emptied before the next refusal is
				// checked.
				c.Messages.Clear();
				// Going back to bool also needs a fresh value of that type, so the save is refused
				// again and the row stays '2|42'.
				c.App.RowsetDefs["P_TVENTRY"].FieldDefs["DATATYPE"].Value = "1";
				c.Card("ItemSave");
				Assert.Equal(new[] { "A value of the data type is required" }, c.Messages);
				Assert.Equal("2|42", c.Sql("SELECT DATATYPE || '|' || DEFAULTVAL FROM PROTENTRY WHERE ENTRYID = 'E1'"));
				((ComboBox)Fld(c.Current, "fldDEFAULTVAL_BOOL").InnerControl).SelectedIndex = 0;
				// Index 0 of the bool combo is written as 'T'.
				c.Card("ItemSave");
				Assert.Equal("1|T", c.Sql("SELECT DATATYPE || '|' || DEFAULTVAL FROM PROTENTRY WHERE ENTRYID = 'E1'"));
			}
		}

		/// <summary>Moves the first available item, then all, then all back, saving each time; same-named items of two systems are told apart.</summary>
		private static void MoveAndSave(string strNode, string strPicker, string strRowsTable, string strSameNamed, int iAll)
		{
			// The extra statement adds an item with the same id under SALES; iAll counts it, and
			// the moves must keep it apart from the PROTEC item.
			using (Console c = new Console(Seed.Concat(new[] { strSameNamed }).ToArray()))
			{
				c.Select(strNode);
				ctlItemPicker picker = (ctlItemPicker)c.Current.Controls.Find(strPicker, true)[0];
				// Only the first available item moves, so the save gives exactly one row.
				picker.lvwAvailable.Items[0].Selected = true;
				Console.Member<Button>(picker, "btnToSelected").PerformClick();
				c.Card("ItemSave");
				Assert.Equal("1", c.Sql("SELECT COUNT(*) FROM " + strRowsTable));
				picker = (ctlItemPicker)c.Current.Controls.Find(strPicker, true)[0];
				// One item left the available list, so iAll - 1 remain after the save.
				Assert.Equal(iAll - 1, picker.lvwAvailable.Items.Count);
				// Moving all and saving gives iAll rows, both same-named items included; moving
				// all back and saving leaves none.
				Console.Member<Button>(picker, "btnToSelectedAll").PerformClick();
				c.Card("ItemSave");
				Assert.Equal(iAll.ToString(), c.Sql("SELECT COUNT(*) FROM " + strRowsTable));
				picker = (ctlItemPicker)c.Current.Controls.Find(strPicker, true)[0];
				Console.Member<Button>(picker, "btnToAvailableAll").PerformClick();
				c.Card("ItemSave");
				Assert.Equal("0", c.Sql("SELECT COUNT(*) FROM " + strRowsTable));
			}
		}

		[Fact]
		public void RoleFunctionsArePickedAndSaved()
		{
			// 4 is the three seeded PROTEC functions plus SALES.F1.
			MoveAndSave("Roles", "ctlFunctions", "PROTROLEFUNC", "INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID) VALUES ('SALES', 'F1')", 4);
		}

		[Fact]
		public void RolePickerTellsEachMoveAndMovesTheItemAskedFromASortedList()
		{
			using (Console c = new Console(Seed.Concat(new[] { "INSERT INTO PROTFUNCTION (APPSYSTNAME, FUNCID) VALUES ('SALES', 'F1')" }).ToArray()))
			{
				c.Select("Roles");
				ctlItemPicker picker = (ctlItemPicker)c.Current.Controls.Find("ctlFunctions", true)[0];
				// Clicking column 1 sorts the available list, so the move by ID has to find
				// PROTEC.F1 by its key and not by position.
				Raise(picker.lvwAvailable, "OnColumnClick", new ColumnClickEventArgs(1));
				// FUNCKEY combines system and id, which tells PROTEC.F1 from SALES.F1; the moved
				// row must land at index 0 of the selected list.
				Assert.True(picker.MoveItemByID("PROTEC.F1", true, "FUNCKEY"));
				Assert.Equal("PROTEC.F1", picker.lvwSelected.Rowset.Fields["FUNCKEY"].GetValue(0, false));
				using (new SCDoubleSelectList(picker, false, false, null, null, false))
				{
					picker.lvwAvailable.Items[0].Selected = true;
					picker.lvwSelected.Items[0].Selected = true;
				}

				List<string> moves = new List<string>();
				// Each move event records its direction and the picker's moved keys joined by ';'.
				picker.PickerDataChanged += (sender, e) => moves.Add(e.Destination + " " + string.Join(";", picker.MovedDataKeys));
				List<bool> selectedItemsInfo = new List<bool>();
				// Records, only for calls from the selected list, the flag telling whether the
				// available list is meant.
				picker.PickerSetItemInfo += (object sender, bool bAvailableList, RepPP.Toolkit.Window.ListViewBase.SetItemInfoEventArgs e, ref bool bOverrided) =>
				{
					if (sender == picker.lvwSelected) selectedItemsInfo.Add(bAvailableList);
				};
				picker.AllowDoubleClickMoveItem = false;
				Console.Member<Button>(picker, "btnToSelectedAll").PerformClick();
				Console.Member<Button>(picker, "btnToAvailableAll").PerformClick();
				// Each move-all click raises exactly one event, in order of the clicks.
				Assert.Equal(new[] { "AvailableToSelected ~;0", "SelectedToAvailable ~;1" }, moves);
				Assert.NotEmpty(selectedItemsInfo);
				// Every item-info call from the selected list passed false.
				Assert.DoesNotContain(true, selectedItemsInfo);

				picker.lvwAvailable.Items[0].Selected = true;
				// With AllowDoubleClickMoveItem off, double-clicking an available item moves
				// nothing, so the selected list stays empty after the move-all back.
				Raise(picker.lvwAvailable, "OnDoubleClick", System.EventArgs.Empty);
				Assert.Empty(picker.lvwSelected.Items);
			}
		}

		[Fact]
		public void ProgramGroupProgramsArePickedAndSaved()
		{
			// 3 is P1 and P2 under PROTEC plus SALES.P1.
			MoveAndSave("Program groups", "ctlPrograms", "PROTPRGGRPPRG", "INSERT INTO PROTPROGRAM (SYSTID, PRGID) VALUES ('SALES', 'P1')", 3);
		}
	}
}
