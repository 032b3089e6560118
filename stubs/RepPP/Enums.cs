// Stand-in for the Rep++ framework (RepPP.dll): the enums, status codes and event arguments that the project uses.
// Members are spelled as each caller spells them; aliases share one value.
using System;

namespace RepPP
{
	public enum AtomType { None, Atom, Message, Msg, Error, Text, Title, Control, atSql, atStaticText, eDbAtomTitle, eDbAtomMessage, rpLookup, rpMessage, rpDefault }
	public enum LanguageCode { English = 0, French = 1 }
	public enum ChoiceType { ctNormal, eChoiceSecEditorNodeType, eChoiceLanguage }
	public enum FieldType { ftString = 0, ftInt = 1, ftDate = 2, ftBool = 3 }
	public enum TypeLX { FD_STRING = 0, FD_INT = 1 }
	public enum SqlOptimization { soNone, soReentrant, MsSqlNoLock }
	public enum SqlError { seOK = 0, seError = 1, seEOF = 2 }
	public enum SqlCallStatus { SUCCESS = 0, FAILURE = 1 }
	public enum FetchStatus { SUCCESS = 0, FAILURE = 1, EOF = 2 }
	public enum ErrorCode { KO_OK = 0, KO_Error = 1, KO_EOF = 2, KO_ReqRunning = 3 }
	public enum ValRetStatus { SUCCESS = 0, FAILURE = 1 }
	public enum ErrorLevel { Info, Warning, Error, eDbErrorLevelError = Error }
	public enum ObjType { None, eNone = None, Rowset, Field }
	public enum EventState { VALID, INVALID }
	public enum FldEvent { Changed, Validate }
	public enum SetFieldOpt { None, OverwriteChols, eNoAskLostFocus }
	public enum RowsetType { rstNormal, rpBrowse = rstNormal, rstBuffer, rstListView, Find }
	public enum CtlType { Edit, ctlEdit = Edit, rpFld = Edit, ComboBox, ctlAutoComplCombo, ListBox, CheckBox, Static, rpLbl = Static, DateTime }
	public enum CopyFieldOpt { ValuesOnly, rpCopyAll = ValuesOnly }
	public enum sdToolbarCmd { eRecAppendOnSibling, eRecAddOnChild, eRecDeleteCurrentLn }
	public enum Placement { Bottom, Right, Left, Top, rpMiddle }
	public enum LineState
	{
		Unchanged = 0, lsUnchanged = 0, Read = 0,
		lsNewLine = 1, New = 1, eLineNew = 1,
		Changed = 2, lsChanged = 2, eLineChanged = 2,
		Deleted = 3, lsDeleted = 3, eLineDeleted = 3,
		Blank = 4, lsBlank = 4
	}

	/// <summary>The status a SQL call or a fetch returns: compares with int and with each status enum.</summary>
	public struct RetCode
	{
		public readonly int Value;
		public RetCode(int iValue) { Value = iValue; }
		public static implicit operator int(RetCode r) { return r.Value; }
		public static implicit operator RetCode(int i) { return new RetCode(i); }
		public static explicit operator ErrorCode(RetCode r) { return (ErrorCode)r.Value; }
		public static bool operator ==(RetCode a, int b) { return a.Value == b; }
		public static bool operator !=(RetCode a, int b) { return a.Value != b; }
		public static bool operator ==(RetCode a, SqlCallStatus b) { return a.Value == (int)b; }
		public static bool operator !=(RetCode a, SqlCallStatus b) { return a.Value != (int)b; }
		public static bool operator ==(RetCode a, FetchStatus b) { return a.Value == (int)b; }
		public static bool operator !=(RetCode a, FetchStatus b) { return a.Value != (int)b; }
		public override bool Equals(object o) { return o is RetCode && ((RetCode)o).Value == Value; }
		public override int GetHashCode() { return Value; }
	}

	public class FieldGenEventArgs : EventArgs
	{
		public FieldDef FieldDef;
		public string ErrorText;
		public FldEvent FldEvent;
		public EventState EventState = EventState.VALID;
		public char Character;
		public FieldGenEventArgs(FieldDef fieldDef, FldEvent fldEvent) { FieldDef = fieldDef; FldEvent = fldEvent; }
	}
	public delegate void FldChangeEventHandler(object sender, FieldGenEventArgs e);
	public delegate void FldValidChrEventHandler(object sender, FieldGenEventArgs e);
	public delegate void FldOnErrorEventHandler(object sender, FieldGenEventArgs e);

	public class RowsetEventArgs : EventArgs
	{
		public Rowset Rowset;
		public RowsetEventArgs(Rowset rowset) { Rowset = rowset; }
	}
	public class RowsetLineEventArgs : RowsetEventArgs
	{
		public int LineNb;
		public RowsetLineEventArgs(Rowset rowset, int iLine) : base(rowset) { LineNb = iLine; }
	}
	public delegate void RowsetEventHandler(object sender, RowsetEventArgs e);
}
