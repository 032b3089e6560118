// Stand-in for the Rep++ framework (RepPP.dll): Win32 header notifications, the assignment entry types and the
// security profiles of the users.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RepPP.WindowToolkit
{
	public static class Win32
	{
		public enum WM { NOTIFY = 0x4E }
		public enum LVNotification { HDN_ENDDRAG = -310 }
		[Flags] public enum HDI { WIDTH = 0x1, ORDER = 0x80 }
		[StructLayout(LayoutKind.Sequential)]
		public struct NMHDR { public IntPtr hwndFrom; public IntPtr idFrom; public LVNotification code; }
		[StructLayout(LayoutKind.Sequential)]
		public struct NMHEADER { public NMHDR hdr; public int iItem; public int iButton; public IntPtr pitem; }
		[StructLayout(LayoutKind.Sequential)]
		public struct HDITEM
		{
			public HDI mask; public int cxy; public IntPtr pszText; public IntPtr hbm; public int cchTextMax;
			public int fmt; public IntPtr lParam; public int iImage; public int iOrder;
		}
	}
}

namespace RepPP.WindowToolkit.EntryReplication
{
	public class FrmEntryAssign_EntryType
	{
		public enum eType { Entry = 1, Role = 2 }
	}
}

namespace RepPP
{
	/// <summary>The security profiles of the users (each one: a user's rights on a system and program).</summary>
	public class SecurityProfiles
	{
		private readonly Application m_app;
		private readonly List<SecurityProfile> m_list = new List<SecurityProfile>();
		internal SecurityProfiles(Application app) { m_app = app; }

		public SecurityProfile this[string strUser, string strSystem, string strProgram] { get { return Find(strUser, strSystem, strProgram); } }

		public SecurityProfile Find(string strUser, string strSystem, string strProgram)
		{
			return m_list.Find(p => p.User == strUser && p.System == strSystem && p.Program == strProgram);
		}

		public SecurityProfile Create(string strUser, string strSystem, string strProgram)
		{
			SecurityProfile profile = new SecurityProfile(m_app, this, strUser, strSystem, strProgram);
			m_list.Add(profile);
			return profile;
		}

		internal void Remove(SecurityProfile profile) { m_list.Remove(profile); }

		/// <summary>Records when the security data last changed (the profiles older than it are read again).</summary>
		public void SetSecurityDate(string strDate)
		{
			SqlCommand cmd = m_app.DataConnection.SqlCommands.Open("UPDATE PROTSECDATE SET SECDATE = :SECDATE");
			cmd.SetParameterValue("SECDATE", strDate);
			cmd.Execute();
		}

		/// <summary>Detaches every profile: their holders create them again.</summary>
		public void Refresh()
		{
			foreach (SecurityProfile p in m_list.ToArray()) p.Dispose();
		}
	}

	/// <summary>The rights of a user: a value per (system, entry, context), read from the assignment tables.</summary>
	public class SecurityProfile : IDisposable
	{
		private readonly Application m_app;
		private readonly SecurityProfiles m_owner;
		public readonly string User, System, Program;
		private bool m_bDetached;

		internal SecurityProfile(Application app, SecurityProfiles owner, string strUser, string strSystem, string strProgram)
		{
			m_app = app; m_owner = owner; User = strUser; System = strSystem; Program = strProgram;
		}

		public bool IsDetached { get { return m_bDetached; } }

		public void Dispose()
		{
			m_bDetached = true;
			m_owner.Remove(this);
		}

		/// <summary>The user's own assignment (entry, else through its roles' functions) on exactly this context; else the
		/// groups it belongs to, transitively ('T' wins among groups); else the entry's default value.</summary>
		public string GetValueForThisContext(string strSystem, string strEntry, string strContext)
		{
			string strValue = Lookup(User, "1", strSystem, strEntry, strContext);
			if (strValue != null) return strValue;
			List<string> groups = new List<string>();
			Queue<string[]> todo = new Queue<string[]>();
			todo.Enqueue(new[] { User, "3" });
			while (todo.Count > 0)
			{
				string[] member = todo.Dequeue();
				foreach (string strGroup in Column("SELECT USRGRPID FROM PROTMEMBER WHERE MBRID = :A AND MBRTYPE = :B", member[0], member[1]))
					if (!groups.Contains(strGroup)) { groups.Add(strGroup); todo.Enqueue(new[] { strGroup, "2" }); }
			}
			foreach (string strGroup in groups)
			{
				string strGroupValue = Lookup(strGroup, "2", strSystem, strEntry, strContext);
				if (strGroupValue != null && (strValue == null || strGroupValue == "T")) strValue = strGroupValue;
			}
			if (strValue != null) return strValue;
			List<string> defaults = Column("SELECT DEFAULTVAL FROM PROTENTRY WHERE ENTRYSYSTID = :A AND ENTRYID = :B", strSystem, strEntry);
			return defaults.Count > 0 ? defaults[0] : "";
		}

		/// <summary>The assignments counted: of the profile's system (or none) and program (or none; any for $ALL).</summary>
		private const string PROFILE_WHERE = " AND A.SYSTID IN ('', :F) AND (:G = '$ALL' OR A.PRGID IN ('', :G))";

		private string Lookup(string strUser, string strType, string strSystem, string strEntry, string strContext)
		{
			List<string> direct = Column("SELECT ASSIGNVAL FROM PROTASSIGN A WHERE USRID = :A AND ASSIGNUSRTYPE = :B AND ENTRYSYSTID = :C AND ENTRYID = :D " +
				"AND USERCONTEXT = :E AND COALESCE(ASSIGNENTRYTYPE, 1) = 1" + PROFILE_WHERE, strUser, strType, strSystem, strEntry, strContext, System, Program);
			if (direct.Count > 0) return direct[0];
			List<string> roles = Column("SELECT F.FUNCVALUE FROM PROTASSIGN A JOIN PROTROLEFUNC RF ON RF.ROLEID = A.ENTRYID " +
				"JOIN PROTFUNCTION F ON F.APPSYSTNAME = RF.APPSYSTNAME AND F.FUNCID = RF.FUNCID WHERE A.USRID = :A AND A.ASSIGNUSRTYPE = :B " +
				"AND A.ASSIGNENTRYTYPE = 2 AND F.ENTRYSYSTID = :C AND F.ENTRYID = :D AND A.USERCONTEXT = :E" + PROFILE_WHERE,
				strUser, strType, strSystem, strEntry, strContext, System, Program);
			return roles.Count == 0 ? null : roles.Contains("T") ? "T" : roles[0];
		}

		private List<string> Column(string strSql, params string[] values)
		{
			List<string> result = new List<string>();
			SqlCommand cmd = m_app.DataConnection.SqlCommands.Open(strSql);
			for (int i = 0; i < values.Length; i++) cmd.SetParameterValue(((char)('A' + i)).ToString(), values[i]);
			SqlCursor cursor = null;
			if (cmd.Execute(ref cursor) != (int)SqlError.seOK) return result;
			using (cursor) while (cursor.Fetch() == FetchStatus.SUCCESS) result.Add(cursor.GetColumnValue(0));
			return result;
		}
	}
}
