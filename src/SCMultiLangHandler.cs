using System;
using System.Windows.Forms;

using RepPP;
using RepPP.Framework.Window;
using RepPP.Toolkit.Window;
using RepPP.Toolkit.Window.Ext;

using RepPPInternal;

namespace seltaLia
{
	/// <summary>
	/// Handles the defined, remaining and mandatory languages of a language rowset node.
	/// </summary>
	public class SCMultiLangHandler : IDisposable
	{
		private RepPP.Application m_app;
		private RepPP.RepPPField m_fldCtlDefinedLang;
		private RepPP.ChoiceList m_lstRemainingLang;
		private RepPP.ChoiceList m_lstMandatoryLang;
		private RepPP.Framework.Window.RowsetTreeDefNodeHandler m_rsNodeLanguage;
		/// <summary>
		/// Written by the before-command handler and read by the after-command handler for the same
		/// add.
		/// </summary>
		private string m_strNewLangCode;
		private RepPP.Framework.Window.RowsetTreeDefNodeHandler.LineSelectedEventHandler m_evLangLineSelected;
		private RepPP.Framework.Window.RowsetTreeDefNodeHandler.ExecuteCmdEventHandler m_evLangBeforeExecuteCmd;
		private RepPP.Framework.Window.RowsetTreeDefNodeHandler.ExecuteCmdEventHandler m_evLangAfterExecuteCmd;
		private EventHandler m_evDefLangSelectedIndexChanged;
		private string m_strLastLangDeleted;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Initializes the state of the control and hooks the language node events.
		/// </para>
		/// </remarks>
		public SCMultiLangHandler(RepPP.Application app, RepPP.Framework.Window.RowsetTreeDefNodeHandler rsNodeLanguage, RepPP.RepPPField fldCtlDefLang, RepPP.ChoiceList lstMandatoryLang)
		{
			// Not null checking needed.
			m_app = app;
			m_rsNodeLanguage = rsNodeLanguage;
			m_fldCtlDefinedLang = fldCtlDefLang;
			// Starts empty; BuildLangListV fills it from the rowset.
			m_fldCtlDefinedLang.FieldDef.ChoiceList.List = "";
			m_lstMandatoryLang = lstMandatoryLang;
			// Kept separate from the defined list because it feeds the add popup.
			m_lstRemainingLang = m_app.CreateChoiceList(RepPP.ChoiceType.eChoiceLanguage);

			this.m_evLangLineSelected = new RepPP.Framework.Window.RowsetTreeDefNodeHandler.LineSelectedEventHandler(OnLangLineSelected);
			m_rsNodeLanguage.LineSelected += this.m_evLangLineSelected;

			this.m_evDefLangSelectedIndexChanged = new EventHandler(OnDefLangSelectedIndexChanged );
			m_fldCtlDefinedLang.SelectedIndexChanged += this.m_evDefLangSelectedIndexChanged;

			this.m_evLangBeforeExecuteCmd = new RepPP.Framework.Window.RowsetTreeDefNodeHandler.ExecuteCmdEventHandler(OnLangBeforeExecuteCmd);
			m_rsNodeLanguage.BeforeExecuteCmd += this.m_evLangBeforeExecuteCmd;

			this.m_evLangAfterExecuteCmd = new RepPP.Framework.Window.RowsetTreeDefNodeHandler.ExecuteCmdEventHandler(OnLangAfterExecuteCmd);
			m_rsNodeLanguage.AfterExecuteCmd += this.m_evLangAfterExecuteCmd;

			m_strLastLangDeleted = "";
		}

		/// <summary>
		/// Dispose, releasing non-managed resources and events.
		/// </summary>
		public void Dispose()
		{
			// Each handler is nulled after removal, so a second Dispose call unhooks nothing
			// twice.
			if (this.m_evLangLineSelected != null)
			{
				m_rsNodeLanguage.LineSelected -= this.m_evLangLineSelected; 
				this.m_evLangLineSelected = null;
			}
			if (this.m_evDefLangSelectedIndexChanged != null)
			{
				m_fldCtlDefinedLang.SelectedIndexChanged -= this.m_evDefLangSelectedIndexChanged; 
				this.m_evDefLangSelectedIndexChanged = null;
			}
			if (this.m_evLangBeforeExecuteCmd != null)
			{
				m_rsNodeLanguage.BeforeExecuteCmd -= this.m_evLangBeforeExecuteCmd; 
				this.m_evLangBeforeExecuteCmd = null;
			}
			if (this.m_evLangAfterExecuteCmd != null)
			{
				m_rsNodeLanguage.AfterExecuteCmd -= this.m_evLangAfterExecuteCmd; 
				this.m_evLangAfterExecuteCmd = null;
			}
		}

		#region Module properties
		public string LastDeletedLanguage { get { return m_strLastLangDeleted; } }
		public RepPP.ChoiceList MandatoryLanguagesList { get { return m_lstMandatoryLang; } }
		#endregion

		#region Module methods
		/// <summary>
		/// Build Defined and Remaining languages lists.
		/// Visual version
		/// </summary>
		public void BuildLangListV()
		{
			// Deleted lines are included here, unlike during validation.
			BuildLangListv(m_fldCtlDefinedLang.FieldDef.ChoiceList, m_lstRemainingLang, /*bIgnoreDel*/false);
			SelectCurLangv();
		}

		/// <summary>
		/// Build Defined and Remaining languages lists.
		///		1. The Defined Language List is dinamically build with the languajes defined in the root Database node.
		///		2. The Remaining Language List is built with the languages defined in the root Database node adding the 
		///			General Language List to choose from.
		/// Visual version
		/// </summary>
		private void BuildLangListv(RepPP.ChoiceList lstDefinedLang, RepPP.ChoiceList lstRemainLang, bool bIgnoreDel)
		{
			RepPP.Rowset rowsetDbLanguage = m_rsNodeLanguage.Rowset; // This is the Database Language Rowset (See XML def).
			RepPP.FieldDef fldDbLanguage = m_rsNodeLanguage.RowsetTreeDefNode.RowsetDef.FieldDefs["LANGUE"]; // store the current logical language code.
			RepPP.ChoiceList lstDbLanguage = fldDbLanguage.ChoiceList ;

			// Build the Defined Language List in order to limit the Remaining Language List.
			lstDefinedLang.List = string.Empty;

			if (rowsetDbLanguage != null)
			{
				int iSelCurLine = rowsetDbLanguage.CurrentLine;

				for (int iLine = 0; iLine < rowsetDbLanguage.LineCount; iLine++)
				{
					// Selecting each line moves the rowset cursor, and fldDbLanguage.Value then
					// reads that line's LANGUE.
					rowsetDbLanguage.SelectLine(iLine, false, false);

					// With bIgnoreDel true, lines marked deleted are skipped, so validation does
					// not count languages pending deletion. The visual list still shows them.
					if (!bIgnoreDel || rowsetDbLanguage.LineState != LineState.eLineDeleted)
					{
						int iIdx = lstDbLanguage.FindCode(fldDbLanguage.Value);
						string strLanguageDesc = lstDbLanguage.GetDesc(iIdx);

						// The rowset line index is stored with each choice.
						lstDefinedLang.AddChoice(fldDbLanguage.Value, fldDbLanguage.Value, strLanguageDesc, iLine);
					}
				}
				// Puts the cursor back where it was before the loop. When there was no current
				// line (-1), it is left on the last line visited.
				if (iSelCurLine != -1 && iSelCurLine != rowsetDbLanguage.CurrentLine)
				{
					rowsetDbLanguage.SelectLine(iSelCurLine, false, false);
				}
			}

			// Build the Remaining Language List using the General Language information
			if (lstRemainLang != null)
			{
				lstRemainLang.List = lstDbLanguage.List;
				lstRemainLang.MergeFrom( MergeTypeWithSort.eResetCodeDescSortCodeDesc, lstDefinedLang);
			}
		}

		/// <summary>
		/// Synchronize the displayed current language with the current data.
		/// Visual version
		/// </summary>
		private void SelectCurLangv()
		{
			RepPP.FieldDef fldCurLanguage = m_rsNodeLanguage.RowsetTreeDefNode.RowsetDef.FieldDefs["LANGUE"]; // the current logical language code.

			// If the language is visible in the language control then select it.
			int iIdx = m_fldCtlDefinedLang.FieldDef.ChoiceList.FindCode(fldCurLanguage.Value);
			// -1 means the current LANGUE is not in the defined list yet, so nothing is selected.
			// The equality test avoids setting a value the control already holds.
			if (iIdx != -1 && m_fldCtlDefinedLang.FieldDef.Value != fldCurLanguage.Value)
			{
				m_fldCtlDefinedLang.FieldDef.SetValue(fldCurLanguage.Value, false, SetFieldOpt.eNoAskLostFocus);
			}
		}

		/// <summary>
		/// Checks that every mandatory language is defined.
		/// </summary>
		/// <returns>If the validation succesful.</returns>
		public bool ValidateLangInfoB()
		{
			bool bReturn = true;
			RepPP.Rowset rowsetDbLanguage = m_rsNodeLanguage.Rowset;

			int iSelectionPos = rowsetDbLanguage.CurrentLine;
			RepPP.ChoiceList lstMandatoryLang = m_app.CreateChoiceList(RepPP.ChoiceType.eChoiceLanguage, m_lstMandatoryLang.List);
			RepPP.ChoiceList lstCurLanguage = m_app.CreateChoiceList(RepPP.ChoiceType.eChoiceLanguage);
			BuildLangListv(lstCurLanguage, null, /*bIgnoreDel*/true);

			// Build the missing language string extracting begin and adding the current language.
			lstMandatoryLang.MergeFrom( MergeTypeWithSort.eResetCodeDescSortCodeDesc, lstCurLanguage);
			if (lstMandatoryLang.List != String.Empty)
			{
				bReturn = false;
				string strMissingLanguages = String.Empty;

				{
					for(int i = 0; i < lstMandatoryLang.Count; i++)
					{
						// Builds one lowercased description per line. For example, two missing
						// languages give "desc1\ndesc2\n".
						strMissingLanguages += lstMandatoryLang.GetDesc(i).ToLower() + "\n";
					}
				}

				string strMessage = m_app.GetAtomText("MISSING_LANGUAGES", AtomType.eDbAtomMessage);
				strMessage = m_app.Tool.FormatMessage(strMessage, strMissingLanguages);

				m_app.Errors.Add((int)0, ErrorLevel.eDbErrorLevelError, 
					strMessage, rowsetDbLanguage.RowsetDef.Name, ObjType.eNone, rowsetDbLanguage.RowsetDef);
			}

			// The saved line is reselected only when validation succeeds.
			if (bReturn && iSelectionPos >= 0)
			{
				rowsetDbLanguage.SelectLine(iSelectionPos);
			}

			return bReturn;
		}
		#endregion

		#region Events methods
		/// <summary>
		/// Synchronize the current language.
		/// </summary>
		/// <param name="sender">TVRowsetSB node.</param>
		/// <param name="e">Event args including Line Number.</param>
		private void OnLangLineSelected(object sender, RepPP.Framework.Window.RowsetTreeDefNodeHandler.LineSelectedEventArgs e)
		{
			// Valid only if database exists.
			if (m_rsNodeLanguage.Rowset != null)
			{
				SelectCurLangv();
			}
		}

		/// <summary>
		/// Find the selected language as the cur line in the related rowset.
		/// </summary>
		/// <param name="sender">Default language field control.</param>
		/// <param name="e">Standard args.</param>
		private void OnDefLangSelectedIndexChanged(object sender, EventArgs e)
		{
			RepPP.Rowset rowsetDbLanguage = m_rsNodeLanguage.Rowset;

			if (!m_fldCtlDefinedLang.FieldDef.IsNull)
			{
				// A return of 0 means the line was found and made current. Anything else throws.
				if (rowsetDbLanguage.FindValue(false, "LANGUE", m_fldCtlDefinedLang.FieldDef.Value) == 0)
				{
					m_rsNodeLanguage.RaiseAdjustState();
				}
				else
				{
					throw new ApplicationException("Error");
				}
			}
		}

		/// <summary>
		/// Event that inits all stuff (eg. Adds a line, delete a the selected line, etc).
		/// </summary>
		/// <param name="e">Command args.</param>
		/// <remarks>
		/// <para>Always call after insert commands in order to refresh all states.</para>
		/// </remarks>
		private void OnLangBeforeExecuteCmd(object sender, RepPP.Framework.Window.RowsetTreeDefNodeHandler.ExecuteCmdEventArgs e)
		{
			string strMsg;
			string strDefaultLang = string.Empty;

			switch (e.Cmd)
			{
				case sdToolbarCmd.eRecAppendOnSibling:
				case sdToolbarCmd.eRecAddOnChild:
					// Suggests the first mandatory language that is not yet defined. The
					// suggestion stays empty when all mandatory languages are defined.
					RepPP.ChoiceList lstCurLanguage = m_app.CreateChoiceList(RepPP.ChoiceType.eChoiceLanguage, m_lstMandatoryLang.List);
					lstCurLanguage.MergeFrom( MergeTypeWithSort.eResetCodeDescSortCodeDesc, m_fldCtlDefinedLang.FieldDef.ChoiceList);
					if (lstCurLanguage.Count > 0)
					{
						strDefaultLang = lstCurLanguage.GetCode(0);
					}
					
					m_strNewLangCode = m_lstRemainingLang.Popup(strDefaultLang, m_app.GetAtomText("TITLE_SELECT_LANGUAGE", AtomType.eDbAtomTitle), ChoiceCodeValueIndex.eChoiceCodeValueIsDesc);
					// An empty code from the popup cancels the add. Otherwise the code is kept for
					// OnLangAfterExecuteCmd to write into the new line.
					e.Cancel = (m_strNewLangCode == String.Empty);
					break;
				case sdToolbarCmd.eRecDeleteCurrentLn:

					// Language deletion is not allowed if the language has functions or roles associated with it
					if (m_lstMandatoryLang.FindCode(m_fldCtlDefinedLang.FieldDef.Value) != -1)
					{
						strMsg = m_app.GetAtomText("UNABLE_TO_DELETE_LANGUAGE", AtomType.eDbAtomMessage);
						MessageBox.Show(strMsg, "Rep++ Studio", MessageBoxButtons.OK);
						e.Cancel = true;
					}
					else
					{
						// Need to save
						m_strLastLangDeleted =  m_fldCtlDefinedLang.FieldDef.Value;
					}
					break;
			}
		}

		/// <summary>
		/// Event that inits all stuff (eg. Adds a line, delete a the selected line).
		/// </summary>
		/// <param name="e">Command args.</param>
		private void OnLangAfterExecuteCmd(object sender, RepPP.Framework.Window.RowsetTreeDefNodeHandler.ExecuteCmdEventArgs e)
		{
			switch (e.Cmd)
			{
				case sdToolbarCmd.eRecAppendOnSibling:
				case sdToolbarCmd.eRecAddOnChild:
				case sdToolbarCmd.eRecDeleteCurrentLn:
					// Set the Language Field information.
					RepPP.FieldDef fldLanguage = m_rsNodeLanguage.Rowset.RowsetDef.FieldDefs["LANGUE"];
					// Only add commands write the chosen code. After a delete, LANGUE is whatever
					// line is current. The list is rebuilt before the control is set, so the value
					// can be found among its choices.
					if (e.Cmd == sdToolbarCmd.eRecAppendOnSibling || e.Cmd == sdToolbarCmd.eRecAddOnChild)
					{
						fldLanguage.Value = m_strNewLangCode;
					}
					// Refresh Database Language List.
					BuildLangListV();

					// Refresh the Defined Default language
					m_fldCtlDefinedLang.FieldDef.SetValue(fldLanguage.Value, false, SetFieldOpt.eNoAskLostFocus);
					break;
			}
		}
		#endregion
	}
}
