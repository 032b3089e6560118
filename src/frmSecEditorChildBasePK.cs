using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RepPP;

namespace seltaLia
{
	/// <remarks>
	/// Summary description for frmSecEditorChildBasePK
	/// </remarks>
	public class frmSecEditorChildBasePK : System.Windows.Forms.Form
	{
		#region Members

		/// <summary>
		/// Represents the application object that functions as a communication linkage for the
		/// RepPPControls, all other controls in proper context and the Customer's resident software.
		/// <see cref="RepPP.Application"/>
		/// </summary>
		protected RepPP.Application  m_app;

		// Primary key members
		protected RepPP.Rowset		  m_rowset;

		#endregion

		/// <remarks>
		/// Required designer variable.
		/// </remarks>
		private System.ComponentModel.IContainer components;

		#region Constructors

		/// <summary>
		/// This leaves m_app null, which Dispose allows for.
		/// </summary>
		public frmSecEditorChildBasePK()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		public frmSecEditorChildBasePK(RepPP.Application app, RepPP.Rowset rowset, string strAtomName, bool bMasc)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			m_app = app;
			m_rowset = rowset;

			// Wire up our event handlers
			m_app.FldChange		+= new FldChangeEventHandler(OnFieldChanged);
			m_app.FldValidChr	+= new FldValidChrEventHandler(OnFieldValidChr);

			butCancel.Text = app.GetAtomText("CANCEL", AtomType.Message);

			if (bMasc)
			{
				this.Text = app.GetAtomText("lblCreateANew", AtomType.Message);
			}
			else
			{
				this.Text = app.GetAtomText("lblCreateANewF", AtomType.Message);
			}

			// The atom name is appended only when it exists, so the title stays bare otherwise.
			if (app.IsAtomExist(strAtomName, AtomType.Message))
			{
				this.Text += " " + app.GetAtomText(strAtomName, AtomType.Message);
			}
		}
        
		#endregion
		#region Destructors

		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				// Make sure we remove our event handlers
				if (m_app != null)
				{
					// A new delegate for the same method and target compares equal, so this
					// removes the handler added in the constructor.
					m_app.FldChange		-= new FldChangeEventHandler(OnFieldChanged);
					m_app.FldValidChr	-= new FldValidChrEventHandler(OnFieldValidChr);
				}
				m_app = null;
				
				if (components != null)
				{
					components.Dispose();
				}
			}

			// This runs on both the dispose and finalizer paths, not only when disposing.
			SCUtil.UnlockDisplay();

			base.Dispose( bDisposing );
		}

		#endregion

		#region Event Handlers
		protected virtual void btnOk_Click(object sender, System.EventArgs e)
		{
			if (ValidPkB())
			{
				if (!IsPKExistB(m_rowset))
				{
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
				else
				{
					MessageBox.Show(m_app.GetAtomText("$RAD", AtomType.Msg), Text);
				}
			}
		}

		#endregion

		#region Helper Methods

		protected virtual string BuildPKSqlCommand(Rowset rowset)
		{
			string sqlCmd = null;
			string whereClause;
			string sTableName;

			sTableName = null;
			whereClause = "";

			foreach (FieldDef fieldDef in rowset.RowsetDef.FieldDefs)
			{
				if (fieldDef.IsPrimaryKey)
				{
					if (sTableName == null)
					{
						sTableName = fieldDef.TableName;
					}

					if (whereClause.Length == 0)
					{
						whereClause += " WHERE ";
					}
					else
					{
						whereClause += " AND ";
					}
					
					// Each key column is matched to a bind variable named after the rowset and
					// field, so two key fields A and B in rowset R give " WHERE A=:R.A AND
					// B=:R.B".
					whereClause += fieldDef.ColName+"=:"+fieldDef.RowsetDef.Name+"."+fieldDef.Name;
				}
			}

			// With no primary key fields the result is null, and IsPKExistB then reports false, so
			// OK accepts the row unchecked.
			if (sTableName != null)
			{
				sqlCmd = "SELECT COUNT(*) FROM "+sTableName+whereClause;  
			}

			return( sqlCmd );
		}

		protected virtual bool IsPKExistB(Rowset rowset)
		{
			bool rtn = false;
			string sqlCmd = BuildPKSqlCommand(rowset);
			SqlCursor cursor;
			if ( sqlCmd != null )
			{
				// A failed execute or fetch counts as "not existing", so the dialog closes with
				// OK.
				if (m_app.DataConnection.Execute(sqlCmd, out cursor) == SqlCallStatus.SUCCESS)
				{
					using (cursor)
					{
						if (cursor.Fetch() == FetchStatus.SUCCESS)
						{
							// Any non-zero count means the key is taken; int.Parse throws if the
							// column text is not an integer.
							rtn = (int.Parse(cursor.GetColumnValue(0)) != 0);
						}
					}
				}
			}

			return(rtn);
		}

		protected virtual bool ValidPkB()
		{
			RepPP.FieldDef fDef;
			bool bRtn = true;

			// Loop through our controls validating those
			// that are marked as primary key or required
			foreach(Control cntrl in this.Controls)
			{
				if (cntrl is RepPPField)
				{
					fDef = (cntrl as RepPPField).FieldDef;
					if (fDef.IsPrimaryKey || fDef.IsRequired)
					{
						if (fDef.Validate() != (int)ValRetStatus.SUCCESS)
						{
							bRtn = false;
							// Stop at the first failed field, so later fields are not validated.
							break;
						}
					}
				}
			}

			return bRtn;
		}

		#endregion

		#region Internal Events Handling

		/// <summary>
		/// Is raised when the value of a field has changed.
		/// </summary>
		/// <param name="sender">Sending object reference.</param>
		/// <param name="e">RepPP FldChange event argument.</param>
		protected virtual void OnFieldChanged(object sender, RepPP.FieldGenEventArgs e)
		{
		}
	
		/// <summary>
		/// Is raised when the RepPPInfo is validating the chars coming in from the keyboard.
		/// Only the owners of the fields understand the context that validation needs to occur in
		/// and thus the will handle the event to do the validation.  This event will fire for each
		/// character input from the keyboard
		/// </summary>
		/// <param name="sender">Sending object reference.</param>
		/// <param name="e">RepPP FldValidChr event argument.</param>
		protected virtual void OnFieldValidChr(object sender, RepPP.FieldGenEventArgs e)
		{
			if (e.FieldDef.IsPrimaryKey && e.FieldDef.IsSelectable)
			{
				e.EventState = EventState.INVALID;
				// Characters absent from VALID_NAME_CHRS are rejected only for selectable primary
				// key fields; the loop stops at the first match.
				for (int chrIndex = 0; chrIndex < VALID_NAME_CHRS.Length && e.EventState == EventState.INVALID; chrIndex++)
				{
					if (VALID_NAME_CHRS[chrIndex] == e.Character)
					{
						e.EventState = EventState.VALID;
					}
				}
			}
		}

		#endregion

		#region Windows Form Designer generated code

		/// <remarks>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </remarks>
		#region Designer generated code
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.butCancel = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            this.repPPInfo = new RepPP.RepPPInfo(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.butCancel);
            this.panel1.Controls.Add(this.butOk);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 253);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(488, 48);
            this.panel1.TabIndex = 59;
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(248, 16);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(72, 23);
            this.butCancel.TabIndex = 61;
            this.butCancel.Text = "Cancel";
            // 
            // butOk
            // 
            this.butOk.Location = new System.Drawing.Point(168, 16);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(72, 23);
            this.butOk.TabIndex = 60;
            this.butOk.Text = "OK";
            this.butOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // frmSecEditorChildBasePK
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(488, 301);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSecEditorChildBasePK";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmSecEditorChildBasePK";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Miscellaneous
		private RepPP.RepPPInfo repPPInfo;
		protected System.Windows.Forms.Panel panel1;
		protected System.Windows.Forms.Button butCancel;
		protected System.Windows.Forms.Button butOk;

		protected string VALID_NAME_CHRS = "$_%0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
		#endregion
	}
}
