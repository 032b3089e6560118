// Stand-in for the Rep++ framework (RepPP.dll): rowset defs, field defs, rowsets with line states, fields,
// rowset-tree defs and rowset trees, read from and written to the database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace RepPP
{
	public class RowsetDefs : IEnumerable<RowsetDef>
	{
		private readonly List<RowsetDef> m_list = new List<RowsetDef>();
		public int Count { get { return m_list.Count; } }
		public void Add(RowsetDef def) { m_list.Add(def); }
		internal void Remove(RowsetDef def) { m_list.Remove(def); }
		public RowsetDef this[string strName] { get { return m_list.Find(d => string.Equals(d.Name, strName, StringComparison.OrdinalIgnoreCase)); } }
		public RowsetDef Find(string strName) { return this[strName]; }
		public IEnumerator<RowsetDef> GetEnumerator() { return m_list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_list.GetEnumerator(); }
	}

	public class RowsetDef
	{
		public readonly Application Application;
		public string Name;
		public string TableName;
		public string OrderBy;
		public readonly FieldDefs FieldDefs = new FieldDefs();
		public readonly Rowsets Rowsets;
		private Rowset m_active;
		private readonly Stack<Rowset> m_saved = new Stack<Rowset>();

		/// <summary>Raised when the active rowset, its current line or a value of it changes: bound controls refresh.</summary>
		public event EventHandler DisplayChanged;

		internal RowsetDef(Application app, XmlElement e)
		{
			Application = app;
			Name = e.GetAttribute("name");
			TableName = e.GetAttribute("table");
			OrderBy = e.GetAttribute("orderBy");
			Rowsets = new Rowsets(this);
			foreach (XmlElement f in e.SelectNodes("Field"))
				FieldDefs.Add(new FieldDef(this, f));
		}

		private RowsetDef(RowsetDef src, string strName, string strTable)
		{
			Application = src.Application;
			Name = strName;
			TableName = strTable;
			Rowsets = new Rowsets(this);
			foreach (FieldDef f in src.FieldDefs) FieldDefs.Add(f.CloneFor(this));
		}

		public Rowset ActiveRowset { get { return m_active; } }

		internal void SetActive(Rowset rowset)
		{
			m_active = rowset;
			RaiseDisplayChanged();
		}

		/// <summary>Reads again the lookup fields whose SELECT names the changed field.</summary>
		internal void RefreshLookups(FieldDef changed)
		{
			foreach (FieldDef f in FieldDefs)
			{
				if (string.IsNullOrEmpty(f.LookupAtom)) continue;
				string strSql = Application.GetAtomText(f.LookupAtom, AtomType.atSql);
				if (strSql.IndexOf(":" + Name + "." + changed.Name, StringComparison.OrdinalIgnoreCase) < 0) continue;
				SqlCursor cursor;
				string strValue = "";
				if (Application.DataConnection.Execute(strSql, out cursor) == SqlCallStatus.SUCCESS)
					using (cursor) if (cursor.Fetch() == FetchStatus.SUCCESS) strValue = cursor.GetColumnValue(0);
				m_active.SetValue(m_active.CurrentLine, f.Index, strValue);
			}
		}

		internal void RaiseDisplayChanged() { if (DisplayChanged != null) DisplayChanged(this, EventArgs.Empty); }

		public void SaveActiveRowset() { m_saved.Push(m_active); }
		public void RestoreActiveRowset(bool bRefresh)
		{
			if (m_saved.Count > 0) m_active = m_saved.Pop();
			if (bRefresh) RaiseDisplayChanged();
		}

		/// <summary>Forgets a definition made by Clone.</summary>
		public void Dispose() { Application.RowsetDefs.Remove(this); }

		/// <summary>A copy of this definition under another name, registered in the application.</summary>
		public RowsetDef Clone(string strName, string strTableName, bool bWithRowsets)
		{
			RowsetDef def = Application.RowsetDefs[strName];
			if (def == null)
			{
				def = new RowsetDef(this, strName, strTableName);
				Application.RowsetDefs.Add(def);
			}
			return def;
		}

		/// <summary>SELECT of every field of the def (column AS name) from its table.</summary>
		public string BuildSelect()
		{
			string strCols = string.Join(", ", FieldDefs.Select(f => f.ColName + " AS " + f.Name).ToArray());
			return "SELECT " + strCols + " FROM " + TableName + (string.IsNullOrEmpty(OrderBy) ? "" : " ORDER BY " + OrderBy);
		}

		public void BuildSqlCommand(string strWhere, ref string strSelect, ref string strInsert, ref string strUpdate, ref string strDelete)
		{
			strSelect = Application.Tool.SetSqlWhere(BuildSelect(), strWhere);
		}

		/// <summary>Copies the values of the fields of the same name from the other def's current line.</summary>
		public int CopyFieldsFrom(RowsetDef src)
		{
			if (m_active == null || src.ActiveRowset == null) return (int)ErrorCode.KO_Error;
			foreach (FieldDef f in FieldDefs)
			{
				FieldDef fSrc = src.FieldDefs[f.Name];
				if (fSrc != null) f.Value = fSrc.Value;
			}
			return (int)ErrorCode.KO_OK;
		}
	}

	public class FieldDefs : IEnumerable<FieldDef>
	{
		private readonly List<FieldDef> m_list = new List<FieldDef>();
		public int Count { get { return m_list.Count; } }
		internal void Add(FieldDef f) { m_list.Add(f); }
		public FieldDef this[string strName] { get { return m_list.Find(f => string.Equals(f.Name, strName, StringComparison.OrdinalIgnoreCase)); } }
		public FieldDef this[int i] { get { return m_list[i]; } }
		public int IndexOf(FieldDef f) { return m_list.IndexOf(f); }
		public IEnumerator<FieldDef> GetEnumerator() { return m_list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_list.GetEnumerator(); }
	}

	public class FieldDef
	{
		public readonly RowsetDef RowsetDef;
		public string Name;
		public string ColName;
		public string TableName;
		public string DataType;
		public bool IsPrimaryKey;
		public bool IsRequired;
		private bool m_bVisible;
		/// <summary>Shown in lists; a bound control with BindVisible follows it.</summary>
		public bool IsVisible { get { return m_bVisible; } set { m_bVisible = value; RowsetDef.RaiseDisplayChanged(); } }
		public bool IsReadOnly;
		/// <summary>A key part that may stay empty (an assignment's optional context).</summary>
		public bool IsEmptyKeyAllowed;
		public string Prompt;
		public int Length;
		public string ChoiceAtom;
		public string DefaultValue;
		/// <summary>An atom whose SELECT gives this (read-only) field's value from the fields it names (:DEF.FIELD).</summary>
		public string LookupAtom;
		private ChoiceList m_choiceList;

		internal FieldDef(RowsetDef def, XmlElement e)
		{
			RowsetDef = def;
			Name = e.GetAttribute("name");
			ColName = e.HasAttribute("col") ? e.GetAttribute("col") : Name;
			TableName = e.HasAttribute("table") ? e.GetAttribute("table") : def.TableName;
			DataType = e.HasAttribute("type") ? e.GetAttribute("type") : "string";
			IsPrimaryKey = e.GetAttribute("pk") == "1";
			IsRequired = e.GetAttribute("req") == "1";
			m_bVisible = e.GetAttribute("vis") != "0";
			IsReadOnly = e.GetAttribute("ro") == "1";
			IsEmptyKeyAllowed = e.GetAttribute("empty") == "1";
			Prompt = e.HasAttribute("prompt") ? e.GetAttribute("prompt") : Name;
			Length = e.HasAttribute("len") ? int.Parse(e.GetAttribute("len")) : 20;
			ChoiceAtom = e.GetAttribute("choice");
			DefaultValue = e.GetAttribute("default");
			LookupAtom = e.GetAttribute("lookup");
		}

		private FieldDef(RowsetDef def, FieldDef src)
		{
			RowsetDef = def;
			Name = src.Name; ColName = src.ColName; TableName = def.TableName; DataType = src.DataType;
			IsPrimaryKey = src.IsPrimaryKey; IsRequired = src.IsRequired; m_bVisible = src.IsVisible; IsReadOnly = src.IsReadOnly; IsEmptyKeyAllowed = src.IsEmptyKeyAllowed;
			Prompt = src.Prompt; Length = src.Length; ChoiceAtom = src.ChoiceAtom; DefaultValue = src.DefaultValue;
		}

		internal FieldDef CloneFor(RowsetDef def) { return new FieldDef(def, this); }

		internal int Index { get { return RowsetDef.FieldDefs.IndexOf(this); } }
		public bool IsSelectable { get { return !IsReadOnly; } }
		public bool IsNull { get { return Value == ""; } }
		public int? ValueAsInt { get { int i; return int.TryParse(Value, out i) ? i : (int?)null; } }
		public bool HasChoiceList { get { return !string.IsNullOrEmpty(ChoiceAtom); } }

		public ChoiceList ChoiceList
		{
			get
			{
				if (m_choiceList == null)
				{
					m_choiceList = new ChoiceList(RowsetDef.Application, ChoiceType.ctNormal);
					m_choiceList.Changed += (s, e) => RowsetDef.RaiseDisplayChanged();
					if (HasChoiceList) ReadChoiceList();
				}
				return m_choiceList;
			}
		}

		/// <summary>Fills the choice list from its atom: a SELECT (code, description) run now, or a literal list.</summary>
		public void ReadChoiceList()
		{
			if (!HasChoiceList) return;
			string strAtom = ChoiceAtomText;
			if (IsSelect(strAtom)) ChoiceList.BuildFromDb(strAtom);
			else ChoiceList.List = strAtom;
		}

		private string ChoiceAtomText { get { return RowsetDef.Application.GetAtomText(ChoiceAtom, AtomType.Atom); } }
		private static bool IsSelect(string strAtom) { return strAtom.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase); }

		/// <summary>The value of the current line of the def's active rowset.</summary>
		public string Value
		{
			get
			{
				Rowset rs = RowsetDef.ActiveRowset;
				return rs == null || rs.CurrentLine < 0 ? "" : rs.GetValue(rs.CurrentLine, Index);
			}
			set { SetValue(value, true, SetFieldOpt.None); }
		}

		/// <summary>Throws FormatException for a malformed number or date, or a code not in a fixed choice list.</summary>
		public void SetValue(string strValue, bool bNotify, SetFieldOpt eOpt)
		{
			if (FormatError(strValue ?? "") != null) throw new FormatException(Name + ": " + strValue);
			Rowset rs = RowsetDef.ActiveRowset;
			if (rs == null) return;
			if (rs.CurrentLine < 0) rs.AddBlankLine(true);
			if (rs.SetValue(rs.CurrentLine, Index, strValue ?? ""))
			{
				RowsetDef.RefreshLookups(this);
				if (bNotify) RowsetDef.Application.RaiseFldChange(new FieldGenEventArgs(this, FldEvent.Changed));
			}
			RowsetDef.RaiseDisplayChanged();
		}

		/// <summary>Checks the current value: required and key fields filled, numbers and dates well formed, choices in the list.</summary>
		public int Validate()
		{
			string strValue = Value;
			string strError = (IsRequired || IsPrimaryKey && !IsEmptyKeyAllowed) && strValue.Trim().Length == 0 ? "errRequiredField" : FormatError(strValue);
			if (strError == null) return (int)ValRetStatus.SUCCESS;
			strError = RowsetDef.Application.GetAtomText(strError, AtomType.Error);
			FieldGenEventArgs e = new FieldGenEventArgs(this, FldEvent.Validate);
			e.ErrorText = strError;
			e.EventState = EventState.INVALID;
			RowsetDef.Application.RaiseFldOnError(e);
			return (int)ValRetStatus.FAILURE;
		}

		/// <summary>The error atom of a value that is not a number (int field), a date (date field) or a code of a fixed choice list (not a SELECT); null when it fits.</summary>
		internal string FormatError(string strValue)
		{
			if (strValue.Length > 0 && DataType == "int" && !long.TryParse(strValue, out long l)) return "errInvalidNumber";
			if (strValue.Length > 0 && DataType == "date" && !DateTime.TryParse(strValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)) return "errInvalidDate";
			if (strValue.Length > 0 && HasChoiceList && ChoiceList.FindCode(strValue) < 0
				&& !IsSelect(ChoiceAtomText)) return "errNotInList";
			return null;
		}
	}

	public class Rowsets : IEnumerable<Rowset>
	{
		private readonly RowsetDef m_def;
		private readonly List<Rowset> m_list = new List<Rowset>();
		internal Rowsets(RowsetDef def) { m_def = def; }
		public int Count { get { return m_list.Count; } }
		public Rowset this[int i] { get { return m_list[i]; } }
		public Rowset Create() { return Create(RowsetType.rstNormal); }
		/// <summary>A new rowset; a buffer (rstBuffer, Find) starts with one blank line.</summary>
		public Rowset Create(RowsetType eType)
		{
			Rowset rs = new Rowset(m_def, null);
			if (eType == RowsetType.rstBuffer || eType == RowsetType.Find) { rs.AddBlankLine(false); rs.SelectLine(0, false, false); rs.LineState = LineState.Blank; }
			m_list.Add(rs);
			if (m_def.ActiveRowset == null) rs.Select();
			return rs;
		}
		internal void Add(Rowset rs) { m_list.Add(rs); }
		internal void Remove(Rowset rs) { m_list.Remove(rs); }
		public IEnumerator<Rowset> GetEnumerator() { return m_list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_list.GetEnumerator(); }
	}

	public class Rowset : IDisposable
	{
		internal class Line
		{
			public string[] Values;
			public string[] Orig;
			public LineState State;
			/// <summary>Added since the last read or write: written by an INSERT.</summary>
			public bool Inserted;
			public IntPtr Bookmark;
		}

		private static long s_nextBookmark = 1;
		public readonly RowsetDef RowsetDef;
		public readonly RowsetTreeDefNode Node;
		internal readonly List<Line> m_lines = new List<Line>();
		private int m_iCurrent = -1;
		private bool m_bDisposed;
		public readonly Fields Fields;
		/// <summary>In a rowset tree, the rowset of the parent node (its current line gives the link fields).</summary>
		public Rowset Parent;

		internal Rowset(RowsetDef def, RowsetTreeDefNode node)
		{
			RowsetDef = def;
			Node = node;
			Fields = new Fields(this);
		}

		public Application Application { get { return RowsetDef.Application; } }
		public int LineCount { get { return m_lines.Count; } }
		public int UndelLineCount { get { return m_lines.Count(l => l.State != LineState.Deleted); } }
		public int CurrentLine { get { return m_iCurrent; } }
		public bool IsActive { get { return RowsetDef.ActiveRowset == this; } }
		public bool IsDetached { get { return m_bDisposed; } }
		public Rowset ActiveRowset { get { return RowsetDef.ActiveRowset; } }

		public void Select() { RowsetDef.SetActive(this); }
		public void Select(bool bRefresh, bool bNotify) { RowsetDef.SetActive(this); }

		public void SelectLine(int iLine) { SelectLine(iLine, true, true); }
		public void SelectLine(int iLine, bool bRefresh, bool bNotify)
		{
			m_iCurrent = iLine >= 0 && iLine < m_lines.Count ? iLine : -1;
			RowsetDef.SetActive(this);
		}

		public int AddBlankLine(bool bSelect)
		{
			Line line = new Line
			{
				Values = RowsetDef.FieldDefs.Select(f => f.DefaultValue ?? "").ToArray(),
				State = LineState.lsNewLine,
				Inserted = true,
				Bookmark = new IntPtr(s_nextBookmark++)
			};
			if (Parent != null && Node != null) Node.CopyLink(Parent, line, this);
			line.Orig = (string[])line.Values.Clone();
			m_lines.Add(line);
			if (bSelect) SelectLine(m_lines.Count - 1);
			return m_lines.Count - 1;
		}

		/// <summary>Copies the values of the source's current line into the current line, field by field name.</summary>
		public void CopyLineFrom(Rowset src, CopyFieldOpt eOpt, bool bRefresh, bool bNotify)
		{
			if (m_iCurrent < 0 || src.CurrentLine < 0) return;
			foreach (FieldDef f in RowsetDef.FieldDefs)
			{
				FieldDef fSrc = src.RowsetDef.FieldDefs[f.Name];
				if (fSrc != null) SetValue(m_iCurrent, f.Index, src.GetValue(src.CurrentLine, fSrc.Index));
			}
			RowsetDef.RaiseDisplayChanged();
		}

		/// <summary>Deletes the current line: a new line goes at once, another is marked deleted until the write.</summary>
		public void DeleteLine()
		{
			if (m_iCurrent < 0) return;
			if (m_lines[m_iCurrent].State == LineState.lsNewLine || m_lines[m_iCurrent].Inserted)
			{
				m_lines.RemoveAt(m_iCurrent);
				if (m_iCurrent >= m_lines.Count) m_iCurrent = m_lines.Count - 1;
			}
			else m_lines[m_iCurrent].State = LineState.Deleted;
			RowsetDef.RaiseDisplayChanged();
		}

		private readonly Stack<int> m_savedPos = new Stack<int>();
		public void SaveLinePos() { m_savedPos.Push(m_iCurrent); }
		public void RestoreLinePos(bool bRefresh) { if (m_savedPos.Count > 0) SelectLine(m_savedPos.Pop(), bRefresh, false); }
		public int AddBlankLine() { return AddBlankLine(true); }
		/// <summary>Removes the current line at once (never written).</summary>
		public void RemoveLine() { if (m_iCurrent >= 0) RemoveLine(m_iCurrent); }
		public void RemoveLine(int iLine) { m_lines.RemoveAt(iLine); if (m_iCurrent >= m_lines.Count) m_iCurrent = m_lines.Count - 1; }

		public LineState LineState
		{
			get { return m_iCurrent < 0 ? LineState.Blank : m_lines[m_iCurrent].State; }
			set { if (m_iCurrent >= 0) m_lines[m_iCurrent].State = value; }
		}

		public LineState ThisLineState(int iLine) { return m_lines[iLine].State; }
		public IntPtr LineBookmark(int iLine) { return iLine >= 0 && iLine < m_lines.Count ? m_lines[iLine].Bookmark : IntPtr.Zero; }
		public int LineFromBookmark(IntPtr bookmark) { return m_lines.FindIndex(l => l.Bookmark == bookmark); }
		public bool IsModified { get { return m_lines.Any(l => l.Inserted || l.State == LineState.Changed || l.State == LineState.Deleted); } }

		/// <summary>Selects the first line whose field holds the value; 0 when found.</summary>
		public int FindValue(bool bFromCurrent, string strField, string strValue)
		{
			int iField = RowsetDef.FieldDefs[strField].Index;
			int i = m_lines.FindIndex(bFromCurrent && m_iCurrent >= 0 ? m_iCurrent : 0, l => l.Values[iField] == strValue);
			if (i < 0) return (int)ErrorCode.KO_Error;
			SelectLine(i);
			return (int)ErrorCode.KO_OK;
		}

		internal string GetValue(int iLine, int iField) { return m_lines[iLine].Values[iField]; }

		internal bool SetValue(int iLine, int iField, string strValue)
		{
			Line line = m_lines[iLine];
			if (line.Values[iField] == strValue) return false;
			line.Values[iField] = strValue;
			if (line.State == LineState.Unchanged) line.State = LineState.Changed;
			return true;
		}

		/// <summary>Forgets the changes: every line as written.</summary>
		public void ResetAllLines()
		{
			m_lines.RemoveAll(l => l.State == LineState.Deleted);
			foreach (Line l in m_lines) { l.Orig = (string[])l.Values.Clone(); l.State = LineState.Unchanged; l.Inserted = false; }
			if (m_iCurrent >= m_lines.Count) m_iCurrent = m_lines.Count - 1;
		}

		public void Empty()
		{
			m_lines.Clear();
			m_iCurrent = -1;
			RowsetDef.RaiseDisplayChanged();
		}

		/// <summary>Validates the required and key fields of the current line; 0 when all are valid.</summary>
		public int ValidActiveLine()
		{
			Select();
			foreach (FieldDef f in RowsetDef.FieldDefs)
				if ((f.IsRequired || f.IsPrimaryKey) && f.Validate() != (int)ValRetStatus.SUCCESS) return 1;
			return 0;
		}

		/// <summary>Reads every line of the cursor into the rowset.</summary>
		internal void ReadAll(SqlCursor cursor)
		{
			while (FetchLinesFromDb(cursor, false, true) == (int)ErrorCode.KO_OK) { }
		}

		/// <summary>Fetches the next line of the cursor; KO_EOF when the cursor is done.</summary>
		public int FetchLinesFromDb(SqlCursor cursor, bool bClear, bool bNotify)
		{
			int[] map = null;
			{
				RetCode ret = cursor.Fetch();
				if (ret == FetchStatus.EOF) return (int)ErrorCode.KO_EOF;
				if (ret != FetchStatus.SUCCESS) return (int)ErrorCode.KO_Error;
				if (map == null)
				{
					map = new int[RowsetDef.FieldDefs.Count];
					for (int i = 0; i < map.Length; i++)
					{
						map[i] = -1;
						for (int c = 0; c < cursor.ColumnCount; c++)
							if (string.Equals(cursor.GetColumnName(c), RowsetDef.FieldDefs[i].Name, StringComparison.OrdinalIgnoreCase)) map[i] = c;
					}
				}
				Line line = new Line { Values = new string[map.Length], State = LineState.Unchanged, Bookmark = new IntPtr(s_nextBookmark++) };
				for (int i = 0; i < map.Length; i++) line.Values[i] = map[i] < 0 ? "" : cursor.GetColumnValue(map[i]);
				line.Orig = (string[])line.Values.Clone();
				m_lines.Add(line);
				if (bNotify) RowsetDef.Application.RaiseDbAfterReadLine(this, m_lines.Count - 1);
				line.Orig = (string[])line.Values.Clone();
				line.State = LineState.Unchanged;
			}
			return (int)ErrorCode.KO_OK;
		}

		/// <summary>Writes the line states to the database: insert, update, delete. 0 when all went through.</summary>
		internal int WriteToDb(Rowset parent)
		{
			Connection cn = Application.DataConnection;
			FieldDef[] writable = RowsetDef.FieldDefs.Where(f => !f.IsReadOnly && f.TableName == RowsetDef.TableName).ToArray();
			foreach (Line line in m_lines)
			{
				string strSql = null;
				var parms = new Dictionary<string, string>();
				if (line.State == LineState.Deleted && line.Inserted) continue;
				if (line.State == LineState.Deleted)
					strSql = "DELETE FROM " + RowsetDef.TableName + KeyWhere(line, parms);
				else if (line.Inserted)
				{
					if (parent != null && Node != null) Node.CopyLink(parent, line, this);
					for (int i = 0; i < writable.Length; i++) parms["v" + i] = Nullable(writable[i], line.Values[writable[i].Index]);
					strSql = "INSERT INTO " + RowsetDef.TableName + " (" + string.Join(", ", writable.Select(f => f.ColName).ToArray()) +
						") VALUES (" + string.Join(", ", writable.Select((f, i) => ":v" + i).ToArray()) + ")";
				}
				else if (line.State == LineState.Changed)
				{
					for (int i = 0; i < writable.Length; i++) parms["v" + i] = Nullable(writable[i], line.Values[writable[i].Index]);
					strSql = "UPDATE " + RowsetDef.TableName + " SET " + string.Join(", ", writable.Select((f, i) => f.ColName + " = :v" + i).ToArray()) +
						KeyWhere(line, parms);
				}
				if (strSql == null) continue;
				SqlCommand cmd = cn.SqlCommands.Open(strSql);
				foreach (var p in parms) cmd.SetParameterValue(p.Key, p.Value);
				if (cmd.Execute() != (int)SqlError.seOK) return (int)ErrorCode.KO_Error;
			}
			return 0;
		}

		private static string Nullable(FieldDef f, string strValue) { return strValue == "" && !f.IsPrimaryKey ? null : strValue; }

		private string KeyWhere(Line line, Dictionary<string, string> parms)
		{
			FieldDef[] keys = RowsetDef.FieldDefs.Where(f => f.IsPrimaryKey && f.TableName == RowsetDef.TableName).ToArray();
			for (int i = 0; i < keys.Length; i++) parms["k" + i] = line.Orig[keys[i].Index];
			return " WHERE " + string.Join(" AND ", keys.Select((f, i) => f.ColName + " = :k" + i).ToArray());
		}

		public void Dispose()
		{
			m_bDisposed = true;
			RowsetDef.Rowsets.Remove(this);
			if (RowsetDef.ActiveRowset == this) RowsetDef.SetActive(RowsetDef.Rowsets.Count > 0 ? RowsetDef.Rowsets[0] : null);
		}
	}

	public class Fields : IEnumerable<Field>
	{
		private readonly Rowset m_rowset;
		internal Fields(Rowset rowset) { m_rowset = rowset; }
		public Field this[string strName]
		{
			get
			{
				FieldDef def = m_rowset.RowsetDef.FieldDefs[strName];
				return def == null ? null : new Field(m_rowset, def);
			}
		}
		public IEnumerator<Field> GetEnumerator() { return m_rowset.RowsetDef.FieldDefs.Select(f => new Field(m_rowset, f)).GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>A field of one rowset: reads and writes any line of it.</summary>
	public class Field
	{
		public readonly Rowset Rowset;
		public readonly FieldDef FieldDef;
		internal Field(Rowset rowset, FieldDef def) { Rowset = rowset; FieldDef = def; }

		private int Current
		{
			get
			{
				if (Rowset.CurrentLine < 0) Rowset.AddBlankLine(true);
				return Rowset.CurrentLine;
			}
		}

		public string Value
		{
			get { return Rowset.CurrentLine < 0 ? "" : GetValue(Rowset.CurrentLine, false); }
			set { SetValue(Current, value); }
		}
		public string GetValue(int iLine, bool bFormatted) { return Rowset.GetValue(iLine, FieldDef.Index); }
		public void SetValue(int iLine, string strValue)
		{
			if (Rowset.SetValue(iLine, FieldDef.Index, strValue ?? ""))
				Rowset.Application.RaiseFldChange(new FieldGenEventArgs(FieldDef, FldEvent.Changed));
			Rowset.RowsetDef.RaiseDisplayChanged();
		}
		public bool IsNull() { return Rowset.CurrentLine < 0 || IsNull(Rowset.CurrentLine); }
		public bool IsNull(int iLine) { return Rowset.GetValue(iLine, FieldDef.Index) == ""; }
		public int? ValueAsInt
		{
			get { return Rowset.CurrentLine < 0 ? null : GetValueAsInt(Rowset.CurrentLine); }
			set { SetValue(Current, value.HasValue ? value.Value.ToString() : ""); }
		}
		public int? GetValueAsInt(int iLine)
		{
			int i;
			return int.TryParse(Rowset.GetValue(iLine, FieldDef.Index), out i) ? i : (int?)null;
		}
		public void SetValueAsInt(int iLine, int iValue) { SetValue(iLine, iValue.ToString()); }
	}

	public class RowsetTreeDefs : IEnumerable<RowsetTreeDef>
	{
		private readonly List<RowsetTreeDef> m_list = new List<RowsetTreeDef>();
		internal void Add(RowsetTreeDef def) { m_list.Add(def); }
		public RowsetTreeDef this[string strName] { get { return m_list.Find(d => string.Equals(d.Name, strName, StringComparison.OrdinalIgnoreCase)); } }
		public RowsetTreeDef Find(string strName) { return this[strName]; }
		public IEnumerator<RowsetTreeDef> GetEnumerator() { return m_list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_list.GetEnumerator(); }
	}

	public class RowsetTreeDef
	{
		public readonly Application Application;
		public string Name;
		/// <summary>For a selection-buffer tree: the rowset-tree def the record editor reads.</summary>
		public string EditorTreeDefName;
		/// <summary>For a selection-buffer tree: the editor type shown when the list is empty.</summary>
		public int EmptyEditorType = -1;
		public readonly List<RowsetTreeDefNode> Nodes = new List<RowsetTreeDefNode>();
		public readonly RowsetTrees RowsetTrees;

		internal RowsetTreeDef(Application app, XmlElement e)
		{
			Application = app;
			Name = e.GetAttribute("name");
			EditorTreeDefName = e.HasAttribute("editor") ? e.GetAttribute("editor") : Name;
			if (e.HasAttribute("emptyType")) EmptyEditorType = int.Parse(e.GetAttribute("emptyType"));
			RowsetTrees = new RowsetTrees(this);
			foreach (XmlElement n in e.SelectNodes("Node"))
				Nodes.Add(new RowsetTreeDefNode(this, n));
		}

		public RowsetTreeDefNode RootNode { get { return Nodes[0]; } }

		public void BuildSqlCommand()
		{
			foreach (RowsetTreeDefNode n in Nodes) n.BuildSqlCommand();
		}
	}

	public class RowsetTreeDefNode
	{
		public readonly RowsetTreeDef RowsetTreeDef;
		public readonly RowsetDef RowsetDef;
		public readonly int ParentIndex;
		/// <summary>Child field = parent field pairs that link a child line to its parent line.</summary>
		public readonly List<string[]> Links = new List<string[]>();
		private readonly string m_strSelect;
		private string m_strWhere = "";
		public string SelectSqlCommand;

		internal RowsetTreeDefNode(RowsetTreeDef treeDef, XmlElement e)
		{
			RowsetTreeDef = treeDef;
			RowsetDef = treeDef.Application.RowsetDefs[e.GetAttribute("rowsetDef")];
			if (RowsetDef == null) throw new Exception("Unknown rowset def " + e.GetAttribute("rowsetDef") + " in " + treeDef.Name);
			ParentIndex = e.HasAttribute("parent") ? int.Parse(e.GetAttribute("parent")) : -1;
			foreach (string strPair in e.GetAttribute("link").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				Links.Add(strPair.Split('='));
			m_strSelect = e.HasAttribute("select") ? treeDef.Application.GetAtomText(e.GetAttribute("select"), AtomType.atSql) : null;
			BuildSqlCommand();
		}

		public void BuildSqlCommand() { SelectSqlCommand = m_strSelect ?? RowsetDef.BuildSelect(); }
		public void SetSelectSqlWhere(string strWhere) { m_strWhere = strWhere ?? ""; }
		public string GetSelectSqlWhere() { return m_strWhere; }

		internal void CopyLink(Rowset parent, Rowset.Line line, Rowset child)
		{
			foreach (string[] link in Links)
			{
				int iChild = RowsetDef.FieldDefs[link[0]].Index;
				if (line.Values[iChild] == "" && parent.CurrentLine >= 0)
					line.Values[iChild] = parent.GetValue(parent.CurrentLine, parent.RowsetDef.FieldDefs[link[1]].Index);
			}
		}
	}

	public class RowsetTrees
	{
		private readonly RowsetTreeDef m_def;
		private readonly List<RowsetTree> m_list = new List<RowsetTree>();
		internal RowsetTrees(RowsetTreeDef def) { m_def = def; }
		public int Count { get { return m_list.Count; } }
		public RowsetTree this[int i] { get { return m_list[i]; } }
		public RowsetTree Create()
		{
			RowsetTree tree = new RowsetTree(m_def);
			m_list.Add(tree);
			return tree;
		}
		internal void Remove(RowsetTree tree) { m_list.Remove(tree); }
	}

	/// <summary>The rowsets of one rowset-tree def: the root and, for its current line, the child nodes.</summary>
	public class RowsetTree : IDisposable
	{
		public readonly RowsetTreeDef RowsetTreeDef;
		public readonly Rowset[] Rowsets;

		internal RowsetTree(RowsetTreeDef def)
		{
			RowsetTreeDef = def;
			Rowsets = new Rowset[def.Nodes.Count];
			for (int i = 0; i < Rowsets.Length; i++)
			{
				Rowsets[i] = new Rowset(def.Nodes[i].RowsetDef, def.Nodes[i]);
				if (def.Nodes[i].ParentIndex >= 0) Rowsets[i].Parent = Rowsets[def.Nodes[i].ParentIndex];
				def.Nodes[i].RowsetDef.Rowsets.Add(Rowsets[i]);
			}
		}

		public Rowset RootRowset { get { return Rowsets[0]; } }
		public Rowset GetRowset(string strRowsetDefName) { return Rowsets.FirstOrDefault(r => r.RowsetDef.Name == strRowsetDefName); }
		public bool IsModified { get { return Rowsets.Any(r => r.IsModified); } }

		/// <summary>Reads the root with its node's WHERE, then each child node for the root's first line. 0 when done.</summary>
		public int ReadFromDb()
		{
			Application app = RowsetTreeDef.Application;
			RowsetTreeDefNode root = RowsetTreeDef.Nodes[0];
			if (Read(RootRowset, app.Tool.SetSqlWhere(root.SelectSqlCommand, root.GetSelectSqlWhere())) != 0) return (int)ErrorCode.KO_Error;
			if (RootRowset.LineCount > 0) RootRowset.SelectLine(0);
			return ReadChildren();
		}

		/// <summary>Reads the child rowsets for the current line of their parents.</summary>
		public int ReadChildren()
		{
			for (int i = 1; i < Rowsets.Length; i++)
			{
				RowsetTreeDefNode node = RowsetTreeDef.Nodes[i];
				Rowset parent = Rowsets[node.ParentIndex];
				Rowsets[i].Empty();
				if (parent.CurrentLine < 0) continue;
				var parms = new Dictionary<string, string>();
				string strWhere = string.Join(" AND ", node.Links.Select((l, k) =>
				{
					parms["l" + k] = parent.GetValue(parent.CurrentLine, parent.RowsetDef.FieldDefs[l[1]].Index);
					return node.RowsetDef.FieldDefs[l[0]].ColName + " = :l" + k;
				}).ToArray());
				string strSql = RowsetTreeDef.Application.Tool.SetSqlWhere(RowsetTreeDef.Application.Tool.SetSqlWhere(node.SelectSqlCommand, node.GetSelectSqlWhere()), strWhere);
				if (Read(Rowsets[i], strSql, parms) != 0) return (int)ErrorCode.KO_Error;
			}
			RootRowset.Select();
			return 0;
		}

		private int Read(Rowset rowset, string strSql, Dictionary<string, string> parms = null)
		{
			rowset.Empty();
			SqlCommand cmd = RowsetTreeDef.Application.DataConnection.SqlCommands.Open(strSql);
			if (parms != null) foreach (var p in parms) cmd.SetParameterValue(p.Key, p.Value);
			SqlCursor cursor = null;
			if (cmd.Execute(ref cursor) != (int)SqlError.seOK) return (int)ErrorCode.KO_Error;
			using (cursor) rowset.ReadAll(cursor);
			return 0;
		}

		/// <summary>Writes the changes of every rowset (children first when deleting), then accepts them. 0 when done.</summary>
		public int WriteToDb()
		{
			Connection cn = RowsetTreeDef.Application.DataConnection;
			cn.Execute("BEGIN");
			for (int i = Rowsets.Length - 1; i >= 1; i--)
				if (Rowsets[i].WriteToDb(Rowsets[RowsetTreeDef.Nodes[i].ParentIndex]) != 0) { cn.Execute("ROLLBACK"); return (int)ErrorCode.KO_Error; }
			if (RootRowset.WriteToDb(null) != 0) { cn.Execute("ROLLBACK"); return (int)ErrorCode.KO_Error; }
			cn.Execute("COMMIT");
			foreach (Rowset rs in Rowsets) rs.ResetAllLines();
			return 0;
		}

		public void Empty() { foreach (Rowset rs in Rowsets) rs.Empty(); }

		public void Dispose()
		{
			foreach (Rowset rs in Rowsets) rs.Dispose();
			RowsetTreeDef.RowsetTrees.Remove(this);
		}
	}
}
