/*
 * Hosts the security console: each constructor either takes an existing RepPP application or opens
 * a connection itself, then builds the designer controls, locks the display and calls InitProtec
 * to wire the security tree view, list view images, editor factory and text translator. The
 * display stays locked until the Load event reaches OnFrmLoad. InitMenu adds the report and
 * entry-finder items and binds them to commands. The nested SCSecTreeViewListViewSBEditor fills
 * the list view from the selected tree node and remembers the last selected key for each selection
 * buffer. The report commands pick an XSL report from the current child editor's type and show an
 * HTML preview.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using RepPP;
using RepPP.Toolkit;
using RepPP.Toolkit.Window;
using RepPP.Framework;
using RepPP.Framework.Window;
using static seltaLia.SCProtec;
using RepPP.Debug;
using RepPP.Toolkit.Window.Ext;
using RepPP.Framework.Window.Ext;
using System.Collections.Generic;
using DevComponents.DotNetBar;

namespace seltaLia
{
    /// <summary>
    /// Security editor form.
    /// </summary>
    public partial class frmProtecEditor : RepPP.Framework.Window.Ext.frmMultiSBTreeViewListView
    {
        /// <summary>
        /// Command keys registered with m_cmdHolder in InitMenu; each key links one handler to one
        /// menu item through a matching AddCmd and AddTrigger pair.
        /// </summary>
        private const string MANAGE_ABOUT = "HelpAbout";
        private const string MANAGE_REPORT_SEL = "ManageReportSel";
        private const string MANAGE_REPORT_ALL = "ManageReportAll";
        private const string MANAGE_ENTRY_FINDER = "ManageEntryFinder";
        #region Members
        /// <summary>
        /// Each constructor sets this to the instance being built, so with two editors it points to
        /// the one created last.
        /// </summary>
        public static frmProtecEditor CurrentProtecEditor = null;
        /// <summary>
        /// Switches received by the constructor; InitProtec stores them here and passes them to the
        /// child editor factory.
        /// </summary>
        private EditorParamsStruct m_Switches;
        /// <summary>
        /// Created in InitProtec, handed to InitV, returned by the treeView property and given its
        /// New/Delete context menu in InitMenu.
        /// </summary>
        private SCSecTreeView m_scSecTreeView;
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Builds the editor without a father form by passing null to the two-argument constructor.
        /// </summary>
        public frmProtecEditor(EditorParamsStruct switches)
            : this(switches, null)
        {
        }
        /// <summary>
        /// Uses an application that has already been created; the father form goes to the base
        /// window.
        /// </summary>
        public frmProtecEditor(EditorParamsStruct switches, frmBaseMain frmFather)
            : base(frmFather, null)
        {
            CurrentProtecEditor = this;
            //
            // SCC Calls
            //
            RepPP.Application app = RepPP.Application.Create();
            // A null application ends construction here, before InitializeComponent, so no
            // controls are created.
            if (app == null)
            {
                throw new Exception("No Rep++ connection has been opened !");
            }
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            
            // Form.Handle creates the window handle if needed; the display stays locked from here
            // until OnFrmLoad runs on the Load event, so all of InitProtec's setup happens while
            // it is locked.
            LockDisplay();

            //
            // Initialize the Application
            //
            InitProtec(app, switches);

            // Only this constructor sets the error icon alignment; the login constructor keeps the
            // default.
            ErrorProvider.ErrorIconAlignment = ErrorIconAlignment.MiddleRight;
        }
        /// <summary>
        /// Opens its own connection: with bShowLogin the user, password, connection name and
        /// language are not used, otherwise they are all passed to Init.
        /// </summary>
        public frmProtecEditor(
            string strUserName
            , string strPassword
            , string strConnectionName
            , string strSystemName
            , string strProgName
            , RepPP.LanguageCode eLang
            , bool bShowLogin
            , EditorParamsStruct switches)
        {
            // Set before the connection is opened, so the static reference exists even if Init
            // fails.
            CurrentProtecEditor = this;
            //
            // SCC Calls
            //
            RepPP.Application app = RepPP.Application.Create();
            app.PromptLogin = true; // to avoid the splash screen window in case of an error
            try
            {
                if (bShowLogin)
                {
                    // Only the system and program names are given, leaving the rest of the login
                    // to the application's own prompt.
                    app.Init(strSystemName, strProgName);
                }
                else
                {
                    // Full non-interactive initialisation with the supplied credentials and
                    // language.
                    app.Init(strSystemName, strProgName, strConnectionName, strUserName, strPassword, eLang);
                }
            }
            catch (Exception e)
            {
                // here we only absorb the error (this is to avoid the login dialog reappearing)
            }
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            
            // Because any Init failure above is absorbed, locking and InitProtec run whether or
            // not the connection opened.
            LockDisplay();

            //
            // Initialize the Application
            //
            InitProtec(app, switches);
        }
        #endregion
        #region Constructor/Destructor

        /// <summary>
        /// This function Initialise the editor
        /// </summary>
        private void InitProtec(RepPP.Application app, EditorParamsStruct switches)
        {
            // Must be assigned first: the tree view setup and the title below read base.m_app.
            base.m_app = app;

            m_Switches = switches;

            // The tree view is created before InitV because InitV receives it as its tree view.
            m_scSecTreeView = new SCSecTreeView(app, switches, this);
            
            base.InitV(app, null, null, m_scSecTreeView);

            // The tree and list view share imlTVSecurity16, whose indexes 1, 2, 4, 5, 6, 7 and 8
            // are the user, group, role, function, program group, company and security entry
            // images chosen in OnListviewSetItemInfo.
            m_scSecTreeView.FatherForm = this;
            m_scSecTreeView.Application = base.m_app;
            m_scSecTreeView.ImageList = imlTVSecurity16;
            m_scSecTreeView.Name = "treeViewRep";
            lvSB.SmallImageList = imlTVSecurity16;
            // The menu bar uses the 32x32 list, so the ImageIndex values 48 to 51 set in InitMenu
            // select printer3, gear, gears and EntryFinder.
            dotNetBarManagerMain.Images = imageList32X32;
            // The window title comes from atom text, not from the designer's Text value.
            this.Text = base.m_app.GetAtomText("frmSecurityConsole");

            // Kept in m_editorFactory and also registered with the base, which creates child
            // editors through it.
            m_editorFactory = new SCSecEditorChildFactory(base.m_app, this, this, this.m_Switches);
            base.SetEditorFactoryV(m_editorFactory);

            // done to support control textTranslation usage
            CreateControlTextTranslator("txtfrmProtecEditor");
            // set the override dictionary
            if (!ListViewBase.UseDescriptionOverride.ContainsKey("APPSYSTNAME")) ListViewBase.UseDescriptionOverride.Add("APPSYSTNAME", false);
            // Each key is added only if absent; the dictionary is reached through the type name,
            // so a second editor instance would otherwise try to add the same key again.
            if (!ListViewBase.UseDescriptionOverride.ContainsKey("ENTRYSYSTID")) ListViewBase.UseDescriptionOverride.Add("ENTRYSYSTID", false);
            if (!ListViewBase.UseDescriptionOverride.ContainsKey("SYSTID")) ListViewBase.UseDescriptionOverride.Add("SYSTID", false);

        }
        #endregion
        /// <summary>
        /// On each show the first root node becomes selected, which raises AfterSelect on the tree,
        /// and the saved window state is restored; nothing happens when the form is hidden.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
            {
                // An empty tree is skipped, since Nodes[0] would throw.
                if (TreeView.Nodes.Count > 0)
                {
                    TreeView.SelectedNode = TreeView.Nodes[0];
                }
                ConfigHelper.LoadFormWindowState(this);
            }
            base.OnVisibleChanged (e);
        }
        /// <summary>
        /// Reset clears earlier errors, so only the latest field error is shown; the first status
        /// panel shows it as prompt, dash, error text.
        /// </summary>
        protected override void OnFldOnError(object sender, RepPP.FieldGenEventArgs e)
        {
            ErrorProvider.Reset();
            ErrorProvider.AddError( this, e.FieldDef, e.ErrorText );
            mainStatusBar.Panels[0].Text = e.FieldDef.Prompt+" - "+e.ErrorText;
        }
        #region Load/Show
        /// <summary>
        /// This ShowConsole method opens the Security console at the Main screen level.
        /// </summary>
        public void ShowConsole()
        {
            // Shows the console modeless with no owner.
            this.Show();
        }	// public void ShowCOnsole

        /// <summary>
        /// This ShowConsole method opens the Security console.
        /// </summary>
        public void ShowConsole(Form frmParent)
        {
            // Shows the console modeless, owned by frmParent.
            this.Show(frmParent);
        }	// public void ShowCOnsole


        #endregion

        #region Open/New/Close/Dup/Del child editor
        // can be redefined to use a subclass of the registered editor with the same rowset name
        //
        public override int GetEditorTypeFromRowsetDefNameI(string strRowsetName)
        {
            // Unknown rowset names return -1.
            int nChoice = -1;
            switch (strRowsetName)
            {
                case "P_TVUSER":
                    // Users, groups and roles map to E_SecurityEditorType, giving 0, 1 and 2; role
                    // and role-category trees share the roles editor.
                    nChoice = (int)frmProtecEditor.E_SecurityEditorType.SET_UsersEditor;
                    break;

                case "P_TVGROUP":
                    nChoice = (int)frmProtecEditor.E_SecurityEditorType.SET_GroupsEditor;
                    break;

                case "P_TVROLE":
                case "P_TVCATROLE":
                    nChoice = (int)frmProtecEditor.E_SecurityEditorType.SET_RolesEditor;
                    break;

                // The remaining names return fixed integers outside the enum's range, used as they
                // are.
                case "P_TVFUNCTION":
                case "P_TVCATFUNCTION":
                    nChoice = 10;
                    break;
                case "P_TVPROGGROUP":
                    nChoice = 12;
                    break;
                case "P_TVCOMPANY":
                    nChoice = 14;
                    break;
                case "P_TVENTRY":
                    nChoice = 16;
                    break;
            }
            return nChoice;
        }

        /// <summary>
        /// Factory built in InitProtec; the same object is registered with the base editor.
        /// </summary>
        private SCSecEditorChildFactory m_editorFactory;
        #endregion
        #region Menu/UI


        /// <summary>
        /// Initialise the interface menu
        /// </summary>
        protected override void InitMenu()
        {
            // Adds items and commands first and calls base.InitMenu after them.
            Bar mnuMain;

            mnuMain = dotNetBarManagerMain.Bars["mnuMain"];

            ButtonItem miFile, miTools, miHelp, miHelpAbout, miHelpContent;

            miFile = (ButtonItem)mnuMain.Items["miFile"];
            miTools = (ButtonItem)mnuMain.Items["miTools"];
            miHelp = (ButtonItem)mnuMain.Items["miHelp"];
            miHelpAbout = (ButtonItem)miHelp.SubItems["miHelpAbout"];
            miHelpContent = (ButtonItem)miHelp.SubItems["miHelpContent"];
            // The Help Content item stays in the menu but is hidden.
            miHelpContent.Visible = false;

            //
            //get texts from Atom
            //
            string strMiToolsReport = ControlTextTranslator.GetItemText("miToolsReport", "Text");
            // Texts come from the translator created in InitProtec, so this menu setup relies on
            // InitProtec having run.
            string strMiToolsReportSel = ControlTextTranslator.GetItemText("miToolsReportSel", "Text");
            string strMiToolsReportAll = ControlTextTranslator.GetItemText("miToolsReportAll", "Text");
            string strMiToolsEntryFinder = ControlTextTranslator.GetItemText("miToolsEntryFinder", "Text");           
            
            ButtonItem miToolsReport, miToolsReportSel, miToolsReportAll, miToolsEntryFinder;

            // The report item is only a parent; the Selected and All sub-items carry the commands.
            miToolsReport = new ButtonItem("miToolsReport", strMiToolsReport);
            miToolsReport.ImageIndex = 48;
            // BeginGroup draws a separator before the item.
            miToolsReport.BeginGroup = true;

            miToolsReportSel = new ButtonItem("miToolsReportSel", strMiToolsReportSel);
            miToolsReportSel.ImageIndex = 49;

            miToolsReportAll = new ButtonItem("miToolsReportAll", strMiToolsReportAll);
            miToolsReportAll.ImageIndex = 50;

            miToolsEntryFinder = new ButtonItem("miToolsEntryFinder", strMiToolsEntryFinder);
            miToolsEntryFinder.BeginGroup = true;
            miToolsEntryFinder.ImageIndex = 51;
            

            // Inserted at index 5 of the File menu, that is as its sixth entry.
            miFile.SubItems.Insert(5, miToolsReport);
     
            miTools.SubItems.AddRange(new BaseItem[] {miToolsEntryFinder});

            miToolsReport.SubItems.AddRange(new BaseItem[] { miToolsReportSel, miToolsReportAll });
            //
            // Init commands
            //
            m_cmdHolder.AddCmd(MANAGE_REPORT_SEL, new SCBarCmdHolder.OnCommand(CmdManageReportSel));
            // Each AddCmd is paired with an AddTrigger using the same key, so clicking the item
            // runs the handler.
            m_cmdHolder.AddTrigger(miToolsReportSel, MANAGE_REPORT_SEL);
            m_cmdHolder.AddCmd(MANAGE_REPORT_ALL, new SCBarCmdHolder.OnCommand(CmdManageReportAll));
            m_cmdHolder.AddTrigger(miToolsReportAll, MANAGE_REPORT_ALL);
            m_cmdHolder.AddCmd(MANAGE_ABOUT, new SCBarCmdHolder.OnCommand(CmdHelpAboutClick));
            m_cmdHolder.AddTrigger(miHelpAbout, MANAGE_ABOUT);
            m_cmdHolder.AddCmd(MANAGE_ENTRY_FINDER, new SCBarCmdHolder.OnCommand(CmdEntryFinderClick));
            m_cmdHolder.AddTrigger(miToolsEntryFinder, MANAGE_ENTRY_FINDER);
            

            //
            // Call parent method
            //
            base.InitMenu();
            // Only a bar named barCard gets tooltips; SetToolBarbuttonsToolTips ignores any other
            // bar.
            SetToolBarbuttonsToolTips(dotNetBarManagerMain.Bars["barCard"]);
            // Tree context menu; FillListViewV later copies this same menu onto the list view
            // after filling it.
            m_scSecTreeView.ContextMenu = new ContextMenu(new MenuItem[] {
                new MenuItem(ControlTextTranslator.GetItemText("miContextNew", "Text"), new EventHandler(OnNewContextMenuClick)),
                new MenuItem(ControlTextTranslator.GetItemText("miContextDel", "Text"), new EventHandler(OnDelContextMenuClick)) });
        }
        /// <summary>
        /// Wired to Load in the designer; releases the lock taken by LockDisplay in the
        /// constructors.
        /// </summary>
        private void OnFrmLoad(object sender, EventArgs e)
        {
            UnlockDisplay();
        }

        /// <summary>
        /// Replays a click on File &gt; ItemNew so the context menu runs the same command as the
        /// menu item.
        /// </summary>
        public void OnNewContextMenuClick(object sender, System.EventArgs e)
        {
            Bar dotNetMenuBar = dotNetBarManagerMain.Bars["mnuMain"];

            ButtonItem miFileNew = (ButtonItem)dotNetMenuBar.Items["miFile"];

            ButtonItem ItemNew = (ButtonItem)miFileNew.SubItems["ItemNew"];
            ItemNew.RaiseClick();
        }
        
        /// <summary>
        /// Replays a click on File &gt; ItemDel in the same way as OnNewContextMenuClick.
        /// </summary>
        public void OnDelContextMenuClick(object sender, System.EventArgs e)
        {
            Bar dotNetMenuBar = dotNetBarManagerMain.Bars["mnuMain"];

            ButtonItem miFileDel = (ButtonItem)dotNetMenuBar.Items["miFile"];

            ButtonItem ItemDel = (ButtonItem)miFileDel.SubItems["ItemDel"];
            ItemDel.RaiseClick();
        }

        /// <summary>
        /// Parses atom text shaped as Key=Tooltip entries separated by semicolons and applies them
        /// to eleven buttons of barCard; any exception is swallowed, leaving tooltips as they were.
        /// </summary>
        public static void SetToolBarbuttonsToolTips(Bar barDotNetBar)
        {
            ButtonItem buttonItem = null;
            RepPP.Application app = null;
            string strReferenceSpecificToolTip = "";
            string strButtonKey;
            string[] arrReferenceToolTip;
            try
            {
                if ((barDotNetBar != null) && (barDotNetBar.Name == "barCard"))
                {
                    app = RepPP.Application.GetApplication();
                    strReferenceSpecificToolTip = app.GetAtomText("TreeViewSBEditorButtonToolTips");
                    string[] sToolTips = strReferenceSpecificToolTip.Split(';');
                    if (sToolTips.Length > 0)
                    {
                        Hashtable hashtbl = new Hashtable();
                        for (int i = 0; i < sToolTips.Length; i++)
                        {
                            // An entry like ItemSave=Save card gives the key ItemSave; entries
                            // with no '=' or with more than one are skipped.
                            arrReferenceToolTip = sToolTips[i].Split('=');
                            if (arrReferenceToolTip.Length == 2)
                            {
                                // If the key contains a carriage return, its first character is
                                // dropped, so "\rItemNew" becomes ItemNew.
                                strButtonKey = arrReferenceToolTip[0].LastIndexOf("\r") == -1 ? arrReferenceToolTip[0] : arrReferenceToolTip[0].Substring(1, arrReferenceToolTip[0].Length - 1);
                                // The first entry for a key wins; later duplicates are ignored.
                                if (!hashtbl.Contains(strButtonKey))
                                    hashtbl.Add(strButtonKey, arrReferenceToolTip[1]);
                            }
                        }
                        // Each button found gets its tooltip, or an empty one when the text has no
                        // entry for it; missing buttons are skipped.
                        buttonItem = (ButtonItem)barDotNetBar.Items["ItemNew"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("ItemNew") ? (string)hashtbl["ItemNew"] : "";
                        buttonItem = (ButtonItem)barDotNetBar.Items["ItemDup"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("ItemDup") ? (string)hashtbl["ItemDup"] : "";
                        buttonItem = (ButtonItem)barDotNetBar.Items["ItemSave"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("ItemSave") ? (string)hashtbl["ItemSave"] : "";
                        buttonItem = (ButtonItem)barDotNetBar.Items["ItemDel"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("ItemDel") ? (string)hashtbl["ItemDel"] : "";
                        buttonItem = (ButtonItem)barDotNetBar.Items["ItemUndo"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("ItemUndo") ? (string)hashtbl["ItemUndo"] : "";
                        buttonItem = (ButtonItem)barDotNetBar.Items["FieldChoice"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("FieldChoice") ? (string)hashtbl["FieldChoice"] : "";
                        buttonItem = (ButtonItem)barDotNetBar.Items["FieldHelp"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("FieldHelp") ? (string)hashtbl["FieldHelp"] : "";
                        buttonItem = (ButtonItem)barDotNetBar.Items["FieldErase"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("FieldErase") ? (string)hashtbl["FieldErase"] : "";
                        buttonItem = (ButtonItem)barDotNetBar.Items["FieldDefault"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("FieldDefault") ? (string)hashtbl["FieldDefault"] : "";
                        buttonItem = (ButtonItem)barDotNetBar.Items["FieldEraseAll"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("FieldEraseAll") ? (string)hashtbl["FieldEraseAll"] : "";
                        buttonItem = (ButtonItem)barDotNetBar.Items["FieldDefaultAll"];
                        if (buttonItem != null)
                            buttonItem.Tooltip = hashtbl.Contains("FieldDefaultAll") ? (string)hashtbl["FieldDefaultAll"] : "";
                    }
                }
            }
            catch
            { }
        }
        #endregion

        #region ProtecTerminate with events

        /// <summary>
        /// Values 0 to 2, returned by GetEditorTypeFromRowsetDefNameI for the users, groups and
        /// roles trees.
        /// </summary>
        public enum E_SecurityEditorType
        {
            SET_UsersEditor,
            SET_GroupsEditor,
            SET_RolesEditor
        };



        #endregion

        /// <summary>
        /// Raised from OnClosed after the base close handling has run.
        /// </summary>
        public delegate void ProtecTerminateEventHandler(object sender, System.EventArgs e);
        public event ProtecTerminateEventHandler OnProtecTerminate;
        protected override void OnClosed(System.EventArgs e)
        {
            // The configuration helper is cleared before the base close handling runs.
            this.ConfigHelper = null;

            base.OnClosed (e);
            // raise the event
            if (OnProtecTerminate != null)
            {
                OnProtecTerminate(this, e);
            }   
        }

        /// <summary>
        /// Attaches AfterNodeSelected to the tree's AfterSelect and returns the nested editor,
        /// which shares lvSB, tabCtrlMultiSB and the configuration helper with this form.
        /// </summary>
        protected override TreeViewSBEditor CreateSCTreeViewSBEditorP(RepPP.Framework.Window.ITopSBEditor editorHolder, TreeViewRowsetTree treeView, RepPP.RowsetTree rowsetTree)
        {
            this.TreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.AfterNodeSelected);
            return new SCSecTreeViewListViewSBEditor(editorHolder, treeView, rowsetTree, lvSB, tabCtrlMultiSB, m_configHelper);
        }
        /// <summary>
        /// List view editor that adds category filtering, per-selection-buffer memory of the last
        /// selected key and security images.
        /// </summary>
        public class SCSecTreeViewListViewSBEditor : RepPP.Framework.Window.Ext.frmMultiSBTreeViewListView.SCRepTreeViewListViewMultiSBEditor
        {
            /// <summary>
            /// Maps a selection-buffer rowset tree name to the key last selected in its list;
            /// SelectSBItem writes it and FillListViewV reads it back.
            /// </summary>
            private Dictionary<string, string> m_arrEditorLastPK = null;
            public SCSecTreeViewListViewSBEditor(
             RepPP.Framework.Window.ITopSBEditor editorHolder
             , RepPP.Toolkit.Window.TreeViewRowsetTree treeView
             , RepPP.RowsetTree rsTreeView
             , RepPP.Toolkit.Window.ListViewRowset listView
             , RepPP.Toolkit.Window.Ext.TabControlSB tabCtrlMultiSB
             , RepPP.Toolkit.Window.UIConfigurationHelper configHelper)
                :
                base(editorHolder, treeView, rsTreeView, listView, tabCtrlMultiSB, configHelper)
            {
                m_arrEditorLastPK = new Dictionary<string, string>();
                // Translates the Close item of the tab context menu.
                tabCtrlMultiSB.TabContextMenu.MenuItems["miClose"].Text = m_app.GetAtomText("txtTabMiClose");
            }

            /// <summary>
            /// Builds a WHERE clause from the node's context, reads the rowset tree through a
            /// pending search method, the node filter or a plain read, then fills the list view and
            /// selects a row.
            /// </summary>
            public override void FillListViewV(
                RepPP.Framework.Window.TreeViewListViewSBEditor.TreeNodeListView node
                , string strItemKey)
            {
                // save displayed information
                SaveListViewConfigV();
                string strRowsetDefName, strComp;
                RepPP.RowsetTreeDef rowsetTreeDef;
                RepPP.RowsetTree rowsetTree;
                RepPP.Toolkit.Window.TreeNodeRowset tnRowsetParent;
                System.Windows.Forms.TreeNode parentNode;
                RepPP.Toolkit.Window.ListViewRowset listViewRowset = this.ListviewSB;

                // The list view has no context menu while it is refilled; the tree's menu is given
                // back at the end.
                listViewRowset.ContextMenu = null;
                strComp = "";
                // get the rowsetDef name the Sbnode type is to newnode assigned in TreeViewListViewSBEditor::EvalTabs()
                if (IsSBTabRoot)
                {
                    // The root tab takes the node's selection-buffer tree name; other tabs use the
                    // tree of the selected tab.
                    strRowsetDefName = node.SelectionBufferRowsetTreeName;
                }
                else
                {
                    strRowsetDefName = ((TabItemSB)base.SelectedTab).RowsetTree.RowsetTreeDef.Name;
                }
                
                // get the parent rowset to set it in the selectionBuffer
                parentNode = node.Parent;
                // Climbs to the nearest TreeNodeRowset ancestor, whose rowset supplies the WHERE
                // clause; with none, strComp stays empty.
                while (parentNode != null && !(parentNode is RepPP.Toolkit.Window.TreeNodeRowset))
                {
                    parentNode = parentNode.Parent;
                }
                tnRowsetParent = parentNode as RepPP.Toolkit.Window.TreeNodeRowset;
                if (tnRowsetParent != null)
                {
                    RepPP.Framework.Window.RowsetTreeDefHandlerForSelectionBuffer.BuildWhereClause(tnRowsetParent.Rowset, ref strComp);
                }
                if (strRowsetDefName != null)
                {
                    // Category nodes replace the parent clause: the node whose text equals the
                    // lblOther atom lists rows with no category, any other node filters on its
                    // text with quotes doubled, so Admin's becomes 'Admin''s'.
                    if (strRowsetDefName == "P_TVCATFUNCTIONS")
                    {
                        if (node.Text == m_app.GetAtomText("lblOther"))
                        {
                            strComp = "WHERE FUNCCAT IS NULL";
                        }
                        else
                        {
                            strComp = "WHERE FUNCCAT = '" + node.Text.Replace("'", "''") + "'";
                        }
                    }
                    if (strRowsetDefName == "P_TVCATROLES")
                    {
                        if (node.Text == m_app.GetAtomText("lblOther"))
                        {
                            strComp = "WHERE ROLECAT IS NULL";
                        }
                        else
                        {
                            strComp = "WHERE ROLECAT = '" + node.Text.Replace("'", "''") + "'";
                        }
                    }
                    // A name with no rowset tree definition leaves the list view as it is, without
                    // a context menu.
                    rowsetTreeDef = m_app.RowsetTreeDefs[strRowsetDefName];
                    if (rowsetTreeDef != null)
                    {
                        #region 1.0 - PROCESS NODE : AFFECTE LE SELECT WHERE
                        // The clause is set on the first node before any read so that the read
                        // below uses it.
                        rowsetTreeDef.Nodes[0].SetSelectSqlWhere(strComp);
                        #endregion

                        // Reuses the definition's first rowset tree, creating one if there is
                        // none; a non-root tab then uses its own tab's tree instead.
                        rowsetTree = (rowsetTreeDef.RowsetTrees.Count == 0)
                            ? rowsetTreeDef.RowsetTrees.Create() : rowsetTreeDef.RowsetTrees[0];
                        if (this.IsSBTabRoot)
                            rowsetTree = (rowsetTreeDef.RowsetTrees.Count == 0) ? rowsetTreeDef.RowsetTrees.Create()
                                : rowsetTreeDef.RowsetTrees[0];
                        else
                            rowsetTree = ((TabItemSB)base.SelectedTab).RowsetTree;

                        // A pending search method wins over the node filter and the plain read; it
                        // is used once, becomes the active method and NextSearchMethodIndex goes
                        // back to -1.
                        this.ActiveSearchMethodIndex = -1;
                        if (this.NextSearchMethodIndex != -1)
                        {
                            this.SearchMethods[NextSearchMethodIndex].ReadRowsetTreeUsingSearchMethod(rowsetTree, this.SelectionBufferDataAccess);
                            this.ActiveSearchMethodIndex = NextSearchMethodIndex;
                            this.NextSearchMethodIndex = -1;
                            // update the Taglistview if not done yet
                            if (listViewRowset.Tag == null)
                            {
                                if (SearchMethods[ActiveSearchMethodIndex] is RepPP.Framework.Window.DirectSearchMethod)
                                { 
                                    listViewRowset.Tag = ((RepPP.Framework.Window.DirectSearchMethod)SearchMethods[ActiveSearchMethodIndex]).WhereClause;
                                }
                                else if (!string.IsNullOrEmpty(SearchMethods[ActiveSearchMethodIndex].Description))
                                {
                                    listViewRowset.Tag = SearchMethods[ActiveSearchMethodIndex].Description;
                                }
                            }
                        }
                        else if (node.Filter != null)
                            node.Filter.ReadRowsetTreeUsingFilterV(rowsetTree, strComp);
                        else
                        {
                            // Plain read with the clause built above.
                            rowsetTreeDef.Nodes[0].SetSelectSqlWhere(strComp);
                            rowsetTree.ReadFromDb();
                        }
                        // Blocks configuration saving while columns are set and the saved layout
                        // is loaded, then allows it again.
                        m_bDontSaveConf = true;

                        //Here we have to get the columns descrition for ListView
                        listViewRowset.MinColumnSize = 5;      //size of a description character
                        listViewRowset.MaxColumnSize = 20;      // char length
                        listViewRowset.RowsetDef = rowsetTree.RootRowset.RowsetDef;
                        LoadListViewConfigV();

                        m_bDontSaveConf = false;
                        //read the data from the database for the given row
                        //and fill the listview

                        listViewRowset.Fill(rowsetTree.RootRowset, false);
                        //Then we must select the item where PK matches the last one used
                        if (listViewRowset.Items.Count != 0)
                        {
                            // On the root tab a missing key falls back to the one remembered under
                            // the same name SelectSBItem uses, since strRowsetDefName there is the
                            // node's selection-buffer tree name.
                            if (IsSBTabRoot && string.IsNullOrEmpty(strItemKey))
                            {
                                if (m_arrEditorLastPK.ContainsKey(strRowsetDefName))
                                {
                                    strItemKey = m_arrEditorLastPK[strRowsetDefName];
                                }
                            }
                            // If the key is empty or not found, the first row is selected.
                            if (!listViewRowset.SelectItemFromKey(strItemKey))
                            {
                                listViewRowset.Items[0].Selected = true;
                            }
                        }
                        else
                        {
                            // An empty result opens the child editor on the empty root rowset.
                            OpenChildEditorV(rowsetTree.RootRowset, true);
                        }
                        listViewRowset.ContextMenu = this.TreeView.ContextMenu;
                    }
                }
            }

            /// <summary>
            /// After the base selects the item, remembers its key for the node's selection buffer,
            /// root tab only; empty keys are not stored.
            /// </summary>
            protected override void SelectSBItem()
            {
                base.SelectSBItem();

                // On sauvegarde le dernier PK spécifié pour un éditeur
                if (IsSBTabRoot)
                {
                    frmProtecEditor.SCSecTreeViewListViewSBEditor.TreeNodeListView n = this.TreeView.SelectedNode as frmProtecEditor.SCSecTreeViewListViewSBEditor.TreeNodeListView;
                    if (n != null)
                    {
                        string currentKey = this.ListviewSB.GetItemKey();
                        if (!string.IsNullOrEmpty(currentKey))
                        {
                            string sbName = n.SelectionBufferRowsetTreeName;
                            if (m_arrEditorLastPK.ContainsKey(sbName))
                            {
                                m_arrEditorLastPK[sbName] = currentKey;
                            }
                            else
                            {
                                m_arrEditorLastPK.Add(sbName, currentKey);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Sets the row image from the list's rowset definition name; singular and plural names
            /// share an image, and other names keep the base's image.
            /// </summary>
            protected override void OnListviewSetItemInfo(object sender, ListViewBase.SetItemInfoEventArgs e)
            {
                ListViewLineItem lvItem = null;


                base.OnListviewSetItemInfo(sender, e);
                lvItem = e.Item as ListViewLineItem;
                switch ((lvItem.ListView as ListViewRowset).Rowset.RowsetDef.Name)
                {
                    case "P_TVUSERS":
                    case "P_TVUSER":
                        lvItem.ImageIndex = 1;
                        break;
                    case "P_TVGROUPS":
                    case "P_TVGROUP":
                        lvItem.ImageIndex = 2;
                        break;
                    case "P_TVROLES":
                    case "P_TVROLE":
                        lvItem.ImageIndex = 4;
                        break;
                    case "P_TVFUNCTIONS":
                    case "P_TVFUNCTION":
                        lvItem.ImageIndex = 5;
                        break;
                    case "P_TVPROGGROUP":
                    case "P_TVPROGGROUPS":
                        lvItem.ImageIndex = 6;
                        break;
                    case "P_TVCOMPANY":
                    case "P_TVCOMPANIES":
                        lvItem.ImageIndex = 7;
                        break;
                    case "P_TVENTRY":
                    case "P_TVENTRIES":
                        lvItem.ImageIndex = 8;
                        break;
                    default:
                        break;
                }
            }
        }

        #region Properties
        /// <summary>
        /// Gives access to the security tree view created in InitProtec.
        /// </summary>
        public SCSecTreeView treeView
        {
            get { return m_scSecTreeView; }
        }	
        #endregion

        #region Tools menu
        
        /// <summary>
        /// Reports on the current child editor's own rowset tree, that is the rows it already
        /// holds.
        /// </summary>
        private void CmdManageReportSel()
        {
            GenerateReport(m_baseSBEditor.CurrentEditor.RowsetTree);
        }
        /// <summary>
        /// Reports every row matched by the selection buffer: a new rowset tree from the same
        /// definition is read with the buffer's WHERE clause, then the first node's original clause
        /// and the active rowset are restored.
        /// </summary>
        private void CmdManageReportAll()
        {
            RepPP.Framework.Window.frmSBChildEditor ce = m_baseSBEditor.CurrentEditor;
            RepPP.Rowset selRowset = ce.RowsetTree.RootRowset;
            RepPP.Rowset SBRowset = ce.RowsetTreeDefFramework.SelectionBufferRowset;
            // Saved here and restored at the end, because reading the new tree can change the
            // active rowset.
            selRowset.RowsetDef.SaveActiveRowset();
            //la dernière sélection est reportée sur le tree 1.
            string sWheres = SBRowset.Node.GetSelectSqlWhere();
            RepPP.RowsetTreeDef treeDef = ce.RowsetTree.RowsetTreeDef;
            RepPP.RowsetTreeDefNode nodeDef = treeDef.Nodes[0];
            string sInitialWheres = nodeDef.GetSelectSqlWhere();
            using (RepPP.RowsetTree tree = treeDef.RowsetTrees.Create())
            {
                // The new tree's root rowset is selected before the buffer clause is applied and
                // the tree read.
                tree.RootRowset.Select(true, false);

                //applique la dernière selection du tree 1, puis remet l'initiale.
                nodeDef.SetSelectSqlWhere(sWheres);
                // The report is made only when ReadFromDb returns 0; any other result skips it
                // without a message.
                if ((tree).ReadFromDb() == 0)
                    GenerateReport(tree);
            }
            // Runs after the temporary tree is disposed, so the editor's later reads use its own
            // clause again.
            nodeDef.SetSelectSqlWhere(sInitialWheres);
            selRowset.RowsetDef.RestoreActiveRowset(true);
            selRowset.Select(true, true);
 
        }
        /// <summary>
        /// Both wrap SCUtil; LockDisplay uses this form's window handle.
        /// </summary>
        private void LockDisplay()
        {
            SCUtil.LockDisplay(Handle);       
        }
        private void UnlockDisplay()
        {
            SCUtil.UnlockDisplay();
        }
        
        #endregion
        #region Rowset and Treenode editing
        //---------------------------------------------------------------------------

        private void GenerateReport(RepPP.RowsetTree rowsetTree)
        {
            // The current child editor's type chooses the XSL report atom; types with no report
            // name leave reportName empty and nothing is generated.
            RepPP.HtmlReportPreview.frmHtmlReportPreview frmRptPreview;
            RepPP.Toolkit.GenXSLReport repGen;
            frmSecEditorChildBase.ProtEditorChildTypeE childEditortype;
            string reportName = "";
             string filePath;
            bool bDisplayTree = true;
            childEditortype = (frmSecEditorChildBase.ProtEditorChildTypeE)m_baseSBEditor.CurrentEditor.EditorType;
            switch (childEditortype)
            {
                case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_USER:
                    reportName = "xslReportProtUser";
                    break;
                case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_GROUP:
                    reportName = "xslReportProtGroup";
                    break;
                case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_FUNCTION:
                    reportName = "xslReportProtFunction";
                    break;
                case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ROLE:
                    reportName = "xslReportProtRole";
                    break;
                case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_PROGGROUP:
                    reportName = "xslReportProtProgGroup";
                    break;
                case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_COMPANY:
                    reportName = "xslReportProtCompany";
                    // The company report is the only one generated with bDisplayTree false.
                    bDisplayTree = false;
                    break;
                case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ENTRY:
                    reportName = "xslReportProtSecurityEntry";
                    break;
                case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_PROGGROUPS:
                    break;
                case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_COMPANIES:
                    break;
                case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ENTRIES:
                    break;
                default:
                    // Pas de report
                    break;
            }

            if (reportName != string.Empty)
            {
                // Pending window messages are processed before the wait cursor is set for the
                // generation.
                System.Windows.Forms.Application.DoEvents();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                repGen = new RepPP.Toolkit.GenXSLReport();
                // The atom text gives the report passed to the generator, which returns the path
                // of the produced file.
                filePath = repGen.GenerateReport(
                    rowsetTree, m_app.GetAtomText(reportName), bDisplayTree);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // The preview opens modeless on the generated file.
                frmRptPreview = new RepPP.HtmlReportPreview.frmHtmlReportPreview(m_app, filePath);
                frmRptPreview.Show();
            }

        }
        #endregion
        /// <summary>
        /// Modal About dialog, disposed when it closes by the using block.
        /// </summary>
        public virtual void CmdHelpAboutClick()
        {
            RepPP.About.frmAbout dlgAbout = new RepPP.About.frmAbout(m_app);

            using (dlgAbout)
            {
                dlgAbout.ShowDialog(this);
            }
        }

        /// <summary>
        /// Modal assignment finder sharing the form's configuration helper, disposed after it
        /// closes.
        /// </summary>
        public virtual void CmdEntryFinderClick()
        {
            seltaLia.AssignmentFinder.frmAssignFinder dlgAssignFinder = new seltaLia.AssignmentFinder.frmAssignFinder(this.m_app,m_configHelper);
            using (dlgAssignFinder)
            {
                dlgAssignFinder.ShowDialog(this);
            }
        }
        /// <summary>
        /// The current child editor handles the event first, then the base; the cast requires it to
        /// derive from frmSecEditorChildBase.
        /// </summary>
        protected override void OnBeforeSearchMethodExecute(RepPP.Toolkit.ISearchMethod method, RepPP.Toolkit.BeforeExecuteEventArgs e)
        {
            ((frmSecEditorChildBase)m_baseSBEditor.CurrentEditor).OnBeforeSearchMethodExecute(method, e);
            base.OnBeforeSearchMethodExecute(method, e);
        }
    }
}
