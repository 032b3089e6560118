/*
 * Runs a test host for the seltaLia security code: it needs four command-line arguments,
 * initialises a Rep++ application as the given user, prints each Security rights check for the
 * named system, section and module, then opens frmHost on the same application. frmHost binds a
 * combo field to a buffer rowset and hands that field and a language node to an
 * SCMultiLangHandler. Its buttons run the node's toolbar commands, show the validation result and
 * open the module security dialog. The Security object is disposed before the window starts, so
 * only the application and the three names reach the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;
using seltaLia;

namespace Host
{
	/// <summary>
	/// Does Rep++ Studio's part: opens the application as a user, prints the rights checks on a system, section and
	/// module, then shows the module security dialog and a language node handled by SCMultiLangHandler.
	/// </summary>
	public static class Program
	{
		/// <summary>Arguments: user system section module [connection].</summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// With fewer than four arguments the usage line is printed and Main returns before any
			// Application is created.
			if (args.Length < 4)
			{
				Console.WriteLine("usage: Host.exe USER SYSTEM SECTION MODULE [CONNECTION]");
				return;
			}
			string strSystem = args[1], strSection = args[2], strModule = args[3];
			RepPP.Application app = RepPP.Application.Create();
			// The fifth argument, when given, replaces "PROTEC" as the third Init argument;
			// args[0] is passed as the user.
			app.Init("PROTEC", "STUDIO", args.Length > 4 ? args[4] : "PROTEC", args[0], "", LanguageCode.English);
			// The using block disposes this Security object before Application.Run, so none of the
			// later window code uses it.
			using (seltaLia.Security security = new seltaLia.Security(app))
			{
				Print("IsRepUser", security.IsRepUser());
				Print("IsProtecUser", security.IsProtecUser());
				Print("IsUDAUser", security.IsUDAUser());
				Print("IsVCSControlled", security.IsVCSControlled(strSystem));
				Print("IsVCSAdmin", security.IsVCSAdmin(strSystem));
				Print("CanAdminAll", security.CanAdminAll());
				Print("CanCreateSys", security.CanCreateSys());
				Print("CanAdminSys", security.CanAdminSys(strSystem));
				Print("CanImportSys", security.CanImportSys(strSystem));
				Print("CanExportSys", security.CanExportSys(strSystem));
				Print("CanDeleteSys", security.CanDeleteSys(strSystem));
				Print("CanUpdateSys", security.CanUpdateSys(strSystem));
				Print("CanCreateSect", security.CanCreateSect(strSystem));
				Print("CanAdminSect", security.CanAdminSect(strSystem, strSection));
				Print("CanImportSect", security.CanImportSect(strSystem, strSection));
				Print("CanExportSect", security.CanExportSect(strSystem, strSection));
				Print("CanDeleteSect", security.CanDeleteSect(strSystem, strSection));
				Print("CanUpdateSect", security.CanUpdateSect(strSystem, strSection));
				Print("CanCreatePrg", security.CanCreatePrg(strSystem, strSection));
				Print("CanAdminPrg", security.CanAdminPrg(strSystem, strSection, strModule));
				Print("CanImportPrg", security.CanImportPrg(strSystem, strSection, strModule));
				Print("CanExportPrg", security.CanExportPrg(strSystem, strSection, strModule));
				Print("CanDeletePrg", security.CanDeletePrg(strSystem, strSection, strModule));
				Print("CanUpdatePrg", security.CanUpdatePrg(strSystem, strSection, strModule));
				Print("CanRenameComponent", security.CanRenameComponent("MOD"));
				Print("GetSectionCompatbility", security.GetSectionCompatbility(strSystem, strSection));
			}
			// Application.Run blocks until frmHost closes.
			System.Windows.Forms.Application.Run(new frmHost(app, strSystem, strSection, strModule));
		}

		/// <summary>
		/// String concatenation turns a null value into an empty text, so a null result prints as
		/// "Name: ".
		/// </summary>
		private static void Print(string strCheck, object value)
		{
			Console.WriteLine(strCheck + ": " + value);
		}
	}

	/// <summary>
	/// The host's window: the module security dialog, and a language node (defined, remaining, mandatory languages).
	/// </summary>
	public class frmHost : Form
	{
		public readonly RowsetTreeDefNodeHandler LanguageNode;
		public readonly SCMultiLangHandler LangHandler;
		public readonly RepPPField fldDefinedLang = new RepPPField();

		public frmHost(RepPP.Application app, string strSystem, string strSection, string strModule)
		{
			Text = "Rep++ Studio";
			ClientSize = new Size(408, 110);
			LanguageNode = new RowsetTreeDefNodeHandler(app.RowsetTreeDefs["P_LANGUAGES"].RowsetTrees.Create().RootRowset);
			// The buffer rowset is created here so that fldDefinedLang, which refers to it only by
			// the name "P_HOSTLANG", has a rowset of that name.
			app.RowsetDefs["P_HOSTLANG"].Rowsets.Create(RowsetType.rstBuffer);
			fldDefinedLang.RowsetName = "P_HOSTLANG";
			fldDefinedLang.FieldName = "DEFLANG";
			fldDefinedLang.ControlType = CtlType.ComboBox;
			fldDefinedLang.SetBounds(8, 8, 200, 21);
			// The handler gets the application, the language node, the combo field and a language
			// choice list built from the given string.
			LangHandler = new SCMultiLangHandler(app, LanguageNode, fldDefinedLang, app.CreateChoiceList(ChoiceType.eChoiceLanguage, "1=English"));
			LangHandler.BuildLangListV();
			Controls.Add(fldDefinedLang);
			// The first three buttons share row y=40 at x 8, 140 and 272; each is 128 wide,
			// leaving 4-pixel gaps and ending at 400 inside the 408-wide client area.
			AddButton("Add language", 8, (s, e) => LanguageNode.ExecuteCmd(sdToolbarCmd.eRecAppendOnSibling));
			AddButton("Delete language", 140, (s, e) => LanguageNode.ExecuteCmd(sdToolbarCmd.eRecDeleteCurrentLn));
			AddButton("Validate", 272, (s, e) => MessageBox.Show(LangHandler.ValidateLangInfoB().ToString(), Text));
			// AddButton always places at y=40, so the returned button's Top is set to 72
			// afterwards, putting it on a second row under "Add language".
			AddButton("Module security...", 8, (s, e) =>
			{
				// Each click builds a new dialog, shows it modally with frmHost as owner, and
				// disposes it when ShowDialog returns.
				using (frmSecurity dlg = new frmSecurity(app, strSystem, strSection, strModule, SecurityEdit.TypeE.Module))
				{
					dlg.StartPosition = FormStartPosition.CenterScreen;
					dlg.ShowDialog(this);
				}
			}).Top = 72;
		}

		private Button AddButton(string strText, int iLeft, EventHandler onClick)
		{
			Button btn = new Button { Text = strText, Location = new Point(iLeft, 40), Width = 128 };
			btn.Click += onClick;
			Controls.Add(btn);
			return btn;
		}
	}
}
