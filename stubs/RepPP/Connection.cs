// Stand-in for the Rep++ framework (RepPP.dll): the data connection, SQL commands and cursors, run on SQLite
// through Mono.Data.Sqlite. A new database file gets the schema of Protec.sql.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace RepPP
{
	public class Connection
	{
		private readonly SqliteConnection m_db;
		public readonly Application Application;
		public readonly SqlCommands SqlCommands;
		public string ErrorMessage = "";
		public readonly object SyncRoot = new object();

		public Connection(Application app, string strFile)
		{
			Application = app;
			bool bNew = !File.Exists(strFile);
			m_db = new SqliteConnection("Data Source=" + strFile);
			m_db.Open();
			SqlCommands = new SqlCommands(this);
			if (bNew)
			{
				using (SqliteCommand cmd = m_db.CreateCommand())
				{
					cmd.CommandText = File.ReadAllText(Path.Combine(Application.DataFolder, "Protec.sql"));
					cmd.ExecuteNonQuery();
				}
			}
		}

		public void Close() { m_db.Close(); }

		public RetCode Execute(string strSql, out SqlCursor cursor)
		{
			using (SqlCommand cmd = SqlCommands.Open(strSql))
			{
				cursor = null;
				return cmd.Execute(ref cursor);
			}
		}

		public RetCode Execute(string strSql)
		{
			using (SqlCommand cmd = SqlCommands.Open(strSql)) return cmd.Execute();
		}

		/// <summary>Turns :NAME and :ROWSETDEF.FIELD markers (outside quotes) into SQLite parameters.</summary>
		internal SqliteCommand Prepare(string strSql, Dictionary<string, string> parameters)
		{
			SqliteCommand cmd = m_db.CreateCommand();
			StringBuilder sb = new StringBuilder();
			bool bQuoted = false;
			for (int i = 0; i < strSql.Length; i++)
			{
				char c = strSql[i];
				if (c == '\'') bQuoted = !bQuoted;
				if (!bQuoted && c == ':' && i + 1 < strSql.Length && (char.IsLetter(strSql[i + 1]) || strSql[i + 1] == '_' || strSql[i + 1] == '$'))
				{
					int j = i + 1;
					while (j < strSql.Length && (char.IsLetterOrDigit(strSql[j]) || strSql[j] == '_' || strSql[j] == '$' || strSql[j] == '.')) j++;
					string strName = strSql.Substring(i + 1, j - i - 1).TrimEnd('.');
					string strParam = "@p" + cmd.Parameters.Count;
					cmd.Parameters.AddWithValue(strParam, (object)ParameterValue(strName, parameters) ?? DBNull.Value);
					sb.Append(strParam);
					i = i + strName.Length;
					continue;
				}
				sb.Append(c);
			}
			cmd.CommandText = sb.ToString();
			return cmd;
		}

		private string ParameterValue(string strName, Dictionary<string, string> parameters)
		{
			string strValue;
			if (parameters != null && parameters.TryGetValue(strName, out strValue)) return strValue;
			int iDot = strName.IndexOf('.');
			if (iDot > 0)
			{
				RowsetDef def = Application.RowsetDefs[strName.Substring(0, iDot)];
				FieldDef fieldDef = def == null ? null : def.FieldDefs[strName.Substring(iDot + 1)];
				if (fieldDef != null) return fieldDef.Value;
			}
			return null;
		}
	}

	public class SqlCommands
	{
		private readonly Connection m_connection;
		internal SqlCommands(Connection connection) { m_connection = connection; }
		public SqlCommand Open(string strSql) { return new SqlCommand(m_connection, strSql); }
		public SqlCommand Open(string strSql, SqlOptimization eOpt) { return new SqlCommand(m_connection, strSql); }
	}

	public class SqlCommand : IDisposable
	{
		private readonly Connection m_connection;
		private readonly string m_strSql;
		private readonly Dictionary<string, string> m_params = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal SqlCommand(Connection connection, string strSql) { m_connection = connection; m_strSql = strSql; }

		public void SetParameterValue(string strName, string strValue, FieldType eType) { m_params[strName] = strValue; }
		public void SetParameterValue(string strName, string strValue) { m_params[strName] = strValue; }

		public RetCode Execute()
		{
			try
			{
				lock (m_connection.SyncRoot)
					using (SqliteCommand cmd = m_connection.Prepare(m_strSql, m_params)) cmd.ExecuteNonQuery();
				return (int)SqlError.seOK;
			}
			catch (Exception e)
			{
				m_connection.ErrorMessage = e.Message;
				return (int)SqlError.seError;
			}
		}

		public RetCode Execute(ref SqlCursor cursor)
		{
			try
			{
				lock (m_connection.SyncRoot)
				{
					SqliteCommand cmd = m_connection.Prepare(m_strSql, m_params);
					cursor = new SqlCursor(cmd, cmd.ExecuteReader());
				}
				return (int)SqlError.seOK;
			}
			catch (Exception e)
			{
				m_connection.ErrorMessage = e.Message;
				return (int)SqlError.seError;
			}
		}

		/// <summary>Starts the query; the stand-in answers at once (never KO_ReqRunning).</summary>
		public RetCode ExecuteAsync(ref SqlCursor cursor) { return Execute(ref cursor); }

		public void Close() { }
		public void Dispose() { }
	}

	public class SqlCursor : IDisposable
	{
		private readonly SqliteCommand m_cmd;
		private readonly SqliteDataReader m_reader;

		internal SqlCursor(SqliteCommand cmd, SqliteDataReader reader) { m_cmd = cmd; m_reader = reader; }

		public RetCode Fetch()
		{
			try { return m_reader.Read() ? (int)FetchStatus.SUCCESS : (int)FetchStatus.EOF; }
			catch { return (int)FetchStatus.FAILURE; }
		}

		public int ColumnCount { get { return m_reader.FieldCount; } }
		public string GetColumnName(int i) { return m_reader.GetName(i); }

		public string GetColumnValue(int i)
		{
			object o = m_reader.GetValue(i);
			return o == null || o is DBNull ? "" : Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
		}

		public void Close() { Dispose(); }
		public void Dispose()
		{
			m_reader.Dispose();
			m_cmd.Dispose();
		}
	}
}
