using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using RepPP;
using RepPP.Toolkit.Window.Ext.V1B;


namespace seltaLia
{
	/// <summary>
	/// Works out which groups can be linked to a group as member or as parent without closing a
	/// loop in the links read from P_FATHERMEMBERS. Also holds rowset copy and filter helpers.
	/// </summary>
	public class SCSecurityRelationManagement
	{
		RepPP.Application m_app;

		public SCSecurityRelationManagement(RepPP.Application app)
		{
			m_app = app;
		}

		/// <summary>
		/// One field assignment for AddRowsetToForeignRowset. For CT_WITHVALUE, strSourceFieldName
		/// holds the literal value to write, not a field name.
		/// </summary>
		public struct	CopyFieldInfo
		{
			public enum CopyTypeE
			{
				CT_FLDTOFLD = 0,  //copy value from field to field
				CT_WITHVALUE      //field specify value
			}
			
			public CopyTypeE		eCopyType;           
			public string			strDestFieldName;
			public string			strSourceFieldName;  //'Field Value'(CT_FLDTOFLD) or literal value(CT_WITHVALUE)

			public CopyFieldInfo(CopyTypeE eType,string strDestFld,string strSourceFld)
			{
				eCopyType = eType;
				strDestFieldName = strDestFld; 
				strSourceFieldName = strSourceFld;
			}
		};

		/// <param name="bPhysicalDelete">indicate wether or not to physically delete the rows</param>
		public void FilterRowsetFromArray(Rowset rowset,ArrayList arrValues,string strFldName,bool bKeepLineInArray,bool bPhysicalDelete)
		{
			// Only membership is used, so the values are null. A value listed twice in arrValues
			// makes Hashtable.Add throw.
			Hashtable hashValues = new Hashtable(arrValues.Count);

			foreach( string strSrcValue in arrValues)
			{
				hashValues.Add(strSrcValue,null);
			}

			FieldDef fldDef = rowset.RowsetDef.FieldDefs[strFldName];

			int nCount = rowset.LineCount;
			int nLoop = 0;
			while(nLoop < nCount)
			{
				rowset.SelectLine(nLoop,false,false);
				// A line goes when its membership differs from bKeepLineInArray. With true, lines
				// whose value is in the list stay; with false, they go. For example, list
				// {"A","B"} with true removes a line holding "C".
				if(hashValues.ContainsKey(fldDef.Value) != bKeepLineInArray)
				{
					// New lines and physical deletes are counted as gone. nCount shrinks and nLoop
					// stays, so the line that moves into this index is tested next. Forcing
					// lsNewLine makes a stored line go the same way.
					if(bPhysicalDelete ||
						rowset.LineState == LineState.lsNewLine)
					{
						rowset.LineState = LineState.lsNewLine;
						rowset.DeleteLine();
						nCount--;
					}
					else
					{
						// A stored line deleted without bPhysicalDelete keeps its place, so the
						// index moves on.
						rowset.DeleteLine();
						nLoop++;
					}
				}
				else
				{
					nLoop++;
				}
			}
		}

		/// <summary>
		/// Add all lines of a rowset to another rowset, eventually copying specific fields
		/// </summary>
		public void AddRowsetToForeignRowset(Rowset rowsetSrc,Rowset rowsetDst,
			CopyFieldInfo[] arrCopyFieldInfo)
		{
			// FieldDef values act on the def's active rowset, which the loop switches with Select.
			// With a shared def, source and destination would be the same field values.
			if(rowsetSrc.RowsetDef == rowsetDst.RowsetDef)
			{
				throw new ApplicationException("Must not be the same RowsetDef!");
			}

			int nCountSrc = rowsetSrc.LineCount;

			//save current line
			int nSrcCurrLine = rowsetSrc.CurrentLine;

			FieldDefs fldDefsSrc = rowsetSrc.RowsetDef.FieldDefs;
			FieldDefs fldDefsDst = rowsetDst.RowsetDef.FieldDefs;

			//do not use blankline here
			//add all lines

			for(int nLoop=0; nLoop < nCountSrc; nLoop++)
			{
				rowsetSrc.SelectLine(nLoop,false,false);
				// The destination must be active before a line is added and its fields written.
				// Every case below leaves it active, so CT_WITHVALUE writes without selecting it
				// again.
				rowsetDst.Select(false,false);
				// Adds one destination line per source line. With an empty arrCopyFieldInfo the
				// lines stay blank; a null one throws.
				rowsetDst.AddBlankLine(true);

				string strValue;
				// for each line,setup the copy opt
				foreach( CopyFieldInfo copyOpt in arrCopyFieldInfo)
				{
					switch(copyOpt.eCopyType)
					{
						case CopyFieldInfo.CopyTypeE.CT_WITHVALUE:
							//value explicitly specified
							fldDefsDst[copyOpt.strDestFieldName].Value = copyOpt.strSourceFieldName;
							break;

						case CopyFieldInfo.CopyTypeE.CT_FLDTOFLD:
							// Read from the source's current line, then switch back to the
							// destination before writing.
							rowsetSrc.Select(false,false);
							strValue = fldDefsSrc[copyOpt.strSourceFieldName].Value;
							rowsetDst.Select(false,false);
							fldDefsDst[copyOpt.strDestFieldName].Value = strValue;
							break;

						default:
							throw new ApplicationException("Unknown copy field option!");
					}
				}


			}

			//restore current line
			if(nSrcCurrLine != rowsetSrc.CurrentLine && nSrcCurrLine != -1)
			{
				// A saved value of -1 means there was no current line, so nothing is restored.
				rowsetSrc.SelectLine(nSrcCurrLine,false,false);
			}
		}

		/// <summary>
		/// Read data from $P_FATHERMEMBERS, fill in hashtable with G0 as key, 
		/// and a ArrayList of F0 as value.
		/// i.e, hash[G0] = {G0,G1,G2,...,A}, where A is the parent of G0.
		/// <Format>
		///			G0--|--(MBRTYPE 2)-->treeRowset
		///				|--(MBRTYPE 3)-->treeRowsetUser (not used)
		/// </Format> 
		/// </summary>
		private Hashtable ReadFatherList()
		{
			RowsetTreeDef rsTreeDefFather;
			RowsetTree	rsTreeFather;

			// Only MBRTYPE 2 rows are read. The filter is set after BuildSqlCommand, on the
			// command it built.
			rsTreeDefFather = m_app.RowsetTreeDefs.Find("P_FATHERMEMBERS");
			rsTreeDefFather.BuildSqlCommand();
			rsTreeDefFather.Nodes[0].SetSelectSqlWhere("WHERE MBRTYPE = 2");
			rsTreeFather = rsTreeDefFather.RowsetTrees.Create();

			//prepare to insert
			Hashtable hashFather = new Hashtable();

			try
			{	
				rsTreeFather.ReadFromDb();
				Rowset rsFather = rsTreeFather.RootRowset;
				FieldDef fldDefMemberId = rsFather.RowsetDef.FieldDefs["MBRID"];
				FieldDef fldDefUserGroupId = rsFather.RowsetDef.FieldDefs["USRGRPID"];

				int nCount = rsFather.LineCount;
				for( int nLoop=0; nLoop<nCount ; nLoop++)
				{
					rsFather.SelectLine(nLoop,false,false);

					 // The key is the member MBRID and the value is the list of USRGRPID groups it
					 // belongs to, its direct parents. A repeated pair is listed twice.
					 if(hashFather.ContainsKey(fldDefMemberId.Value))
					{
						//get the list from the hash
						ArrayList arrFather = (ArrayList)hashFather[fldDefMemberId.Value];
						//the function to get orig parent means to get the parent of this item
						arrFather.Add(fldDefUserGroupId.Value);
					}
					else
					{
						//here is a new group,insert it to hash
						ArrayList arrFatherNew = new ArrayList();
						//insert the new list to hash
						hashFather.Add(fldDefMemberId.Value,arrFatherNew);
						//the function to get orig parent means to get the parent of this item
						arrFatherNew.Add(fldDefUserGroupId.Value);
					}
				}
			}
			finally
			{
				// clean up
				rsTreeFather.Dispose();
				rsTreeFather = null;
			}

			return hashFather;
		}

		/// <summary>
		/// Test whether group1 is ancestor of group2,return true if is ancestor.
		/// </summary>
		/// <example>
		/// i.e. hasFather
		///			G0:	{A,G1,G2}
		///			G2:	{G3,G4}
		///			G3:	{G5}
		///			G4: {G5}
		///		Now IsGrp1AncestorOfGrp2(hash,"G5","G3")	-- result:false
		///			 IsGrp1AncestorOfGrp2(hash,"G2","G3")	-- result:true
		///			 IsGrp1AncestorOfGrp2(hash,"G2","G5")	-- result:true
		///			 IsGrp1AncestorOfGrp2(hash,"G1","G5")	-- result:false
		///			 IsGrp1AncestorOfGrp2(hash,"G4","G4")	-- result:false
		/// </example>
		private bool IsGrp1AncestorOfGrp2(Hashtable hashFather,string strGroup1,string strGroup2)
		{
			// The visited list is shared by the whole search. A cycle in the links therefore ends
			// the recursion, and each group is expanded at most once.
			List<string> grpsCheckedAlready = new List<string>();
			return IsGrp1AncestorOfGrp2(hashFather, strGroup1, strGroup2, grpsCheckedAlready);
		}

		private bool IsGrp1AncestorOfGrp2(Hashtable hashFather,string strGroup1,string strGroup2, List<string> grpsCheckedAlready)
		{
			bool bResult;

			// A group with no parents in hashFather has no ancestors. A group is its own ancestor
			// only when the links loop back to it.
			if(hashFather.ContainsKey(strGroup2))
			{
				ArrayList arrFather = (ArrayList)hashFather[strGroup2];

				// init loop
				bResult = false;
				// examin all 
				foreach( string strFather in arrFather)
				{
					// immediate father
					if(strFather == strGroup1)
					{
						// succ !
						bResult = true;
						break;
					}
				}
				// Direct parents are checked first, then each parent's ancestors. For example,
				// with hash[G3]={G2} and hash[G2]={G1}, the pair (G1,G3) fails the direct check,
				// and recursion on G2 finds G1.
				if(!bResult)
				{
					// try to find in all father's group
					foreach( string strFather in arrFather)
					{
						// do not search those searched already
						if(!grpsCheckedAlready.Contains(strFather))
						{
							//record searched node
							grpsCheckedAlready.Add(strFather);
							//recursive on father's' group
							bResult = IsGrp1AncestorOfGrp2(hashFather,strGroup1,strFather,grpsCheckedAlready);
							if(bResult)
							{
								// it's done
								break;
							}
						}
					}
				}
			}
			else
			{
				bResult = false;
			}
	
			return bResult;
		}

		///
		/// Read available fathers to assign to the Group.
		/// Based on hashFather, to judge whether the member list 
		/// will make the "Circular reference" problem.
		/// 
		private Hashtable GetPossibleAssignation(Hashtable hashFather,
						Rowset rowsetAssignation,string strEntryGrp,string strEntryName,bool bGetGrp1Ancestor)
		{
			// Keys are candidate values and the values are null. With bGetGrp1Ancestor false, a
			// candidate is dropped if it is an ancestor of the entry group, since as a member it
			// would close a loop. With true, it is dropped if the entry group is its ancestor,
			// since as a parent it would.
			Hashtable hashResult = new Hashtable();

			// The active rowset is saved before Select and restored at the end, so the caller's
			// selection is left as found.
			rowsetAssignation.RowsetDef.SaveActiveRowset();
			rowsetAssignation.Select(false,false);
			
			Field MemberField = rowsetAssignation.Fields[strEntryName]; 

			for(int nLoop=0; nLoop<rowsetAssignation.LineCount; nLoop++)
			{
				// Reads by index without moving the current line. One value can appear on several
				// lines, hence the ContainsKey check.
				string strTemp = MemberField.GetValue(nLoop,false);

				//exclude Group itself
				if(strTemp!=strEntryGrp)
				{
					string strGrp1;
					string strGrp2;
					if(!bGetGrp1Ancestor)
					{
						strGrp1 = strTemp;
						strGrp2 = strEntryGrp;
					}
					else
					{
						strGrp1 = strEntryGrp;
						strGrp2 = strTemp;
					}
					//exclude ancestor of the current group
					if(!IsGrp1AncestorOfGrp2(hashFather,strGrp1,strGrp2))
					{
						if(!hashResult.ContainsKey(strTemp))
							hashResult.Add(strTemp,null);
					}
				}
			}

			rowsetAssignation.RowsetDef.RestoreActiveRowset(false);

			return hashResult;
		}

		
		private Hashtable GetPossibleAssignation(Hashtable hashFather,Rowset rowsetAllGroup,
			string strEntryGrpSys,string strEntryGrp,string strSysFldName,string strGrpFldName,bool bGetGrp1Ancestor)
		{
			// Keys here are "system,group", e.g. "S1,G2". The entry is skipped only when both
			// parts match, but the ancestor test uses the group name alone.
			Hashtable hashResult = new Hashtable();
			rowsetAllGroup.RowsetDef.SaveActiveRowset();

			rowsetAllGroup.Select(false,false);
			Field fldSys = rowsetAllGroup.Fields[strSysFldName]; 
			Field fldGrp = rowsetAllGroup.Fields[strGrpFldName]; 

			//Look for Group that has the same System Id.
			for(int nLoop=0; nLoop<rowsetAllGroup.LineCount; nLoop++)
			{
				string strSys = fldSys.GetValue(nLoop,false);
				string strGrp = fldGrp.GetValue(nLoop,false);

				//exclude the Entry Group itself
				if(strEntryGrp!=strGrp || strEntryGrpSys!=strSys)
				{
					string strGrpName = strSys+","+strGrp;

					string strGrp1;
					string strGrp2;
					if(!bGetGrp1Ancestor)
					{
						strGrp1 = strGrp;
						strGrp2 = strEntryGrp;
					}
					else
					{
						strGrp1 = strEntryGrp;
						strGrp2 = strGrp;
					}

					//exclude ancestor of the current group
					if(!IsGrp1AncestorOfGrp2(hashFather,strGrp1,strGrp2))
					{
						// There is no duplicate check here, so a system/group pair repeated in
						// rowsetAllGroup makes Add throw.
						hashResult.Add(strGrpName,null);
					}
				}
			}

			rowsetAllGroup.RowsetDef.RestoreActiveRowset(false);
			return hashResult;
		}

		///
		/// Read available members to assign to the Group.
		/// Based on hashFather, to judge whether the member list 
		/// will make the "Circular reference" problem.
		/// 
		private Hashtable GetPossibleMember(Hashtable hashFather,Rowset rowsetAllGroup,
			string strGrpName,string strEntryGrpFldName)
		{
			// strGrpName is the entry group, and strEntryGrpFldName is the field holding candidate
			// names.
			return GetPossibleAssignation(hashFather,rowsetAllGroup,
											strGrpName,strEntryGrpFldName,
											false);
		}

		private Hashtable GetPossibleMember(Hashtable hashFather,Rowset rowsetAllGroup,
			string strEntryGrpSys,string strEntryGrp,string strSysFldName,string strGrpFldName)
		{
			return GetPossibleAssignation(hashFather,rowsetAllGroup,
					strEntryGrpSys,strEntryGrp,strSysFldName,strGrpFldName,false);
		}

		///
		/// Read available parent to assign to the Group.
		/// Based on hashFather, to judge whether the members of list will make 
		/// the "Circular reference" problem.
		private Hashtable GetPossibleParent(Hashtable hashFather,Rowset rowsetAllGroup,
			string strGrpName,string strEntryGrpFldName)
		{
			return GetPossibleAssignation(hashFather,rowsetAllGroup,
											strGrpName,strEntryGrpFldName,
											true);	//get ancestor of group.
		}

		private Hashtable GetPossibleParent(Hashtable hashFather,Rowset rowsetAllGroup,
			string strEntryGrpSys,string strEntryGrp,string strSysFldName,string strGrpFldName)
		{
			return GetPossibleAssignation(hashFather,rowsetAllGroup,
				strEntryGrpSys,strEntryGrp,strSysFldName,strGrpFldName,true);
				//get ancestor of group.
		}

		/// <summary>
		/// hashFather is read from the database on each call. A list that is not requested is
		/// returned as null.
		/// </summary>
		public void ReadList(
						string strGrpMe,				// name of the group (as a key)
						Rowset rowsetAllGroup,	// $P_GROUPALL : read group
						bool bReadMemberList,
						out Hashtable hashMemberList,
						bool bReadParentList,
						out Hashtable hashParentList,
						string strFldName
							)
		{
			//read father list of groups : userid+groupid     
			Hashtable hashFather = ReadFatherList();

			//Here, rowsetAllGroup is $P_GROUPALL
			hashMemberList = bReadMemberList ? GetPossibleMember(hashFather,rowsetAllGroup,strGrpMe,strFldName) : null;
			hashParentList = bReadParentList ? GetPossibleParent(hashFather,rowsetAllGroup,strGrpMe,strFldName) : null;
		}

		public void ReadList(string strEntryGrpSys,
						string strEntryGrp,	// name of the group (as a key)
						Rowset rowsetAllGroup,	// $P_GROUPALL : read group
						bool bReadMemberList,
						out Hashtable hashMemberList,
						bool bReadParentList,
						out Hashtable hashParentList,
						string strSysFldName,string strGrpFldName)
		{
			//read father list of groups : userid+groupid     
			Hashtable hashFather = ReadFatherList();

			//Here, rowsetAllGroup is $P_GROUPALL
			hashMemberList = bReadMemberList ? 
				GetPossibleMember(hashFather,rowsetAllGroup,strEntryGrpSys,strEntryGrp,strSysFldName,strGrpFldName) : 
				null;

			hashParentList = bReadParentList ? 
				GetPossibleParent(hashFather,rowsetAllGroup,strEntryGrpSys,strEntryGrp,strSysFldName,strGrpFldName) :
				null;
		}
		

	}
}
