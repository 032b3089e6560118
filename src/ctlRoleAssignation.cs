using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RepPP;

namespace seltaLia
{
	/// <summary>
	/// Edits the context of the selected assignment: program or program group, its system, the user context and,
	/// when ShowValue, the value typed by the entry's data type.
	/// </summary>
	public class ctlRoleAssignation : System.Windows.Forms.UserControl
	{
		#region Instance Variables
		private RepPP.Application m_app;
		private string m_strRowsetDefName;
		private string m_strProgIDAtomName;
		private string m_strPrgGrpIDAtomName;
		private string m_strDataType = string.Empty;
		private bool m_bShowValue;
		private int m_iMarginHeight = 25;
		private bool m_bUpdating;

		private Label lblSelectEntry;
		private Panel pnlContext;
		private RepPPField fldASSIGNPRGTYPE;
		private RepPPField fldSYSTID;
		private RepPPField fldPRGID;
		private RepPPField fldUSERCONTEXT;
		private ctlValueType ctlValue;

		public event EventHandler AssignmentModified;
		#endregion Instance Variables

		public ctlRoleAssignation()
		{
			InitializeComponent();
			m_app = RepPP.Application.GetApplication();
			if (m_app != null)
			{
				m_app.FldChange += new FldChangeEventHandler(OnFldChange);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_app != null)
			{
				// A new delegate with the same target and method removes the earlier one, so the
				// application stops calling into a disposed control.
				m_app.FldChange -= new FldChangeEventHandler(OnFldChange);
			}
			base.Dispose(disposing);
		}

		#region Properties
		[DefaultValue("")]
		public string SelectEntryPromptText
		{
			get { return lblSelectEntry.Text; }
			set { lblSelectEntry.Text = value; }
		}

		[DefaultValue(false)]
		public bool ShowValue
		{
			get { return m_bShowValue; }
			set
			{
				m_bShowValue = value;
				ctlValue.Visible = value;
			}
		}

		/// <summary>
		/// Height of a row of the context fields.
		/// </summary>
		[DefaultValue(25)]
		public int MarginHeight
		{
			get { return m_iMarginHeight; }
			set { m_iMarginHeight = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// The atoms whose SQL lists the programs and the program groups.
		/// </summary>
		public void SetChoiceListAtomNames(string strProgIDAtomName, string strPrgGrpIDAtomName)
		{
			m_strProgIDAtomName = strProgIDAtomName;
			m_strPrgGrpIDAtomName = strPrgGrpIDAtomName;
		}

		/// <summary>
		/// Binds the context fields to the assignment rowset def.
		/// </summary>
		public void UpdateControlsRowsetDefName(string strRowsetDefName)
		{
			m_strRowsetDefName = strRowsetDefName;
			foreach (Control ctl in pnlContext.Controls)
			{
				if (ctl is RepPPField)
				{
					((RepPPField)ctl).RowsetName = strRowsetDefName;
				}
				else if (ctl is RepPPStat)
				{
					((RepPPStat)ctl).RowsetName = strRowsetDefName;
				}
			}
		}

		/// <summary>
		/// Shows the context of the selected assignment, or the prompt to select one.
		/// </summary>
		public void SetState(bool bVisible)
		{
			pnlContext.Visible = bVisible;
			lblSelectEntry.Visible = !bVisible;
		}

		/// <summary>
		/// The value control takes the data type of the selected assignment's entry.
		/// </summary>
		public void UpdateValueCtl(string strDataType, string strDefaultVal)
		{
			m_strDataType = strDataType ?? string.Empty;
			// Until a rowset def name is bound there is no field to show, but the data type is
			// still kept for later.
			if (m_strRowsetDefName == null)
			{
				return;
			}
			FieldDef fldValue = m_app.RowsetDefs[m_strRowsetDefName].FieldDefs["ASSIGNVAL"];
			// The default is written only into an empty value, so a value already on the line is
			// kept.
			if (fldValue.Value == string.Empty && !string.IsNullOrEmpty(strDefaultVal))
			{
				fldValue.Value = strDefaultVal;
			}
			// The flag makes OnFldChange ignore field changes raised while the value control is
			// rebound, so a rebind never reports the assignment as modified.
			m_bUpdating = true;
			ctlValue.BindValueFields(fldValue, fldValue.Prompt);
			ctlValue.SetValue(m_strDataType);
			m_bUpdating = false;
		}

		/// <summary>
		/// Shows again the selected assignment's context.
		/// </summary>
		public void RefreshDisplay()
		{
			if (m_strRowsetDefName == null)
			{
				return;
			}
			ReadProgramChoiceList();
			foreach (Control ctl in pnlContext.Controls)
			{
				if (ctl is RepPPField)
				{
					((RepPPField)ctl).RefreshDisplay();
				}
			}
		}

		/// <summary>
		/// The programs or the program groups, as the assignment's program type says.
		/// </summary>
		private void ReadProgramChoiceList()
		{
			// A program type of "2" lists program groups; any other value, empty included, lists
			// programs.
			string strAtom = fldASSIGNPRGTYPE.FieldDef.Value == "2" ? m_strPrgGrpIDAtomName : m_strProgIDAtomName;
			if (!string.IsNullOrEmpty(strAtom))
			{
				fldPRGID.FieldDef.ChoiceList.BuildFromDb(m_app.GetAtomText(strAtom, AtomType.atSql));
			}
		}
		#endregion

		#region Events
		private void OnFldChange(object sender, FieldGenEventArgs e)
		{
			if (m_bUpdating || m_strRowsetDefName == null || e.FldEvent != FldEvent.Changed)
			{
				return;
			}
			if (e.FieldDef.RowsetDef.Name == m_strRowsetDefName)
			{
				if (e.FieldDef.Name == "ASSIGNPRGTYPE")
				{
					// A program chosen under the old type does not belong to the new list, so it
					// is cleared before the list is rebuilt.
					fldPRGID.FieldDef.Value = string.Empty;
					RefreshDisplay();
				}
				if (AssignmentModified != null)
				{
					AssignmentModified(this, EventArgs.Empty);
				}
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Fields are made while the rowset def name is still null; UpdateControlsRowsetDefName
		/// binds them later.
		/// </summary>
		private RepPPField NewField(string strFieldName, int iTop, CtlType eType)
		{
			RepPPField fld = frmSecEditorChildBase.AddFieldRow(pnlContext, m_strRowsetDefName, strFieldName, iTop, 220);
			fld.ControlType = eType;
			return fld;
		}

		private void InitializeComponent()
		{
			this.lblSelectEntry = new Label();
			this.pnlContext = new Panel();
			this.ctlValue = new ctlValueType();
			this.SuspendLayout();
			this.lblSelectEntry.Location = new Point(8, 8);
			this.lblSelectEntry.Name = "lblSelectEntry";
			this.lblSelectEntry.Size = new Size(360, 32);
			this.pnlContext.Dock = DockStyle.Fill;
			this.pnlContext.Name = "pnlContext";
			this.pnlContext.Visible = false;
			this.fldASSIGNPRGTYPE = NewField("ASSIGNPRGTYPE", 8, CtlType.ComboBox);
			this.fldSYSTID = NewField("SYSTID", 33, CtlType.ComboBox);
			this.fldPRGID = NewField("PRGID", 58, CtlType.ctlAutoComplCombo);
			this.fldUSERCONTEXT = NewField("USERCONTEXT", 83, CtlType.Edit);
			this.ctlValue.Location = new Point(0, 108);
			this.ctlValue.Name = "ctlValue";
			this.ctlValue.Visible = false;
			this.pnlContext.Controls.Add(this.ctlValue);
			this.Controls.Add(this.pnlContext);
			this.Controls.Add(this.lblSelectEntry);
			this.Name = "ctlRoleAssignation";
			this.Size = new Size(469, 209);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
