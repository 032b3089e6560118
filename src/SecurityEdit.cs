using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RepPP;

namespace seltaLia
{
	/// <summary>
	/// Who holds which right on one system, section or module: the assignments of exactly its context and those
	/// inherited from the contexts above it and through groups.
	/// </summary>
	public class SecurityEdit : IDisposable
	{
		#region Module Data
		/// <summary>
		/// The kind of component whose rights are edited; its entries are listed by the atom SecurityEditEntries + the kind.
		/// </summary>
		public enum TypeE
		{
			System,
			Section,
			Module
		}

		/// <summary>
		/// A security entry.
		/// </summary>
		public class EntryInfo
		{
			public string Name;
			public string Description;
			public string SystemId;
		}

		/// <summary>
		/// A user ("1") or group ("2") with its assignments: entry name to 0, or, when inherited, to its contexts.
		/// </summary>
		public class GroupUser
		{
			public string strUserType;
			public Hashtable hashAssignments = new Hashtable();
		}

		/// <summary>
		/// The row of an assignment that the dialog shows and writes: not restricted to a program, organization or station.
		/// </summary>
		private const string SHOWN_ROW_WHERE = " WHERE USRID = :USRID AND ASSIGNUSRTYPE = :TYPE AND ENTRYSYSTID = :SYSTID AND ENTRYID = :ENTRYID" +
			" AND USERCONTEXT = :CTX AND SYSTID = '' AND PRGID = '' AND COMPID = '' AND STATIONID = ''";

		private Connection m_connection;
		private string m_strSystemName;
		private string m_strSectionPath;
		private string m_strModuleName;
		private string m_strContext;
		private EntryInfo[] m_entries;
		private Hashtable m_hashInherited;
		#endregion

		#region Module creation and destruction
		public SecurityEdit(Connection connection, string strSystemName, string strSectionPath, string strModuleName, TypeE eType)
		{
			m_connection = connection;
			m_strSystemName = strSystemName;
			m_strSectionPath = strSectionPath;
			m_strModuleName = strModuleName;
			// For system S, section P and module M the context is "SYS:S,SEC:P,MOD:M". A null or
			// empty section or module leaves out its part.
			m_strContext = "SYS:" + strSystemName;
			if (!string.IsNullOrEmpty(strSectionPath))
			{
				m_strContext += ",SEC:" + strSectionPath;
			}
			if (!string.IsNullOrEmpty(strModuleName))
			{
				m_strContext += ",MOD:" + strModuleName;
			}
			List<EntryInfo> lstEntries = new List<EntryInfo>();
			// The SQL atom is named after the kind, for example "SecurityEditEntriesSection" for
			// TypeE.Section.
			foreach (string[] arrRow in Read(connection.Application.GetAtomText("SecurityEditEntries" + eType, AtomType.atSql)))
			{
				lstEntries.Add(NewEntry(arrRow));
			}
			m_entries = lstEntries.ToArray();
		}

		public void Dispose()
		{
			m_connection = null;
		}
		#endregion

		#region Module Properties
		/// <summary>
		/// The entries of the component's kind.
		/// </summary>
		public EntryInfo[] CurrentEntries
		{
			get { return m_entries; }
		}

		/// <summary>
		/// The users and groups holding a right on this context or those above it (directly or through a role), and the users
		/// holding one through a group: key "ID:type", entry name to its contexts joined by '|' (a group's context followed
		/// by "(group)"); a user keeps the contexts where its security profile grants the right.
		/// </summary>
		public Hashtable InheritedGroupUserList
		{
			get
			{
				if (m_hashInherited == null)
				{
					m_hashInherited = ReadInherited();
				}
				return m_hashInherited;
			}
		}
		#endregion

		#region Module Methods
		/// <summary>
		/// The entry of that name, or null.
		/// </summary>
		public static EntryInfo GetEntry(string strEntryId)
		{
			RepPP.Application app = RepPP.Application.GetApplication();
			SqlCommand cmd = app.DataConnection.SqlCommands.Open("SELECT ENTRYID, ENTRYDESC, ENTRYSYSTID FROM PROTENTRY WHERE ENTRYID = :ENTRYID");
			cmd.SetParameterValue("ENTRYID", strEntryId);
			List<string[]> lstRows = Read(app.DataConnection, cmd);
			return lstRows.Count == 0 ? null : NewEntry(lstRows[0]);
		}

		/// <summary>
		/// The users and groups holding a right on exactly this context (a copy the caller may change).
		/// </summary>
		public Hashtable CloneGroupUserList()
		{
			Hashtable hashList = new Hashtable();
			foreach (string[] arrRow in ReadAssignments(new string[] { m_strContext }, false))
			{
				// Each right held on this context maps to 0. The key "ID:type" keeps a user and a
				// group with the same ID apart.
				GetGroupUser(hashList, arrRow[0] + ":" + arrRow[1], arrRow[1]).hashAssignments[arrRow[2]] = 0;
			}
			return hashList;
		}

		/// <summary>
		/// The default value of each entry (the same for every user or group).
		/// </summary>
		public Hashtable GetDefaultAssignation(string strId)
		{
			Hashtable hashDefaults = new Hashtable();
			foreach (string[] arrRow in Read("SELECT ENTRYID, DEFAULTVAL FROM PROTENTRY"))
			{
				hashDefaults[arrRow[0]] = arrRow[1];
			}
			return hashDefaults;
		}

		/// <summary>
		/// Writes the difference between the list and the rights held on this context.
		/// </summary>
		public void UpdateAssignments(Hashtable hashDraft)
		{
			// Rights missing from the draft are deleted first, then rights missing from the
			// current list are inserted. Entries present in both are not touched.
			Hashtable hashCurrent = CloneGroupUserList();
			foreach (string strKey in hashCurrent.Keys)
			{
				GroupUser guDraft = hashDraft[strKey] as GroupUser;
				foreach (string strEntry in ((GroupUser)hashCurrent[strKey]).hashAssignments.Keys)
				{
					if (guDraft == null || !guDraft.hashAssignments.ContainsKey(strEntry))
					{
						// Only the unrestricted row is deleted. Rows tied to a program,
						// organization or station stay in place.
						Write("DELETE FROM PROTASSIGN" + SHOWN_ROW_WHERE, strKey, strEntry);
					}
				}
			}
			foreach (string strKey in hashDraft.Keys)
			{
				GroupUser guCurrent = hashCurrent[strKey] as GroupUser;
				foreach (string strEntry in ((GroupUser)hashDraft[strKey]).hashAssignments.Keys)
				{
					if (guCurrent == null || !guCurrent.hashAssignments.ContainsKey(strEntry))
					{
						// a right not granted there may be stored refused ('F'): it is replaced
						Write("DELETE FROM PROTASSIGN" + SHOWN_ROW_WHERE, strKey, strEntry);
						Write("INSERT INTO PROTASSIGN (USRID, ASSIGNUSRTYPE, ENTRYSYSTID, ENTRYID, ASSIGNENTRYTYPE, ASSIGNVAL, USERCONTEXT) " +
							"VALUES (:USRID, :TYPE, :SYSTID, :ENTRYID, 1, 'T', :CTX)", strKey, strEntry);
					}
				}
			}
			// The security date is stamped and the profiles refreshed after every call, even when
			// nothing was written.
			m_connection.Application.SecurityProfiles.SetSecurityDate(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
			m_connection.Application.SecurityProfiles.Refresh();
		}

		/// <summary>
		/// Forgets what was read: the lists are read again.
		/// </summary>
		public void Refresh()
		{
			m_hashInherited = null;
		}

		/// <summary>
		/// The users (type "1") and groups (type "2"): id and type.
		/// </summary>
		public List<string[]> GetUsersAndGroups()
		{
			return Read("SELECT USRID, '1' FROM PROTUSER UNION ALL SELECT USRGRPID, '2' FROM PROTGROUP ORDER BY 2, 1");
		}
		#endregion

		#region Helper Methods
		private static EntryInfo NewEntry(string[] arrRow)
		{
			EntryInfo entry = new EntryInfo();
			entry.Name = arrRow[0];
			// An empty description falls back to the entry name.
			entry.Description = arrRow[1] == string.Empty ? arrRow[0] : arrRow[1];
			entry.SystemId = arrRow[2];
			return entry;
		}

		private static GroupUser GetGroupUser(Hashtable hashList, string strKey, string strType)
		{
			GroupUser gu = hashList[strKey] as GroupUser;
			if (gu == null)
			{
				gu = new GroupUser();
				gu.strUserType = strType;
				hashList.Add(strKey, gu);
			}
			return gu;
		}

		private Hashtable ReadInherited()
		{
			// Contexts run from widest to narrowest. Distinct removes repeats, for example when
			// there is no section or module and m_strContext equals "SYS:" + the system name.
			List<string> lstContexts = new List<string>(new string[] { "SYS:*", "SYS:" + m_strSystemName, "$DEFAULT", m_strSystemName, m_strContext });
			if (!string.IsNullOrEmpty(m_strModuleName))
			{
				lstContexts.Add(m_strModuleName);
			}
			ChoiceList lstAncestors = m_connection.Application.CreateChoiceList(ChoiceType.ctNormal);
			SCUtil.BuildAncestorSectionListv(m_strSectionPath ?? string.Empty, lstAncestors);
			// Each ancestor section is looked up both in the "SYS:...,SEC:" form and by its bare
			// path.
			for (int i = 0; i < lstAncestors.Count; i++)
			{
				lstContexts.Add("SYS:" + m_strSystemName + ",SEC:" + lstAncestors.GetCode(i));
				lstContexts.Add(lstAncestors.GetCode(i));
			}

			Hashtable hashList = new Hashtable();
			foreach (string[] arrRow in ReadAssignments(lstContexts.Distinct().ToArray(), true))
			{
				AddContext(GetGroupUser(hashList, arrRow[0] + ":" + arrRow[1], arrRow[1]), arrRow[2], arrRow[3]);
				// A group's right is also credited to each member user, with the group appended to
				// the context, as in "SYS:S(G1)".
				if (arrRow[1] == "2")
				{
					foreach (string strUser in GetMemberUsers(arrRow[0]))
					{
						AddContext(GetGroupUser(hashList, strUser + ":1", "1"), arrRow[2], arrRow[3] + "(" + arrRow[0] + ")");
					}
				}
			}
			// Only users are filtered by their profile. Groups keep every context that was read.
			foreach (string strKey in hashList.Keys)
			{
				if (((GroupUser)hashList[strKey]).strUserType == "1")
				{
					KeepGrantedContexts((GroupUser)hashList[strKey], strKey.Split(':')[0]);
				}
			}
			return hashList;
		}

		/// <summary>
		/// Keeps, for each entry of the user, the contexts where its security profile grants it ('T'); an entry left with
		/// none is removed.
		/// </summary>
		private void KeepGrantedContexts(GroupUser gu, string strUser)
		{
			using (SecurityProfile profile = m_connection.Application.SecurityProfiles.Create(strUser, "$SYSTEM", "$ALL"))
			{
				// The keys are copied because entries are removed inside the loop.
				foreach (string strEntry in new ArrayList(gu.hashAssignments.Keys))
				{
					// Always found, because ReadAssignments keeps only rows of this kind's
					// entries.
					EntryInfo entry = Array.Find(m_entries, e => e.Name == strEntry);
					List<string> lstGranted = new List<string>();
					foreach (string strContext in ((string)gu.hashAssignments[strEntry]).Split('|'))
					{
						// The "(group)" suffix is stripped before asking the profile, so
						// "SYS:S(G1)" is checked as "SYS:S".
						string strBare = strContext.EndsWith(")") ? strContext.Substring(0, strContext.LastIndexOf('(')) : strContext;
						if (profile.GetValueForThisContext(entry.SystemId, strEntry, strBare) == "T")
						{
							lstGranted.Add(strContext);
						}
					}
					if (lstGranted.Count == 0)
					{
						gu.hashAssignments.Remove(strEntry);
					}
					else
					{
						gu.hashAssignments[strEntry] = string.Join("|", lstGranted.ToArray());
					}
				}
			}
		}

		private static void AddContext(GroupUser gu, string strEntry, string strContext)
		{
			string strContexts = gu.hashAssignments[strEntry] as string;
			gu.hashAssignments[strEntry] = strContexts == null ? strContext : strContexts + "|" + strContext;
		}

		/// <summary>
		/// The users of a group, directly or through its member groups.
		/// </summary>
		private List<string> GetMemberUsers(string strGroup)
		{
			List<string> lstUsers = new List<string>();
			List<string> lstGroups = new List<string>(new string[] { strGroup });
			// lstGroups grows during the loop, so nested groups are walked breadth first. The
			// Contains check stops cycles and repeated visits.
			for (int i = 0; i < lstGroups.Count; i++)
			{
				SqlCommand cmd = m_connection.SqlCommands.Open("SELECT MBRID, MBRTYPE FROM PROTMEMBER WHERE USRGRPID = :USRGRPID");
				cmd.SetParameterValue("USRGRPID", lstGroups[i]);
				foreach (string[] arrRow in Read(m_connection, cmd))
				{
					List<string> lstTarget = arrRow[1] == "2" ? lstGroups : lstUsers;
					if (!lstTarget.Contains(arrRow[0]))
					{
						lstTarget.Add(arrRow[0]);
					}
				}
			}
			return lstUsers;
		}

		/// <summary>
		/// Granted assignments of the entries on the contexts: USRID, ASSIGNUSRTYPE, ENTRYID, USERCONTEXT. Inherited: any row,
		/// and the granted functions of the roles assigned; else the rows the dialog shows.
		/// </summary>
		private List<string[]> ReadAssignments(string[] arrContexts, bool bInherited)
		{
			List<string[]> lstRows = new List<string[]>();
			string strSql = "SELECT USRID, ASSIGNUSRTYPE, ENTRYID, USERCONTEXT FROM PROTASSIGN " +
				"WHERE USERCONTEXT = :CTX AND ASSIGNVAL = 'T' AND COALESCE(ASSIGNENTRYTYPE, 1) = 1" + (bInherited
				? " UNION SELECT A.USRID, A.ASSIGNUSRTYPE, F.ENTRYID, A.USERCONTEXT FROM PROTASSIGN A JOIN PROTROLEFUNC RF ON RF.ROLEID = A.ENTRYID" +
					" JOIN PROTFUNCTION F ON F.APPSYSTNAME = RF.APPSYSTNAME AND F.FUNCID = RF.FUNCID" +
					" WHERE A.USERCONTEXT = :CTX AND A.ASSIGNENTRYTYPE = 2 AND F.FUNCVALUE = 'T'"
				: " AND SYSTID = '' AND PRGID = '' AND COMPID = '' AND STATIONID = ''") + " ORDER BY 1";
			foreach (string strContext in arrContexts)
			{
				SqlCommand cmd = m_connection.SqlCommands.Open(strSql);
				cmd.SetParameterValue("CTX", strContext);
				foreach (string[] arrRow in Read(m_connection, cmd))
				{
					// Rows for entries outside this kind are dropped.
					if (Array.Exists(m_entries, entry => entry.Name == arrRow[2]))
					{
						lstRows.Add(arrRow);
					}
				}
			}
			return lstRows;
		}

		private void Write(string strSql, string strKey, string strEntry)
		{
			string[] arrKey = strKey.Split(':');
			EntryInfo entry = Array.Find(m_entries, e => e.Name == strEntry);
			using (SqlCommand cmd = m_connection.SqlCommands.Open(strSql))
			{
				cmd.SetParameterValue("USRID", arrKey[0]);
				cmd.SetParameterValue("TYPE", arrKey[1]);
				cmd.SetParameterValue("ENTRYID", strEntry);
				// An entry outside this kind is written under "$SYSTEM".
				cmd.SetParameterValue("SYSTID", entry == null ? "$SYSTEM" : entry.SystemId);
				cmd.SetParameterValue("CTX", m_strContext);
				// Any result other than OK throws with the connection's error message.
				if (cmd.Execute() != (int)SqlError.seOK)
				{
					throw new Exception(m_connection.ErrorMessage);
				}
			}
		}

		private List<string[]> Read(string strSql)
		{
			return Read(m_connection, m_connection.SqlCommands.Open(strSql));
		}

		private static List<string[]> Read(Connection connection, SqlCommand cmd)
		{
			List<string[]> lstRows = new List<string[]>();
			SqlCursor cursor = null;
			// The command is disposed here, so every caller passes a freshly opened one and must
			// not reuse it.
			using (cmd)
			{
				// A failed execution throws. A query that succeeds with no rows returns an empty
				// list.
				if (cmd.Execute(ref cursor) == (int)SqlError.seOK)
				{
					using (cursor)
					{
						while (cursor.Fetch() == FetchStatus.SUCCESS)
						{
							string[] arrRow = new string[cursor.ColumnCount];
							for (int i = 0; i < arrRow.Length; i++)
							{
								arrRow[i] = cursor.GetColumnValue(i);
							}
							lstRows.Add(arrRow);
						}
					}
				}
				else
				{
					throw new Exception(connection.ErrorMessage);
				}
			}
			return lstRows;
		}
		#endregion
	}
}
