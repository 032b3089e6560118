/*
 * Fills a dialog's list with the users and groups from securityEdit.GetUsersAndGroups that are not
 * already in the given arrays, then translates its texts; OK and Cancel close it with their
 * DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace seltaLia
{
	/// <summary>
	/// Chooses users (icon 0) and groups (icon 1) among those not listed yet; the chosen are the selected items of lvUsers.
	/// </summary>
	public class frmUsersAndGroups : Form
	{
		public ListView lvUsers;
		private ImageList smallImages;
		private Button btnOK;
		private Button btnCancel;

		/// <param name="astrUsers">Users already listed (and $SUPERUSER).</param>
		/// <param name="astrGroups">Groups already listed, or null.</param>
		public frmUsersAndGroups(SecurityEdit securityEdit, string[] astrUsers, string[] astrGroups,
			RepPP.Toolkit.Window.ControlTextTranslator translator)
		{
			InitializeComponent();
			foreach (string[] arrUserOrGroup in securityEdit.GetUsersAndGroups())
			{
				// An entry whose [1] is "1" is checked against the users array and gets icon 0.
				// Any other value is checked against the groups array and gets icon 1, and a null
				// groups array lets every such entry through.
				string[] astrListed = arrUserOrGroup[1] == "1" ? astrUsers : astrGroups;
				if (astrListed == null || Array.IndexOf(astrListed, arrUserOrGroup[0]) == -1)
				{
					ListViewItem lvItem = new ListViewItem(arrUserOrGroup[0], arrUserOrGroup[1] == "1" ? 0 : 1);
					// The tag joins name and type, so "ADMIN" of type "1" gives "ADMIN:1".
					lvItem.Tag = arrUserOrGroup[0] + ":" + arrUserOrGroup[1];
					lvUsers.Items.Add(lvItem);
				}
			}
			translator.TranslateControl(this);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lvUsers = new ListView();
			this.smallImages = new ImageList();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.smallImages.Images.Add(new Bitmap(16, 16));
			this.smallImages.Images.Add(new Bitmap(16, 16));
			this.lvUsers.Columns.Add("", 250);
			this.lvUsers.FullRowSelect = true;
			this.lvUsers.HeaderStyle = ColumnHeaderStyle.None;
			this.lvUsers.HideSelection = false;
			this.lvUsers.Location = new Point(8, 8);
			this.lvUsers.MultiSelect = true;
			this.lvUsers.Name = "lvUsers";
			this.lvUsers.Size = new Size(280, 240);
			this.lvUsers.SmallImageList = this.smallImages;
			this.lvUsers.View = View.Details;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(132, 256);
			this.btnOK.Name = "btnOK";
			this.btnOK.Text = "OK";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(213, 256);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(296, 288);
			this.Controls.AddRange(new Control[] { this.lvUsers, this.btnOK, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmUsersAndGroups";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Users and groups";
		}
		#endregion
	}
}
