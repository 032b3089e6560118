/*
 * Edits a function row's key fields through controls bound to the P_TVFUNCTION rowset. On OK it
 * copies the chosen function id into FUNCNAME and checks FUNCVALUE against DATATYPE. The
 * constructor loads choice lists and subscribes to the application's field-change event, and
 * Dispose removes that subscription. A change to ENTRYSYSTID clears ENTRYID and reloads its
 * choices, while a change to ENTRYID validates it and re-checks FUNCVALUE.
 */
namespace seltaLia
{
    using RepPP;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    public class frmSecEditorChildFunctionPK : frmSecEditorChildBasePK
    {
        private RepPPField fldAPPSYSTNAME;
        private RepPPField fldENTRYID;
        private RepPPField fldENTRYSYSTID;
        private RepPPField fldFUNCID;
        private System.ComponentModel.Container components = null;
        private RepPPStat staAPPSYSTNAME;
        private RepPPStat staENTRYID;
        private RepPPStat staENTRYSYSTID;
        private RepPPStat staFUNCID;

        /// <summary>
        /// The choice lists are read after InitializeComponent because the field controls are
        /// created there. With a null application no handler is attached.
        /// </summary>
        public frmSecEditorChildFunctionPK(RepPP.Application app, Rowset rowset) : base(app, rowset, "lblFunction", false)
        {
            this.InitializeComponent();
            this.fldAPPSYSTNAME.FieldDef.ReadChoiceList();
            this.fldENTRYSYSTID.FieldDef.ReadChoiceList();
            this.fldENTRYID.FieldDef.ReadChoiceList();
            if (this.m_app != null)
            {
                this.m_app.FldChange += new FldChangeEventHandler(this.OnFldChange);
            }
        }

        protected override void btnOk_Click(object sender, EventArgs e)
        {
            base.btnOk_Click(sender, e);
            // Runs after the base OK handling, so FUNCNAME takes whatever FUNCID holds once that
            // handling has finished.
            this.m_rowset.RowsetDef.FieldDefs["FUNCNAME"].SetValue(this.fldFUNCID.FieldDef.Value, false, SetFieldOpt.OverwriteChols);
            this.GetDefaultValueIfNecessary();
        }

        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                if (this.m_app != null)
                {
                    // A fresh delegate detaches the handler because delegates compare equal by
                    // target and method.
                    this.m_app.FldChange -= new FldChangeEventHandler(this.OnFldChange);
                }
            }
            base.Dispose(bDisposing);
        }

        /// <summary>
        /// DATATYPE "1" needs FUNCVALUE to be exactly "T" or "F", "2" needs an integer and "4"
        /// needs a date. A null or any other DATATYPE accepts every value. If the check fails,
        /// FUNCVALUE is overwritten with DEFAULTVAL.
        /// </summary>
        private void GetDefaultValueIfNecessary()
        {
            FieldDef fldDefDataType = this.m_rowset.RowsetDef.FieldDefs["DATATYPE"];
            FieldDef fldDefDefaultVal = this.m_rowset.RowsetDef.FieldDefs["DEFAULTVAL"];
            FieldDef fldDefFuncValue = this.m_rowset.RowsetDef.FieldDefs["FUNCVALUE"];
            string strFuncValue = fldDefFuncValue.Value;
            bool bInvalidValue = false;
            string strDataType = fldDefDataType.Value;
            if (strDataType != null)
            {
                if (!(strDataType == "1"))
                {
                    if (strDataType == "2")
                    {
                        try
                        {
                            // The parsed number is discarded, since the call serves only as a
                            // test. The bare catch also treats a null value and an overflowing one
                            // such as "3000000000" as invalid. For example, "12a" throws here, so
                            // FUNCVALUE becomes DEFAULTVAL.
                            int.Parse(strFuncValue);
                        }
                        catch
                        {
                            bInvalidValue = true;
                        }
                    }
                    else if (strDataType == "4")
                    {
                        try
                        {
                            DateTime.Parse(strFuncValue);
                        }
                        catch
                        {
                            bInvalidValue = true;
                        }
                    }
                }
                else if ((strFuncValue != "T") && (strFuncValue != "F"))
                {
                    bInvalidValue = true;
                }
            }
            if (bInvalidValue)
            {
                fldDefFuncValue.Value = fldDefDefaultVal.Value;
            }
        }

        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(frmSecEditorChildFunctionPK));
            this.fldFUNCID = new RepPPField();
            this.staFUNCID = new RepPPStat();
            this.fldAPPSYSTNAME = new RepPPField();
            this.staAPPSYSTNAME = new RepPPStat();
            this.fldENTRYSYSTID = new RepPPField();
            this.staENTRYSYSTID = new RepPPStat();
            this.fldENTRYID = new RepPPField();
            this.staENTRYID = new RepPPStat();
            this.panel1.SuspendLayout();
            base.SuspendLayout();
            this.panel1.Location = new Point(0, 143);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(426, 40);
            this.panel1.TabIndex = 4;
            this.butCancel.Location = new Point(216, 8);
            this.butCancel.Name = "butCancel";
            this.butCancel.TabIndex = 1;
            this.butOk.Location = new Point(136, 8);
            this.butOk.Name = "butOk";
            this.butOk.TabIndex = 0;
            this.fldFUNCID.AutoComplete = false;
            this.fldFUNCID.AutoDropDown = false;
            this.fldFUNCID.AutoHScroll = true;
            this.fldFUNCID.AutoVScroll = false;
            this.fldFUNCID.BackColor = SystemColors.Window;
            this.fldFUNCID.BorderStyle = BorderStyle.Fixed3D;
            this.fldFUNCID.ComboBoxStyle = ComboBoxStyle.DropDownList;
            this.fldFUNCID.ControlType = RepPP.CtlType.ComboBox;
            this.fldFUNCID.DropDownWidth = 180;
            this.fldFUNCID.FieldName = "FUNCID";
            this.fldFUNCID.RowsetName = "P_TVFUNCTION";
            this.fldFUNCID.HideSelection = true;
            this.fldFUNCID.LeftText = false;
            this.fldFUNCID.Location = new Point(104, 42);
            this.fldFUNCID.Multiline = false;
            this.fldFUNCID.Name = "fldFUNCID";
            this.fldFUNCID.Placement = RepPP.Placement.Bottom;
            this.fldFUNCID.ScrollBars = ScrollBars.None;
            this.fldFUNCID.Size = new Size(304, 22);
            this.fldFUNCID.TabIndex = 1;
            this.fldFUNCID.TextAlign = HorizontalAlignment.Left;
            this.staFUNCID.AtomName = "";
            this.staFUNCID.AtomType = RepPP.AtomType.None;
            this.staFUNCID.BorderStyle = BorderStyle.None;
            this.staFUNCID.ControlType = RepPP.CtlType.Static;
            this.staFUNCID.FieldName = "FUNCID";
            this.staFUNCID.RowsetName = "P_TVFUNCTION";
            this.staFUNCID.Location = new Point(8, 45);
            this.staFUNCID.Name = "staFUNCID";
            this.staFUNCID.Prefix = false;
            this.staFUNCID.Size = new Size(96, 16);
            this.staFUNCID.TabIndex = 61;
            this.staFUNCID.TabStop = false;
            this.staFUNCID.TextAlign = HorizontalAlignment.Left;
            this.fldAPPSYSTNAME.AutoComplete = false;
            this.fldAPPSYSTNAME.AutoDropDown = false;
            this.fldAPPSYSTNAME.AutoHScroll = true;
            this.fldAPPSYSTNAME.AutoVScroll = false;
            this.fldAPPSYSTNAME.BackColor = SystemColors.Window;
            this.fldAPPSYSTNAME.BorderStyle = BorderStyle.Fixed3D;
            this.fldAPPSYSTNAME.ComboBoxStyle = ComboBoxStyle.DropDownList;
            this.fldAPPSYSTNAME.ControlType = RepPP.CtlType.ListBox;
            this.fldAPPSYSTNAME.DropDownWidth = 304;
            this.fldAPPSYSTNAME.FieldName = "APPSYSTNAME";
            this.fldAPPSYSTNAME.RowsetName = "P_TVFUNCTION";
            this.fldAPPSYSTNAME.HideSelection = true;
            this.fldAPPSYSTNAME.LeftText = false;
            this.fldAPPSYSTNAME.Location = new Point(104, 13);
            this.fldAPPSYSTNAME.Multiline = false;
            this.fldAPPSYSTNAME.Name = "fldAPPSYSTNAME";
            this.fldAPPSYSTNAME.Placement = RepPP.Placement.Bottom;
            this.fldAPPSYSTNAME.ScrollBars = ScrollBars.None;
            this.fldAPPSYSTNAME.SelectedIndex = 0;
            this.fldAPPSYSTNAME.Size = new Size(304, 22);
            this.fldAPPSYSTNAME.TabIndex = 0;
            this.fldAPPSYSTNAME.TextAlign = HorizontalAlignment.Left;
            this.staAPPSYSTNAME.AtomName = "";
            this.staAPPSYSTNAME.AtomType = RepPP.AtomType.None;
            this.staAPPSYSTNAME.BorderStyle = BorderStyle.None;
            this.staAPPSYSTNAME.ControlType = RepPP.CtlType.Static;
            this.staAPPSYSTNAME.FieldName = "APPSYSTNAME";
            this.staAPPSYSTNAME.RowsetName = "P_TVFUNCTION";
            this.staAPPSYSTNAME.Location = new Point(8, 16);
            this.staAPPSYSTNAME.Name = "staAPPSYSTNAME";
            this.staAPPSYSTNAME.Prefix = false;
            this.staAPPSYSTNAME.Size = new Size(96, 16);
            this.staAPPSYSTNAME.TabIndex = 7;
            this.staAPPSYSTNAME.TabStop = false;
            this.staAPPSYSTNAME.TextAlign = HorizontalAlignment.Left;
            this.fldENTRYSYSTID.AutoComplete = false;
            this.fldENTRYSYSTID.AutoDropDown = false;
            this.fldENTRYSYSTID.AutoHScroll = true;
            this.fldENTRYSYSTID.AutoVScroll = false;
            this.fldENTRYSYSTID.BackColor = SystemColors.Window;
            this.fldENTRYSYSTID.BorderStyle = BorderStyle.Fixed3D;
            this.fldENTRYSYSTID.ComboBoxStyle = ComboBoxStyle.DropDownList;
            this.fldENTRYSYSTID.ControlType = RepPP.CtlType.ListBox;
            this.fldENTRYSYSTID.DropDownWidth = 304;
            this.fldENTRYSYSTID.FieldName = "ENTRYSYSTID";
            this.fldENTRYSYSTID.RowsetName = "P_TVFUNCTION";
            this.fldENTRYSYSTID.HideSelection = true;
            this.fldENTRYSYSTID.LeftText = false;
            this.fldENTRYSYSTID.Location = new Point(104, 72);
            this.fldENTRYSYSTID.Multiline = false;
            this.fldENTRYSYSTID.Name = "fldENTRYSYSTID";
            this.fldENTRYSYSTID.Placement = RepPP.Placement.Bottom;
            this.fldENTRYSYSTID.ScrollBars = ScrollBars.None;
            this.fldENTRYSYSTID.SelectedIndex = 0;
            this.fldENTRYSYSTID.Size = new Size(304, 22);
            this.fldENTRYSYSTID.TabIndex = 2;
            this.fldENTRYSYSTID.TextAlign = HorizontalAlignment.Left;
            this.staENTRYSYSTID.AtomName = "";
            this.staENTRYSYSTID.AtomType = RepPP.AtomType.None;
            this.staENTRYSYSTID.BorderStyle = BorderStyle.None;
            this.staENTRYSYSTID.ControlType = RepPP.CtlType.Static;
            this.staENTRYSYSTID.FieldName = "ENTRYSYSTID";
            this.staENTRYSYSTID.RowsetName = "P_TVFUNCTION";
            this.staENTRYSYSTID.Location = new Point(8, 72);
            this.staENTRYSYSTID.Name = "staENTRYSYSTID";
            this.staENTRYSYSTID.Prefix = false;
            this.staENTRYSYSTID.Size = new Size(96, 16);
            this.staENTRYSYSTID.TabIndex = 64;
            this.staENTRYSYSTID.TabStop = false;
            this.staENTRYSYSTID.TextAlign = HorizontalAlignment.Left;
            this.fldENTRYID.AutoComplete = false;
            this.fldENTRYID.AutoDropDown = false;
            this.fldENTRYID.AutoHScroll = true;
            this.fldENTRYID.AutoVScroll = false;
            this.fldENTRYID.BackColor = SystemColors.Window;
            this.fldENTRYID.BorderStyle = BorderStyle.Fixed3D;
            this.fldENTRYID.ComboBoxStyle = ComboBoxStyle.DropDownList;
            this.fldENTRYID.ControlType = RepPP.CtlType.ListBox;
            this.fldENTRYID.DropDownWidth = 180;
            this.fldENTRYID.FieldName = "ENTRYID";
            this.fldENTRYID.RowsetName = "P_TVFUNCTION";
            this.fldENTRYID.HideSelection = true;
            this.fldENTRYID.LeftText = false;
            this.fldENTRYID.Location = new Point(104, 104);
            this.fldENTRYID.Multiline = false;
            this.fldENTRYID.Name = "fldENTRYID";
            this.fldENTRYID.Placement = RepPP.Placement.Bottom;
            this.fldENTRYID.ScrollBars = ScrollBars.None;
            this.fldENTRYID.Size = new Size(304, 22);
            this.fldENTRYID.TabIndex = 3;
            this.fldENTRYID.TextAlign = HorizontalAlignment.Left;
            this.staENTRYID.AtomName = "";
            this.staENTRYID.AtomType = RepPP.AtomType.None;
            this.staENTRYID.BorderStyle = BorderStyle.None;
            this.staENTRYID.ControlType = RepPP.CtlType.Static;
            this.staENTRYID.FieldName = "ENTRYID";
            this.staENTRYID.RowsetName = "P_TVFUNCTION";
            this.staENTRYID.Location = new Point(8, 112);
            this.staENTRYID.Name = "staENTRYID";
            this.staENTRYID.Prefix = false;
            this.staENTRYID.Size = new Size(96, 16);
            this.staENTRYID.TabIndex = 65;
            this.staENTRYID.TabStop = false;
            this.staENTRYID.TextAlign = HorizontalAlignment.Left;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.ClientSize = new Size(426, 183);
            base.Controls.Add(this.fldENTRYSYSTID);
            base.Controls.Add(this.staENTRYSYSTID);
            base.Controls.Add(this.fldENTRYID);
            base.Controls.Add(this.staENTRYID);
            base.Controls.Add(this.fldAPPSYSTNAME);
            base.Controls.Add(this.staAPPSYSTNAME);
            base.Controls.Add(this.fldFUNCID);
            base.Controls.Add(this.staFUNCID);
            this.Icon = (Icon) resources.GetObject("$this.Icon");
            base.Name = "frmSecEditorChildFunctionPK";
            base.Controls.SetChildIndex(this.staFUNCID, 0);
            base.Controls.SetChildIndex(this.fldFUNCID, 0);
            base.Controls.SetChildIndex(this.staAPPSYSTNAME, 0);
            base.Controls.SetChildIndex(this.fldAPPSYSTNAME, 0);
            base.Controls.SetChildIndex(this.panel1, 0);
            base.Controls.SetChildIndex(this.staENTRYID, 0);
            base.Controls.SetChildIndex(this.fldENTRYID, 0);
            base.Controls.SetChildIndex(this.staENTRYSYSTID, 0);
            base.Controls.SetChildIndex(this.fldENTRYSYSTID, 0);
            this.panel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        private void OnFldChange(object sender, FieldGenEventArgs e)
        {
            // The handler sees field changes from the whole application, so only Changed events on
            // P_TVFUNCTION fields go further.
            if ((e.FldEvent == FldEvent.Changed) && (e.FieldDef.RowsetDef.Name == "P_TVFUNCTION"))
            {
                string name = e.FieldDef.Name;
                if (name != null)
                {
                    if (!(name == "ENTRYSYSTID"))
                    {
                        if (!(name == "ENTRYID"))
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Returns early, so an ENTRYSYSTID change never reaches the validation and
                        // value check below.
                        this.fldENTRYID.FieldDef.Value = "";
                        this.fldENTRYID.FieldDef.ReadChoiceList();
                        return;
                    }
                    // Only an ENTRYID change reaches this point.
                    e.FieldDef.Validate();
                    this.GetDefaultValueIfNecessary();
                }
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The ENTRYID choice list is emptied before the base closing logic runs.
            this.fldENTRYID.FieldDef.ChoiceList.List = "";
            base.OnClosing(e);
        }
    }
}
