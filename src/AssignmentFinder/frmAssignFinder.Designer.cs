using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using RepPP;
using RepPP.Toolkit.Window;
using RepPP.Toolkit.Window.Ext;
using RepPP.Toolkit;

namespace seltaLia.AssignmentFinder
{
    partial class frmAssignFinder
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private FldLabelComboBox fldCriteria2;
        protected RepPP.RepPPInfo repPPInfo;

        private FldLabelComboBox fldCriteria4;

        private FlowLayoutPanel flowLayoutPnl;
        private FldLabelComboBox fldCriteria3;
        private FldLabelComboBox fldCriteria1;
        private StatusStrip statusStrip;
        private ListviewRes lvSearchRes;
        private ToolStripProgressBar tsProgress;
        private Panel pnlCriteria4;
        private Panel pnlCriteria1;
        private Panel pnlCriteria2;
        private Panel pnlCriteria3;
        private Button btnSearch;
        private ToolStripButton tsCancel;
        private ToolStripStatusLabel tsInfos;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;

        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem editAssignToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem selColToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem helpHelpToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem aboutToolStripMenuItem;

        private RepPPField fldCriteriaValue1;
        private RepPPField fldCriteriaValue2;
        private RepPPField fldCriteriaValue3;
        private RepPPField fldCriteriaValue4;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ImageList imgListGeneral;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAssignFinder));
            this.repPPInfo = new RepPP.RepPPInfo(this.components);
            this.flowLayoutPnl = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlCriteria1 = new System.Windows.Forms.Panel();
            this.pnlCriteria2 = new System.Windows.Forms.Panel();
            this.pnlCriteria3 = new System.Windows.Forms.Panel();
            this.pnlCriteria4 = new System.Windows.Forms.Panel();
            this.fldCriteriaValue4 = new RepPP.RepPPField();
            this.fldCriteria4 = new RepPP.Toolkit.Window.FldLabelComboBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.tsInfos = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsCancel = new System.Windows.Forms.ToolStripButton();
            this.tsProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editAssignToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selColToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imgListGeneral = new System.Windows.Forms.ImageList(this.components);
            this.lvSearchRes = new ListviewRes();
            this.fldCriteriaValue1 = new RepPP.RepPPField();
            this.fldCriteriaValue2 = new RepPP.RepPPField();
            this.fldCriteriaValue3 = new RepPP.RepPPField();
            this.fldCriteria3 = new RepPP.Toolkit.Window.FldLabelComboBox();
            this.fldCriteria2 = new RepPP.Toolkit.Window.FldLabelComboBox();
            this.fldCriteria1 = new RepPP.Toolkit.Window.FldLabelComboBox();
            this.flowLayoutPnl.SuspendLayout();
            this.pnlCriteria1.SuspendLayout();
            this.pnlCriteria2.SuspendLayout();
            this.pnlCriteria3.SuspendLayout();
            this.pnlCriteria4.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPnl
            // 
            this.flowLayoutPnl.AutoSize = true;
            this.flowLayoutPnl.Controls.Add(this.pnlCriteria1);
            this.flowLayoutPnl.Controls.Add(this.pnlCriteria2);
            this.flowLayoutPnl.Controls.Add(this.pnlCriteria3);
            this.flowLayoutPnl.Controls.Add(this.pnlCriteria4);
            this.flowLayoutPnl.Controls.Add(this.btnSearch);
            this.flowLayoutPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPnl.Location = new System.Drawing.Point(0, 24);
            this.flowLayoutPnl.Name = "flowLayoutPnl";
            this.flowLayoutPnl.Padding = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.flowLayoutPnl.Size = new System.Drawing.Size(932, 64);
            this.flowLayoutPnl.TabIndex = 1;
            // 
            // pnlCriteria1
            // 
            this.pnlCriteria1.Controls.Add(this.fldCriteria1);
            this.pnlCriteria1.Controls.Add(this.fldCriteriaValue1);
            this.pnlCriteria1.Location = new System.Drawing.Point(4, 6);
            this.pnlCriteria1.Name = "pnlCriteria1";
            this.pnlCriteria1.Size = new System.Drawing.Size(225, 23);
            this.pnlCriteria1.TabIndex = 1;
            // 
            // pnlCriteria2
            // 
            this.pnlCriteria2.Controls.Add(this.fldCriteriaValue2);
            this.pnlCriteria2.Controls.Add(this.fldCriteria2);
            this.pnlCriteria2.Location = new System.Drawing.Point(235, 6);
            this.pnlCriteria2.Name = "pnlCriteria2";
            this.pnlCriteria2.Size = new System.Drawing.Size(225, 23);
            this.pnlCriteria2.TabIndex = 2;
            // 
            // pnlCriteria3
            // 
            this.pnlCriteria3.Controls.Add(this.fldCriteriaValue3);
            this.pnlCriteria3.Controls.Add(this.fldCriteria3);
            this.pnlCriteria3.Location = new System.Drawing.Point(466, 6);
            this.pnlCriteria3.Name = "pnlCriteria3";
            this.pnlCriteria3.Size = new System.Drawing.Size(225, 23);
            this.pnlCriteria3.TabIndex = 3;
            // 
            // pnlCriteria4
            // 
            this.pnlCriteria4.Controls.Add(this.fldCriteriaValue4);
            this.pnlCriteria4.Controls.Add(this.fldCriteria4);
            this.flowLayoutPnl.SetFlowBreak(this.pnlCriteria4, true);
            this.pnlCriteria4.Location = new System.Drawing.Point(697, 6);
            this.pnlCriteria4.Name = "pnlCriteria4";
            this.pnlCriteria4.Size = new System.Drawing.Size(225, 23);
            this.pnlCriteria4.TabIndex = 3;
            // 
            // fldCriteriaValue4
            // 
            this.fldCriteriaValue4.AutoComplete = true;
            this.fldCriteriaValue4.AutoDropDown = true;
            this.fldCriteriaValue4.BackColor = System.Drawing.SystemColors.Window;
            this.fldCriteriaValue4.ControlType = RepPP.CtlType.ctlAutoComplCombo;
            this.fldCriteriaValue4.DropDownWidth = 350;
            this.fldCriteriaValue4.FieldName = "CriteriaValue4";
            this.fldCriteriaValue4.Location = new System.Drawing.Point(115, 1);
            this.fldCriteriaValue4.MaxDropDownItems = 10;
            this.fldCriteriaValue4.Name = "fldCriteriaValue4";
            this.fldCriteriaValue4.RowsetName = "EntryCriterias";
            this.fldCriteriaValue4.Size = new System.Drawing.Size(109, 21);
            this.fldCriteriaValue4.TabIndex = 3;
            // 
            // fldCriteria4
            // 
            this.fldCriteria4.FieldFullName = new RepPP.Toolkit.FldFullName("EntryCriterias", "Criteria4");
            this.fldCriteria4.Location = new System.Drawing.Point(3, 2);
            this.fldCriteria4.Name = "fldCriteria4";
            this.fldCriteria4.Size = new System.Drawing.Size(109, 19);
            this.fldCriteria4.TabIndex = 0;
            this.fldCriteria4.ItemSelected += new RepPP.Toolkit.Window.FldLabelComboBox.ItemSelectedHandler(this.fldCriteria4_ItemSelected);
            // 
            // btnSearch
            // 
            this.flowLayoutPnl.SetFlowBreak(this.btnSearch, true);
            this.btnSearch.Image = ((System.Drawing.Image)(resources.GetObject("btnSearch.Image")));
            this.btnSearch.Location = new System.Drawing.Point(4, 35);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(85, 23);
            this.btnSearch.TabIndex = 4;
            this.btnSearch.Text = "Search";
            this.btnSearch.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsInfos,
            this.tsCancel,
            this.tsProgress});
            this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip.Location = new System.Drawing.Point(0, 450);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(932, 22);
            this.statusStrip.TabIndex = 3;
            this.statusStrip.Text = "statusStrip1";
            // 
            // tsInfos
            // 
            this.tsInfos.Name = "tsInfos";
            this.tsInfos.Size = new System.Drawing.Size(0, 17);
            // 
            // tsCancel
            // 
            this.tsCancel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsCancel.Name = "tsCancel";
            this.tsCancel.Size = new System.Drawing.Size(43, 20);
            this.tsCancel.Text = "Cancel";
            this.tsCancel.Visible = false;
            this.tsCancel.Click += new System.EventHandler(this.tsCancel_Click);
            // 
            // tsProgress
            // 
            this.tsProgress.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsProgress.Name = "tsProgress";
            this.tsProgress.Size = new System.Drawing.Size(100, 16);
            this.tsProgress.Visible = false;
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(932, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "menuStripIntegrity";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Enabled = false;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.printToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.printToolStripMenuItem.Text = "Print...";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(154, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editAssignToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // editAssignToolStripMenuItem
            // 
            this.editAssignToolStripMenuItem.Enabled = false;
            this.editAssignToolStripMenuItem.Name = "editAssignToolStripMenuItem";
            this.editAssignToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.editAssignToolStripMenuItem.Text = "Assignation edit...";
            this.editAssignToolStripMenuItem.Click += new System.EventHandler(this.editAssignToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selColToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // selColToolStripMenuItem
            // 
            this.selColToolStripMenuItem.Name = "selColToolStripMenuItem";
            this.selColToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
            this.selColToolStripMenuItem.Text = "Select Columns...";
            this.selColToolStripMenuItem.Click += new System.EventHandler(this.selColToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpHelpToolStripMenuItem,
            this.toolStripMenuItem2,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // helpHelpToolStripMenuItem
            // 
            this.helpHelpToolStripMenuItem.Enabled = false;
            this.helpHelpToolStripMenuItem.Name = "helpHelpToolStripMenuItem";
            this.helpHelpToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.helpHelpToolStripMenuItem.Text = "Help...";
            this.helpHelpToolStripMenuItem.Visible = false;
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(123, 6);
            this.toolStripMenuItem2.Visible = false;
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.aboutToolStripMenuItem.Text = "About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // imgListGeneral
            // 
            this.imgListGeneral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListGeneral.ImageStream")));
            this.imgListGeneral.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListGeneral.Images.SetKeyName(0, "Entry");
            this.imgListGeneral.Images.SetKeyName(1, "Role");
            this.imgListGeneral.Images.SetKeyName(2, "Properties");
            this.imgListGeneral.Images.SetKeyName(3, "Print");
            // 
            // lvSearchRes
            // 
            this.lvSearchRes.AllowColumnReorder = true;
            this.lvSearchRes.AutoMoveAllowed = false;
            this.lvSearchRes.AutoSort = true;
            this.lvSearchRes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvSearchRes.DownButton = null;
            this.lvSearchRes.FullRowSelect = true;
            this.lvSearchRes.HideSelection = false;
            this.lvSearchRes.IsUserFlagFieldShown = true;
            this.lvSearchRes.KeySearch = true;
            this.lvSearchRes.Location = new System.Drawing.Point(0, 88);
            this.lvSearchRes.MaxColumnSize = 40;
            this.lvSearchRes.MinColumnSize = 5;
            this.lvSearchRes.MultiSelect = false;
            this.lvSearchRes.Name = "lvSearchRes";
            this.lvSearchRes.SelectedItem = null;
            this.lvSearchRes.ShadeColor = System.Drawing.Color.WhiteSmoke;
            this.lvSearchRes.Shaded = false;
            this.lvSearchRes.Size = new System.Drawing.Size(932, 362);
            this.lvSearchRes.SizeMethod = RepPP.Toolkit.Window.ListViewBase.SizeMethodE.EmptyCols;
            this.lvSearchRes.SmallImageList = this.imgListGeneral;
            this.lvSearchRes.TabIndex = 2;
            this.lvSearchRes.UpButton = null;
            this.lvSearchRes.UseCompatibleStateImageBehavior = false;
            this.lvSearchRes.UseDescription = true;
            this.lvSearchRes.View = System.Windows.Forms.View.Details;
            this.lvSearchRes.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.lvSearchRes_ColumnWidthChanged);
            this.lvSearchRes.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.lvSearchRes_ColumnLayoutChanged);
            this.lvSearchRes.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvSearchRes_ColumnLayoutChanged);
            this.lvSearchRes.DoubleClick += new System.EventHandler(this.lvSearchRes_DoubleClick);
            this.lvSearchRes.SetItemInfo += new RepPP.Toolkit.Window.ListViewBase.SetItemInfoHandler(this.lvSearchRes_SetItemInfo);
            // 
            // fldCriteriaValue1
            // 
            this.fldCriteriaValue1.BackColor = System.Drawing.SystemColors.Window;
            this.fldCriteriaValue1.Location = new System.Drawing.Point(115, 1);
            this.fldCriteriaValue1.Name = "fldCriteriaValue1";
            this.fldCriteriaValue1.Size = new System.Drawing.Size(109, 21);
            this.fldCriteriaValue1.TabIndex = 1;
            this.fldCriteriaValue1.AutoDropDown = true;
            this.fldCriteriaValue1.AutoComplete = true;
            this.fldCriteriaValue1.ControlType = RepPP.CtlType.ctlAutoComplCombo;
            this.fldCriteriaValue1.FieldName = "CriteriaValue1";
            this.fldCriteriaValue1.RowsetName = "EntryCriterias";
            this.fldCriteriaValue1.MaxDropDownItems = 10;
            this.fldCriteriaValue1.DropDownWidth = 350;
            // 
            // fldCriteriaValue2
            // 
            this.fldCriteriaValue2.BackColor = System.Drawing.SystemColors.Window;
            this.fldCriteriaValue2.Location = new System.Drawing.Point(115, 1);
            this.fldCriteriaValue2.Name = "fldCriteriaValue2";
            this.fldCriteriaValue2.Size = new System.Drawing.Size(109, 21);
            this.fldCriteriaValue2.TabIndex = 1;
            this.fldCriteriaValue2.AutoDropDown = true;
            this.fldCriteriaValue2.AutoComplete = true;
            this.fldCriteriaValue2.ControlType = RepPP.CtlType.ctlAutoComplCombo;
            this.fldCriteriaValue2.FieldName = "CriteriaValue2";
            this.fldCriteriaValue2.RowsetName = "EntryCriterias";
            this.fldCriteriaValue2.MaxDropDownItems = 10;
            this.fldCriteriaValue2.DropDownWidth = 350;
            // 
            // fldCriteriaValue3
            // 
            this.fldCriteriaValue3.BackColor = System.Drawing.SystemColors.Window;
            this.fldCriteriaValue3.Location = new System.Drawing.Point(115, 1);
            this.fldCriteriaValue3.Name = "fldCriteriaValue3";
            this.fldCriteriaValue3.Size = new System.Drawing.Size(109, 21);
            this.fldCriteriaValue3.TabIndex = 1;
            this.fldCriteriaValue3.AutoDropDown = true;
            this.fldCriteriaValue3.AutoComplete = true;
            this.fldCriteriaValue3.ControlType = RepPP.CtlType.ctlAutoComplCombo;
            this.fldCriteriaValue3.FieldName = "CriteriaValue3";
            this.fldCriteriaValue3.RowsetName = "EntryCriterias";
            this.fldCriteriaValue3.MaxDropDownItems = 10;
            this.fldCriteriaValue3.DropDownWidth = 350;
            // 
            // fldCriteria3
            // 
            this.fldCriteria3.FieldFullName = new RepPP.Toolkit.FldFullName("EntryCriterias", "Criteria3");
            this.fldCriteria3.Location = new System.Drawing.Point(3, 2);
            this.fldCriteria3.Name = "fldCriteria3";
            this.fldCriteria3.Size = new System.Drawing.Size(109, 19);
            this.fldCriteria3.TabIndex = 0;
            this.fldCriteria3.ItemSelected += new RepPP.Toolkit.Window.FldLabelComboBox.ItemSelectedHandler(this.fldCriteria3_ItemSelected);
            // 
            // fldCriteria2
            // 
            this.fldCriteria2.FieldFullName = new RepPP.Toolkit.FldFullName("EntryCriterias", "Criteria2");
            this.fldCriteria2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.fldCriteria2.Location = new System.Drawing.Point(3, 2);
            this.fldCriteria2.Name = "fldCriteria2";
            this.fldCriteria2.Size = new System.Drawing.Size(109, 19);
            this.fldCriteria2.TabIndex = 0;
            this.fldCriteria2.ItemSelected += new RepPP.Toolkit.Window.FldLabelComboBox.ItemSelectedHandler(this.fldCriteria2_ItemSelected);
            // 
            // fldCriteria1
            // 
            this.fldCriteria1.FieldFullName = new RepPP.Toolkit.FldFullName("EntryCriterias", "Criteria1");
            this.fldCriteria1.Location = new System.Drawing.Point(3, 2);
            this.fldCriteria1.Name = "fldCriteria1";
            this.fldCriteria1.Size = new System.Drawing.Size(109, 19);
            this.fldCriteria1.TabIndex = 0;
            this.fldCriteria1.ItemSelected += new RepPP.Toolkit.Window.FldLabelComboBox.ItemSelectedHandler(this.fldCriteria1_ItemSelected);
            // 
            // frmAssignFinder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(932, 472);
            this.Controls.Add(this.lvSearchRes);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.flowLayoutPnl);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(354, 442);
            this.Name = "frmAssignFinder";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAssignFinder_FormClosing);
            this.flowLayoutPnl.ResumeLayout(false);
            this.pnlCriteria1.ResumeLayout(false);
            this.pnlCriteria2.ResumeLayout(false);
            this.pnlCriteria3.ResumeLayout(false);
            this.pnlCriteria4.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// This ListviewRes implement the possibility to Save the order and the width of each colums
        /// </summary>
        private class ListviewRes : ListViewRowset
        {
            private string GetColNameByIndex(int iIndex)
            {
                string strName = string.Empty;
                if(iIndex != -1 && iIndex < Columns.Count)
                {
                    strName = Columns[iIndex].Name;
                }
                return strName;
            }
            
            public override void SaveState(RepPP.Toolkit.Window.UIConfigurationHelper helper, System.Xml.XmlNode node)
            {
                int iOrder;
                XmlNode colNode;
                
                helper.SetNodeAttribute(node, "VERSION", "1");        // fake one, may be usefull later
                helper.SetNodeAttribute(node, "SORTEDCOLUMN", GetColNameByIndex(m_iSortColumn));
                helper.SetNodeAttribute(node, "ASCENDING", m_bAscending);

                foreach (ColumnHeader col in Columns)
                {
                    colNode = helper.FindNode(node, "COL" + col.Name);
                    iOrder = col.DisplayIndex;
                    helper.SetNodeAttribute(colNode, "WIDTH",  col.Width);
                    helper.SetNodeAttribute(colNode, "ORDER",  iOrder);
                }
            }
            
            public override void LoadState(RepPP.Toolkit.Window.UIConfigurationHelper helper, System.Xml.XmlNode node)
            {
                XmlNode colNode;
                
                string strVersion = helper.GetNodeAttribute(node, "VERSION");
                if(strVersion != null && strVersion == "1")
                {
                    ColumnHeader col;
                    string strSortColumn = helper.GetNodeAttribute(node, "SORTEDCOLUMN");
                    int iWidth;
                    int iOrder;
                    bool bAscending = helper.GetNodeAttribute(node, "ASCENDING", true);
                    bool bReordered = false;

                    col = Columns[strSortColumn];
                    if(col != null)
                    {
                        SortColumn(col.Index, bAscending);
                    }
                    
                    foreach (ColumnHeader c in Columns)
                    {
                        colNode = helper.FindNode(node, "COL" + c.Name);
                        iWidth = helper.GetNodeAttribute(colNode, "WIDTH", -1);
                        iOrder = helper.GetNodeAttribute(colNode, "ORDER", -1);

                        if (iWidth != -1)
                        {
                            c.Width = iWidth;
                        }
                        
                        if (iOrder != -1 && iOrder < Columns.Count && iOrder != c.DisplayIndex)
                        {
                           c.DisplayIndex = iOrder;
                           bReordered = true;
                        }
                    }
                    
                    if(bReordered)
                    {
                        Refresh();
                    }
                }  
            }
        }
    }
}
