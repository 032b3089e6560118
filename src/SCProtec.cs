using System;
using System.Windows.Forms;
using System.ComponentModel;
using DevComponents.DotNetBar;

using RepPP;
using RepPP.Framework.Window;
using RepPP.Toolkit.Window;
using RepPPInternal;
using RepPP.Toolkit.Window.Ext;

namespace seltaLia
{
	/// <summary>
	/// SCProtec is an helper for using the Protec Composite Object
	/// </summary>
	/// <remarks>
	/// <para>
	/// SCProtec offer an easy way for using Protec Composite Object from C# language or 
	/// SmartClient Solutions.
	/// </para>
	/// </remarks>
	public class SCProtec : System.IDisposable
	{
		#region Events
		/// <summary>
		/// Handles the <see cref="SCProtec" />'s Terminate event.
		/// </summary>
		public delegate void ProtecTerminateEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Raised on Protec Terminate Event.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Raised when the user closes the Protec Composite Object UI, that is at the end of Protec module between
		/// RW (Repository Workshop) and IB (Ide Baby).
		/// </para>
		/// <para>
		/// Althougth the Protec Composite Object UI is closed by that action, the Protec controler by default is still
		/// alive by controlling the IProtecUI interface which is released when our method CloseUI is called or when 
		/// our class is disposed. In order to allow the user to call our method CloseUI the class doesn't release the
		/// interface by itself and allow the user to call our method CloseUI.
		/// </para>
		/// <para>
		/// In a Smart Client Solution, the user might call the CloseUI of our class or close it himself.
		/// </para>
		/// <para>
		/// In an Standalone application, the user must call the CloseUI of our class. This event is raised inmediately
		/// on the click action. And the user has the time to the CloseUI call.
		/// </para>
		/// </remarks>
		public event ProtecTerminateEventHandler OnProtecTerminate;

		#endregion

		#region Module Data
		/// <summary>
		/// Wraps the set of parameters used to create a SCSecurity Editor
		/// </summary>
		public struct EditorParamsStruct
		{
			public bool bForUser; // Current runtime user.
			public bool bShowCategory; // Display Categories.
			public bool bConstraintCategory; // Switches: 0 - Security, 1 - Function, 2 - Role, 3 - Entry. 
			public bool bShowProtecEntry; // To display Protec Entries than Resources.	
			public bool bAllowGroupRecursion; // Grant rights to groups recursively
			public bool bUsersFromLDAP; // Manage repository users from the Network's LDAP server
		}

		private frmProtecEditor m_frmProtecEditor;
		#endregion

		#region Module Properties

		/// <summary>
		/// Indicate the Tools Menu in the Main window.
		/// </summary>
		public ButtonItem ToolMenu
		{
			get 
			{ 
				// Null after Dispose. Otherwise the bar and the item are looked up by the names
				// "mnuMain" and "miTools", so these must match the form's definitions.
				Bar barMenu;
				ButtonItem miTools = null;
				if (m_frmProtecEditor != null)
				{
					barMenu = m_frmProtecEditor.MainBar.Bars["mnuMain"];
					miTools = (ButtonItem)barMenu.Items["miTools"];
				}
				return miTools; 
			}
		}

		/// <summary>
		/// Indicate the userBar that have the Editor's.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Returns null when there is no editor. The Editor userBar contain the Bars that
		/// hold the Protec's User Interface.
		/// </para>
		/// </remarks>
		public DevComponents.DotNetBar.Bar UserBar
		{
			get 
			{ 
				// Null after Dispose. Otherwise the bar is looked up by the name "barNavigate".
				Bar barNavigate = null;
				if (m_frmProtecEditor != null)
				{
					barNavigate = m_frmProtecEditor.MainBar.Bars["barNavigate"];		
				}
				return barNavigate; 
			}
		}

		/// <summary>
		/// Returns the Command Holder for the Editor.
		/// This class valid after the first concrete read selection.
		/// </summary>
		public CmdHolder CommandHolder 
		{
			get 
			{ 
				// Null after Dispose. Otherwise this is the editor form's own command holder.
				CmdHolder cmdHolder = null;
				if (m_frmProtecEditor != null)
				{
					cmdHolder = m_frmProtecEditor.CommandHolder;
				}
				return cmdHolder; 
			}
		}
		#endregion

		#region Module creation and destruction

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="strUserName">User who login this session.</param>
		/// <param name="strPassword">Password.</param>
		/// <param name="strConnectionName">Connection Name from Protec.oia to use.</param>
		/// <param name="strSystemName">System Name from Protec.xml to use.</param>
		/// <param name="strProgName">Program's User name.</param>	
		/// <param name="iLanguageCode">Current language code used.</param>
		/// <param name="switches">Protec Editor switches activated.</param>
		/// <remarks>
		/// <para>
		/// Construct the a Protec controler with a standalone Protec Container and the passed
		/// Protec program name; login the user, the connection name and the protec system name as described in Protec.oia.
		/// </para>
		/// <para>
		/// Use this constructor when desired a simple standalone version of the Security Editor.
		/// </para>
		/// </remarks>
		public SCProtec(string strUserName, string strPassword, string strConnectionName, 
			string strSystemName, string strProgName, int iLanguageCode, bool bStandAlone, 
			bool bShowLogin, EditorParamsStruct switches)
		{
			// The integer is cast straight to LanguageCode, so any value passes through unchecked.
			LanguageCode eLanguageCode = (LanguageCode) iLanguageCode;

			m_frmProtecEditor = new frmProtecEditor(
				strUserName, strPassword, strConnectionName, strSystemName, 
				strProgName, eLanguageCode, bShowLogin, switches);
			// Subscribing before the console is shown means no terminate notification raised from
			// then on is missed.
			m_frmProtecEditor.OnProtecTerminate += new frmProtecEditor.ProtecTerminateEventHandler(OnFrmProtecEditorOnProtecTerminate);
			
			// Show the console.
			m_frmProtecEditor.ShowConsole();

			// Allow two form behaviour.
			if (!bStandAlone)
			{
				// Outside standalone mode the form is hidden right after ShowConsole.
				m_frmProtecEditor.Hide();
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="switches">Protec Editor switches activated.</param>
		/// <remarks>
		/// <para>
		/// Construct the a Protec controler with a Protec Container attached to a Protec Composite
		/// Object and get the User, Password, Connection Name, Protec System Name and Protec Program Name
		/// for login.
		/// </para>
		/// <para>
		/// Use this constructor when the Security Editor as part of an application containing a Protec Composite
		/// Object.
		/// </para>
		/// </remarks>
		public SCProtec(EditorParamsStruct switches)
		{
			m_frmProtecEditor = new frmProtecEditor(switches);
			m_frmProtecEditor.OnProtecTerminate += new frmProtecEditor.ProtecTerminateEventHandler(OnFrmProtecEditorOnProtecTerminate);
			
			// Show the console.
			m_frmProtecEditor.ShowConsole();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="switches">Protec Editor switches activated.</param>
		/// <param name="frmFather">Parent Main Window</param>
		/// <remarks>
		/// <para>
		/// Construct the a Protec controler with a Protec Container attached to a Protec Composite
		/// Object and get the User, Password, Connection Name, Protec System Name and Protec Program Name
		/// for login.
		/// </para>
		/// <para>
		/// Use this constructor when the Security Editor as part of an application containing a Protec Composite
		/// Object.
		/// </para>
		/// </remarks>
		public SCProtec(EditorParamsStruct switches, frmBaseMain frmFather)
		{
			m_frmProtecEditor = new frmProtecEditor(switches, frmFather);
			m_frmProtecEditor.OnProtecTerminate += new frmProtecEditor.ProtecTerminateEventHandler(OnFrmProtecEditorOnProtecTerminate);
			
			// Show the console.
			m_frmProtecEditor.ShowConsole(frmFather);
		}

		/// <summary>
		/// Releases the interface
		/// </summary>
		/// <remarks>
		/// <para>
		/// Identify how it is called.
		/// </para>
		/// </remarks>
		public void Dispose()
		{
			// Detaches before disposing, so the form can no longer call back into this object.
			// Nulling the field makes a second Dispose do nothing and makes the properties return
			// null.
			if (m_frmProtecEditor != null)
			{
				m_frmProtecEditor.OnProtecTerminate -= new frmProtecEditor.ProtecTerminateEventHandler(OnFrmProtecEditorOnProtecTerminate);
				m_frmProtecEditor.Dispose();
				m_frmProtecEditor = null;
			}
		}
		#endregion

		#region Module Methods

		/// <summary>
		/// BringToFront.
		/// </summary>
		/// <returns>nothing.</returns>
		public void BringToFront()
		{
			// Does nothing after Dispose.
			if (m_frmProtecEditor != null)
			{
				m_frmProtecEditor.BringToFront();
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// On Protec Terminate Event.
		/// </summary>
		/// <param name="sender">Event generator.</param>
		/// <param name="e">Event argument.</param>
		private void OnFrmProtecEditorOnProtecTerminate(object sender, EventArgs e)
		{
			// The form's sender is forwarded as it is, not this object.
			if (OnProtecTerminate != null) OnProtecTerminate(sender, e);
		}
		#endregion
	}
}

namespace seltaLia
{
	/// <summary>
	/// Resolve the Factory's pattern the creation of the Security Editor Childs.
	/// </summary>
	public class SCSecEditorChildFactory : ISBChildEditorFactory, IDisposable
	{
		private RepPP.Application m_app;
		private frmProtecEditor m_frmEditor;
		private ISelectionBufferUI m_selectionBufferUI;
		private SCProtec.EditorParamsStruct m_switches;

		#region Module creation and destruction
		/// <summary>
		/// Constructor.
		/// </summary>
		public SCSecEditorChildFactory()
		{

		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="app">Application Object.</param>
		/// <param name="frmEditor">Editor Window Form.</param>
		/// <param name="selectionBufferUI">ISelectionBufferUI Object.</param>
		/// <param name="switches">Protec Editor switches activated.</param>
		public SCSecEditorChildFactory(RepPP.Application app, frmProtecEditor frmEditor, 
			ISelectionBufferUI selectionBufferUI, SCProtec.EditorParamsStruct Switches)
		{
			m_app = app;
			m_frmEditor = frmEditor;
			m_selectionBufferUI = selectionBufferUI;
			m_switches = Switches;
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Nothing to release.
		/// </para>
		/// </remarks>
		public void Dispose()
		{
		}
		#endregion

		#region ISBChildEditorFactory Members
		/// <summary>
		/// Create a SB editor child window for the Protec Secury Editor.
		/// </summary>
		/// <param name="rowsetSelectionBuffer">Rowset Selection Buffer.</param>
		/// <param name="iEditorType">Selection Buffer Editor Type.</param>
		/// <returns>A frmSBChildEditor.</returns>
		public virtual frmSBChildEditor CreateEditor(RepPP.Rowset rowsetSelectionBuffer, int iEditorType)
		{
			// Stays null for any type not listed below, and null is then returned.
			frmSBChildEditor frmEditor = null;
			frmSecEditorChildBase.ProtEditorChildTypeE ET_EditorType = 
				(frmSecEditorChildBase.ProtEditorChildTypeE)iEditorType;

			switch ( ET_EditorType )
			{
				// All the list-style kinds build the same empty child and differ only in the type
				// passed on.
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_SECURITYS:
					frmEditor = new frmSecEditorChildEmpty(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches, frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_SECURITYS );
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ROLES:
					frmEditor = new frmSecEditorChildEmpty(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches, frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ROLES);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ROLESCAT:
					frmEditor = new frmSecEditorChildEmpty(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches, frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ROLESCAT);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_GROUPS:
					frmEditor = new frmSecEditorChildEmpty(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches, frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_GROUPS);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_FUNCTIONS:
					frmEditor = new frmSecEditorChildEmpty(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches, frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_FUNCTIONS);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_FUNCTIONSCAT:
					frmEditor = new frmSecEditorChildEmpty(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches, frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_FUNCTIONSCAT);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_PROGGROUPS:
					frmEditor = new frmSecEditorChildEmpty(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches, frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_PROGGROUPS);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_COMPANIES:
					frmEditor = new frmSecEditorChildEmpty(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches, frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_COMPANIES);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ENTRIES:
					frmEditor = new frmSecEditorChildEmpty(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches, frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ENTRIES);
					break;
				// PROTE_USER and PROTE_USERS share the user editor.
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_USER:
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_USERS:
					frmEditor = new frmSecEditorChildUser(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_GROUP:
					frmEditor = new frmSecEditorChildUsrGrp(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ROLE:
					frmEditor = new frmSecEditorChildRole(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_FUNCTION:
					frmEditor = new frmSecEditorChildFunction(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_PROGGROUP:
					frmEditor = new frmSecEditorChildPrgGrp(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_COMPANY:
					frmEditor = new frmSecEditorChildCompany(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches);
					break;
				case frmSecEditorChildBase.ProtEditorChildTypeE.PROTE_ENTRY:
					frmEditor = new frmSecEditorChildEntry(m_app, m_frmEditor, m_selectionBufferUI, 
						rowsetSelectionBuffer, m_switches);
					break;
			}

			// Allow the editors to understand the requested selection buffer.
			if (frmEditor != null && rowsetSelectionBuffer != null)
			{
				rowsetSelectionBuffer.Select();
			}

			return frmEditor;
		}
		#endregion

	} // end of public class SCSecEditorChildFactory
}

namespace seltaLia
{
	/// <summary>
	/// Represents a DataBinded TreeView for the Security Editor. Derived from <see cref="TreeViewRowsetTree" />.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Represents a designed tree view based on a rowsetdef rowset tree. A right mouse click selects the node
	/// under the pointer before the context menu appears.
	/// </para>
	/// </remarks>
	public class SCSecTreeView : RepPP.Toolkit.Window.TreeViewRowsetTree
	{
		#region Module Data
		/// <summary>
		/// Defines the way that the TreeView Nodes are identified in the tree
		/// </summary>
		/// <remarks>
		/// <para>
		/// Is used as NodeType and stored into the Node Tag.
		/// </para>
		/// <para>
		/// Sequencial order is expected,
		/// </para>
		/// </remarks>
		public enum EditorTypeE
		{
			/// <summary>
			/// Values run from 0 to 7 in declaration order. They also index the node-type choice
			/// list, so reordering changes the node texts.
			/// </summary>
			ET_USERS,
			ET_GROUPS,
			ET_FUNCTIONS,
			ET_ROLES,
			ET_PROGGROUPS,
			ET_ORGANIZATION,
			ET_ENTRIES,
			ET_CATROLES,
			/// <summary>
			/// Shares the value 7 with ET_CATROLES, so the two cannot be told apart by value.
			/// </summary>
			ET_CATFUNCTIONS = ET_CATROLES
		}

		private frmProtecEditor m_frmFather;
		private RepPP.Application m_app;
		private RepPP.ChoiceList m_choiceListNodeType;
		private SCProtec.EditorParamsStruct m_switches;
		#endregion

		/// <summary>
		/// Data Description class for define a ListView based tree node.
		/// </summary>
		/// <remarks>
		/// <para>
		/// It's used as a classical Node data declaration for a RowsetTree and declared as a RowsetTree node.
		/// </para>
		/// </remarks>
		public class RepTreeNodeListView : TreeViewListViewSBEditor.TreeNodeListView
		{
			public RepTreeNodeListView(RepPP.Toolkit.Window.TreeViewRowsetTree treeFather, string strText, int iNodeType, int iImageIndex,
				int iSelectedImageIndex, string strSBRsTreeDefName, RepPP.Toolkit.Window.TreeNodeRowset.IRowsetChildNodeFactory childNodeFactory) : 
				base(treeFather, strText, iNodeType, iImageIndex, iSelectedImageIndex, strSBRsTreeDefName, childNodeFactory)
			{
			}

			protected override SBFilter CreateFilter(RepPP.RowsetDef rsDefParam)
			{
				return new SBFilter(rsDefParam, false);
			}
		}

		#region Module creation and destruction
		/// <summary>
		/// Constructor.
		/// </summary>
		public SCSecTreeView(RepPP.Application app, SCProtec.EditorParamsStruct Switches, frmProtecEditor frmFather)
		{
			m_app = app;
			m_frmFather = frmFather;
			m_switches = Switches;

			if (m_app != null)
			{
				// The choice list must exist before the nodes below are created, because
				// CreateListViewNode takes their text from it. Without an application every node
				// text is empty.
				m_choiceListNodeType = m_app.CreateChoiceList(ChoiceType.eChoiceSecEditorNodeType);
				m_choiceListNodeType.List = m_app.GetAtomText("SecNodeType", AtomType.eDbAtomTitle);
			}

			// Top-level nodes appear in this order, which is not the enum order.
			Nodes.Add(CreateListViewNode(EditorTypeE.ET_ORGANIZATION, 7, "P_TVCOMPANIES"));

			TreeNode nodeUsers = CreateListViewNode(EditorTypeE.ET_USERS, 1, "P_TVUSERS");
			Nodes.Add(nodeUsers);

			nodeUsers = CreateListViewNode(EditorTypeE.ET_GROUPS, 2, "P_TVGROUPS");
			Nodes.Add(nodeUsers);

			TreeNode tvNode = CreateListViewNode(EditorTypeE.ET_FUNCTIONS, 5, "P_TVFUNCTIONS");
			Nodes.Add(tvNode);

			if (Switches.bShowCategory) 
			{
				// Add the standard category
				System.Collections.ArrayList arrCategoriesInfo = SCUtil.GetRoleFuncCategoriesInfo(false);

				if (arrCategoriesInfo.Count > 0)
				{
					// CreateListViewNode always returns a RepTreeNodeListView, so this cast does
					// not yield null. The "other" category comes first, then one node per category
					// name. No category nodes are added when the list is empty.
					RepTreeNodeListView tvNodeCat = CreateListViewNode(EditorTypeE.ET_FUNCTIONS, 9, "P_TVCATFUNCTIONS") as RepTreeNodeListView;
					// The choice-list text is replaced by the category label.
					tvNodeCat.Text = (app != null) ? app.GetAtomText("lblOther", AtomType.eDbAtomTitle) : string.Empty;
					tvNode.Nodes.Add(tvNodeCat);

					foreach (string strCatName in arrCategoriesInfo)
					{
						tvNodeCat = CreateListViewNode(EditorTypeE.ET_FUNCTIONS, 9, "P_TVCATFUNCTIONS") as RepTreeNodeListView;
						tvNodeCat.Text = strCatName;
						tvNode.Nodes.Add(tvNodeCat);
					}
				}
			}

			TreeNode tvRoleNode = CreateListViewNode(EditorTypeE.ET_ROLES, 4, "P_TVROLES");
			Nodes.Add(tvRoleNode);

			if (Switches.bShowCategory) 
			{
				// Add the standard category
				System.Collections.ArrayList arrCategoriesInfo = SCUtil.GetRoleFuncCategoriesInfo(true);

				if (arrCategoriesInfo.Count > 0)
				{
					// Same layout as the function categories: "other" first, then one node per
					// role category.
					RepTreeNodeListView tvNodeCat = CreateListViewNode(EditorTypeE.ET_ROLES, 9, "P_TVCATROLES") as RepTreeNodeListView;
					tvNodeCat.Text = (app != null) ? app.GetAtomText("lblOther", AtomType.eDbAtomTitle) : string.Empty;
					tvRoleNode.Nodes.Add(tvNodeCat);

					foreach (string strCatName in arrCategoriesInfo)
					{
						tvNodeCat = CreateListViewNode(EditorTypeE.ET_ROLES, 9, "P_TVCATROLES") as RepTreeNodeListView;
						tvNodeCat.Text = strCatName;
						tvRoleNode.Nodes.Add(tvNodeCat);
					}
				}
			}

			Nodes.Add(CreateListViewNode(EditorTypeE.ET_PROGGROUPS, 6, "P_TVPROGGROUPS"));
			Nodes.Add(CreateListViewNode(EditorTypeE.ET_ENTRIES, 8, "P_TVENTRIES"));
		}
		#endregion
		#region Module properties
		/// <summary>
		/// Indicate the application's object where this control is used in.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Should be filled before process whatever.
		/// </para>
		/// </remarks>
		public RepPP.Application Application
		{
			get { return m_app; }
			set	
			{
				m_app = value; 
                if (m_app != null)
				{
					// Setting the application rebuilds the choice list, but nodes already created
					// keep their text.
					m_choiceListNodeType = m_app.CreateChoiceList(ChoiceType.eChoiceSecEditorNodeType);
					m_choiceListNodeType.List = m_app.GetAtomText("NodeType", AtomType.eDbAtomTitle);
				}
			}
		}
		#endregion

		#region Module methods
		private TreeNode CreateListViewNode(EditorTypeE eType, int iImageIndex, string strLVRsTreeDefName)
		{
			// The node text is the choice-list code at the enum's value, and stays empty while no
			// application is set.
			string strText = (m_choiceListNodeType != null) ? m_choiceListNodeType.GetCode((int)eType) : string.Empty;
			return new RepTreeNodeListView(this, strText, (int)eType, iImageIndex, iImageIndex, strLVRsTreeDefName, null);
		}

		/// <summary>
		/// Event handler for define the node's content before being read.
		/// </summary>
		/// <param name="e">Event depending data.</param>
		/// <remarks>
		/// <para>
		/// Is the last chance for add catalog (filtered) child nodes.
		/// </para>
		/// </remarks>
		public override void OnBeforeChildRead(BeforeChildReadEventArgs e)
		{
			// The base handler runs first, and only then are catalog children added.
			base.OnBeforeChildRead (e);

			TreeNodeRowset tNode = e.Node as TreeNodeRowset;
			if (tNode == null) return;
			if (m_switches.bShowCategory)
			{
				// Catalog children are added only under the roles and functions rowsets. Every
				// other node gets none.
				switch(tNode.Rowset.RowsetDef.Name) 
				{
					case "P_TVROLES":
						tNode.Nodes.Add(CreateListViewNode(EditorTypeE.ET_ROLES, 4, "P_TVCATROLE"));
						break;
					case "P_TVFUNCTIONS":
						tNode.Nodes.Add(CreateListViewNode(EditorTypeE.ET_FUNCTIONS, 5, "P_TVCATFUNCTION"));
						break;
				}
			}
		}

		/// <summary>
		/// On mouse down event.
		/// </summary>
		/// <param name="e">Event depending data.</param>
		/// <remarks>
		/// <para>Here select the node under the mouse pointer.</para>
		/// <para>In this way the context menu will appear with the correct information.</para>
		/// </remarks>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The node is selected before the base handler runs, so a context menu it opens
				// sees the node under the pointer.
				TreeNode node = GetNodeAt(e.X,e.Y);
				if (node != null)
				{
					SelectedNode = node;
				}
			}
			base.OnMouseDown(e);
		}

		public frmProtecEditor FatherForm
		{
			set {m_frmFather = value;}
		}

		/// <summary>
		/// Initialize the node info.
		/// </summary>
		/// <param name="e">Event depending data.</param>
		/// <remarks>
		/// <para>The node image index is set from the editor type of the node's rowset.</para>
		/// </remarks>
		public override void OnSetNodeInfo(SetNodeInfoEventArgs e)
		{
			base.OnSetNodeInfo (e);

			TreeNodeRowset tNode = e.Node as TreeNodeRowset;
			if (tNode == null) return;

			RepPP.Rowset rsThisRowset = tNode.Rowset;

			int iEditorType;
			// m_frmFather must be set, by the constructor or by FatherForm, before node info is
			// requested. It is used here without a null check.
			iEditorType = m_frmFather.GetEditorTypeFromRowsetDefNameI(rsThisRowset.RowsetDef.Name);

			// Associate a image label for every distrinct node.
			switch (iEditorType)
			{
				case 7:
					tNode.ImageIndex = 0;
					tNode.SelectedImageIndex = 0;
					break;
				case 3:
					tNode.ImageIndex = 1;
					tNode.SelectedImageIndex = 1;
					break;
				case 4:
					tNode.ImageIndex = 2;
					tNode.SelectedImageIndex = 2;
					break;
				case 5:
				case 6:
					tNode.ImageIndex = 4;
					tNode.SelectedImageIndex = 4;
					break;
				case 8:
				case 9:
					tNode.ImageIndex = 5;
					tNode.SelectedImageIndex = 5;
					break;
				case 11:
					tNode.ImageIndex = 6;
					tNode.SelectedImageIndex = 6;
					break;
				case 13:
					tNode.ImageIndex = 7;
					tNode.SelectedImageIndex = 7;
					break;
				case 15:
					tNode.ImageIndex = 8;
					tNode.SelectedImageIndex = 8;
					break;
			}
		}
		#endregion
	} // end of public class SCSecTreeView
} // end of namespace seltaLia
