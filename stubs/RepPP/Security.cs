// Stand-in for the Rep++ framework (RepPP.dll): Win32 header notifications, the assignment entry types and the
// security profiles of the users.
using System;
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
		internal SecurityProfiles(Application app) { m_app = app; }

		/// <summary>Records when the security data last changed (the profiles older than it are read again).</summary>
		public void SetSecurityDate(string strDate)
		{
			SqlCommand cmd = m_app.DataConnection.SqlCommands.Open("UPDATE PROTSECDATE SET SECDATE = :SECDATE");
			cmd.SetParameterValue("SECDATE", strDate);
			cmd.Execute();
		}

		public void Refresh() { }
	}
}
