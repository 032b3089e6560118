// Stand-in for the Rep++ framework (RepPP.dll): the Application object. It loads the system definition
// (Protec.xml beside the program: atoms, choice lists, rowset defs, rowset-tree defs) and opens the SQLite
// connection that Protec.oia names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RepPP
{
	public class Application
	{
		private static Application s_app;
		private readonly Dictionary<string, string> m_atoms = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private Connection m_connection;

		public bool PromptLogin;
		public string UserName = "";
		public string SystemName = "";
		public string ProgramName = "";
		public LanguageCode Language;
		public readonly RowsetDefs RowsetDefs = new RowsetDefs();
		public readonly RowsetTreeDefs RowsetTreeDefs = new RowsetTreeDefs();
		public readonly Errors Errors = new Errors();
		public readonly Tool Tool = new Tool();
		public SecurityProfiles SecurityProfiles;

		public event FldChangeEventHandler FldChange;
		public event FldValidChrEventHandler FldValidChr;
		public event FldOnErrorEventHandler FldOnError;
		public event RowsetEventHandler DbAfterReadLine;

		/// <summary>The folder that holds Protec.xml and Protec.oia (the program's folder by default).</summary>
		public static string DataFolder = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>Shows the login prompt: user, password, connection. A plain stand-in dialog.</summary>
		public static Func<string[]> LoginPrompt = () => frmLogin.Prompt();

		public static Application Create()
		{
			if (s_app == null) s_app = new Application();
			return s_app;
		}

		public static Application GetApplication() { return s_app; }

		/// <summary>Closes the connection and forgets the application (a new Create starts afresh).</summary>
		public static void Reset()
		{
			if (s_app != null && s_app.m_connection != null) s_app.m_connection.Close();
			s_app = null;
		}

		public Connection DataConnection { get { return m_connection; } }
		public Connection RepositoryConnection { get { return m_connection; } }

		public void Init(string strSystemName, string strProgName)
		{
			string[] login = LoginPrompt();
			if (login == null) Environment.Exit(0); // cancelled: nothing runs without a login
			Init(strSystemName, strProgName, login[2], login[0], login[1], LanguageCode.English);
		}

		public void Init(string strSystemName, string strProgName, string strConnectionName,
			string strUserName, string strPassword, LanguageCode eLang)
		{
			SystemName = strSystemName;
			ProgramName = strProgName;
			Language = eLang;
			LoadSystem(Path.Combine(DataFolder, "Protec.xml"));
			string strFile = ResolveConnection(strConnectionName);
			m_connection = new Connection(this, strFile);
			UserName = (strUserName ?? "").ToUpper();
			SecurityProfiles = new SecurityProfiles(this);
		}

		/// <summary>Protec.oia lines are "name=database file"; the first one is the default connection.</summary>
		private static string ResolveConnection(string strConnectionName)
		{
			string strOia = Path.Combine(DataFolder, "Protec.oia");
			string strFirst = null;
			foreach (string strLine in File.ReadAllLines(strOia))
			{
				string[] parts = strLine.Split(new[] { '=' }, 2);
				if (parts.Length != 2 || strLine.TrimStart().StartsWith("#")) continue;
				string strPath = parts[1].Trim();
				if (!Path.IsPathRooted(strPath)) strPath = Path.Combine(DataFolder, strPath);
				if (strFirst == null) strFirst = strPath;
				if (string.Equals(parts[0].Trim(), strConnectionName, StringComparison.OrdinalIgnoreCase)) return strPath;
			}
			return strFirst;
		}

		private void LoadSystem(string strFile)
		{
			if (RowsetDefs.Count > 0) return;
			XmlDocument doc = new XmlDocument();
			doc.Load(strFile);
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("Atom"))
				m_atoms[e.GetAttribute("name")] = e.InnerText;
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("RowsetDef"))
				RowsetDefs.Add(new RowsetDef(this, e));
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("RowsetTreeDef"))
				RowsetTreeDefs.Add(new RowsetTreeDef(this, e));
		}

		internal string SqlValue(string strSql)
		{
			SqlCursor cursor;
			if (m_connection.Execute(strSql, out cursor) != SqlCallStatus.SUCCESS) return null;
			using (cursor) return cursor.Fetch() == FetchStatus.SUCCESS ? cursor.GetColumnValue(0) : null;
		}

		#region Atoms
		public string GetAtomText(string strName) { return GetAtomText(strName, AtomType.None); }
		public string GetAtomText(string strName, AtomType eType)
		{
			string strText;
			return m_atoms.TryGetValue(strName, out strText) ? strText : strName;
		}
		public bool IsAtomExist(string strName, AtomType eType) { return m_atoms.ContainsKey(strName); }
		public bool IsAtomExist(string strName) { return m_atoms.ContainsKey(strName); }
		#endregion

		public ChoiceList CreateChoiceList(ChoiceType eType) { return new ChoiceList(this, eType); }
		public ChoiceList CreateChoiceList(ChoiceType eType, string strList)
		{
			ChoiceList list = new ChoiceList(this, eType);
			list.List = strList;
			return list;
		}

		#region Event raising
		internal void RaiseFldChange(FieldGenEventArgs e) { if (FldChange != null) FldChange(this, e); }
		internal bool RaiseFldValidChr(FieldGenEventArgs e)
		{
			if (FldValidChr != null) FldValidChr(this, e);
			return e.EventState == EventState.VALID;
		}
		internal void RaiseFldOnError(FieldGenEventArgs e) { if (FldOnError != null) FldOnError(this, e); }
		internal void RaiseDbAfterReadLine(Rowset rowset, int iLine)
		{
			if (DbAfterReadLine != null) DbAfterReadLine(this, new RowsetLineEventArgs(rowset, iLine));
		}
		#endregion
	}

	/// <summary>The errors raised for the user: each one is shown in a message box.</summary>
	public class Errors
	{
		public static Func<string, string, System.Windows.Forms.MessageBoxButtons, System.Windows.Forms.DialogResult> Show =
			(strText, strTitle, buttons) => System.Windows.Forms.MessageBox.Show(strText, strTitle, buttons);
		public string LastText;
		public void Add(int iCode, ErrorLevel eLevel, string strText, string strSource, ObjType eType, object obj)
		{
			LastText = strText;
			Show(strText, strSource, System.Windows.Forms.MessageBoxButtons.OK);
		}
	}

	public class Tool
	{
		/// <summary>Puts a WHERE clause into a select: before its ORDER BY, joined with AND to a WHERE it has.</summary>
		public string SetSqlWhere(string strSql, string strWhere)
		{
			if (string.IsNullOrEmpty(strWhere)) return strSql;
			string strTail = "";
			int iOrder = strSql.LastIndexOf(" ORDER BY ", StringComparison.OrdinalIgnoreCase);
			if (iOrder >= 0) { strTail = strSql.Substring(iOrder); strSql = strSql.Substring(0, iOrder); }
			string strCond = DropWhere(strWhere);
			bool bHasWhere = System.Text.RegularExpressions.Regex.IsMatch(strSql, @"\sWHERE\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			return strSql + (bHasWhere ? " AND (" + strCond + ")" : " WHERE " + strCond) + strTail;
		}
		/// <summary>The condition of a clause, without its leading WHERE.</summary>
		internal static string DropWhere(string strWhere)
		{
			string strCond = strWhere.Trim();
			return strCond.StartsWith("WHERE ", StringComparison.OrdinalIgnoreCase) ? strCond.Substring(6) : strCond;
		}
		public string FormatMessage(string strFormat, params object[] args) { return string.Format(strFormat, args); }
	}
}
