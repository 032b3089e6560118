/*
 * Edits one default value through four typed inputs (boolean, integer, string, date) bound to
 * fields of a find rowset built from the P_VALUE definition. BindValueFields sets the target
 * FieldDef. SetValue copies its value into the input that matches a data-type code "1"–"4" and
 * shows only that input. Edits flow back to the target through OnValueChanged, while GetValues and
 * ValidAnsB copy or check the input for a given code. ChangeCurrentRowsetName clones the
 * definition under a new name and rebinds the inputs to it. Dispose unbinds the inputs and
 * disposes the rowset and any cloned definition.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using RepPP;
using RepPP.Toolkit;
using RepPP.Toolkit.Window;
using RepPP.Toolkit.FldControlUtil;

namespace seltaLia
{
	/// <summary>
	/// Summary description for ctlValueType.
	/// </summary>
	public class ctlValueType : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Taken from RepPP.Application.GetApplication in the constructor.
        /// </summary>
        private RepPP.Application m_app;
		/// <summary>
		/// Target field. While it is null, SetValue leaves input visibility unchanged, GetValues
		/// does nothing and ValidAnsB returns true.
		/// </summary>
		private FieldDef m_fldValue;
		private string m_strValueText;
        /// <summary>
        /// Null until SetValue or ChangeCurrentRowsetName creates it.
        /// </summary>
        private RepPP.Rowset m_rowset;
        private RepPPField fldDEFAULTVAL_NUM;
        private RepPPField fldDEFAULTVAL_CHAR;
        private RepPPField fldDEFAULTVAL_BOOL;
        private RepPP.Toolkit.Window.FldLabel staDEFAULTVAL;
        private RepPP.Toolkit.Window.FldDateTimePicker fldDEFAULTVAL_DATE;
        private System.ComponentModel.Container components;

        #region Constructor
        public ctlValueType()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            m_app = RepPP.Application.GetApplication();
            m_rowset = null;
        }
        #endregion Constructor

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
            if (disposing)
			{
                if (components != null)
                {
                    components.Dispose();
                }

                if (m_rowset != null && !m_rowset.IsDetached)
				{
                    // The definition is captured before the rowset is disposed, because it is
                    // still needed afterwards.
                    RowsetDef oldDef = m_rowset.RowsetDef;

                    // Break the binding between full fields & rowset.
                    // 
                    fldDEFAULTVAL_NUM.RowsetName = "";
                    fldDEFAULTVAL_CHAR.RowsetName = "";
                    fldDEFAULTVAL_BOOL.RowsetName = "";
                    fldDEFAULTVAL_DATE.RowsetName = "";
                    staDEFAULTVAL.RowsetName = "";

                    // Dispose rowset.
                    m_rowset.Dispose();
                    m_rowset = null;
                    // The shared P_VALUE definition is kept; only a definition cloned by
                    // CreateRowset(string) is disposed.
                    if (oldDef != null)
                        if (oldDef.Name != "P_VALUE")
                            oldDef.Dispose();
                }
			}

            base.Dispose(disposing);
		}

        /// <summary>
        /// Uses the shared P_VALUE definition directly, so the inputs keep the designer's
        /// RowsetName; throws ArgumentException if that definition is absent.
        /// </summary>
        private void CreateRowset()
        {
            RowsetDef rowsetDef;
            rowsetDef = m_app.RowsetDefs["P_VALUE"];
            if (rowsetDef == null)
                throw new ArgumentException("Cannot find RowsetDef: P_VALUE");
            m_rowset = rowsetDef.Rowsets.Create(RowsetType.Find);
        }

        /// <summary>
        /// Disposes any earlier rowset and clones P_VALUE under the given name on the same table.
        /// It then rebinds each child: RepPPField through RowsetName, any other IFldControl through
        /// FieldFullName.
        /// </summary>
        private void CreateRowset(string strRowsetName)
        {
            if (m_rowset != null)
                m_rowset.Dispose();
            RowsetDef rowsetDef = m_app.RowsetDefs["P_VALUE"];
            if (rowsetDef == null)
                throw new ArgumentException("Cannot find RowsetDef: P_VALUE");
            RowsetDef newRowsetDef = rowsetDef.Clone(strRowsetName, rowsetDef.TableName, false);
            m_rowset = newRowsetDef.Rowsets.Create(RowsetType.Find);

            // Bind the control to the new rowset (full fields)
            foreach (Control ctlLoop in Controls)
			{
                if (ctlLoop is RepPPField)
                    ((RepPPField)ctlLoop).RowsetName = strRowsetName;
                else if (ctlLoop is IFldControl)
                    ((IFldControl)ctlLoop).FieldFullName.RowsetName = strRowsetName;
			}
        }

        public void ChangeCurrentRowsetName(string strRowsetName)
        {
            CreateRowset(strRowsetName);
        }
		

		/// <summary>
		/// Each input is placed 6 pixels right of the label, so a width of 60 puts the inputs at
		/// Left 66.
		/// </summary>
		public int LabelWidth
		{
			get { return staDEFAULTVAL.Width; }
			set
			{
				staDEFAULTVAL.Width = value;
				fldDEFAULTVAL_BOOL.Left = value + 6;
				fldDEFAULTVAL_CHAR.Left = value + 6;
				fldDEFAULTVAL_DATE.Left = value + 6;
				fldDEFAULTVAL_NUM.Left = value + 6;
			}
		}
		public void BindValueFields(FieldDef fldValue, string strPrompt)
		{
			m_fldValue = fldValue;
			m_strValueText = strPrompt;

		}
        /// <summary>
        /// Does nothing if the rowset has no lines. Otherwise all four inputs are hidden and only
        /// the one matching the code is filled and shown, so an unknown code leaves every input
        /// hidden.
        /// </summary>
        public void SetValue(string strDataType)
		{
            if (m_rowset == null)
                CreateRowset();

            if (m_rowset.LineCount > 0)
            {
                if (!m_rowset.IsActive)
                    m_rowset.Select();
					
                if (m_fldValue != null)
                {
                    fldDEFAULTVAL_BOOL.FieldDef.IsVisible = false;
                    fldDEFAULTVAL_NUM.FieldDef.IsVisible = false;
                    fldDEFAULTVAL_CHAR.FieldDef.IsVisible = false;
                    fldDEFAULTVAL_DATE.FieldDef.IsVisible = false;

                    switch (strDataType)
                    {
                        case "1":   //deDataType_Boolean:
                            SafeSetFieldValue(fldDEFAULTVAL_BOOL.FieldDef, m_fldValue.Value);
                            fldDEFAULTVAL_BOOL.FieldDef.IsVisible = true;
                            fldDEFAULTVAL_BOOL.BringToFront();
                            break;

                        case "2":   //deDataType_Integer:
                            SafeSetFieldValue(fldDEFAULTVAL_NUM.FieldDef, m_fldValue.Value);
                            fldDEFAULTVAL_NUM.FieldDef.IsVisible = true;
                            fldDEFAULTVAL_NUM.BringToFront();
                            break;

                        case "3": //deDataType_String:
                            SafeSetFieldValue(fldDEFAULTVAL_CHAR.FieldDef, m_fldValue.Value);
                            fldDEFAULTVAL_CHAR.FieldDef.IsVisible = true;
                            fldDEFAULTVAL_CHAR.BringToFront();
                            break;

                        case "4":   //deDataType_Date:
                            SafeSetFieldValue(fldDEFAULTVAL_DATE.FieldDef, m_fldValue.Value);
                            fldDEFAULTVAL_DATE.FieldDef.IsVisible = true;
                            fldDEFAULTVAL_DATE.BringToFront();
                            break;
                    }
                }

                // The label is shown only while one of the inputs is visible.
                bool bIsVisible = fldDEFAULTVAL_BOOL.FieldDef.IsVisible || fldDEFAULTVAL_NUM.FieldDef.IsVisible || 
                    fldDEFAULTVAL_CHAR.FieldDef.IsVisible || fldDEFAULTVAL_DATE.FieldDef.IsVisible;
                staDEFAULTVAL.Visible = bIsVisible;
            }
		}

        /// <summary>
        /// If the assignment throws, the field is set to an empty string instead of the exception
        /// being passed on.
        /// </summary>
        private void SafeSetFieldValue(FieldDef fieldDef, string strVal)
        {
            try { fieldDef.Value = strVal; }
            catch { fieldDef.Value = string.Empty; }
        }


		/// <summary>
		/// Expects the rowset to exist already. The code "" clears the target, and an unknown code
		/// leaves it unchanged.
		/// </summary>
		public void GetValues(string strDataType)
		{
			if (m_fldValue != null)
			{
                if (!m_rowset.IsActive)
                    m_rowset.Select();

                switch (strDataType)
                {
                    case "":				//Not Specified by user.
                        m_fldValue.Value = "";
                        break;

                    case "1":   //deDataType_Boolean:
                        m_fldValue.Value = fldDEFAULTVAL_BOOL.FieldDef.Value;
                        break;

                    case "2":   //deDataType_Integer:
                        m_fldValue.Value = fldDEFAULTVAL_NUM.FieldDef.Value;
                        break;

                    case "3":   //deDataType_String:
                        m_fldValue.Value = fldDEFAULTVAL_CHAR.FieldDef.Value;
                        break;

                    case "4":   //deDataType_Date:
                        m_fldValue.Value = fldDEFAULTVAL_DATE.FieldDef.Value;
                        break;
                }
            }
        }

		/// <summary>
		/// Look at the value fields & determine if both Value and DataType are specified.
		/// </summary>
		/// <returns></returns>
		public bool ValidAnsB(string strDataType)
		{
			// Returns true when there is no target. The code "" or an unknown code gives false;
			// any other code gives true only when the matching input is not null.
			bool bSpecified = true;

			// If m_fldValue is null, then valid:
			//
			if (m_fldValue != null)
			{
                if (!m_rowset.IsActive)
                    m_rowset.Select();
                switch (strDataType)
                {
                    case "":			//Not Specified by user.
                        bSpecified = false;
                        break;

                    case "1":   //deDataType_Boolean:
                        bSpecified = !fldDEFAULTVAL_BOOL.FieldDef.IsNull;
                        break;

                    case "2":   //deDataType_Integer:
                        bSpecified = !fldDEFAULTVAL_NUM.FieldDef.IsNull;
                        break;
			
                    case "3":   //deDataType_String:
                        bSpecified = !fldDEFAULTVAL_CHAR.FieldDef.IsNull;
                        break;
					
                    case "4":   //deDataType_Date:
                        bSpecified = !fldDEFAULTVAL_DATE.FieldDef.IsNull;
                        break;
			
                    default:
                        bSpecified = false;
                        break;
                }
            }
				
			return bSpecified;
		}

		/// <summary>
		/// Hooked to TextChanged for the numeric and text inputs, CheckedChanged for the boolean
		/// and ValueChanged for the date input.
		/// </summary>
		private void OnValueChanged(object sender, EventArgs e)
		{
            string strValue = null;

            // Call Select just in the remote possibility that some other rowset is also working
            // with value list.
            if (!m_rowset.IsActive)
                m_rowset.Select();
			
			if (sender == fldDEFAULTVAL_BOOL)
            {
                strValue = fldDEFAULTVAL_BOOL.FieldDef.Value;
            }
            else if (sender == fldDEFAULTVAL_NUM)
            {
                // A non-null number is written back through ValueAsInt, so the target receives
                // integer text.
                strValue = fldDEFAULTVAL_NUM.FieldDef.IsNull
                    ? fldDEFAULTVAL_NUM.FieldDef.Value
                    : fldDEFAULTVAL_NUM.FieldDef.ValueAsInt.ToString();
            }
            else if (sender == fldDEFAULTVAL_CHAR)
            {
                strValue = fldDEFAULTVAL_CHAR.FieldDef.Value;
            }
            else if (sender == fldDEFAULTVAL_DATE)
            {
                // The date is read through Field, not FieldDef as the other inputs are.
                strValue = fldDEFAULTVAL_DATE.Field.Value;
            }

            // An unrecognized sender leaves strValue null, and null is then written if the target
            // differs. Otherwise the write happens only when the value actually changes.
            if (m_fldValue != null && m_fldValue.Value != strValue)
				m_fldValue.Value = strValue;
		}

		#region Windows.Forms Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.fldDEFAULTVAL_NUM = new RepPP.RepPPField();
            this.fldDEFAULTVAL_CHAR = new RepPP.RepPPField();
            this.fldDEFAULTVAL_BOOL = new RepPP.RepPPField();
            this.staDEFAULTVAL = new RepPP.Toolkit.Window.FldLabel();
            this.fldDEFAULTVAL_DATE = new RepPP.Toolkit.Window.FldDateTimePicker();
            this.SuspendLayout();
            // 
            // fldDEFAULTVAL_NUM
            // 
            this.fldDEFAULTVAL_NUM.BackColor = System.Drawing.SystemColors.Window;
            this.fldDEFAULTVAL_NUM.DropDownWidth = 192;
            this.fldDEFAULTVAL_NUM.FieldName = "DEFAULTVAL_NUM";
            this.fldDEFAULTVAL_NUM.Location = new System.Drawing.Point(67, 0);
            this.fldDEFAULTVAL_NUM.Name = "fldDEFAULTVAL_NUM";
            this.fldDEFAULTVAL_NUM.RowsetName = "P_VALUE";
            this.fldDEFAULTVAL_NUM.Size = new System.Drawing.Size(192, 22);
            this.fldDEFAULTVAL_NUM.TabIndex = 1;
            this.fldDEFAULTVAL_NUM.TextChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // fldDEFAULTVAL_CHAR
            // 
            this.fldDEFAULTVAL_CHAR.BackColor = System.Drawing.SystemColors.Window;
            this.fldDEFAULTVAL_CHAR.DropDownWidth = 192;
            this.fldDEFAULTVAL_CHAR.FieldName = "DEFAULTVAL_CHAR";
            this.fldDEFAULTVAL_CHAR.Location = new System.Drawing.Point(67, 0);
            this.fldDEFAULTVAL_CHAR.Name = "fldDEFAULTVAL_CHAR";
            this.fldDEFAULTVAL_CHAR.RowsetName = "P_VALUE";
            this.fldDEFAULTVAL_CHAR.Size = new System.Drawing.Size(192, 22);
            this.fldDEFAULTVAL_CHAR.TabIndex = 1;
            this.fldDEFAULTVAL_CHAR.TextChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // fldDEFAULTVAL_BOOL
            // 
            this.fldDEFAULTVAL_BOOL.BackColor = System.Drawing.Color.Transparent;
            this.fldDEFAULTVAL_BOOL.ComboBoxStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fldDEFAULTVAL_BOOL.ControlType = RepPP.CtlType.ComboBox;
            this.fldDEFAULTVAL_BOOL.DropDownWidth = 128;
            this.fldDEFAULTVAL_BOOL.FieldName = "DEFAULTVAL_BOOL";
            this.fldDEFAULTVAL_BOOL.Location = new System.Drawing.Point(67, 0);
            this.fldDEFAULTVAL_BOOL.Name = "fldDEFAULTVAL_BOOL";
            this.fldDEFAULTVAL_BOOL.RowsetName = "P_VALUE";
            this.fldDEFAULTVAL_BOOL.Size = new System.Drawing.Size(128, 22);
            this.fldDEFAULTVAL_BOOL.TabIndex = 1;
            this.fldDEFAULTVAL_BOOL.CheckedChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // staDEFAULTVAL
            // 
            this.staDEFAULTVAL.BindVisible = false;
            this.staDEFAULTVAL.FieldFullName = new RepPP.Toolkit.FldFullName("P_VALUE", "DEFAULTVAL_BOOL");
            this.staDEFAULTVAL.Location = new System.Drawing.Point(0, 0);
            this.staDEFAULTVAL.Name = "staDEFAULTVAL";
            this.staDEFAULTVAL.Size = new System.Drawing.Size(37, 13);
            this.staDEFAULTVAL.TabIndex = 0;
            this.staDEFAULTVAL.Visible = false;
            // 
            // fldDEFAULTVAL_DATE
            // 
            this.fldDEFAULTVAL_DATE.BindEnabled = true;
            this.fldDEFAULTVAL_DATE.BindVisible = true;
            this.fldDEFAULTVAL_DATE.CustomFormat = " MM/dd/yyyy hh:mm:ss tt";
            this.fldDEFAULTVAL_DATE.FieldFullName = new RepPP.Toolkit.FldFullName("P_VALUE", "DEFAULTVAL_DATE");
            this.fldDEFAULTVAL_DATE.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.fldDEFAULTVAL_DATE.IsNull = false;
            this.fldDEFAULTVAL_DATE.Location = new System.Drawing.Point(67, 0);
            this.fldDEFAULTVAL_DATE.MaxDate = new System.DateTime(2499, 12, 31, 0, 0, 0, 0);
            this.fldDEFAULTVAL_DATE.MinDate = new System.DateTime(1980, 1, 1, 0, 0, 0, 0);
            this.fldDEFAULTVAL_DATE.Name = "fldDEFAULTVAL_DATE";
            this.fldDEFAULTVAL_DATE.ShowCheckBox = true;
            this.fldDEFAULTVAL_DATE.Size = new System.Drawing.Size(192, 20);
            this.fldDEFAULTVAL_DATE.TabIndex = 1;
            this.fldDEFAULTVAL_DATE.Value = new System.DateTime(2007, 8, 14, 0, 0, 0, 0);
            this.fldDEFAULTVAL_DATE.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // ctlValueType
            // 
            this.AutoSize = true;
            this.Controls.Add(this.fldDEFAULTVAL_DATE);
            this.Controls.Add(this.staDEFAULTVAL);
            this.Controls.Add(this.fldDEFAULTVAL_NUM);
            this.Controls.Add(this.fldDEFAULTVAL_CHAR);
            this.Controls.Add(this.fldDEFAULTVAL_BOOL);
            this.Name = "ctlValueType";
            this.Size = new System.Drawing.Size(262, 25);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
