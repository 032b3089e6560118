namespace seltaLia
{
    partial class frmProtecEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(seltaLia.frmProtecEditor));
            this.imlTVSecurity16 = new System.Windows.Forms.ImageList(this.components);
            this.repPPInfo = new RepPP.RepPPInfo(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tabCtrlMultiSB)).BeginInit();
            this.panelListView.SuspendLayout();
            this.panelTreeView.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabCtrlMultiSB
            // 
            this.tabCtrlMultiSB.ColorScheme.TabBackground = System.Drawing.SystemColors.Control;
            // 
            // imageListTreeView16x16
            // 
            this.imageListTreeView16x16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTreeView16x16.ImageStream")));
            this.imageListTreeView16x16.Images.SetKeyName(0, "");
            this.imageListTreeView16x16.Images.SetKeyName(1, "");
            this.imageListTreeView16x16.Images.SetKeyName(2, "");
            this.imageListTreeView16x16.Images.SetKeyName(3, "");
            this.imageListTreeView16x16.Images.SetKeyName(4, "");
            this.imageListTreeView16x16.Images.SetKeyName(5, "");
            this.imageListTreeView16x16.Images.SetKeyName(6, "");
            this.imageListTreeView16x16.Images.SetKeyName(7, "");
            this.imageListTreeView16x16.Images.SetKeyName(8, "");
            this.imageListTreeView16x16.Images.SetKeyName(9, "");
            this.imageListTreeView16x16.Images.SetKeyName(10, "");
            this.imageListTreeView16x16.Images.SetKeyName(11, "");
            this.imageListTreeView16x16.Images.SetKeyName(12, "");
            // 
            // imageList16x16
            // 
            this.imageList16x16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16x16.ImageStream")));
            this.imageList16x16.Images.SetKeyName(0, "");
            this.imageList16x16.Images.SetKeyName(1, "");
            this.imageList16x16.Images.SetKeyName(2, "");
            this.imageList16x16.Images.SetKeyName(3, "");
            this.imageList16x16.Images.SetKeyName(4, "");
            this.imageList16x16.Images.SetKeyName(5, "");
            this.imageList16x16.Images.SetKeyName(6, "");
            this.imageList16x16.Images.SetKeyName(7, "");
            this.imageList16x16.Images.SetKeyName(8, "");
            this.imageList16x16.Images.SetKeyName(9, "");
            this.imageList16x16.Images.SetKeyName(10, "");
            this.imageList16x16.Images.SetKeyName(11, "");
            this.imageList16x16.Images.SetKeyName(12, "");
            this.imageList16x16.Images.SetKeyName(13, "");
            this.imageList16x16.Images.SetKeyName(14, "");
            this.imageList16x16.Images.SetKeyName(15, "");
            this.imageList16x16.Images.SetKeyName(16, "");
            this.imageList16x16.Images.SetKeyName(17, "");
            this.imageList16x16.Images.SetKeyName(18, "UNDO16x16.png");
            this.imageList16x16.Images.SetKeyName(19, "UNDO16x16_Disabled.png");
            this.imageList16x16.Images.SetKeyName(20, "");
            this.imageList16x16.Images.SetKeyName(21, "");
            this.imageList16x16.Images.SetKeyName(22, "");
            this.imageList16x16.Images.SetKeyName(23, "");
            this.imageList16x16.Images.SetKeyName(24, "");
            this.imageList16x16.Images.SetKeyName(25, "");
            this.imageList16x16.Images.SetKeyName(26, "");
            this.imageList16x16.Images.SetKeyName(27, "");
            this.imageList16x16.Images.SetKeyName(28, "");
            this.imageList16x16.Images.SetKeyName(29, "");
            this.imageList16x16.Images.SetKeyName(30, "");
            this.imageList16x16.Images.SetKeyName(31, "");
            this.imageList16x16.Images.SetKeyName(32, "");
            this.imageList16x16.Images.SetKeyName(33, "");
            this.imageList16x16.Images.SetKeyName(34, "");
            this.imageList16x16.Images.SetKeyName(35, "");
            this.imageList16x16.Images.SetKeyName(36, "");
            this.imageList16x16.Images.SetKeyName(37, "");
            this.imageList16x16.Images.SetKeyName(38, "");
            this.imageList16x16.Images.SetKeyName(39, "");
            this.imageList16x16.Images.SetKeyName(40, "");
            this.imageList16x16.Images.SetKeyName(41, "");
            this.imageList16x16.Images.SetKeyName(42, "");
            this.imageList16x16.Images.SetKeyName(43, "");
            this.imageList16x16.Images.SetKeyName(44, "DEL16x16.png");
            this.imageList16x16.Images.SetKeyName(45, "DEL16x16_Disabled.png");
            this.imageList16x16.Images.SetKeyName(46, "Find");
            this.imageList16x16.Images.SetKeyName(47, "Find_Disabled");
            this.imageList16x16.Images.SetKeyName(48, "");
            this.imageList16x16.Images.SetKeyName(49, "");
            this.imageList16x16.Images.SetKeyName(50, "");
            // 
            // imageList32X32
            // 
            this.imageList32X32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList32X32.ImageStream")));
            this.imageList32X32.Images.SetKeyName(0, "");
            this.imageList32X32.Images.SetKeyName(1, "");
            this.imageList32X32.Images.SetKeyName(2, "");
            this.imageList32X32.Images.SetKeyName(3, "");
            this.imageList32X32.Images.SetKeyName(4, "");
            this.imageList32X32.Images.SetKeyName(5, "");
            this.imageList32X32.Images.SetKeyName(6, "");
            this.imageList32X32.Images.SetKeyName(7, "");
            this.imageList32X32.Images.SetKeyName(8, "");
            this.imageList32X32.Images.SetKeyName(9, "");
            this.imageList32X32.Images.SetKeyName(10, "");
            this.imageList32X32.Images.SetKeyName(11, "");
            this.imageList32X32.Images.SetKeyName(12, "");
            this.imageList32X32.Images.SetKeyName(13, "");
            this.imageList32X32.Images.SetKeyName(14, "");
            this.imageList32X32.Images.SetKeyName(15, "");
            this.imageList32X32.Images.SetKeyName(16, "");
            this.imageList32X32.Images.SetKeyName(17, "");
            this.imageList32X32.Images.SetKeyName(18, "UNDO32x32.png");
            this.imageList32X32.Images.SetKeyName(19, "UNDO32x32_Disabled.png");
            this.imageList32X32.Images.SetKeyName(20, "");
            this.imageList32X32.Images.SetKeyName(21, "");
            this.imageList32X32.Images.SetKeyName(22, "");
            this.imageList32X32.Images.SetKeyName(23, "");
            this.imageList32X32.Images.SetKeyName(24, "");
            this.imageList32X32.Images.SetKeyName(25, "");
            this.imageList32X32.Images.SetKeyName(26, "");
            this.imageList32X32.Images.SetKeyName(27, "");
            this.imageList32X32.Images.SetKeyName(28, "");
            this.imageList32X32.Images.SetKeyName(29, "");
            this.imageList32X32.Images.SetKeyName(30, "");
            this.imageList32X32.Images.SetKeyName(31, "");
            this.imageList32X32.Images.SetKeyName(32, "");
            this.imageList32X32.Images.SetKeyName(33, "");
            this.imageList32X32.Images.SetKeyName(34, "");
            this.imageList32X32.Images.SetKeyName(35, "");
            this.imageList32X32.Images.SetKeyName(36, "");
            this.imageList32X32.Images.SetKeyName(37, "");
            this.imageList32X32.Images.SetKeyName(38, "");
            this.imageList32X32.Images.SetKeyName(39, "");
            this.imageList32X32.Images.SetKeyName(40, "");
            this.imageList32X32.Images.SetKeyName(41, "");
            this.imageList32X32.Images.SetKeyName(42, "");
            this.imageList32X32.Images.SetKeyName(43, "");
            this.imageList32X32.Images.SetKeyName(44, "DEL32x32.png");
            this.imageList32X32.Images.SetKeyName(45, "DEL32x32_Disabled.png");
            this.imageList32X32.Images.SetKeyName(46, "Find");
            this.imageList32X32.Images.SetKeyName(47, "Find_Disabled");
            this.imageList32X32.Images.SetKeyName(48, "printer3.png");
            this.imageList32X32.Images.SetKeyName(49, "gear.png");
            this.imageList32X32.Images.SetKeyName(50, "gears.png");
            this.imageList32X32.Images.SetKeyName(51, "EntryFinder.png");
            this.imageList32X32.Images.SetKeyName(52, "EntrySecurityFinder.png");
            // 
            // barLeftDockSite
            // 
            this.barLeftDockSite.Location = new System.Drawing.Point(0, 53);
            this.barLeftDockSite.Size = new System.Drawing.Size(202, 589);
            // 
            // barRightDockSite
            // 
            this.barRightDockSite.Location = new System.Drawing.Point(1002, 53);
            this.barRightDockSite.Size = new System.Drawing.Size(0, 421);
            // 
            // barTopDockSite
            // 
            this.barTopDockSite.Size = new System.Drawing.Size(1002, 53);
            // 
            // barBottomDockSite
            // 
            this.barBottomDockSite.Location = new System.Drawing.Point(202, 474);
            this.barBottomDockSite.Size = new System.Drawing.Size(800, 168);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Location = new System.Drawing.Point(202, 53);
            this.panel1.Size = new System.Drawing.Size(800, 421);
            // 
            // mainStatusBar
            // 
            this.mainStatusBar.Location = new System.Drawing.Point(0, 642);
            this.mainStatusBar.Size = new System.Drawing.Size(1002, 24);
            // 
            // imlTVSecurity16
            // 
            this.imlTVSecurity16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlTVSecurity16.ImageStream")));
            this.imlTVSecurity16.TransparentColor = System.Drawing.Color.Transparent;
            this.imlTVSecurity16.Images.SetKeyName(0, "");
            this.imlTVSecurity16.Images.SetKeyName(1, "User16x16.png");
            this.imlTVSecurity16.Images.SetKeyName(2, "Group16x16.png");
            this.imlTVSecurity16.Images.SetKeyName(3, "Member16x16.png");
            this.imlTVSecurity16.Images.SetKeyName(4, "AssignedRole16x16.png");
            this.imlTVSecurity16.Images.SetKeyName(5, "Function16x16.png");
            this.imlTVSecurity16.Images.SetKeyName(6, "ProgramGroup16x16.bmp");
            this.imlTVSecurity16.Images.SetKeyName(7, "Company16x16.png");
            this.imlTVSecurity16.Images.SetKeyName(8, "SecurityEntry16x16.png");
            this.imlTVSecurity16.Images.SetKeyName(9, "Program16x16.png");
            this.imlTVSecurity16.Images.SetKeyName(10, "Programs16x16.png");
            // 
            // frmProtecEditor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1002, 666);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "frmProtecEditor";
            this.Text = "frmProtecEditor";
            this.Load += new System.EventHandler(this.OnFrmLoad);
            ((System.ComponentModel.ISupportInitialize)(this.tabCtrlMultiSB)).EndInit();
            this.panelListView.ResumeLayout(false);
            this.panelTreeView.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.ImageList imlTVSecurity16;
        private RepPP.RepPPInfo repPPInfo;
    }
}
