using System ;
using System.Data;
using System.IO;
using RepPP ;
using RepPP.Toolkit.Window.Ext.V1B;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using Application = RepPP.Application;

namespace seltaLia
{
	/// <summary>
	/// This class is just a list containing useful methods like lock/unlock, and 
	/// auto size column listview
	/// </summary>
	public class SCUtil
	{
		public enum FieldTypeE
		{
			FT_LANGUAGE = 0,
			FT_DBENGINE = 1
		}

		/// <summary>
		/// Win32 extended list-view style bits. Each is a power of two, so they combine with |.
		/// </summary>
		public enum LVStyleExtendedE
		{
			LVS_EX_GRIDLINES		= 1,
			LVS_EX_SUBITEMIMAGES	= 2,
			LVS_EX_CHECKBOXES		= 4,
			LVS_EX_TRACKSELECT		= 8,
			LVS_EX_HEADERDRAGDROP	= 16,
			LVS_EX_FULLROWSELECT	= 32,
			LVS_EX_ONECLICKACTIVATE = 64,
			LVS_EX_TWOCLICKACTIVATE = 128,
			LVS_EX_FLATSB			= 256 ,
			LVS_EX_REGIONAL			= 512 ,
			LVS_EX_INFOTIP			= 1024 ,
			LVS_EX_UNDERLINEHOT		= 2048 ,
			LVS_EX_UNDERLINECOLD	= 4096 ,
			LVS_EX_MULTIWORKAREAS	= 8192 ,
			LVS_EX_LABELTIP			= 16384 ,
			LVS_EX_BORDERSELECT		= 32768 ,
			LVS_EX_DOUBLEBUFFER		= 65536 ,
			LVS_EX_HIDELABELS		= 131072 ,			
			LVS_EX_SINGLEROW		= 262144 ,
			LVS_EX_SNAPTOGRID		= 524288 ,
			LVS_EX_SIMPLESELECT		= 1048576
		}

		public enum ListViewMessageE
		{
			/// <summary>
			/// The derived messages are 0x1036 for SET and 0x1037 for GET.
			/// </summary>
			LVM_FIRST				= 0x1000,
			LVM_SETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 54),
			LVM_GETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 55)
		}

		#region WIN32

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern int SendMessage(IntPtr handle, int messg, int wparam, int lparam);

		[DllImport("user32", EntryPoint="LockWindowUpdate")]
		private static extern bool LockWindowUpdate(IntPtr hWndLock); 

		#endregion


		public SCUtil()
		{
		}

		/// <summary>
		/// This function will set the list view style
		/// </summary>
		public static void SetListviewDoubleBuffer(ListView lv)
		{
			// Read first so existing extended styles are kept. Reading lv.Handle creates the
			// window handle if it does not exist yet.
			LVStyleExtendedE style = (LVStyleExtendedE)SendMessage(lv.Handle, 
				(int)ListViewMessageE.LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
			
			style |= LVStyleExtendedE.LVS_EX_DOUBLEBUFFER;
			style |= LVStyleExtendedE.LVS_EX_BORDERSELECT;

			
			// A wParam of 0 is a mask covering all styles, so lParam must carry the full style
			// set, not just the added bits.
			SendMessage(lv.Handle, 
				(int)ListViewMessageE.LVM_SETEXTENDEDLISTVIEWSTYLE, 
				0, 
				(int)style);
		}

		/// <summary>
		/// Actually builds the list of path/section names which is needed
		/// to perform lookup in the section profile, when reading parameters
		/// from an ini file.
		/// </summary>
		/// <param name="strSectFullPath">Section full path</param>
		/// <param name="lstAncestors">Path/section names list</param>
		public static void BuildAncestorSectionListv(string strSectFullPath, ChoiceList lstAncestors)
		{
			char[] sepa = ".".ToCharArray();
			string[] strList = null;

			string strTempList = "";
			string strTempSect = "";


			// An empty path leaves lstAncestors unchanged; a null one throws at Split.
			if(strSectFullPath!=string.Empty)
			{
				strList = strSectFullPath.Split(sepa);
			
	
				//Construct path/sections list
				//----------------------------
				foreach(string str in strList)
				{
					// Each non-empty segment extends the prefix, so "A.B.C" gives
					// "A.,A.B.,A.B.C.". Empty segments are skipped, so "A..B" gives "A.,A.B.".
					if (str != string.Empty)
					{
						strTempSect = strTempSect + str + ".";
						if (strTempList != string.Empty)
							strTempList += ",";
						strTempList = strTempList + strTempSect;
					}
				}

				lstAncestors.List = strTempList;
			}
		}


		public static void SetControlText(Application app, object[] arrObj)
		{
			foreach(object o in arrObj)
			{
				if (o is Control)
				{
					Control c=(Control)o;
					// Text comes from a static-text atom named "txt" plus the control name.
					// Controls without one keep their text, and objects that are not controls are
					// ignored.
					string oname = "txt"+c.Name;
					if (app.IsAtomExist(oname,AtomType.atStaticText))
					{
						c.Text = app.GetAtomText("txt"+c.Name,AtomType.atStaticText);
					}
				}
				else if (o is Form)
				{
					Form c=(Form)o;
					string oname = "txt"+c.Name;
					if (app.IsAtomExist(oname,AtomType.atStaticText))
					{
						c.Text = app.GetAtomText("txt"+c.Name,AtomType.atStaticText);
					}
				}
			}
		}


		public static bool GetSystemLangb(string strSystemName, ChoiceList lstLanguage)
		{
			bool	bExist = false;

			string strSQLCmd = null;

			SqlCommand		objSQLCmd   = null;
			SqlCursor		objSQLCursor = null; 

			int intLang = 0;

			ChoiceList lstChAll;
			
			try
			{
				Application app = lstLanguage.Application;

				// utilisé dans les comboboxLANG respectivement de gestion des systèmes, et utilisateurs (avec langues favorites, et langues valides pour un système)  
				strSQLCmd = app.GetAtomText("GET_SYS_LANG", AtomType.atSql);

				lstChAll = app.CreateChoiceList(ChoiceType.ctNormal,
											app.GetAtomText("LANGUAGES", AtomType.atStaticText));
				
				objSQLCmd = app.DataConnection.SqlCommands.Open(strSQLCmd, SqlOptimization.soReentrant);
				
				// Specify the paramater type too.
				objSQLCmd.SetParameterValue("APPSYSTNAME",strSystemName, (FieldType)TypeLX.FD_STRING);
				// On failure the finally block still closes the command, and lstLanguage is left
				// untouched.
				if(objSQLCmd.Execute(ref objSQLCursor) != (int)SqlError.seOK)
				{
					throw new Exception(app.DataConnection.ErrorMessage);
				}
				
				// note ce ne peut être null (app.DataConnection.ErrorMessage n'est pas null)
				if (objSQLCursor.Fetch() == (int)SqlError.seOK)
				{
					// Supported language mask
					intLang = ConvertToInt( objSQLCursor.GetColumnValue(0) );
					bExist = true;
				}

			}
			finally
			{
				if (objSQLCursor != null) 
					objSQLCursor.Close();

				if (objSQLCmd != null) 
					objSQLCmd.Close();
			}

			// Bit i of the mask selects entry i of the LANGUAGES list, so mask 5 (binary 101)
			// keeps entries 0 and 2. With no row the mask is 0, the list ends up empty and false
			// is returned.
			lstLanguage.List = string.Empty;
			for (int i=0; i < lstChAll.Count; ++i)
			{
				if ((intLang & (int)Math.Pow(2, i)) > 0)
					lstLanguage.AddChoice(lstChAll.GetValue(i), lstChAll.GetCode(i), lstChAll.GetDesc(i), lstLanguage.Count);
			}

			return bExist;
		}


		/// <summary>
		/// Blank or whitespace input gives 0. Other non-numeric text throws FormatException,
		/// out-of-range values throw OverflowException, and null throws at Trim.
		/// </summary>
		public static int ConvertToInt(string strValue)
		{
			//remove front or end space
			strValue = strValue.Trim();
			// convert string to integer.
			int nVal;
			if (strValue == string.Empty)
				nVal = 0;
			else
				nVal = Convert.ToInt32(strValue);
			return nVal;
		}

		/// <summary>
		/// Returns the first column of the first row, or "" when no row comes back. Command and
		/// cursor are both disposed.
		/// </summary>
		public static string ExecSimpleSelectStrParam(Connection connection,string strSqlName,string strParam,string strValue)
		{
			string strResult = "";

			// read the command
			string strSQLCmd = connection.Application.GetAtomText(strSqlName,AtomType.atSql);
		
			using (SqlCommand objSQLCmd = connection.SqlCommands.Open(strSQLCmd, SqlOptimization.soReentrant)) 
			{
				SqlCursor objSQLCursor = null;
				objSQLCmd.SetParameterValue(strParam,strValue, RepPP.FieldType.ftString);
			
				if(objSQLCmd.Execute(ref objSQLCursor) != (int)SqlError.seOK)
				{
					throw new Exception(connection.Application.DataConnection.ErrorMessage);
				}
				using (objSQLCursor)
				{
					if (objSQLCursor.Fetch() == (int)SqlError.seOK)
					{
						strResult = objSQLCursor.GetColumnValue(0).ToString();
					}
				}
			}
			return strResult;
		}


		/// <summary>
		///		Reads the entries in the role or function $P_FUNCTIONS
		///		<param>
		///			bForRoles : boolean indicating wether it is for role or function
		///		</param>
		///		<returns>							
		///			strings array list containing categories
		///		</returns>
		/// </summary>
		public static ArrayList GetRoleFuncCategoriesInfo(bool bForRoles)
		{			
			RowsetTree r;
			Rowset rs;
			ArrayList idx = new ArrayList();
			// hash only detects repeats. idx keeps the distinct non-empty categories in the order
			// first read.
			Hashtable hash = new Hashtable();

			string strProtecFuncOrRole = "";
			string strTableName = "";

			//'Read all existing functions category

			if (bForRoles)
			{
				strProtecFuncOrRole = "ROLECAT";
				strTableName = "P_ROLESCAT";
			}
			else
			{
				strProtecFuncOrRole = "FUNCCAT";
				strTableName = "P_FUNCTIONSCAT";
			}
			r = RepPP.Application.GetApplication().RowsetTreeDefs.Find(strTableName).RowsetTrees.Create();
			r.RowsetTreeDef.BuildSqlCommand();
			r.ReadFromDb();
			rs = r.RootRowset;
			rs.Select();
			if (rs.LineCount > 0)
			{
				for (int i = 0; i < rs.LineCount; i++)
				{															
					rs.SelectLine(i);									
					if ((rs.RowsetDef.FieldDefs[strProtecFuncOrRole].Value != string.Empty) &&
						(!(hash.ContainsKey(rs.RowsetDef.FieldDefs[strProtecFuncOrRole].Value))))
					{
						hash.Add(rs.RowsetDef.FieldDefs[strProtecFuncOrRole].Value, rs.RowsetDef.FieldDefs[strProtecFuncOrRole].Value);
						idx.Add(rs.RowsetDef.FieldDefs[strProtecFuncOrRole].Value);						
					}
				}
			}
			rs = null;
			r.Empty();
			r = null;
			return idx;			
		}

		/// <summary>
		///		Check to see if the user is already defined in the users list
		/// </summary>
		public static bool IsUserAlreadyDefined(Connection connection,string strUserID)
		{
			// The ID is upper-cased to match how AddUserV stores it. A result that is not an
			// integer, such as "" when no row comes back, makes int.Parse throw.
			string strCount = SCUtil.ExecSimpleSelectStrParam(connection, "GetCountUserId", "USRID", strUserID.ToUpper());			
			return (int.Parse(strCount)> 0);
		}

		/// <summary>
		///		AddUserV adds a user to the user list
		/// </summary>
		public static void AddUserV(Application app, string strUser, string strFullName)
		{
			Connection connection;
			SqlCommand sqlcmd = null;

			connection = app.DataConnection;
			// An empty full name defaults to the upper-cased user ID.
			if (strFullName == "")
			{
				strFullName = strUser.ToUpper();
			}

			using (sqlcmd = connection.SqlCommands.Open(app.GetAtomText("InsertProtecUser", AtomType.atSql), SqlOptimization.soReentrant))
			{
				
				sqlcmd.SetParameterValue("USRID", strUser.ToUpper(), (RepPP.FieldType)TypeLX.FD_STRING);
				sqlcmd.SetParameterValue("FULLNAME", strFullName, (RepPP.FieldType)TypeLX.FD_STRING);
				// The security date is stamped in local time as yyyy/MM/dd HH:mm:ss, and the
				// profiles refreshed, only after a successful insert.
				if (sqlcmd.Execute() != (int)RepPP.SqlError.seOK)
					throw(new Exception());
				(app.SecurityProfiles).SetSecurityDate(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
				(app.SecurityProfiles).Refresh();
			}
		}	

		/// <summary>
		/// Create a rowset based upon the name specified
		/// </summary>
		private static void CreateRowsetTree(Application app, string strRowsetTreeName, string strSelectAtomName, ref RowsetTree rowsetTree)
		{
			// The tree stays null when no def has that name.
			rowsetTree = null;

			RowsetTreeDef treeDef = app.RowsetTreeDefs.Find(strRowsetTreeName);
			if (treeDef != null)
			{
				if (string.IsNullOrEmpty(strSelectAtomName))
				{
					treeDef.BuildSqlCommand();
				}
				else
				{
					// A select atom replaces node 0's command instead of building one.
					treeDef.Nodes[0].SelectSqlCommand = app.GetAtomText(strSelectAtomName, AtomType.atSql);
				}
				// An existing tree of the def is reused, so repeated calls hand back the same
				// first tree.
				if (treeDef.RowsetTrees.Count == 0)
				{
					rowsetTree = treeDef.RowsetTrees.Create();				
				}
				else
				{
					rowsetTree = treeDef.RowsetTrees[0];
				}
			}
		}

		/// <summary>
		/// Creates rowset trees, which are all rowsets found in the all users, all group
		/// function, role, entry tables.
		/// <para>
		/// Note:  It is the caller's responsibility to destroy all of the rowset trees.
		/// </para>
		/// </summary>
		public static void CreateAllRowRowsetTree(Application app, ref RowsetTree rsTreeAllUser, ref RowsetTree rsTreeAllGroup, ref RowsetTree rsTreeAllFunction,
			ref RowsetTree rsTreeAllRole, ref RowsetTree rsTreeAllEntry, ref RowsetTree rsTreeAllProg, ref RowsetTree rsTreeAllProgGrp)
		{
			CreateRowsetTree(app, "P_USERALL", null, ref rsTreeAllUser);
			CreateRowsetTree(app, "P_GROUPALL", null, ref rsTreeAllGroup);
			CreateRowsetTree(app, "P_FUNCTIONALL", "SelectFunctionAll", ref rsTreeAllFunction);
			CreateRowsetTree(app, "P_ROLEALL", "SelectRoleAll", ref rsTreeAllRole);
			CreateRowsetTree(app, "P_ENTRYALL", null, ref rsTreeAllEntry);
			CreateRowsetTree(app, "P_PROGRAMALL", "SelectProgramAll", ref rsTreeAllProg);
			CreateRowsetTree(app, "P_PROGGROUPALL", null, ref rsTreeAllProgGrp);
		}


		public static bool LockDisplay(IntPtr handle)
		{
			// LockWindowUpdate locks only one window at a time and returns false while another
			// window is locked.
			return LockWindowUpdate(handle);
		}

		
		public static bool UnlockDisplay()
		{
			// Passing IntPtr.Zero releases whichever window is locked.
			return LockWindowUpdate(IntPtr.Zero);
		}
		public static void AutoSizeListview(ListView lv)
		{
			foreach(ColumnHeader c in lv.Columns)
			{
				// A width of -2 sizes each column to fit both header and contents, and the last
				// column fills the remaining width.
				c.Width = -2;
			}

		}
		#region Gestion de la visu d'une vue linéaire dans un listview

		/// <summary>
		/// Read
		/// </summary>
		public static int ReadNumber(Connection connection, string strCmdAtom)
		{
			SqlCursor res = null;
			string strSqlCmd;
			int number = -1;

			strSqlCmd = connection.Application.GetAtomText(strCmdAtom, AtomType.atSql);
			if (connection.Execute(strSqlCmd, out res) != (int)SqlError.seOK)
				throw (new Exception("Cannot Execute Command"));
			using (res)
			{
				if (res.Fetch() != (int)SqlError.seOK)
					throw (new Exception("Cannot Fetch Result"));

					// A failed TryParse leaves number at 0, so -1 is set again to mark an
					// unreadable value. A query that returns no row throws instead.
					if(!int.TryParse(res.GetColumnValue(0), out number))
					{
						number = -1;
					}
			}
			return number;
		}

		#endregion

	}
}
