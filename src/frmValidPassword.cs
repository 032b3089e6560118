/*
 * Shows a modal dialog that asks the user to retype a password and compares it with the one given
 * to the constructor. CheckIsCorrectPassword creates the dialog, shows it, and returns true only
 * when it closes with OK. OK succeeds only when the PASSWORD_CONFIRM field matches; otherwise an
 * error message appears and the dialog stays open. A browse rowset from the P_PASSWORD definition
 * is created at construction and disposed with the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace seltaLia
{
	/// <summary>
	/// Summary description for frmValidPassword.
	/// </summary>
	public class frmValidPassword : System.Windows.Forms.Form
	{
		private RepPP.Application m_app;
		private RepPP.Rowset m_rowset;

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		private string m_strNewPassword;
		private RepPP.RepPPField fldConfirmPassword;

		private RepPP.RepPPStat staCITY;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Throws ArgumentException when the application has no P_PASSWORD rowset definition.
		/// </summary>
		public frmValidPassword(RepPP.Application app, string strPassword)
		{
			m_app = app;
			RepPP.RowsetDef rowsetDef = app.RowsetDefs["P_PASSWORD"];
			if (rowsetDef == null)
			{
				throw new ArgumentException("Cannot find RowsetDef: P_PASSWORD");
			}
			m_rowset = rowsetDef.Rowsets.Create(RepPP.RowsetType.rpBrowse);
			m_strNewPassword = strPassword;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Init runs after InitializeComponent because it sets text on controls created there.
			Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}

				if (m_rowset != null)
				{
					m_rowset.Dispose();
					m_rowset = null;
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Static method to determine if the password is correct and provide the UI to
		/// allow the user to enter it.
		/// </summary>
		public static bool CheckIsCorrectPassword(RepPP.Application app, string strPassword)
		{
			// The using block disposes the dialog, and with it the rowset, whichever way it
			// closes.
			using (frmValidPassword dialog = new frmValidPassword(app, strPassword))
			{
				return dialog.ShowDialog() == DialogResult.OK;
			}
		}

		private void Init()
		{
			this.Text = m_app.GetAtomText("frmConfirmPassword", RepPP.AtomType.rpLookup);
			btnOK.Text = m_app.GetAtomText("btnOK", RepPP.AtomType.rpLookup);
			btnCancel.Text = m_app.GetAtomText("btnCancel", RepPP.AtomType.rpLookup);
			// Cleared so the user must type the password each time.
			this.fldConfirmPassword.FieldDef.Value = "";
		}

		private void btnOKClick(object sender, System.EventArgs e)
		{
			// On a mismatch the method returns before DialogResult is set, so the dialog stays
			// open for another try.
			if (m_strNewPassword != fldConfirmPassword.FieldDef.Value)
			{
				MessageBox.Show(m_app.GetAtomText("errConfirmPasswordNotCorrect", RepPP.AtomType.rpMessage), m_app.GetAtomText("lblError", RepPP.AtomType.rpLookup), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// Cancel needs no handler: its DialogResult is Cancel, so closing that way makes
			// CheckIsCorrectPassword return false.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmValidPassword));
			this.staCITY = new RepPP.RepPPStat();
			this.fldConfirmPassword = new RepPP.RepPPField();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// staCITY
			// 
			this.staCITY.AtomName = "";
			this.staCITY.AtomType = RepPP.AtomType.rpDefault;
			this.staCITY.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.staCITY.ControlType = RepPP.CtlType.rpLbl;
			this.staCITY.FieldName = "PASSWORD_CONFIRM";
			this.staCITY.ImeMode = System.Windows.Forms.ImeMode.On;
			this.staCITY.Location = new System.Drawing.Point(8, 24);
			this.staCITY.Name = "staCITY";
			this.staCITY.Prefix = false;
			this.staCITY.RowsetName = "P_PASSWORD";
			this.staCITY.Size = new System.Drawing.Size(128, 16);
			this.staCITY.TabIndex = 13;
			this.staCITY.TabStop = false;
			this.staCITY.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			// 
			// fldConfirmPassword
			// 
			this.fldConfirmPassword.AutoComplete = false;
			this.fldConfirmPassword.AutoDropDown = false;
			this.fldConfirmPassword.AutoHScroll = true;
			this.fldConfirmPassword.AutoVScroll = false;
			this.fldConfirmPassword.BackColor = System.Drawing.SystemColors.Window;
			this.fldConfirmPassword.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.fldConfirmPassword.ComboBoxStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.fldConfirmPassword.ControlType = RepPP.CtlType.rpFld;
			this.fldConfirmPassword.DropDownWidth = 150;
			this.fldConfirmPassword.FieldName = "PASSWORD_CONFIRM";
			this.fldConfirmPassword.RowsetName = "P_PASSWORD";
			this.fldConfirmPassword.HideSelection = true;
			this.fldConfirmPassword.LeftText = false;
			this.fldConfirmPassword.Location = new System.Drawing.Point(160, 16);
			this.fldConfirmPassword.Multiline = false;
			this.fldConfirmPassword.Name = "fldConfirmPassword";
			this.fldConfirmPassword.Placement = RepPP.Placement.rpMiddle;
			this.fldConfirmPassword.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.fldConfirmPassword.Size = new System.Drawing.Size(150, 22);
			this.fldConfirmPassword.TabIndex = 14;
			this.fldConfirmPassword.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(60, 56);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 24);
			this.btnOK.TabIndex = 15;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOKClick);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(164, 56);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 24);
			this.btnCancel.TabIndex = 16;
			this.btnCancel.Text = "Cancel";
			// 
			// frmValidPassword
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(320, 95);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.fldConfirmPassword);
			this.Controls.Add(this.staCITY);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmValidPassword";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Confirm Password";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
