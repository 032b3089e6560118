/*
 * Shows and edits the security assignments of one module through a two-tab dialog. The constructor
 * creates a SecurityEdit for the given system, section and module and takes a draft of its
 * group/user list. The Local tab changes only that draft: selecting a user checks the permissions
 * it holds, ticking a box adds or removes a key, and Add or Remove change the entries. Apply or OK
 * hand the draft to UpdateAssignments. The Effective tab only reads the inherited list and shows a
 * Granted and Level column per permission. m_bInitializing stops lvPermissions_ItemCheck from
 * editing the draft while code sets checkboxes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using RepPP;

namespace seltaLia
{
	public class frmSecurity : System.Windows.Forms.Form
	{
		#region Variables.

    /// <summary>
    /// Appended to the user IDs handed to frmUsersAndGroups in btnAdd_Click, next to the names
    /// already listed.
    /// </summary>
    private const string m_strSuperUser = "$SUPERUSER";
    private System.ComponentModel.IContainer components;
    private TabControl tabCtrlSec;
    private TabPage tabLocal;
    private TabPage tabEffective;
    private ListView lvInheritedUsers;
    private ColumnHeader columnHeader2;
    private Label lblPermissions2;
    private ListView lvInheritedPermissions;
    private ColumnHeader colPermission;
    private Label lblUsers2;
    private ColumnHeader colGranted;
    private ColumnHeader colLevel;
    private Label lblPermissions;
    private LinkLabel lnkNone;
    private ListView lvPermissions;
    private ColumnHeader columnHeader1;
    private LinkLabel lnkAll;
    private TableLayoutPanel tablePnlLocal;
    private Panel pnlLocalPerm;
    private Panel pnlLocalGrp;
    private TableLayoutPanel tablePnlEffect;
    private Panel pnlEffectPerm;
    private Panel pnlGrpEffect;
    /// <summary>
    /// Disposed and set to null in Dispose, after which the form must not call it again.
    /// </summary>
    private SecurityEdit m_securityEdit;		
    /// <summary>
    /// Keys are the lvUsers tag strings, whose part before the first ':' is the shown ID; values
    /// are SecurityEdit.GroupUser whose hashAssignments keys are permission entry names.
    /// </summary>
    private Hashtable m_draftGroupUserList;
    /// <summary>
    /// While true, lvPermissions_ItemCheck ignores check changes, so filling the checkboxes from
    /// the draft does not write back into it.
    /// </summary>
    private bool m_bInitializing;
    private RepPP.Toolkit.Window.ControlTextTranslator m_translator;
    /// <summary>
    /// Set by OK and Apply, even when nothing in the draft was altered; read through
    /// SecurityChanged.
    /// </summary>
    private bool m_bSecurityChanged;
    private RepPP.RepPPInfo repPPInfo;
    private ListView lvUsers;
    private Label lblUsers;
    private ImageList smallImages;
    private ColumnHeader firstCol;
    private Button btnAdd;
    private Button btnRemove;
    private Button btnCancel;
    private Button btnOK;
    private Button btnApply;

    #endregion Variables.      

    #region constructor

    public frmSecurity(RepPP.Application app, 
                       string strSystemName,
                       string strSectionPath, 
                       string strModuleName,
			               SecurityEdit.TypeE eModType) :base()
    { //Sequenza di richiami standard quando si installa il componente sul frame.
      InitializeComponent();


      //Inizializzazione delle strutture.
      m_securityEdit = new SecurityEdit(app.RepositoryConnection,
                                        strSystemName,
                                        strSectionPath, 
                                        strModuleName,
                                        eModType);


      // All Local-tab edits go to this draft; only UpdateAssignments in btnOK_Click or
      // btnApply_Click passes it back to m_securityEdit.
      m_draftGroupUserList = m_securityEdit.CloneGroupUserList();

      //Setting lista permessi.
      SecurityEdit.EntryInfo[] entries;
      
      entries = m_securityEdit.CurrentEntries;
      ListViewItem lvItemL, lvItemR;
      foreach(SecurityEdit.EntryInfo entry in entries)
      {
         // Each entry gets a row in both permission lists, and Tag holds entry.Name so
         // FindEntryIndex can match assignment keys to rows.
         lvItemL = new ListViewItem(entry.Description);
         lvItemL.Tag = entry.Name;
         this.lvPermissions.Items.Add(lvItemL);

         lvItemR = new ListViewItem(entry.Description);
         lvItemR.Tag = entry.Name;
         // The two empty subitems back the Granted and Level columns, which
         // CleanInheritedPermissions and lvInheritedUsers_SelectedIndexChanged write through
         // SubItems[1] and SubItems[2].
         lvItemR.SubItems.AddRange(new string[]{"",""});
         this.lvInheritedPermissions.Items.Add(lvItemR);
      }


      RefreshListOfUsersAndGroups();
      RefreshListOfInheritedUsersAndGroups();

      m_translator = new RepPP.Toolkit.Window.ControlTextTranslator(app, new string[1]{"TXTFRMSECURITYEDITOR"});

      m_translator.TranslateControl(this);

      
      this.colPermission.Text = m_translator.GetItemText("colPermission", "Text");
      this.colGranted.Text = m_translator.GetItemText("colGranted", "Text");
      this.colLevel.Text = m_translator.GetItemText("colLevel", "Text");

      // Raise the dobuble buffer property of the listviews
      SCUtil.SetListviewDoubleBuffer(lvUsers);
      SCUtil.SetListviewDoubleBuffer(lvPermissions);
      SCUtil.SetListviewDoubleBuffer(lvInheritedUsers);
      SCUtil.SetListviewDoubleBuffer(lvInheritedPermissions);

    }// Constructor
    #endregion constructor

		#region Standard methods.
		
    /// <summary>
    /// Standard.
    /// </summary>
    protected override void Dispose(bool disposing)
    { //Metodo standard.
        if (disposing && components != null)
        {
            components.Dispose();
        }

      if (disposing && m_securityEdit != null)
      {
        m_securityEdit.Dispose();
        m_securityEdit = null;      
      }

        base.Dispose(disposing);
    }
		#endregion

		#region PROPERTY PUBLIC

		public bool SecurityChanged
		{
			get
			{
        return this.m_bSecurityChanged;
			}
		}
		#endregion

    #region PRIVATE METHODS.

    /// <summary>
    /// Returns the index of an entry from a listviewson the items' tag.
    /// </summary>
    /// <param name="strEntryID">the entry we look for.</param>
    /// <param name="lv">the listview we are looking into.</param>
    /// <returns>the index of the item.</returns>
    private int FindEntryIndex(string strEntryID, ListView lv)
    {
      int nIndex = -1;
      foreach(ListViewItem lvItem in lv.Items)
      {//For each loggings in the listview we lookinto.
        if((string)lvItem.Tag == strEntryID)
        {//We have found it we work on him.
          nIndex = lvItem.Index;
          break;
        }
      }//For each loggings in the listview we lookinto.

      return nIndex;
    }//Method. 

    /// <summary>
    /// Builds the Level text from '|'-separated contexts, filling six slots ordered global, system,
    /// section, module, obsolete-all, obsolete-for, then joining the filled slots. A later context
    /// of the same level overwrites the slot's earlier text. Example: "SYS:*|$DEFAULT(x)" fills
    /// slot 0 with lvlGlobal and slot 4 with lvlObsoleteAll plus " (x)", giving "&lt;lvlGlobal&gt;,
    /// &lt;lvlObsoleteAll&gt; (x)".
    /// </summary>
    private string GetLevelLabelFromContext(string strContexts)
    {
      string strLabel = string.Empty;
      string[] strContext;
      string strInfo;
      string strComment = null;

      strContext = new string[6];

      string[] strContextInfo = strContexts.Split('|');

      foreach(string strCtxt1 in strContextInfo)
      { // for each contextual information.

        int nPos = strCtxt1.IndexOf('(');       
        // A comment is split off only when '(' occurs and the context ends with ')'; it keeps its
        // parentheses and gains a leading space.
        if(nPos != -1 && strCtxt1.EndsWith(")"))
        {
          strComment = " " + strCtxt1.Substring(nPos);
          strInfo = strCtxt1.Substring(0, nPos);
        }
        else
        {
          strComment = null;
          strInfo = strCtxt1;
        }

        int nContextIndex = -1;

        // "SYS:*" must be tested before the plain "SYS:" prefix, which it would also match.
        if (strInfo.StartsWith("SYS:*"))
        { //Complete access.
          nContextIndex = 0;
          strContext[nContextIndex] = m_translator.GetItemText("lvlGlobal", "Text");
        }
        else if(strInfo.StartsWith("SYS:"))
        {
          // No "SEC:" at all, or a "SEC:*" anywhere, counts as system level; otherwise no "MOD:"
          // or a trailing "MOD:*" counts as section level, and the rest as module level.
          if(strInfo.IndexOf("SEC:") == -1 || strInfo.IndexOf("SEC:*") != -1)
          { //System label.
            nContextIndex = 1;
            strContext[nContextIndex] = m_translator.GetItemText("lvlSystem", "Text");
          }
          else if(strInfo.IndexOf("MOD:") == -1 || strInfo.EndsWith("MOD:*"))
          { //Section label.
            nContextIndex = 2;
            strContext[nContextIndex] = m_translator.GetItemText("lvlSection", "Text");
          }
          else
          { //Module label
            nContextIndex = 3;
            strContext[nContextIndex] = m_translator.GetItemText("lvlModule", "Text");
          }
        }
        else if(strInfo == "$DEFAULT")
        { //Obsolete label
          nContextIndex = 4;
          strContext[nContextIndex] = m_translator.GetItemText("lvlObsoleteAll", "Text");
        }
        else
        { //Obsolete label
          nContextIndex = 5;
          // The translated text is used as a format string with the whole context as argument 0.
          strContext[nContextIndex] = string.Format(
            m_translator.GetItemText("lvlObsoleteFor", "Text"), strInfo);
        }

        if(nContextIndex != -1 && !string.IsNullOrEmpty(strComment))
        { //There is a comment.
          strContext[nContextIndex] += strComment;
        }
      } // for each contextual information.

      // Slots are joined in index order with ", ", so the label order follows the level order, not
      // the input order; with no context the result is empty.
      foreach(string strContextElem in strContext)
      { // building up.
        if(strContextElem != null)
        { // Not empty.
          if(strLabel != string.Empty) strLabel += ", ";
          strLabel += strContextElem;
        }
      } // building up.

      return strLabel;
    }

    /// <summary>
    /// Rebuilds a user list from a hashtable: each item shows GetID of the key, keeps the full key
    /// in Tag, and uses image 0 when strUserType is "1", else image 1. The item whose key equals
    /// strToBeSelected is selected. An empty strToBeSelected selects Items[0], which with ascending
    /// Sorting is the alphabetically first name.
    /// </summary>
    private void FillListViewWithUsersAndGroups(ListView lv,
                                                Hashtable hash,
                                                string strToBeSelected)
    {
      lv.Items.Clear();

      SecurityEdit.GroupUser gu;
      ListViewItem lvItem;
      string strName;
      foreach(string strKey in hash.Keys)
      {
        strName = GetID(strKey);
        gu = (hash[strKey] as SecurityEdit.GroupUser);

        lvItem = new ListViewItem(strName,
                                  (gu.strUserType == "1")
                                  ? 0
                                  : 1);
        lvItem.Tag = strKey;
        if(strToBeSelected == strKey)
        {
          lvItem.Selected = true;
        }
        lv.Items.Add(lvItem);
      }

      if(strToBeSelected == string.Empty && lv.Items.Count > 0)
      {
        lv.Items[0].Selected = true;
      }
    }

    /// <summary>
    /// Refreshes information about assigned and obsolete users
    /// </summary>
    private void RefreshListOfUsersAndGroups(string strToBeSelected)
    {
      // Used after Add so the last added entry ends up selected.
      this.FillListViewWithUsersAndGroups(this.lvUsers,
                                          m_draftGroupUserList,
                                          strToBeSelected);
    }

    /// <summary>
    /// Refreshes information about assigned and obsolete users
    /// </summary>
    private void RefreshListOfUsersAndGroups()
    {
      FillListViewWithUsersAndGroups(this.lvUsers,
                                     m_draftGroupUserList,
                                     string.Empty);
    }

    private void RefreshListOfInheritedUsersAndGroups()
    {
      // Reads m_securityEdit.InheritedGroupUserList directly, since the Effective tab never edits.
      FillListViewWithUsersAndGroups(this.lvInheritedUsers,
                                     m_securityEdit.InheritedGroupUserList,
                                     string.Empty);
    }

    /// <summary>
    /// Uncheck the permissions.
    /// </summary>
    private void UncheckPermissions()
    {
      // The previous flag is restored rather than set to false, so a caller that already set it,
      // such as lvUsers_SelectedIndexChanged, keeps its suppression until it ends.
      bool bTmp = m_bInitializing;
      m_bInitializing = true;
      foreach(ListViewItem lvItem in lvPermissions.Items)
      {
        if(lvItem.Checked) lvItem.Checked = false;
      }

      m_bInitializing = bTmp;
    }


    /// <summary>
    /// Resets the Effective permission rows: Granted is Yes only where the defaults map the row's
    /// name to "T", otherwise No, and Level is cleared. With null every row shows No.
    /// </summary>
    private void CleanInheritedPermissions(Hashtable hashDefaultPermissions)
    {
      string strTranslationNo = m_translator.GetItemText("txtNo", "Text");
      string strTranslationYes = m_translator.GetItemText("txtYes", "Text");

      foreach(ListViewItem lvItem in lvInheritedPermissions.Items)
      {
        // The default values for permissions always show "yes"
        //

        lvItem.SubItems[1].Text = 
          (hashDefaultPermissions != null
          && hashDefaultPermissions.ContainsKey(lvItem.Tag)
          && ((string)hashDefaultPermissions[lvItem.Tag] == "T"))
          ? strTranslationYes
          : strTranslationNo;

        lvItem.SubItems[2].Text = string.Empty;
      }
    }


    private void RefreshState(ListView lvUsrs,
                              ListView lvPerms,
                              Label lbl)
    {
      // The permission list is usable only while a user is selected; the label then reads
      // lblPermissionsFor plus the selected ID, and the grey Control background marks the disabled
      // state.
      lvPerms.Enabled = (lvUsrs.SelectedItems.Count > 0);

      if(lvPerms.Enabled)
      {
        string strUser = this.GetID(lvUsrs.SelectedItems[0].Tag);
        lbl.Text =  m_translator.GetItemText("lblPermissionsFor", "Text") + " " + strUser;
      }
      else
      {
        lbl.Text = m_translator.GetItemText("lblPermissions", "Text");
      }

      lvPerms.BackColor = lvPerms.Enabled
                          ? System.Drawing.SystemColors.Window
                          :System.Drawing.SystemColors.Control;

    }

    private void RefreshPermissionState()
    {
      RefreshState(lvUsers, lvPermissions, lblPermissions);

      bool bEnabled = lvPermissions.Enabled;
      // Remove and the Select All/None links follow the same enabled state as lvPermissions.
      btnRemove.Enabled = bEnabled;
      lnkAll.Enabled = bEnabled;
      lnkNone.Enabled = bEnabled;
    }

    private void RefreshInheritedPermissionState()
    {
      RefreshState(lvInheritedUsers, lvInheritedPermissions, lblPermissions2);
    }


    private void lvUsers_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      SecurityEdit.GroupUser gu;
      string strKeyReference = string.Empty;
      // The flag is raised before unchecking and re-checking, so neither step changes the draft;
      // assignment keys with no matching row are skipped.
      m_bInitializing = true;
      this.UncheckPermissions();

      if (this.lvUsers.SelectedItems.Count>0)
      {
        strKeyReference=(lvUsers.SelectedItems[0].Tag as string);
        gu = (m_draftGroupUserList[strKeyReference] as SecurityEdit.GroupUser);

        //Tille des assignations.
        int nIndex;
        foreach(string strKey in gu.hashAssignments.Keys)
        {
          nIndex = this.FindEntryIndex(strKey, lvPermissions);
          if (nIndex!=-1)
          {//Is a existing entry for the filling the List-View.
            this.lvPermissions.Items[nIndex].Checked = true;
          }// Is a existing entry for the filling the List-View.
        }
      }

      this.RefreshPermissionState();

      // Cleared, not restored, so user check changes are recorded again afterwards.
      m_bInitializing = false;
    }

    private void lvInheritedUsers_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      SecurityEdit.GroupUser gu;
      string strKeyReference=string.Empty;

      //Tille des assignations.
      
      if (lvInheritedUsers.SelectedItems.Count>0)
      {
        strKeyReference=(lvInheritedUsers.SelectedItems[0].Tag as string);

        Hashtable hashRef = m_securityEdit.InheritedGroupUserList;
        gu = (hashRef[strKeyReference] as SecurityEdit.GroupUser);

        // Clean and set default.
        CleanInheritedPermissions(
          m_securityEdit.GetDefaultAssignation(this.GetID(strKeyReference)));

        //Tille des assignations.
        foreach(string strKey in gu.hashAssignments.Keys)
        {
          string strContexts = (gu.hashAssignments[strKey] as string);
          int nIndex = this.FindEntryIndex(strKey, lvInheritedPermissions);
          if (nIndex!=-1)
          {//Is a existing entry for the filling the List-View.
            ListViewItem lvItem = this.lvInheritedPermissions.Items[nIndex];
            lvItem.SubItems[1].Text = m_translator.GetItemText("txtYes", "Text");
            lvItem.SubItems[2].Text = this.GetLevelLabelFromContext(strContexts);
          }// Is a existing entry for the filling the List-View.
        }
      }
      else
      { // clean the field
        CleanInheritedPermissions(null);
      }

      this.RefreshInheritedPermissionState();
    }

    private void lvPermissions_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
    {
      // ItemCheck is raised before the check state changes, so e.NewValue, not lvItem.Checked,
      // tells the new state. The Contains test keeps a key from being added twice or removed when
      // absent.
      if(!m_bInitializing && lvUsers.SelectedItems.Count > 0)
      {
        SecurityEdit.GroupUser gu;
        ListViewItem lvItem = this.lvPermissions.Items[e.Index];
        Hashtable hashAss;
        string strKeyReference = (lvUsers.SelectedItems[0].Tag as string);
        
        //Suppression or addition on the affectations till it will be apply.  
        string strKey = lvItem.Tag as string;
        gu = m_draftGroupUserList[strKeyReference] as SecurityEdit.GroupUser;
        hashAss = gu.hashAssignments;
        bool bId = hashAss.Contains(strKey);

        if (e.NewValue == CheckState.Checked)
        {//Activate.
          // Only the key's presence matters here; the stored value is 0.
          if (!bId) hashAss.Add(strKey, 0);
        }
        else
        {//Desactivate.
          if (bId) hashAss.Remove(strKey);
        }
        this.btnApply.Enabled = true;
      }//Or is not initialisation.
    }

    private void btnOK_Click(object sender, System.EventArgs e)
    {
      // Commits the draft, marks the change and closes; the button's DialogResult is OK.
      m_securityEdit.UpdateAssignments(this.m_draftGroupUserList);
			this.m_bSecurityChanged = true;
      this.Close();
    }


    private void btnCancel_Click(object sender, System.EventArgs e)
    {
      this.Close();
    }


    private void btnRemove_Click(object sender, System.EventArgs e)
    {
      // Removing takes the entry out of the draft only; the database changes on Apply or OK.
      if(lvUsers.SelectedItems.Count > 0)
      {
        string strKey = lvUsers.SelectedItems[0].Tag as string;        
        //Suppression des assignations.
        this.m_draftGroupUserList.Remove(strKey);

        this.lvUsers.Items.Remove(lvUsers.SelectedItems[0]);

        this.btnApply.Enabled = true;
      }
    }


    private void btnAdd_Click(object sender, System.EventArgs e)
    {
      frmUsersAndGroups dlgUserAndGroup;
      string[] aUsers = null;
      string[] aGroups = null;
      ArrayList arrUsers = new ArrayList();
      ArrayList arrGroups = new ArrayList();
      SecurityEdit.GroupUser gu;

      // creato lista di gruppi e utenti
      foreach(ListViewItem lvItem in lvUsers.Items)
      {
        // Image index 0 marks users and any other index groups, matching how
        // FillListViewWithUsersAndGroups chose the image.
        if(lvItem.ImageIndex == 0) 
          arrUsers.Add(GetID(lvItem.Tag));
        else
          arrGroups.Add(GetID(lvItem.Tag));
      }

      arrUsers.Add(m_strSuperUser);

      aUsers = (string[])arrUsers.ToArray(typeof(string));
      // aGroups stays null when no groups are listed.
      if(arrGroups.Count > 0)
        aGroups = (string[])arrGroups.ToArray(typeof(string));
      
      string strToBeSelected = string.Empty;

      using(dlgUserAndGroup = new frmUsersAndGroups(m_securityEdit, aUsers, aGroups, m_translator))
      {
        if(dlgUserAndGroup.ShowDialog(this) == DialogResult.OK)
        {
          
          foreach(ListViewItem lvItem in dlgUserAndGroup.lvUsers.SelectedItems)
          { 
            strToBeSelected = lvItem.Tag as string;
            gu = new SecurityEdit.GroupUser();
            gu.strUserType = (lvItem.ImageIndex == 0) ? "1" : "2";
            // Each picked item becomes an empty GroupUser with type "1" for image 0, else "2";
            // Hashtable.Add throws ArgumentException if the key is already in the draft. The last
            // picked key becomes the selection after the refresh.
            m_draftGroupUserList.Add(lvItem.Tag as string, gu);
          }


          this.RefreshListOfUsersAndGroups(strToBeSelected);
          this.btnApply.Enabled = true;
        }
      }
    }

    /// <summary>
    /// Returns the text before the first ':' of a tag; a tag with no ':' is returned whole.
    /// Example: "ABC:2" gives "ABC".
    /// </summary>
    private string GetID(object oTag)
    {
      string strTag = (string)oTag;
      return strTag.Split(':')[0];
    }


    /// <summary>
    /// Updates permission tables. Delete, suppress and actualize all the
    /// references on the grid and the database.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnApply_Click(object sender, System.EventArgs e)
    {
      // Order matters: assignments are written, m_securityEdit reloads, and only then is the draft
      // replaced by a fresh clone, so list tags and draft refer to the reloaded data.
      m_securityEdit.UpdateAssignments(this.m_draftGroupUserList);

      m_securityEdit.Refresh();
      // get the new copy of the list group/users
      m_draftGroupUserList = m_securityEdit.CloneGroupUserList();
      
      // refresh all 
      UncheckPermissions();
      // Refilling with no selection key selects the first user, which reloads its checkboxes.
      RefreshListOfUsersAndGroups();
      RefreshPermissionState();
      btnApply.Enabled = false;
      btnOK.Select();

      // refresh effective
      CleanInheritedPermissions(null);
      RefreshListOfInheritedUsersAndGroups();
      RefreshInheritedPermissionState();

      this.m_bSecurityChanged = true;
    }

    private void OnSelectAllOrNone(object sender, System.EventArgs e)
    {
      // The sender decides the value: lnkAll checks every row and lnkNone unchecks it. Each change
      // passes through lvPermissions_ItemCheck, so the draft follows.
      bool bCheckValue = (sender == this.lnkAll);

      foreach(ListViewItem lvItem in this.lvPermissions.Items)
      {
        lvItem.Checked = bCheckValue;
      }
    }

    #endregion PRIVATE METHODS.

    #region ATTRIBUTES

    /// <summary>
    /// Builds the controls. lvPermissions, Remove, Apply and the links start disabled. Image
    /// indices 0 and 1 mark users and groups, and the two tabs use 2 and 3.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSecurity));
      this.repPPInfo = new RepPP.RepPPInfo(this.components);
      this.lvUsers = new System.Windows.Forms.ListView();
      this.firstCol = new System.Windows.Forms.ColumnHeader();
      this.smallImages = new System.Windows.Forms.ImageList(this.components);
      this.lblUsers = new System.Windows.Forms.Label();
      this.btnAdd = new System.Windows.Forms.Button();
      this.btnRemove = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnApply = new System.Windows.Forms.Button();
      this.tabCtrlSec = new System.Windows.Forms.TabControl();
      this.tabLocal = new System.Windows.Forms.TabPage();
      this.tablePnlLocal = new System.Windows.Forms.TableLayoutPanel();
      this.pnlLocalPerm = new System.Windows.Forms.Panel();
      this.lblPermissions = new System.Windows.Forms.Label();
      this.lnkNone = new System.Windows.Forms.LinkLabel();
      this.lvPermissions = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.lnkAll = new System.Windows.Forms.LinkLabel();
      this.pnlLocalGrp = new System.Windows.Forms.Panel();
      this.tabEffective = new System.Windows.Forms.TabPage();
      this.tablePnlEffect = new System.Windows.Forms.TableLayoutPanel();
      this.pnlEffectPerm = new System.Windows.Forms.Panel();
      this.lblPermissions2 = new System.Windows.Forms.Label();
      this.lvInheritedPermissions = new System.Windows.Forms.ListView();
      this.colPermission = new System.Windows.Forms.ColumnHeader();
      this.colGranted = new System.Windows.Forms.ColumnHeader();
      this.colLevel = new System.Windows.Forms.ColumnHeader();
      this.pnlGrpEffect = new System.Windows.Forms.Panel();
      this.lvInheritedUsers = new System.Windows.Forms.ListView();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.lblUsers2 = new System.Windows.Forms.Label();
      this.tabCtrlSec.SuspendLayout();
      this.tabLocal.SuspendLayout();
      this.tablePnlLocal.SuspendLayout();
      this.pnlLocalPerm.SuspendLayout();
      this.pnlLocalGrp.SuspendLayout();
      this.tabEffective.SuspendLayout();
      this.tablePnlEffect.SuspendLayout();
      this.pnlEffectPerm.SuspendLayout();
      this.pnlGrpEffect.SuspendLayout();
      this.SuspendLayout();
      // 
      // lvUsers
      // 
      this.lvUsers.AllowColumnReorder = true;
      this.lvUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lvUsers.AutoArrange = false;
      this.lvUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.firstCol});
      this.lvUsers.FullRowSelect = true;
      this.lvUsers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.lvUsers.HideSelection = false;
      this.lvUsers.Location = new System.Drawing.Point(8, 32);
      this.lvUsers.MultiSelect = false;
      this.lvUsers.Name = "lvUsers";
      this.lvUsers.Size = new System.Drawing.Size(432, 149);
      this.lvUsers.SmallImageList = this.smallImages;
      this.lvUsers.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.lvUsers.TabIndex = 1;
      this.lvUsers.UseCompatibleStateImageBehavior = false;
      this.lvUsers.View = System.Windows.Forms.View.Details;
      this.lvUsers.SelectedIndexChanged += new System.EventHandler(this.lvUsers_SelectedIndexChanged);
      // 
      // firstCol
      // 
      this.firstCol.Width = 408;
      // 
      // smallImages
      // 
      this.smallImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("smallImages.ImageStream")));
      this.smallImages.TransparentColor = System.Drawing.Color.Transparent;
      this.smallImages.Images.SetKeyName(0, "user3.png");
      this.smallImages.Images.SetKeyName(1, "users1.png");
      this.smallImages.Images.SetKeyName(2, "id_card_add.png");
      this.smallImages.Images.SetKeyName(3, "id_card_ok.png");
      // 
      // lblUsers
      // 
      this.lblUsers.AutoSize = true;
      this.lblUsers.Location = new System.Drawing.Point(6, 11);
      this.lblUsers.Name = "lblUsers";
      this.lblUsers.Size = new System.Drawing.Size(108, 13);
      this.lblUsers.TabIndex = 0;
      this.lblUsers.Text = "Group or user names:";
      this.lblUsers.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // btnAdd
      // 
      this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnAdd.Location = new System.Drawing.Point(282, 187);
      this.btnAdd.Name = "btnAdd";
      this.btnAdd.Size = new System.Drawing.Size(75, 23);
      this.btnAdd.TabIndex = 2;
      this.btnAdd.Text = "Add...";
      this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
      // 
      // btnRemove
      // 
      this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnRemove.Enabled = false;
      this.btnRemove.Location = new System.Drawing.Point(365, 187);
      this.btnRemove.Name = "btnRemove";
      this.btnRemove.Size = new System.Drawing.Size(75, 23);
      this.btnRemove.TabIndex = 3;
      this.btnRemove.Text = "Remove";
      this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(305, 469);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 7;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(224, 469);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 6;
      this.btnOK.Text = "OK";
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnApply
      // 
      this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnApply.Enabled = false;
      this.btnApply.Location = new System.Drawing.Point(388, 469);
      this.btnApply.Name = "btnApply";
      this.btnApply.Size = new System.Drawing.Size(75, 23);
      this.btnApply.TabIndex = 8;
      this.btnApply.Text = "Apply";
      this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
      // 
      // tabCtrlSec
      // 
      this.tabCtrlSec.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tabCtrlSec.Controls.Add(this.tabLocal);
      this.tabCtrlSec.Controls.Add(this.tabEffective);
      this.tabCtrlSec.ImageList = this.smallImages;
      this.tabCtrlSec.Location = new System.Drawing.Point(8, 8);
      this.tabCtrlSec.Name = "tabCtrlSec";
      this.tabCtrlSec.SelectedIndex = 0;
      this.tabCtrlSec.Size = new System.Drawing.Size(456, 453);
      this.tabCtrlSec.TabIndex = 0;
      // 
      // tabLocal
      // 
      this.tabLocal.Controls.Add(this.tablePnlLocal);
      this.tabLocal.ImageIndex = 2;
      this.tabLocal.Location = new System.Drawing.Point(4, 23);
      this.tabLocal.Name = "tabLocal";
      this.tabLocal.Size = new System.Drawing.Size(448, 426);
      this.tabLocal.TabIndex = 0;
      this.tabLocal.Text = "Local";
      // 
      // tablePnlLocal
      // 
      this.tablePnlLocal.ColumnCount = 1;
      this.tablePnlLocal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tablePnlLocal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tablePnlLocal.Controls.Add(this.pnlLocalPerm, 0, 1);
      this.tablePnlLocal.Controls.Add(this.pnlLocalGrp, 0, 0);
      this.tablePnlLocal.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tablePnlLocal.Location = new System.Drawing.Point(0, 0);
      this.tablePnlLocal.Margin = new System.Windows.Forms.Padding(0);
      this.tablePnlLocal.Name = "tablePnlLocal";
      this.tablePnlLocal.RowCount = 2;
      this.tablePnlLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tablePnlLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tablePnlLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tablePnlLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tablePnlLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tablePnlLocal.Size = new System.Drawing.Size(448, 426);
      this.tablePnlLocal.TabIndex = 15;
      // 
      // pnlLocalPerm
      // 
      this.pnlLocalPerm.Controls.Add(this.lblPermissions);
      this.pnlLocalPerm.Controls.Add(this.lnkNone);
      this.pnlLocalPerm.Controls.Add(this.lvPermissions);
      this.pnlLocalPerm.Controls.Add(this.lnkAll);
      this.pnlLocalPerm.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlLocalPerm.Location = new System.Drawing.Point(0, 213);
      this.pnlLocalPerm.Margin = new System.Windows.Forms.Padding(0);
      this.pnlLocalPerm.Name = "pnlLocalPerm";
      this.pnlLocalPerm.Size = new System.Drawing.Size(448, 213);
      this.pnlLocalPerm.TabIndex = 0;
      // 
      // lblPermissions
      // 
      this.lblPermissions.AutoSize = true;
      this.lblPermissions.Location = new System.Drawing.Point(3, 0);
      this.lblPermissions.Name = "lblPermissions";
      this.lblPermissions.Size = new System.Drawing.Size(62, 13);
      this.lblPermissions.TabIndex = 2;
      this.lblPermissions.Text = "Permissions";
      this.lblPermissions.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // lnkNone
      // 
      this.lnkNone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.lnkNone.Enabled = false;
      this.lnkNone.Location = new System.Drawing.Point(334, 193);
      this.lnkNone.Name = "lnkNone";
      this.lnkNone.Size = new System.Drawing.Size(106, 13);
      this.lnkNone.TabIndex = 14;
      this.lnkNone.TabStop = true;
      this.lnkNone.Text = "Select None";
      this.lnkNone.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lnkNone.Click += new System.EventHandler(this.OnSelectAllOrNone);
      // 
      // lvPermissions
      // 
      this.lvPermissions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lvPermissions.BackColor = System.Drawing.SystemColors.Control;
      this.lvPermissions.CheckBoxes = true;
      this.lvPermissions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
      this.lvPermissions.Enabled = false;
      this.lvPermissions.FullRowSelect = true;
      this.lvPermissions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.lvPermissions.Location = new System.Drawing.Point(6, 18);
      this.lvPermissions.Name = "lvPermissions";
      this.lvPermissions.Size = new System.Drawing.Size(434, 172);
      this.lvPermissions.TabIndex = 5;
      this.lvPermissions.UseCompatibleStateImageBehavior = false;
      this.lvPermissions.View = System.Windows.Forms.View.Details;
      this.lvPermissions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvPermissions_ItemCheck);
      // 
      // columnHeader1
      // 
      this.columnHeader1.Width = 270;
      // 
      // lnkAll
      // 
      this.lnkAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lnkAll.Enabled = false;
      this.lnkAll.Location = new System.Drawing.Point(3, 193);
      this.lnkAll.Name = "lnkAll";
      this.lnkAll.Size = new System.Drawing.Size(114, 13);
      this.lnkAll.TabIndex = 13;
      this.lnkAll.TabStop = true;
      this.lnkAll.Text = "Select All";
      this.lnkAll.Click += new System.EventHandler(this.OnSelectAllOrNone);
      // 
      // pnlLocalGrp
      // 
      this.pnlLocalGrp.Controls.Add(this.btnAdd);
      this.pnlLocalGrp.Controls.Add(this.lblUsers);
      this.pnlLocalGrp.Controls.Add(this.lvUsers);
      this.pnlLocalGrp.Controls.Add(this.btnRemove);
      this.pnlLocalGrp.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlLocalGrp.Location = new System.Drawing.Point(0, 0);
      this.pnlLocalGrp.Margin = new System.Windows.Forms.Padding(0);
      this.pnlLocalGrp.Name = "pnlLocalGrp";
      this.pnlLocalGrp.Size = new System.Drawing.Size(448, 213);
      this.pnlLocalGrp.TabIndex = 0;
      // 
      // tabEffective
      // 
      this.tabEffective.Controls.Add(this.tablePnlEffect);
      this.tabEffective.ImageIndex = 3;
      this.tabEffective.Location = new System.Drawing.Point(4, 23);
      this.tabEffective.Name = "tabEffective";
      this.tabEffective.Size = new System.Drawing.Size(448, 426);
      this.tabEffective.TabIndex = 1;
      this.tabEffective.Text = "Effective";
      // 
      // tablePnlEffect
      // 
      this.tablePnlEffect.ColumnCount = 1;
      this.tablePnlEffect.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tablePnlEffect.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tablePnlEffect.Controls.Add(this.pnlEffectPerm, 0, 1);
      this.tablePnlEffect.Controls.Add(this.pnlGrpEffect, 0, 0);
      this.tablePnlEffect.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tablePnlEffect.Location = new System.Drawing.Point(0, 0);
      this.tablePnlEffect.Margin = new System.Windows.Forms.Padding(0);
      this.tablePnlEffect.Name = "tablePnlEffect";
      this.tablePnlEffect.RowCount = 2;
      this.tablePnlEffect.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tablePnlEffect.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tablePnlEffect.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tablePnlEffect.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tablePnlEffect.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tablePnlEffect.Size = new System.Drawing.Size(448, 426);
      this.tablePnlEffect.TabIndex = 16;
      // 
      // pnlEffectPerm
      // 
      this.pnlEffectPerm.Controls.Add(this.lblPermissions2);
      this.pnlEffectPerm.Controls.Add(this.lvInheritedPermissions);
      this.pnlEffectPerm.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlEffectPerm.Location = new System.Drawing.Point(0, 213);
      this.pnlEffectPerm.Margin = new System.Windows.Forms.Padding(0);
      this.pnlEffectPerm.Name = "pnlEffectPerm";
      this.pnlEffectPerm.Size = new System.Drawing.Size(448, 213);
      this.pnlEffectPerm.TabIndex = 0;
      // 
      // lblPermissions2
      // 
      this.lblPermissions2.AutoSize = true;
      this.lblPermissions2.Location = new System.Drawing.Point(3, 0);
      this.lblPermissions2.Name = "lblPermissions2";
      this.lblPermissions2.Size = new System.Drawing.Size(62, 13);
      this.lblPermissions2.TabIndex = 8;
      this.lblPermissions2.Text = "Permissions";
      this.lblPermissions2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // lvInheritedPermissions
      // 
      this.lvInheritedPermissions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lvInheritedPermissions.BackColor = System.Drawing.SystemColors.Control;
      this.lvInheritedPermissions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colPermission,
            this.colGranted,
            this.colLevel});
      this.lvInheritedPermissions.FullRowSelect = true;
      this.lvInheritedPermissions.GridLines = true;
      this.lvInheritedPermissions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.lvInheritedPermissions.Location = new System.Drawing.Point(6, 18);
      this.lvInheritedPermissions.MultiSelect = false;
      this.lvInheritedPermissions.Name = "lvInheritedPermissions";
      this.lvInheritedPermissions.Size = new System.Drawing.Size(434, 189);
      this.lvInheritedPermissions.TabIndex = 9;
      this.lvInheritedPermissions.UseCompatibleStateImageBehavior = false;
      this.lvInheritedPermissions.View = System.Windows.Forms.View.Details;
      // 
      // colPermission
      // 
      this.colPermission.Text = "Permission";
      this.colPermission.Width = 150;
      // 
      // colGranted
      // 
      this.colGranted.Text = "Granted";
      // 
      // colLevel
      // 
      this.colLevel.Text = "Level";
      this.colLevel.Width = 200;
      // 
      // pnlGrpEffect
      // 
      this.pnlGrpEffect.Controls.Add(this.lvInheritedUsers);
      this.pnlGrpEffect.Controls.Add(this.lblUsers2);
      this.pnlGrpEffect.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlGrpEffect.Location = new System.Drawing.Point(0, 0);
      this.pnlGrpEffect.Margin = new System.Windows.Forms.Padding(0);
      this.pnlGrpEffect.Name = "pnlGrpEffect";
      this.pnlGrpEffect.Size = new System.Drawing.Size(448, 213);
      this.pnlGrpEffect.TabIndex = 0;
      // 
      // lvInheritedUsers
      // 
      this.lvInheritedUsers.AllowColumnReorder = true;
      this.lvInheritedUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lvInheritedUsers.AutoArrange = false;
      this.lvInheritedUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
      this.lvInheritedUsers.FullRowSelect = true;
      this.lvInheritedUsers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.lvInheritedUsers.HideSelection = false;
      this.lvInheritedUsers.Location = new System.Drawing.Point(8, 32);
      this.lvInheritedUsers.MultiSelect = false;
      this.lvInheritedUsers.Name = "lvInheritedUsers";
      this.lvInheritedUsers.Size = new System.Drawing.Size(432, 159);
      this.lvInheritedUsers.SmallImageList = this.smallImages;
      this.lvInheritedUsers.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.lvInheritedUsers.TabIndex = 7;
      this.lvInheritedUsers.UseCompatibleStateImageBehavior = false;
      this.lvInheritedUsers.View = System.Windows.Forms.View.Details;
      this.lvInheritedUsers.SelectedIndexChanged += new System.EventHandler(this.lvInheritedUsers_SelectedIndexChanged);
      // 
      // columnHeader2
      // 
      this.columnHeader2.Width = 408;
      // 
      // lblUsers2
      // 
      this.lblUsers2.AutoSize = true;
      this.lblUsers2.Location = new System.Drawing.Point(6, 11);
      this.lblUsers2.Name = "lblUsers2";
      this.lblUsers2.Size = new System.Drawing.Size(108, 13);
      this.lblUsers2.TabIndex = 6;
      this.lblUsers2.Text = "Group or user names:";
      this.lblUsers2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // frmSecurity
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(472, 503);
      this.Controls.Add(this.tabCtrlSec);
      this.Controls.Add(this.btnApply);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.btnCancel);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(480, 500);
      this.Name = "frmSecurity";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Security";
      this.tabCtrlSec.ResumeLayout(false);
      this.tabLocal.ResumeLayout(false);
      this.tablePnlLocal.ResumeLayout(false);
      this.pnlLocalPerm.ResumeLayout(false);
      this.pnlLocalPerm.PerformLayout();
      this.pnlLocalGrp.ResumeLayout(false);
      this.pnlLocalGrp.PerformLayout();
      this.tabEffective.ResumeLayout(false);
      this.tablePnlEffect.ResumeLayout(false);
      this.pnlEffectPerm.ResumeLayout(false);
      this.pnlEffectPerm.PerformLayout();
      this.pnlGrpEffect.ResumeLayout(false);
      this.pnlGrpEffect.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion ATTRIBUTES
  }
}
