/*
 * Edits one user as an editor child of type PROTE_USER, binding four fields and a security-entries
 * control. NewV asks for an id, refuses one that exists, and otherwise adds it and refreshes the
 * editor's list. OnDataRead keeps the password as read, and SaveV compares the field with that
 * value to decide whether the password must be confirmed before SaveWithSecurityEntries runs.
 */
using System;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// Editor of a user: its id, full name, password and language.
	/// </summary>
	public class frmSecEditorChildUser : frmSecEditorChildBase
	{
		#region Members
		private RepPPField fldUSRID;
		private RepPPField fldFULLNAME;
		private RepPPField fldPASSWORD;
		private RepPPField fldLANGUAGE;
		private ctlUserSecurityEntries ctlSecurityEntries;
		private RowsetTree m_rsTreeAllEntry;
		private string m_strReadPassword;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmSecEditorChildUser(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches)
			: base(app, frmEditor, selectionBufferUI, rowsetSelectionBuffer, switches, ProtEditorChildTypeE.PROTE_USER)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			fldUSRID = AddField("USRID");
			fldFULLNAME = AddField("FULLNAME");
			fldPASSWORD = AddField("PASSWORD");
			fldLANGUAGE = AddField("LANGUAGE");
			((TextBox)fldPASSWORD.InnerControl).UseSystemPasswordChar = true;
			SCUtil.GetSystemLangb(m_app.SystemName, fldLANGUAGE.FieldDef.ChoiceList);
			ctlSecurityEntries = AddSecurityEntries(ref m_rsTreeAllEntry);
		}

		/// <summary>
		/// New asks the user id; a user already defined is refused, another is added.
		/// </summary>
		public override void NewV()
		{
			string strUser = RepPP.Toolkit.Window.frmInput.Ask(Text, m_app.GetAtomText("lblNewUser", AtomType.Text), "");
			if (string.IsNullOrEmpty(strUser))
			{
				return;
			}
			if (SCUtil.IsUserAlreadyDefined(m_app.DataConnection, strUser))
			{
				m_app.Errors.Add(0, ErrorLevel.Warning, m_app.GetAtomText("errUserAlreadyDefined", AtomType.Error), Text, ObjType.None, null);
				return;
			}
			SCUtil.AddUserV(m_app, strUser, "");
			m_frmEditor.RefreshList(strUser.ToUpper());
		}

		/// <summary>
		/// A changed password is confirmed before the save.
		/// </summary>
		public override bool SaveV()
		{
			string strPassword = fldPASSWORD.FieldDef.Value;
			// For example, with "abc" read and "abc" saved, the check is skipped; with "abd" saved
			// on a modified form, CheckIsCorrectPassword runs, and a false answer returns false
			// without saving anything.
			if (IsModified && strPassword != m_strReadPassword && !frmValidPassword.CheckIsCorrectPassword(m_app, strPassword))
			{
				return false;
			}
			return SaveWithSecurityEntries(ctlSecurityEntries);
		}

		/// <summary>
		/// The user's assignments.
		/// </summary>
		protected override void OnDataRead()
		{
			m_strReadPassword = fldPASSWORD.FieldDef.Value;
			FillSecurityEntries(ctlSecurityEntries, m_rsTreeAllEntry, RowsetTree.Rowsets[1]);
		}
	}
}
