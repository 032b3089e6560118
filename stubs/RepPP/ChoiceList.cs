// Stand-in for the Rep++ framework (RepPP.dll): choice lists. A list is written "code=description,code=description"
// (a lone "code" is its own description); BuildFromDb fills it from a SELECT of code and description.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RepPP
{
	public enum MergeTypeWithSort { eResetCodeDescSortCodeDesc }
	public enum ChoiceCodeValueIndex { eChoiceCodeValueIsDesc, eChoiceCodeValueIsCode }

	public class ChoiceList
	{
		private class Choice { public string Value, Code, Desc; }
		private readonly List<Choice> m_items = new List<Choice>();
		public readonly Application Application;
		public readonly ChoiceType ChoiceType;

		internal ChoiceList(Application app, ChoiceType eType) { Application = app; ChoiceType = eType; }

		/// <summary>Raised when the choices are set or read again (the controls of the field show them).</summary>
		internal event EventHandler Changed;

		public int Count { get { return m_items.Count; } }

		public string List
		{
			get { return string.Join(",", m_items.Select(c => c.Code == c.Desc ? c.Code : c.Code + "=" + c.Desc).ToArray()); }
			set
			{
				m_items.Clear();
				foreach (string strItem in (value ?? "").Split(new[] { ',', ';', '\n' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] parts = strItem.Trim('\r').Split(new[] { '=' }, 2);
					if (parts[0].Length == 0) continue;
					m_items.Add(new Choice { Value = parts[0], Code = parts[0], Desc = parts.Length > 1 ? parts[1] : parts[0] });
				}
				if (Changed != null) Changed(this, EventArgs.Empty);
			}
		}

		public string GetCode(int i) { return i >= 0 && i < m_items.Count ? m_items[i].Code : ""; }
		public string GetDesc(int i) { return i >= 0 && i < m_items.Count ? m_items[i].Desc : ""; }
		public string GetValue(int i) { return i >= 0 && i < m_items.Count ? m_items[i].Value : ""; }
		public int FindCode(string strCode) { return m_items.FindIndex(c => c.Code == strCode); }

		public void AddChoice(string strValue, string strCode, string strDesc, int iPos)
		{
			Choice c = new Choice { Value = strValue, Code = strCode, Desc = strDesc };
			if (iPos < 0 || iPos > m_items.Count) m_items.Add(c); else m_items.Insert(iPos, c);
		}

		/// <summary>Runs the SELECT: first column the code, second (when there) the description.</summary>
		public void BuildFromDb(string strSql)
		{
			m_items.Clear();
			SqlCursor cursor;
			if (Application.DataConnection.Execute(strSql, out cursor) != SqlCallStatus.SUCCESS) return;
			using (cursor)
				while (cursor.Fetch() == FetchStatus.SUCCESS)
				{
					string strCode = cursor.GetColumnValue(0);
					string strDesc = cursor.ColumnCount > 1 ? cursor.GetColumnValue(1) : strCode;
					m_items.Add(new Choice { Value = strCode, Code = strCode, Desc = strDesc });
				}
			if (Changed != null) Changed(this, EventArgs.Empty);
		}

		/// <summary>Removes from this list the codes that the other list holds, then sorts by code.</summary>
		public void MergeFrom(MergeTypeWithSort eType, ChoiceList other)
		{
			m_items.RemoveAll(c => other.FindCode(c.Code) >= 0);
			m_items.Sort((a, b) => string.CompareOrdinal(a.Code, b.Code));
		}

		/// <summary>Lets the user pick one choice; its code, or empty on cancel.</summary>
		public string Popup(string strDefault, string strTitle, ChoiceCodeValueIndex eIndex)
		{
			return Toolkit.Window.frmChoicePopup.Pick(this, strDefault, strTitle);
		}

		internal IEnumerable<string> Descriptions { get { return m_items.Select(c => c.Desc); } }
	}
}
