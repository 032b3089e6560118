/*
 * Lets the user pick up to four search criteria, each a type and a value, and lists the matching
 * assignment rows. The criteria live in the EntryCriterias buffer rowset, which is bound to the
 * four criteria controls; changing a type rebuilds that slot's value control and its choice list.
 * A search turns the filled slots into a WHERE clause of LIKE tests and first runs a count query
 * to size the progress bar. It then fetches the rows on a background thread, which marshals
 * progress and completion back to the UI thread, and the list view is refilled at the end.
 * m_threadWorker and m_bCancel are shared between the UI thread and that worker. Through
 * IUIConfiguration and ListviewRes, the form saves and restores column visibility, criteria types
 * and column layout; LoadState ends by filling the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using RepPP.WindowToolkit;
using RepPP.WindowToolkit.EntryReplication;
using Microsoft.Win32;
using RepPP;
using RepPP.About;
using RepPP.Toolkit.Window;
using RepPP.Toolkit.Window.Ext;
using RepPP.Toolkit;
using System.Threading;
using RepPP.HtmlReportPreview;
using System.Runtime.InteropServices;
namespace seltaLia.AssignmentFinder
{
	public partial class frmAssignFinder : Form, IUIConfiguration
	{
		// The Maximum number of criterias the user interface can handle in one refresh
		private const int MAX_CRITERIA = 4;

		/// <summary>
		/// Source of rowset definitions, atom texts and the data connection. Its DbAfterReadLine
		/// event is hooked in the constructor and unhooked in Dispose.
		/// </summary>
		private RepPP.Application m_app;
		private RepPP.RowsetTree m_rstAssignProp;
		/// <summary>
		/// Holds the Criteria1..4 type fields and the CriteriaValue1..4 value fields that the
		/// criteria controls are bound to.
		/// </summary>
		private RepPP.Rowset m_rsCriterias;
		/// <summary>
		/// Result rowset. It is filled by DoWork and displayed by lvSearchRes.
		/// </summary>
		private RepPP.Rowset m_rsSearchRes;
	
		/// <summary>
		/// Choice-list text cached per criteria type, indexed by (int)CriteriaTypeE. The ten slots
		/// cover SystemId (0) through StationId (9).
		/// </summary>
		private string[] m_arrCacheChoiceList;

		/// <summary>
		/// Set by CancelSearch on the UI thread and polled by DoWork. DoWork resets it to false at
		/// the start of every search.
		/// </summary>
		private bool m_bCancel;
		private BarControlTextTranslator m_translator;

		/// <summary>
		/// True only while FillSearchRes rebuilds the list, so that SaveResultCfg does not save the
		/// column events the rebuild itself fires.
		/// </summary>
		private bool m_bFillSearch;

		/// <summary>
		/// Optional, so every use of this field checks it for null first.
		/// </summary>
		private UIConfigurationHelper m_configHelper;

		/// <summary>
		/// Non-null while a search thread runs. ExecuteSearch will not start a second search,
		/// DoWork clears the field when it finishes, and FormClosing waits for it to become null.
		/// </summary>
		private Thread m_threadWorker;

		/// <summary>
		/// These values are stored as integers in the CriteriaN fields and used as indexes into
		/// m_arrCacheChoiceList. MaxCriteriaType (10) has no case in GetColNameFromCriteria, which
		/// throws for it.
		/// </summary>
		public enum CriteriaTypeE
		{
		    SystemId,
		    EntryId,
		    RoleId,
		    UsrId,
		    UsrGrpId,
		    PrgId,
		    PrgGrpId,
		    UsrContext,
		    OrganizationId,
		    StationId,
		    MaxCriteriaType
		}


		/// <summary>
		/// m_app must be non-null because it is dereferenced here. InitializeComponent runs first
		/// so the image list and menu items exist, and InitRowsets runs last so m_rsCriterias
		/// exists before the chained constructor uses it.
		/// </summary>
		public frmAssignFinder(RepPP.Application app, RepPP.Toolkit.Window.UIConfigurationHelper helper)
		{
			InitializeComponent();
			m_arrCacheChoiceList = new string[10];
			ImageList.ImageCollection imgCollection = imgListGeneral.Images;
			printToolStripMenuItem.Image = imgCollection["Print"];
			editAssignToolStripMenuItem.Image = imgCollection["Properties"];
			
			this.m_bFillSearch = false;
			this.m_app = app;
			this.m_configHelper = helper;

			if(this.m_configHelper != null)
			{
				// Attaches and registers the form so the helper can later call LoadState and
				// SaveState on it.
				m_configHelper.AttachedForm = this;
				m_configHelper.RegisterForm(this);
			}

			// Default-fills ASSIGNENTRYTYPE on each line read into the result rowset.
			this.m_app.DbAfterReadLine += m_app_DbAfterReadLine;
			TranslateForm();

			InitRowsets();
		}

		/// <summary>
		/// Preloads criteria slots from column-name keys and string values. Example: {"USRID":
		/// "ADM%"} sets Criteria1 to UsrId (3) and CriteriaValue1 to "ADM%". Slots are filled in
		/// the Hashtable's enumeration order. An unknown key throws NotImplementedException, a
		/// non-string value throws InvalidCastException, and more than four keys throw.
		/// </summary>
		public frmAssignFinder(Hashtable arrFldCriteria, RepPP.Application app, RepPP.Toolkit.Window.UIConfigurationHelper helper)
		    : this(app, helper)
		{
		    if(arrFldCriteria.Count > 0)
		    {
		        if(arrFldCriteria.Count > MAX_CRITERIA)
		        {
		            throw new Exception("We can't have more criteria than User Interface criterias can support");
		        }
		        
		        int iCur = 0;
		        foreach(string strKey in arrFldCriteria.Keys)
		        {
		            string strFieldCriteria = GetCriteriaFieldName(iCur);
		            string strFieldValue = GetCriteriaValueFieldName(iCur);
		            Field fldDefCriteria = m_rsCriterias.Fields[strFieldCriteria];
		            Field fldDefCriteriaValue = m_rsCriterias.Fields[strFieldValue];
		            
		            // Stores the enum's integer, which GetCriteriaFromField later casts back to
		            // the type.
		            fldDefCriteria.ValueAsInt = (int)GetCriteriaFromColName(strKey);
		            fldDefCriteriaValue.Value = (string)arrFldCriteria[strKey];
		            
		            iCur++;
		        }
		    }
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Unhooked so the application no longer calls into this disposed form.
				m_app.DbAfterReadLine -= m_app_DbAfterReadLine;
				if(components != null)
				{
					components.Dispose();
				}

				if(m_rsCriterias != null)
				{
					m_rsCriterias.Dispose();
					// The rowset fields are nulled after disposal so a second Dispose call skips
					// them.
					m_rsCriterias = null;
				}

				if(m_rsSearchRes != null)
				{
					m_rsSearchRes.Dispose();
					m_rsSearchRes = null;
				}
				
				if(m_rstAssignProp != null)
				{
					m_rstAssignProp.Dispose();
					m_rstAssignProp = null;
				}
			}

			base.Dispose(disposing);
		}

		private void TranslateForm()
		{
			// Covers the text groups of this form, of the two dialogs it opens (which receive this
			// translator) and of a common group.
			m_translator = new BarControlTextTranslator(m_app, new string[]{"frmAssignFinder", "frmSelectCol", "frmAssignProperties", "txtfrmProtecCommon"});
			m_translator.TranslateControl(this);
		}

		private void InitRowsets()
		{
			// The criteria rowset is a buffer backing the bound controls, and the results rowset
			// is of list-view type for lvSearchRes.
			this.m_rsCriterias = m_app.RowsetDefs["EntryCriterias"].Rowsets.Create(RowsetType.rstBuffer);
			this.m_rsSearchRes = m_app.RowsetDefs["SearchEntryRes"].Rowsets.Create(RowsetType.rstListView);
		}

		/// <summary>
		/// Rebinds the list to the result rowset, reapplies the saved column layout, fills the list
		/// and enables Edit and Print only when rows exist. The finally block resets m_bFillSearch
		/// and the cursor even if the fill throws.
		/// </summary>
		private void FillSearchRes()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				m_bFillSearch = true;
				lvSearchRes.Clear();

				// Clearing RowsetDef first makes the next assignment a change even when it is the
				// same definition, for example after frmSelectCol has changed column visibility.
				lvSearchRes.RowsetDef = null;
				lvSearchRes.RowsetDef = m_rsSearchRes.RowsetDef;
				lvSearchRes.Rowset = m_rsSearchRes;

				if(m_configHelper != null)
				{
					// ListviewRes.LoadState restores sort, widths and order before the rows are
					// loaded.
					m_configHelper.LoadControlState(m_configHelper.FindFormNode(this), lvSearchRes);
				}

				lvSearchRes.Fill(m_rsSearchRes, true);
				if(m_rsSearchRes.LineCount != 0)
				{
					// The first row is selected so Edit can act on it at once.
					lvSearchRes.SelectItem(0);
					editAssignToolStripMenuItem.Enabled = true;
					printToolStripMenuItem.Enabled = true;
				}
				else
				{
				    editAssignToolStripMenuItem.Enabled = false;
					printToolStripMenuItem.Enabled = false;

				}
			}
			finally
			{
				m_bFillSearch = false;
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// A stored integer outside 0–9 produces an enum value with no name. BuildControlType
		/// treats it as an edit box, and BuildValueList would index past the cache array.
		/// </summary>
		private CriteriaTypeE GetCriteriaFromField(Field fldCriteria)
		{
		    // The criteria type are based on the position hold in the ChoiceDef file
		    return (CriteriaTypeE)fldCriteria.ValueAsInt.Value;
		}

		/// <summary>
		/// Id-type criteria get an auto-complete combo. UsrContext, StationId and any other value
		/// get a plain edit box. The control type is only reassigned when it actually changes.
		/// </summary>
		private void BuildControlType(Field fldCriteria, RepPPField fldCtrl)
		{
		    CriteriaTypeE eCriteria = GetCriteriaFromField(fldCriteria);
		    CtlType eType;
		    switch(eCriteria)
		    {
		        case CriteriaTypeE.SystemId:
		        case CriteriaTypeE.EntryId:
		        case CriteriaTypeE.RoleId:
		        case CriteriaTypeE.UsrId:
		        case CriteriaTypeE.UsrGrpId:
		        case CriteriaTypeE.PrgId:
		        case CriteriaTypeE.PrgGrpId:
		        case CriteriaTypeE.OrganizationId:
		            eType = CtlType.ctlAutoComplCombo;
		            break;
		        case CriteriaTypeE.UsrContext:
		        default:
		            eType = CtlType.ctlEdit;
		            break;
		    }

		    if(fldCtrl.ControlType != eType)
		    {
		        fldCtrl.ControlType = eType;
		    }
		}

		/// <summary>
		/// Fills the value field's choice list from the database the first time a criteria type is
		/// used, then from the cache on later uses. Example: the first UsrId pick runs the
		/// SelectUserChoiceList atom and stores the list in slot 3, and a later UsrId pick in any
		/// row copies slot 3 without querying. An empty cached string counts as not cached, so an
		/// empty result is queried again next time.
		/// </summary>
		private void BuildValueList(Field fldCriteria, FieldDef fldDefComboBox)
		{
		    ChoiceList choiceList = fldDefComboBox.ChoiceList;
		    CriteriaTypeE eCriteria = GetCriteriaFromField(fldCriteria);
		    string strChoiceParam;

		    string strCachedValue = m_arrCacheChoiceList[(int)eCriteria];
		    if(string.IsNullOrEmpty(strCachedValue))
		    {
		        
		        switch(eCriteria)
		        {
		            case CriteriaTypeE.SystemId:
		                strChoiceParam = "SelectSystemsChoiceList";
		                break;
		            case CriteriaTypeE.EntryId:
		                strChoiceParam = "SelectEntryChoiceList";
		                break;
		            case CriteriaTypeE.RoleId:
		                strChoiceParam = "SelectRoleChoiceList";
		                break;
		            case CriteriaTypeE.UsrId:
		                strChoiceParam = "SelectUserChoiceList";
		                break;
		            case CriteriaTypeE.UsrGrpId:
		                strChoiceParam = "SelectUserGroupChoiceList";
		                break;
		            case CriteriaTypeE.PrgId:
		                strChoiceParam = "SelectProgramChoiceList";
		                break;
		            case CriteriaTypeE.PrgGrpId:
		                strChoiceParam = "SelectPrgGroupChoiceList";
		                break;
		            case CriteriaTypeE.OrganizationId:
		                strChoiceParam = "SelectCompaniesChoiceList";
		                break;
		            default:
		                strChoiceParam = string.Empty;
		                break;
		        }

                // UsrContext and StationId have no choice query, so that value field keeps
                // whatever list it held before and nothing is cached.
                if(strChoiceParam != string.Empty)
                {
                    choiceList.BuildFromDb(m_app.GetAtomText(strChoiceParam, AtomType.Atom));
                    m_arrCacheChoiceList[(int)eCriteria] = choiceList.List;
                }
		    }
		    else
		    {
                choiceList.List = strCachedValue;
		    }
		}

		/// <summary>
		/// Used by the Hashtable constructor; matching is exact and case-sensitive. It is not the
		/// inverse of GetColNameFromCriteria: RoleId maps to ENTRYID, which maps back to EntryId.
		/// </summary>
		private CriteriaTypeE GetCriteriaFromColName(string strColumnName)
		{
		    CriteriaTypeE eType;
		    
		    switch(strColumnName)
		    {
		        case "ENTRYSYSTID": // Column name in Atomsdf
		            eType = CriteriaTypeE.SystemId;
		            break;
		        case "ENTRYID":     // Column name in Atomsdf
		            eType = CriteriaTypeE.EntryId;
		            break;
                case "ROLEID":      // Column name in Atomsdf
		            eType = CriteriaTypeE.RoleId;
		            break;
                case "USRID":       // Column name in Atomsdf
		            eType = CriteriaTypeE.UsrId;
		            break;
                case "USRGRPID":    // Column name in Atomsdf
		            eType = CriteriaTypeE.UsrGrpId;
		            break;
                case "PRGID":       // Column name in Atomsdf
		            eType = CriteriaTypeE.PrgId;
		            break;
                case "PRGGRPID":    // Column name in Atomsdf
		            eType = CriteriaTypeE.PrgGrpId;
		            break;
                case "USERCONTEXT":    // Column name in Atomsdf
		            eType = CriteriaTypeE.UsrContext;
		            break;
                case "COMPID":         // Column name in Atomsdf
		            eType = CriteriaTypeE.OrganizationId;
		            break;
                case "STATIONID":      // Column name in Atomsdf
		            eType = CriteriaTypeE.StationId;
		            break;
                default:
                    throw new NotImplementedException("This Criteria is not implemented !");
		    }

		    return eType;
		}

		/// <summary>
		/// Gives the column the WHERE clause filters on. Group and role types share their member's
		/// column, so UsrGrpId filters USRID, RoleId filters ENTRYID and PrgGrpId filters PRGID.
		/// </summary>
		private string GetColNameFromCriteria(CriteriaTypeE eCriteria)
		{
		    string strColName;
		    
		    switch(eCriteria)
		    {
		        case CriteriaTypeE.SystemId:        // Column name in Atomsdf
		            strColName = "ENTRYSYSTID";
		            break;
		        case CriteriaTypeE.EntryId:         // Column name in Atomsdf
		        case CriteriaTypeE.RoleId:          // Column name in Atomsdf
		            strColName = "ENTRYID";
		            break;
		        case CriteriaTypeE.UsrId:           // Column name in Atomsdf
		        case CriteriaTypeE.UsrGrpId:        // Column name in Atomsdf
		            strColName = "USRID";
		            break;
		        case CriteriaTypeE.PrgId:           // Column name in Atomsdf
		        case CriteriaTypeE.PrgGrpId:        // Column name in Atomsdf
		            strColName = "PRGID";
		            break;
		        case CriteriaTypeE.UsrContext:      // Column name in Atomsdf
		            strColName = "USERCONTEXT";
		            break;
		        case CriteriaTypeE.OrganizationId:  // Column name in Atomsdf
		            strColName = "COMPID";
		            break;
		        case CriteriaTypeE.StationId:       // Column name in Atomsdf
		            strColName = "STATIONID";
		            break;
                default:
                    throw new NotImplementedException("This Criteria is not implemented !");
		    }

		    return strColName;
		}

		private string GetCriteriaFieldName(int iCriteria)
		{
		    // Slot indexes are 0-based and field names 1-based, so slot 0 becomes "Criteria1".
		    return string.Format("Criteria{0}", iCriteria+1);
		}

		private string GetCriteriaValueFieldName(int iCriteria)
		{
		    return string.Format("CriteriaValue{0}", iCriteria+1);
		}

		/// <summary>
		/// Returns [column, value] pairs for slots whose type and value are both set, skipping the
		/// rest. Example: slot 1 UsrId/"ADM%", slot 2 empty, slot 3 PrgId/"P%" gives
		/// [["USRID","ADM%"],["PRGID","P%"]].
		/// </summary>
		private List<string[]> GetCriterias()
		{
            List<string[]> lstCriteria = new List<string[]>(MAX_CRITERIA);

            for(int iCur = 0; iCur < MAX_CRITERIA; iCur++)
            {
                string strFieldCriteria = GetCriteriaFieldName(iCur);
                string strFieldValue = GetCriteriaValueFieldName(iCur);
                Field fldDefCriteria = m_rsCriterias.Fields[strFieldCriteria];
                Field fldDefCriteriaValue = m_rsCriterias.Fields[strFieldValue];
                
                if(fldDefCriteria != null && fldDefCriteriaValue != null && !fldDefCriteria.IsNull() && !fldDefCriteriaValue.IsNull())
                {
                    string[] arrCriteria = new string[2] {GetColNameFromCriteria((CriteriaTypeE)fldDefCriteria.ValueAsInt.Value), fldDefCriteriaValue.Value};
                    lstCriteria.Add(arrCriteria);
                }
            }

            return lstCriteria;
		}

		/// <summary>
		/// Runs the GetAssignationCount atom query with the WHERE clause appended. It returns true
		/// only when execution succeeds, the first fetch succeeds and column 0 parses as an int;
		/// otherwise iSearchCount stays at -1.
		/// </summary>
		private bool GetSearchFound(string strWhereClause, out int iSearchCount)
		{
		    bool bResult = false;
		    string strSqlQuery;

		    iSearchCount = -1;

            strSqlQuery = m_app.GetAtomText("GetAssignationCount", AtomType.Atom);
            // A space is added so the clause does not run into the end of the atom's SQL.
            strSqlQuery = (string.IsNullOrEmpty(strWhereClause))?strSqlQuery:strSqlQuery + " " + strWhereClause;

		    using(SqlCommand cmd = m_app.DataConnection.SqlCommands.Open(strSqlQuery))
		    {
                SqlCursor sqlcur = null;

                if(cmd.Execute(ref sqlcur) == (int)ErrorCode.KO_OK)
                {
                    using(sqlcur)
                    {
                        if(sqlcur.Fetch() == (int)ErrorCode.KO_OK && int.TryParse(sqlcur.GetColumnValue(0), out iSearchCount))
                        {
                            bResult = true;
                        }
                    }
                }
		    }
		    
		    return bResult;
		}

		/// <summary>
		/// Runs on the UI thread. Conditions are joined with AND and single quotes are doubled.
		/// Example: USRID "O'B%" and PRGID "P1" give "WHERE USRID like 'O''B%' AND PRGID like
		/// 'P1'". Because values are used as LIKE patterns, % and _ typed by the user act as
		/// wildcards.
		/// </summary>
		private void ExecuteSearch()
		{
		    // If we already launch one search, we won't execute another one before
		    if(m_threadWorker == null)
		    {
		        string strInnerSql = null;
		        string strRowsetSql = null;
                List<string[]> lstCriteria;
                string strWhereClause = string.Empty;
                

		    
        		lstCriteria = GetCriterias();
        		if(lstCriteria.Count > 0)
        		{
        		    foreach(string[] arrCriteria in lstCriteria)
        		    {
        		        // A null value formats as an empty string, giving like ''.
        		        string strValue = arrCriteria[1] == null ? null : arrCriteria[1].Replace("'", "''");
        		        strWhereClause += strWhereClause == string.Empty?
        		                            string.Format("WHERE {0} like '{1}'", arrCriteria[0], strValue):
        		                            string.Format(" AND {0} like '{1}'", arrCriteria[0], strValue);
        		    }
        		}

        		// Il faut identifier le nombre d'enregistrement avant de commencer à executer la requete
        		int iSearchCount;
        		// If the count fails, an error box is shown and no thread is started.
        		if(GetSearchFound(strWhereClause, out iSearchCount))
        		{

            		// Build the Query
            		m_rsSearchRes.RowsetDef.BuildSqlCommand(string.Empty, ref strRowsetSql, ref strInnerSql, ref strInnerSql, ref strInnerSql);

            		// SetSqlWhere places the clause into the SQL the rowset definition generated;
            		// with no criteria the query runs unfiltered.
            		if(!string.IsNullOrEmpty(strWhereClause))
            		{
            		    strRowsetSql = m_app.Tool.SetSqlWhere(strRowsetSql, strWhereClause);
            		}

            		// Initilisation of the progress bar state
            		tsProgress.Value = 0;
            		tsProgress.Step = 1;
            		// The maximum is the row count, but OnSearchProgress steps once per
            		// FetchLinesFromDb call in DoWork.
            		tsProgress.Maximum = iSearchCount;
            		tsInfos.Text = string.Empty;

            		// Make Progress bar visible and allow to be stop
            		tsProgress.Visible = true;
            		tsCancel.Visible = true;

            		// Launch a background thread in order to allow the Cancel button to work
            		m_threadWorker = new Thread(DoWork);
            		// As a background thread, the worker does not keep the process alive once the
            		// foreground threads end.
            		m_threadWorker.IsBackground = true;
            		// The SQL is passed as the thread parameter. m_threadWorker is set before
            		// Start, so a second click is ignored.
            		m_threadWorker.Start(strRowsetSql);
        		}
        		else
        		{
		            MessageBox.Show(m_app.GetAtomText("errUnableToPerformSearch", AtomType.Error), m_app.GetAtomText("txtPrgTitle", AtomType.Text));
        		}
		    }
		}

		/// <summary>
		/// Fills each slot whose type is null with the next default, in the order UsrGrpId,
		/// EntryId, SystemId, PrgId. With four slots and four defaults the list cannot run out.
		/// Example: slot 1 restored as RoleId and the others null gives slot 2 UsrGrpId, slot 3
		/// EntryId and slot 4 SystemId, leaving PrgId unused. Defaults may repeat a type that was
		/// already restored.
		/// </summary>
		private void InitDefaultCriterias()
		{
		    List<CriteriaTypeE> lstPreInitCriteria = new List<CriteriaTypeE>(MAX_CRITERIA);
		    lstPreInitCriteria.AddRange(new CriteriaTypeE[] {CriteriaTypeE.UsrGrpId, CriteriaTypeE.EntryId, CriteriaTypeE.SystemId, CriteriaTypeE.PrgId});
		    for(int iCur = 0; iCur < MAX_CRITERIA; iCur++)
		    {
		        Field fldDefCriteria = m_rsCriterias.Fields[GetCriteriaFieldName(iCur)];
		        FieldDef fldCtrl = m_rsCriterias.Fields[GetCriteriaValueFieldName(iCur)].FieldDef;
		        
		        if(fldDefCriteria != null && fldDefCriteria.IsNull())
		        {
		            fldDefCriteria.ValueAsInt = (int)lstPreInitCriteria[0];

		            RepPPField ctlValue = GetCtrlValueByFieldDef(fldCtrl);
		            if(ctlValue == null)
		            {
		                throw new Exception("Unable to find control bound to the field: " + fldCtrl.Name);
		            }
		            
		            BuildControlType(fldDefCriteria, ctlValue);
		            BuildValueList(fldDefCriteria, fldCtrl);
		            
		            // Removing the consumed default makes index 0 point at the next one.
		            lstPreInitCriteria.RemoveAt(0);

		        }
		    }
		}

		/// <summary>
		/// Depth-first search through the control tree for the first RepPPField whose FieldDef
		/// equals the given one. Child controls are searched even when the parent is itself a
		/// RepPPField, and null is returned when nothing matches.
		/// </summary>
		private RepPPField GetCtrlValue(Control.ControlCollection arrCtrls, FieldDef fldDef)
		{
		    RepPPField retCtrl = null;

		    foreach(Control ctrl in arrCtrls)
		    {
		        if(ctrl is RepPPField)
		        {
		            if(((RepPPField)ctrl).FieldDef.Equals(fldDef))
		            {
		                retCtrl = ((RepPPField)ctrl);
		                break;
		            }
		        }
		        
		        if(ctrl.Controls.Count != 0)
		        {
		            retCtrl = GetCtrlValue(ctrl.Controls, fldDef);
		            if(retCtrl != null)
		            {
		                break;
		            }
		        }
		    }

		    return retCtrl;
		}

		private RepPPField GetCtrlValueByFieldDef(FieldDef fldDef)
		{
		    // Starts at the form, so value controls nested in pnlCriteriaN inside flowLayoutPnl
		    // are found.
		    return GetCtrlValue(this.Controls, fldDef);
		}

		#region IUIConfiguration Members

		/// <summary>
		/// Called by the configuration helper with this form's node. It restores column visibility,
		/// then the saved criteria types, then defaults for slots still empty, and finally fills
		/// the list, which also restores the column layout. Attributes naming unknown columns are
		/// ignored.
		/// </summary>
		public void LoadState(RepPP.Toolkit.Window.UIConfigurationHelper helper, System.Xml.XmlNode node)
		{
		    // Extract back the Sort columns conf
		    FieldDefs fldDefsCol = m_rsSearchRes.RowsetDef.FieldDefs;
		    FieldDef fldDef;
		    FieldDef fldDefCrit;
		    Field fldCrit;
		    RepPPField ctrlValue;

		    XmlNode nodeRes = helper.FindNode(node, "ResultColumnVisible");
		    foreach(XmlAttribute attr in nodeRes.Attributes)
		    {
		        fldDef = fldDefsCol[attr.Name];
		        if(fldDef != null)
		        {
    		        // The column's current visibility is used as the fallback.
    		        bool bValue = helper.GetNodeAttribute(nodeRes, fldDef.Name, fldDef.IsVisible);
    		        if(fldDef.IsVisible != bValue)
    		        {
    		            fldDef.IsVisible = bValue;
    		        }
		        }
		    }

		    XmlNode nodeCriterias = helper.FindNode(node, "Criterias");

		    for(int iCur = 0; iCur < MAX_CRITERIA; iCur++)
		    {
		        string strField = GetCriteriaFieldName(iCur);
		        fldCrit = m_rsCriterias.Fields[strField];
		        if(fldCrit != null)
		        {
		            string strValue = helper.GetNodeAttribute(nodeCriterias, strField);
		            if(!string.IsNullOrEmpty(strValue))
		            {
		                // A type already preset by the Hashtable constructor takes precedence over
		                // the saved one, but the slot's control type and value list are still
		                // rebuilt below.
		                if(fldCrit.IsNull())
		                {
		                    fldCrit.Value = strValue;
		                }
		                
		                
                        fldDefCrit = m_rsCriterias.Fields[GetCriteriaValueFieldName(iCur)].FieldDef;
    		            ctrlValue = GetCtrlValueByFieldDef(fldDefCrit);
    		            if(ctrlValue == null)
    		            {
    		                throw new Exception("Unable to find control bound to the field: " + fldDefCrit.Name);
    		            }

                        BuildControlType(fldCrit, ctrlValue);
                        BuildValueList(fldCrit, fldDefCrit);
                        
		            }
		        }   
		    }

		    // This runs after restoring, so defaults only fill slots that are still null.
		    InitDefaultCriterias();
		    
		    FillSearchRes();
		}

		/// <summary>
		/// Writes the visibility of every result column and each slot's criteria type. The typed
		/// criteria values are not saved.
		/// </summary>
		public void SaveState(RepPP.Toolkit.Window.UIConfigurationHelper helper, System.Xml.XmlNode node)
		{
		    // Record the visibility of each colum
		    FieldDefs fldDefsCol = m_rsSearchRes.RowsetDef.FieldDefs;
		    Field fldCrit;

		    XmlNode nodeRes = helper.FindNode(node, "ResultColumnVisible");
		    foreach(FieldDef fldDef in fldDefsCol)
		    {
			    helper.SetNodeAttribute(nodeRes, fldDef.Name, fldDef.IsVisible);
		    }

		    XmlNode nodeCriterias = helper.FindNode(node, "Criterias");
		    for(int iCur = 0; iCur < MAX_CRITERIA; iCur++)
		    {
		        string strField = GetCriteriaFieldName(iCur);
		        fldCrit = m_rsCriterias.Fields[strField];
		        if(fldCrit != null)
		        {
		            helper.SetNodeAttribute(nodeCriterias, strField, fldCrit.Value);
		        }
		    }
		}

		#endregion

		#region Events manager

		/// <summary>
		/// Saves lvSearchRes through ListviewRes.SaveState (sort column, direction, widths and
		/// order) under the form's node. It is skipped without a helper or while FillSearchRes
		/// runs.
		/// </summary>
		private void SaveResultCfg()
		{
		    if(m_configHelper != null && !m_bFillSearch)
		    {
		        m_configHelper.SaveControlState(m_configHelper.FindFormNode(this), lvSearchRes);
		    }
		}

		/// <summary>
		/// After default handling, catches the end of a header drag. By header-control convention a
		/// Result of 1 cancels the drag. It saves only when the order mask is set and the item's
		/// new order differs from its index.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
		    base.WndProc(ref m);

		    if(m.Msg == (int)Win32.WM.NOTIFY)
		    {
      		  	Win32.NMHEADER nmHdr = (Win32.NMHEADER)m.GetLParam(typeof(Win32.NMHEADER));

		        if(nmHdr.hdr.code == Win32.LVNotification.HDN_ENDDRAG && m.Result != new IntPtr(1))
		        {
		            Win32.HDITEM hditem = (Win32.HDITEM)Marshal.PtrToStructure(nmHdr.pitem, typeof(Win32.HDITEM));

                    // save state when ordering has been changed
                    if(((hditem.mask & Win32.HDI.ORDER) == Win32.HDI.ORDER) && (nmHdr.iItem != hditem.iOrder))
                    {
                        SaveResultCfg();
                    }
		        }
		    }
		}

		/// <summary>
		/// Runs on the worker thread. An empty SQL clears m_threadWorker and returns without
		/// posting completion. Otherwise it polls ExecuteAsync every 10 ms until the request stops
		/// running or is cancelled, then fetches batches until a fetch stops returning OK or the
		/// search is cancelled. A cancel leaves bSuccessful true, so the rows fetched so far are
		/// shown without an error.
		/// </summary>
		private void DoWork(object param)
		{
		    bool bSuccessful = true;

		    string strInnerSql;
		    
		    
		    strInnerSql = (string)param;
		    if(string.IsNullOrEmpty(strInnerSql))
		    {
		        m_threadWorker = null;
		        return;
		    }

		    m_bCancel = false;
		    
		    // Clean Old search and make this rowset able to be use in a multi thread usage
		    if(m_rsSearchRes.LineCount != 0)
		    {
		        m_rsSearchRes.Empty();
		    }
		    
		    using(SqlCommand cmd = m_app.DataConnection.SqlCommands.Open(strInnerSql, SqlOptimization.MsSqlNoLock))
		    {
        		SqlCursor sqlcur = null;
        		ErrorCode eResCode;
    		    
        		do
        		{
        		    eResCode = (ErrorCode)cmd.ExecuteAsync(ref sqlcur);
        		    
        		    if(eResCode == ErrorCode.KO_ReqRunning)
        		    {
        		        Thread.Sleep(10);
        		    }
        		}while(eResCode == ErrorCode.KO_ReqRunning && !m_bCancel);

        		if(!m_bCancel)
        		{
            		if(eResCode == ErrorCode.KO_OK)
            		{
            		    do
            		    {
                		    // Récupération des lignes disponibles au niveau du SqlCursor
                            // les contrôles utilisant ce rowset ont les events de synchronisation
                            // assignés qui effectue un OnRowsetSelectLine
                            eResCode = (ErrorCode)m_rsSearchRes.FetchLinesFromDb(sqlcur, false, true);
                                
                            this.Invoke(new SearchProgress(OnSearchProgress));
                            System.Windows.Forms.Application.DoEvents();
            		    }while(eResCode == ErrorCode.KO_OK && !m_bCancel);

            		    // KO_EOF is the normal end of data; any other stop code without a cancel
            		    // counts as a failure.
            		    if(!m_bCancel && eResCode != ErrorCode.KO_EOF)
            		    {
            		        bSuccessful = false;
            		    }
            		}
            		else
            		{
            		    bSuccessful = false;
            		}
        		}
    		    
        		// Illico Release from Server !
        		if(sqlcur != null)
        		{
        		    sqlcur.Dispose();
        		}
		    }
		    
		    // Invoke waits until OnSearchCompleted has refilled the list, so m_threadWorker is
		    // cleared only after that and a click during completion is still ignored.
		    this.Invoke(new SearchCompleted(OnSearchCompleted), bSuccessful);
		    m_threadWorker = null;
		}


		private delegate void SearchProgress();
		/// <summary>
		/// Formats the current value before incrementing, so the first batch shows 0. Increment
		/// stops at Maximum.
		/// </summary>
		private void OnSearchProgress()
		{
		    tsInfos.Text = string.Format(m_app.GetAtomText("lblEntryFound", AtomType.Text), tsProgress.Value);
		    tsProgress.Increment(1);
		}

		private delegate void SearchCompleted(bool bSuccessful);
		/// <summary>
		/// Hides the progress controls, refills the list from the result rowset and reports a
		/// failure after the list is refreshed.
		/// </summary>
		private void OnSearchCompleted(bool bSuccessful)
		{
		    tsProgress.Visible = false;
		    tsCancel.Visible = false;

		    // Refresh Rowset Based Listview
		    FillSearchRes();
		    
		    if(!bSuccessful)
		    {
		        MessageBox.Show(m_app.GetAtomText("errUnableToPerformSearch", AtomType.Error), m_app.GetAtomText("txtPrgTitle", AtomType.Text));
		    }
		}

		private void selColToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using(frmSelectCol frm = new frmSelectCol(m_translator, m_rsSearchRes.RowsetDef))
			{
				// Saves the current layout before the dialog so FillSearchRes reloads it rather
				// than an older one.
				SaveResultCfg();
    			if(frm.ShowDialog(this) == DialogResult.OK)
    			{
                    FillSearchRes();
    			}
			}
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using(RepPP.About.frmAbout frm = new RepPP.About.frmAbout(m_app))
			{
				frm.ShowDialog();
			}
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Uses the "Role" image only when ASSIGNENTRYTYPE equals the Role value; null or any other
		/// value gives "Entry". Both keys are names set on imgListGeneral. A bookmark with no line
		/// (-1) leaves the image unchanged.
		/// </summary>
		private void lvSearchRes_SetItemInfo(object sender, ListViewBase.SetItemInfoEventArgs e)
		{
		    int iLine = m_rsSearchRes.LineFromBookmark(((ListViewLineItem)e.Item).LineBookmark);
		    if(iLine  != -1)
		    {
                Field fldEntryType = m_rsSearchRes.Fields["ASSIGNENTRYTYPE"];
                int? iEntryType = fldEntryType.GetValueAsInt(iLine);
                string strKeyShown;
                
                // Handle possible null value
                if(!iEntryType.HasValue || ((int?)FrmEntryAssign_EntryType.eType.Role != iEntryType))
                {
                    strKeyShown = "Entry";
                }
                else
                {
                    strKeyShown = (FrmEntryAssign_EntryType.eType.Role == (FrmEntryAssign_EntryType.eType)iEntryType)?"Role":"Entry";
                }
		        e.Item.ImageKey = strKeyShown;
		    }
		}

		private void lvSearchRes_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
		{
			SaveResultCfg();
		}

		/// <summary>
		/// Hooked to both ColumnReordered and ColumnClick.
		/// </summary>
		private void lvSearchRes_ColumnLayoutChanged(object sender, EventArgs e)
		{
			// the new column order or sort is in place once the event is handled
			BeginInvoke(new MethodInvoker(SaveResultCfg));
		}

		#region Criterias Events

		/// <summary>
		/// The four ItemSelected handlers are identical apart from the slot. Each switches the
		/// value control type, reloads its choice list and moves focus to it, leaving any typed
		/// value in place.
		/// </summary>
		private void fldCriteria1_ItemSelected(object sender, EventArgs e)
		{
		    Field fldCriteria1 = this.fldCriteria1.Field;

		    BuildControlType(fldCriteria1, fldCriteriaValue1);
		    BuildValueList(fldCriteria1, fldCriteriaValue1.FieldDef);
		    fldCriteriaValue1.Select();
		}

		private void fldCriteria2_ItemSelected(object sender, EventArgs e)
		{
		    Field fldCriteria2 = this.fldCriteria2.Field;

		    BuildControlType(fldCriteria2, fldCriteriaValue2);
		    BuildValueList(fldCriteria2, fldCriteriaValue2.FieldDef);
		    fldCriteriaValue2.Select();
		}

		private void fldCriteria3_ItemSelected(object sender, EventArgs e)
		{
		    Field fldCriteria3 = this.fldCriteria3.Field;

		    BuildControlType(fldCriteria3, fldCriteriaValue3);
		    BuildValueList(fldCriteria3, fldCriteriaValue3.FieldDef);
		    fldCriteriaValue3.Select();
		}

		private void fldCriteria4_ItemSelected(object sender, EventArgs e)
		{
		    Field fldCriteria4 = this.fldCriteria4.Field;

		    BuildControlType(fldCriteria4, fldCriteriaValue4);
		    BuildValueList(fldCriteria4, fldCriteriaValue4.FieldDef);
		    fldCriteriaValue4.Select();
		}

		#endregion

		private void btnSearch_Click(object sender, EventArgs e)
		{
		    ExecuteSearch();
		}

		/// <summary>
		/// Only raises the flag. The worker sees it at its next 10 ms poll or after the current
		/// fetch batch.
		/// </summary>
		private void CancelSearch()
		{
		    if(m_threadWorker != null)
		    {
		        m_bCancel = true;
		    }
		}
		
		private void tsCancel_Click(object sender, EventArgs e)
		{
		    CancelSearch();
		}
		
		/// <summary>
		/// Writes the logo into the report's temporary folder before generating, then returns the
		/// HTML built from the result rowset under the title held in the given atom.
		/// </summary>
		private string GenSearchReport(string strAtomName)
		{
		    string	strTitle = m_app.GetAtomText(strAtomName, AtomType.Text);

			GenXSLReport	report = new GenXSLReport();
			// Extract TemporaryPath images Logo
			ReportImages.RepPPLogo.Save(Path.Combine(report.TemporaryPath, "RepPPLogo.gif"));

			return report.GenerateHTMLReport(m_rsSearchRes, strTitle);
		}

		private void ShowReport()
		{
            // Avoid Events to be Executed before finishing printing task
			System.Windows.Forms.Application.DoEvents();

            // The subject can be modified before generating the Html File Document.
			Cursor.Current = Cursors.WaitCursor;
			string strHtmlDoc = GenSearchReport("xslAssignFindReport");
			Cursor.Current = Cursors.Default;

			using(frmHtmlReportPreview frm = new frmHtmlReportPreview(m_app, strHtmlDoc))
			{
  			    frm.ShowDialog();
			}
		}

		private void printToolStripMenuItem_Click(object sender, EventArgs e)
		{
		    ShowReport();
		}

		/// <summary>
		/// The out flag reports whether the dialog could load the assignment. On OK it copies the
		/// dialog's field definitions into the result definition and, on success, resets the lines
		/// and refreshes the selected item instead of running the search again.
		/// </summary>
		private void ShowProperties()
		{
		    bool bCancel;
		    
		    using( frmAssignProperties frmAssign = new frmAssignProperties(m_app, m_translator, out bCancel))
		    {
		        if(bCancel)
		        {
		            MessageBox.Show(m_app.GetAtomText("errUnableRetreiveAssignment", AtomType.Error), m_app.GetAtomText("txtPrgTitle", AtomType.Text));
		        }
		        else if(frmAssign.ShowDialog() == DialogResult.OK)
		        {
		            if (m_rsSearchRes.RowsetDef.CopyFieldsFrom(frmAssign.RowsetAssignProperties.RowsetDef) == (int)ErrorCode.KO_OK)
		            {
		                // we should Clean the rowset so that we will query and find which entries and groups
		                // are members of
		                m_rsSearchRes.ResetAllLines();
		                
		                // Avoid to requery all the rowset.
		                lvSearchRes.RefreshItemInSelectionBuffer(m_rsCriterias);
		            }
		        }
		    }
		}

		private void editAssignToolStripMenuItem_Click(object sender, EventArgs e)
		{
		    ShowProperties();
		}

		private void lvSearchRes_DoubleClick(object sender, EventArgs e)
		{
		    ShowProperties();
		}

		/// <summary>
		/// Cancels and then pumps messages until the worker clears m_threadWorker.
		/// </summary>
		private void frmAssignFinder_FormClosing(object sender, FormClosingEventArgs e)
		{
        		if(m_threadWorker != null)
       		    {
        		    CancelSearch();

        		    while(m_threadWorker != null)
        		    {
        		        // Pumping messages is required because the worker's Invoke calls wait on
        		        // this thread; sleeping alone would never let them run, so the loop would
        		        // not end.
        		        System.Windows.Forms.Application.DoEvents();
        		        Thread.Sleep(10);
        		    }
        		}
		}

		#region Application Events
		/// <summary>
		/// Raised for reads on any rowset, so the reference check limits it to the result rowset. A
		/// null ASSIGNENTRYTYPE is set to Entry.
		/// </summary>
		void m_app_DbAfterReadLine(object sender, RowsetEventArgs e)
		{
		    // Event arguments of any other type would throw InvalidCastException here.
		    RowsetLineEventArgs lineArgs = (RowsetLineEventArgs)e;
		    if(object.ReferenceEquals(lineArgs.Rowset, m_rsSearchRes))
		    {
		        Field fldEntryType = m_rsSearchRes.Fields["ASSIGNENTRYTYPE"];
		        
		        if(fldEntryType.IsNull(lineArgs.LineNb))
		        {
                    fldEntryType.SetValueAsInt(lineArgs.LineNb, (int)FrmEntryAssign_EntryType.eType.Entry);
		        }
		    }
		}

		#endregion

		#endregion
	}
}
