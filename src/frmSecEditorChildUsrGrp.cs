/*
 * Edits one user group as an editor child of type PROTE_GROUP, with a members picker, a parents
 * picker and security entries. OnDataRead reads all groups and fills two hashtables through
 * ReadList. It then adds the MBRID of each member row whose MBRTYPE is "3". Finally it fills both
 * pickers and the entries from the second, third and fourth rowsets of RowsetTree. SaveV saves
 * through the entries control.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using RepPP;
using RepPP.Framework.Window;

namespace seltaLia
{
	/// <summary>
	/// Editor of a group of users.
	/// </summary>
	public class frmSecEditorChildUsrGrp : frmSecEditorChildBase
	{
		#region Members
		private RepPPField fldUSRGRPID;
		private RepPPField fldGRPDESC;
		private ctlItemPicker ctlMembers;
		private ctlItemPicker ctlParents;
		private ctlUserSecurityEntries ctlSecurityEntries;
		private RowsetTree m_rsTreeAllMember;
		private RowsetTree m_rsTreeAllGroup;
		private RowsetTree m_rsTreeAllEntry;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmSecEditorChildUsrGrp(RepPP.Application app, frmProtecEditor frmEditor, ISelectionBufferUI selectionBufferUI,
			RepPP.Rowset rowsetSelectionBuffer, SCProtec.EditorParamsStruct switches)
			: base(app, frmEditor, selectionBufferUI, rowsetSelectionBuffer, switches, ProtEditorChildTypeE.PROTE_GROUP)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			fldUSRGRPID = AddField("USRGRPID");
			fldGRPDESC = AddField("GRPDESC");
			ctlMembers = AddItemPicker("ctlMembers");
			ctlParents = AddItemPicker("ctlParents");
			ctlSecurityEntries = AddSecurityEntries(ref m_rsTreeAllEntry);
			m_rsTreeAllGroup = CreateAllRowRowsetTree(1);
			m_rsTreeAllMember = CreateOwnRowsetTree("P_MEMBERALL");
		}

		/// <summary>
		/// Members: the users and the groups that are not ancestors; parents: the groups that are not descendants.
		/// </summary>
		protected override void OnDataRead()
		{
			Hashtable hashMemberList, hashParentList;
			// The group tree is read first because its root rowset is passed to ReadList just
			// after.
			m_rsTreeAllGroup.ReadFromDb();
			new SCSecurityRelationManagement(m_app).ReadList(fldUSRGRPID.FieldDef.Value, m_rsTreeAllGroup.RootRowset,
				true, out hashMemberList, true, out hashParentList, "USRGRPID");

			// The keys are copied into an ArrayList so that the ids found below can be appended to
			// them.
			ArrayList arrMembers = new ArrayList(hashMemberList.Keys);
			m_rsTreeAllMember.ReadFromDb();
			Rowset rsAllMember = m_rsTreeAllMember.RootRowset;
			for (int i = 0; i < rsAllMember.LineCount; i++)
			{
				if (rsAllMember.Fields["MBRTYPE"].GetValue(i, false) == "3")
				{
					arrMembers.Add(rsAllMember.Fields["MBRID"].GetValue(i, false));
				}
			}
			FillPicker(ctlMembers, m_rsTreeAllMember, arrMembers, RowsetTree.Rowsets[1], "MBRID");
			FillPicker(ctlParents, m_rsTreeAllGroup, new ArrayList(hashParentList.Keys), RowsetTree.Rowsets[2], "USRGRPID");
			FillSecurityEntries(ctlSecurityEntries, m_rsTreeAllEntry, RowsetTree.Rowsets[3]);
		}

		public override bool SaveV()
		{
			return SaveWithSecurityEntries(ctlSecurityEntries);
		}
	}
}
