/*
 * Edits and saves the web service address, admin login and synchronization options held in
 * DASettings. On load, LoadData copies DASettings into the controls. Save then checks each field
 * in turn, points DAWebService at the entered server, probes it through Connected, and checks the
 * admin login through checkAdminLogin, whose positive result becomes OrganizationSys. Only after
 * every check passes are the values written to DASettings and pushed either to the status form
 * given to the constructor or, when none was given and auto synch is on, to a new
 * GlobalData.StatusForm. Closing the form clears GlobalData.SettingsForm.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Data;
using DAEIOBoardMobile;

namespace EIOBoardMobile
{
	/// <summary>
	/// Server and synchronization settings.
	/// </summary>
	public class serverSettingsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Status form to update after a save; may be null, in which case buttonSave_Click may
		/// create one in GlobalData instead.
		/// </summary>
		private viewStatusForm CurrentStatusForm;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenuOptions;
		private System.Windows.Forms.TextBox textBoxServer;
		private System.Windows.Forms.Label labelServer;
		private System.Windows.Forms.Label labelMminutes;
		private System.Windows.Forms.TextBox textBoxSynchPeriod;
		private System.Windows.Forms.Label labelSynch;
		private System.Windows.Forms.CheckBox checkBoxEnableAutoSynch;
		private System.Windows.Forms.TextBox textBoxNumOfColumnsInMiniView;
		private System.Windows.Forms.Label labelNoOfColumns;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.TextBox textBoxAdminPassword;
		private System.Windows.Forms.Label lblAdminPassword;
		private System.Windows.Forms.TextBox textBoxAdminUsername;
		private System.Windows.Forms.Label lblAdminUsername;
		private System.Windows.Forms.Button buttonTest;
		private System.Windows.Forms.Label labelSeconds;
		private System.Windows.Forms.TextBox textBoxConnectionCheckPeriod;
		private System.Windows.Forms.Label labelConnectionCheck;
		private System.Windows.Forms.CheckBox chkIncludeGuests;

		/// <summary>
		/// True only when a trivial query through DAWebService comes back with "1" in the first
		/// cell of the first table. Any exception yields false, including one from an empty result.
		/// </summary>
		public static bool Connected
		{
			get 
			{
				try
				{
					// The query goes to whatever DAWebService.URL is set to, so callers must set
					// the URL before reading this property.
					DataSet ds = DAWebService.LoadSQLFromWeb("SELECT '1'");
					if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "1")
					{
						ds.Dispose();
						return true;
					}
					else
					{
						ds.Dispose();
						return false;
					}
				}
				catch
				{
					return false;
				}
			}
		}

		public serverSettingsForm(viewStatusForm currentStatusForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.CurrentStatusForm = currentStatusForm;
		}

		private void serverSettingsForm_Load(object sender, System.EventArgs e)
		{
			LoadData();
		}

		/// <summary>
		/// If reading any setting throws, its message is shown and the fields after it stay
		/// unfilled.
		/// </summary>
		public void LoadData()
		{
			try
			{
				textBoxServer.Text = DASettings.WebServiceAddress;
				
				checkBoxEnableAutoSynch.Checked = DASettings.UseAutoSynch;
				chkIncludeGuests.Checked = DASettings.ShowGuests;
				// Called directly so the period box's enabled state matches the loaded value even
				// when setting Checked raised no event because the value did not change.
				checkBoxEnableAutoSynch_CheckStateChanged(null, null);

				textBoxSynchPeriod.Text = DASettings.AutoSynchPeriod.ToString();
				textBoxConnectionCheckPeriod.Text = DASettings.ConnectionCheckPeriod.ToString();
				textBoxNumOfColumnsInMiniView.Text = DASettings.NumOfColumnsInMiniView.ToString();
				textBoxAdminUsername.Text = DASettings.AdminUserName;
				textBoxAdminPassword.Text = DASettings.AdminPassword;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Checks run in a fixed order: synch period, mini view columns, connection check period,
		/// username, server, network, admin login. The first failure restores the cursor and
		/// returns without saving; most failures also show a message and focus the field.
		/// </summary>
		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			if(checkBoxEnableAutoSynch.Checked)
			{
				if(textBoxSynchPeriod.Text.Trim() == "")
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("Enter a valid period.");
					textBoxSynchPeriod.Focus();
					return;
				}

				try
				{
					int.Parse(textBoxSynchPeriod.Text.Trim());
				}
				catch
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("Enter a valid period.");
					textBoxSynchPeriod.Focus();
					return;
				}
			}
			else
			{
				// With auto synch off the period is not required, but unparseable text is replaced
				// by the stored value so the int.Parse calls below cannot fail.
				try
				{
					int.Parse(textBoxSynchPeriod.Text.Trim());
				}
				catch
				{
					textBoxSynchPeriod.Text = DASettings.AutoSynchPeriod.ToString();
				}
			}

			if(textBoxNumOfColumnsInMiniView.Text.Trim() == "")
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Number of grid columns in the users mini view is required.");
				textBoxNumOfColumnsInMiniView.Focus();
				return;
			}

			try
			{
				int n = int.Parse(textBoxNumOfColumnsInMiniView.Text.Trim());
				// Accepts 1 to 10 inclusive, for example "10" passes and "12" or "0" is rejected.
				if(n < 1 || n > 10)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("Number of grid columns in the users mini view must be between 1 and 10.");
					textBoxNumOfColumnsInMiniView.Focus();
					return;
				}
			}
			catch
			{
				Cursor.Current = Cursors.Default;
				textBoxNumOfColumnsInMiniView.Focus();
				MessageBox.Show("Number of grid columns in the users mini view is not valid.");
				return;
			}

			if(textBoxConnectionCheckPeriod.Text.Trim() == "")
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Connection check period is required.");
				textBoxConnectionCheckPeriod.Focus();
				return;
			}

			try
			{
				int x = int.Parse(textBoxConnectionCheckPeriod.Text.Trim());
				// Values below 3 are rejected, for example "2" or any negative number; there is no
				// upper limit.
				if(x < 3)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("Connection check period cannot be less than 3 seconds.");
					textBoxConnectionCheckPeriod.Focus();
					return;
				}
			}
			catch
			{
				Cursor.Current = Cursors.Default;
				textBoxConnectionCheckPeriod.Focus();
				MessageBox.Show("Connection check period is not valid.");
				return;
			}

			// The password is not checked here and may be empty.
			if(textBoxAdminUsername.Text.Trim() == "")
			{
				Cursor.Current = Cursors.Default;
				textBoxAdminUsername.Focus();
				MessageBox.Show("Username is required.");
				return;
			}

			if(textBoxServer.Text.Trim() == "")
			{
				Cursor.Current = Cursors.Default;
				textBoxServer.Focus();
				MessageBox.Show("Server is required");
				return;
			}

			// The URL must be set before Connected, which queries the current DAWebService.URL.
			DAWebService.URL = textBoxServer.Text;
			if(!Connected)
			{
				MessageBox.Show("Your device is currently not connected to a network, check your connection and try again.");
				Cursor.Current = Cursors.Default;
				return;
			}

			// A value of 0 or less means the login failed; any message comes from checkAdminLogin,
			// so nothing more is shown here.
			int organizationSys = checkAdminLogin();
			if(organizationSys <= 0)
			{
				Cursor.Current = Cursors.Default;
				return;
			}

			// Settings are written only after every check above has passed, so each int.Parse here
			// works on text that has already parsed.
			DASettings.OrganizationSys = organizationSys;
			DASettings.WebServiceAddress = textBoxServer.Text.Trim();
			DASettings.UseAutoSynch = checkBoxEnableAutoSynch.Checked;
			DASettings.ShowGuests = chkIncludeGuests.Checked;
			DASettings.AutoSynchPeriod = int.Parse(textBoxSynchPeriod.Text.Trim());
			DASettings.ConnectionCheckPeriod = int.Parse(textBoxConnectionCheckPeriod.Text.Trim());
			DASettings.NumOfColumnsInMiniView = int.Parse(textBoxNumOfColumnsInMiniView.Text.Trim());
			DASettings.AdminUserName = textBoxAdminUsername.Text.Trim();
			DASettings.AdminPassword = textBoxAdminPassword.Text.Trim();

			if(CurrentStatusForm != null)
			{
				CurrentStatusForm.OrganizationSys = organizationSys;
				CurrentStatusForm.UseAutoSynch = checkBoxEnableAutoSynch.Checked;
				CurrentStatusForm.IncludeGuests = chkIncludeGuests.Checked;
				CurrentStatusForm.AutoSynchPeriodInMinutes = int.Parse(textBoxSynchPeriod.Text.Trim());
				CurrentStatusForm.NumOfColumnsInMiniView = int.Parse(textBoxNumOfColumnsInMiniView.Text.Trim());
				CurrentStatusForm.ConnectionCheckPeriodInSeconds = int.Parse(textBoxConnectionCheckPeriod.Text.Trim());
				// Re-running the status form's load handler makes it pick up the values just
				// assigned.
				CurrentStatusForm.viewStatusForm_Load(null, null);
			}
			else
			{
				// With no status form passed in and auto synch off, no status form is created.
				if(checkBoxEnableAutoSynch.Checked)
				{
					GlobalData.StatusForm = null;						
					GlobalData.StatusForm = new viewStatusForm();
					GlobalData.StatusForm.OrganizationSys = organizationSys;
					GlobalData.StatusForm.UseAutoSynch = checkBoxEnableAutoSynch.Checked;
					GlobalData.StatusForm.IncludeGuests = chkIncludeGuests.Checked;
					GlobalData.StatusForm.AutoSynchPeriodInMinutes = int.Parse(textBoxSynchPeriod.Text.Trim());
					GlobalData.StatusForm.NumOfColumnsInMiniView = int.Parse(textBoxNumOfColumnsInMiniView.Text.Trim());
					GlobalData.StatusForm.ConnectionCheckPeriodInSeconds = int.Parse(textBoxConnectionCheckPeriod.Text.Trim());
					GlobalData.StatusForm.viewStatusForm_Load(null, null);
				}
			}

			Cursor.Current = Cursors.Default;
			this.Close();

			// Clearing the global reference lets a new settings form be created later; Dispose
			// clears it as well.
			GlobalData.SettingsForm = null;
		}

		/// <summary>
		/// Returns the result of DataAccess.TestConnection for the trimmed server, username and
		/// password, or -1 after showing the message of any exception.
		/// </summary>
		private int checkAdminLogin()
		{
			try
			{
				DAWebService.URL = textBoxServer.Text.Trim();
                return DataAccess.TestConnection(textBoxServer.Text.Trim(), textBoxAdminUsername.Text.Trim(), textBoxAdminPassword.Text.Trim());
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				return -1;
			}
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.Default;
			this.Close();
			
			GlobalData.SettingsForm = null;
		}

		private void checkBoxEnableAutoSynch_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(checkBoxEnableAutoSynch.Checked)
				textBoxSynchPeriod.Enabled = true;
			else
				textBoxSynchPeriod.Enabled = false;
		}

		private void menuItemCancel_Click(object sender, System.EventArgs e)
		{
			this.buttonCancel_Click(null, null);
		}

		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			this.buttonSave_Click(null, null);
		}

		/// <summary>
		/// Only success is reported here; a non-positive result without an exception shows nothing.
		/// </summary>
		private void buttonTest_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			if(this.checkAdminLogin() > 0)
			{
				MessageBox.Show("Test connection succedded.");
			}

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Rewrites the typed server through DAWebService.FormatServiceUrlForRegistry when focus
		/// leaves the box; if that throws, the text stays as typed.
		/// </summary>
		private void textBoxServer_LostFocus(object sender, System.EventArgs e)
		{
			try
			{
				textBoxServer.Text = DAWebService.FormatServiceUrlForRegistry(textBoxServer.Text.Trim());
			}
			catch
			{
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
			// Clears the global reference even when the form is disposed without going through
			// Save or Cancel.
			if(GlobalData.SettingsForm != null)
			{
				GlobalData.SettingsForm = null;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenuOptions = new System.Windows.Forms.MainMenu();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.textBoxServer = new System.Windows.Forms.TextBox();
			this.labelServer = new System.Windows.Forms.Label();
			this.labelMminutes = new System.Windows.Forms.Label();
			this.textBoxSynchPeriod = new System.Windows.Forms.TextBox();
			this.labelSynch = new System.Windows.Forms.Label();
			this.checkBoxEnableAutoSynch = new System.Windows.Forms.CheckBox();
			this.textBoxNumOfColumnsInMiniView = new System.Windows.Forms.TextBox();
			this.labelNoOfColumns = new System.Windows.Forms.Label();
			this.textBoxAdminPassword = new System.Windows.Forms.TextBox();
			this.lblAdminPassword = new System.Windows.Forms.Label();
			this.textBoxAdminUsername = new System.Windows.Forms.TextBox();
			this.lblAdminUsername = new System.Windows.Forms.Label();
			this.buttonTest = new System.Windows.Forms.Button();
			this.labelSeconds = new System.Windows.Forms.Label();
			this.textBoxConnectionCheckPeriod = new System.Windows.Forms.TextBox();
			this.labelConnectionCheck = new System.Windows.Forms.Label();
			this.chkIncludeGuests = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// mainMenuOptions
			// 
			this.mainMenuOptions.MenuItems.Add(this.menuItemSave);
			this.mainMenuOptions.MenuItems.Add(this.menuItemCancel);
			// 
			// menuItemSave
			// 
			this.menuItemSave.Text = "Save";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// textBoxServer
			// 
			this.textBoxServer.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxServer.Location = new System.Drawing.Point(66, 11);
			this.textBoxServer.Name = "textBoxServer";
			this.textBoxServer.Size = new System.Drawing.Size(170, 21);
			this.textBoxServer.TabIndex = 0;
			this.textBoxServer.LostFocus += new System.EventHandler(this.textBoxServer_LostFocus);
			// 
			// labelServer
			// 
			this.labelServer.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelServer.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelServer.Location = new System.Drawing.Point(2, 11);
			this.labelServer.Name = "labelServer";
			this.labelServer.Size = new System.Drawing.Size(55, 20);
			this.labelServer.Text = "Server";
			// 
			// labelMminutes
			// 
			this.labelMminutes.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelMminutes.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelMminutes.Location = new System.Drawing.Point(190, 148);
			this.labelMminutes.Name = "labelMminutes";
			this.labelMminutes.Size = new System.Drawing.Size(46, 16);
			this.labelMminutes.Text = "Minutes";
			// 
			// textBoxSynchPeriod
			// 
			this.textBoxSynchPeriod.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxSynchPeriod.Location = new System.Drawing.Point(115, 146);
			this.textBoxSynchPeriod.Name = "textBoxSynchPeriod";
			this.textBoxSynchPeriod.Size = new System.Drawing.Size(65, 21);
			this.textBoxSynchPeriod.TabIndex = 5;
			// 
			// labelSynch
			// 
			this.labelSynch.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelSynch.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelSynch.Location = new System.Drawing.Point(2, 142);
			this.labelSynch.Name = "labelSynch";
			this.labelSynch.Size = new System.Drawing.Size(88, 28);
			this.labelSynch.Text = "Synchronize data every:";
			// 
			// checkBoxEnableAutoSynch
			// 
			this.checkBoxEnableAutoSynch.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.checkBoxEnableAutoSynch.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.checkBoxEnableAutoSynch.Location = new System.Drawing.Point(2, 118);
			this.checkBoxEnableAutoSynch.Name = "checkBoxEnableAutoSynch";
			this.checkBoxEnableAutoSynch.Size = new System.Drawing.Size(196, 20);
			this.checkBoxEnableAutoSynch.TabIndex = 4;
			this.checkBoxEnableAutoSynch.Text = "Enable automatic synchronization";
			this.checkBoxEnableAutoSynch.CheckStateChanged += new System.EventHandler(this.checkBoxEnableAutoSynch_CheckStateChanged);
			// 
			// textBoxNumOfColumnsInMiniView
			// 
			this.textBoxNumOfColumnsInMiniView.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxNumOfColumnsInMiniView.Location = new System.Drawing.Point(115, 179);
			this.textBoxNumOfColumnsInMiniView.Name = "textBoxNumOfColumnsInMiniView";
			this.textBoxNumOfColumnsInMiniView.Size = new System.Drawing.Size(65, 21);
			this.textBoxNumOfColumnsInMiniView.TabIndex = 6;
			// 
			// labelNoOfColumns
			// 
			this.labelNoOfColumns.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelNoOfColumns.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelNoOfColumns.Location = new System.Drawing.Point(2, 175);
			this.labelNoOfColumns.Name = "labelNoOfColumns";
			this.labelNoOfColumns.Size = new System.Drawing.Size(104, 28);
			this.labelNoOfColumns.Text = "Number of columns in Mini view:";
			// 
			// textBoxAdminPassword
			// 
			this.textBoxAdminPassword.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxAdminPassword.Location = new System.Drawing.Point(66, 65);
			this.textBoxAdminPassword.Name = "textBoxAdminPassword";
			this.textBoxAdminPassword.PasswordChar = '*';
			this.textBoxAdminPassword.Size = new System.Drawing.Size(170, 21);
			this.textBoxAdminPassword.TabIndex = 2;
			// 
			// lblAdminPassword
			// 
			this.lblAdminPassword.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblAdminPassword.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lblAdminPassword.Location = new System.Drawing.Point(2, 65);
			this.lblAdminPassword.Name = "lblAdminPassword";
			this.lblAdminPassword.Size = new System.Drawing.Size(55, 20);
			this.lblAdminPassword.Text = "Password";
			// 
			// textBoxAdminUsername
			// 
			this.textBoxAdminUsername.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxAdminUsername.Location = new System.Drawing.Point(66, 38);
			this.textBoxAdminUsername.Name = "textBoxAdminUsername";
			this.textBoxAdminUsername.Size = new System.Drawing.Size(170, 21);
			this.textBoxAdminUsername.TabIndex = 1;
			// 
			// lblAdminUsername
			// 
			this.lblAdminUsername.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblAdminUsername.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lblAdminUsername.Location = new System.Drawing.Point(2, 38);
			this.lblAdminUsername.Name = "lblAdminUsername";
			this.lblAdminUsername.Size = new System.Drawing.Size(55, 20);
			this.lblAdminUsername.Text = "Username";
			// 
			// buttonTest
			// 
			this.buttonTest.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.buttonTest.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.buttonTest.Location = new System.Drawing.Point(176, 92);
			this.buttonTest.Name = "buttonTest";
			this.buttonTest.Size = new System.Drawing.Size(60, 20);
			this.buttonTest.TabIndex = 3;
			this.buttonTest.Text = "Test";
			this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
			// 
			// labelSeconds
			// 
			this.labelSeconds.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelSeconds.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelSeconds.Location = new System.Drawing.Point(190, 213);
			this.labelSeconds.Name = "labelSeconds";
			this.labelSeconds.Size = new System.Drawing.Size(46, 16);
			this.labelSeconds.Text = "Seconds";
			// 
			// textBoxConnectionCheckPeriod
			// 
			this.textBoxConnectionCheckPeriod.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxConnectionCheckPeriod.Location = new System.Drawing.Point(115, 211);
			this.textBoxConnectionCheckPeriod.Name = "textBoxConnectionCheckPeriod";
			this.textBoxConnectionCheckPeriod.Size = new System.Drawing.Size(65, 21);
			this.textBoxConnectionCheckPeriod.TabIndex = 7;
			// 
			// labelConnectionCheck
			// 
			this.labelConnectionCheck.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelConnectionCheck.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelConnectionCheck.Location = new System.Drawing.Point(2, 213);
			this.labelConnectionCheck.Name = "labelConnectionCheck";
			this.labelConnectionCheck.Size = new System.Drawing.Size(107, 16);
			this.labelConnectionCheck.Text = "Reconnect after:";
			// 
			// chkIncludeGuests
			// 
			this.chkIncludeGuests.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.chkIncludeGuests.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.chkIncludeGuests.Location = new System.Drawing.Point(2, 242);
			this.chkIncludeGuests.Name = "chkIncludeGuests";
			this.chkIncludeGuests.Size = new System.Drawing.Size(196, 20);
			this.chkIncludeGuests.TabIndex = 8;
			this.chkIncludeGuests.Text = "Include Guest Users";
			// 
			// serverSettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.chkIncludeGuests);
			this.Controls.Add(this.labelSeconds);
			this.Controls.Add(this.textBoxConnectionCheckPeriod);
			this.Controls.Add(this.labelConnectionCheck);
			this.Controls.Add(this.buttonTest);
			this.Controls.Add(this.textBoxAdminPassword);
			this.Controls.Add(this.lblAdminPassword);
			this.Controls.Add(this.textBoxAdminUsername);
			this.Controls.Add(this.lblAdminUsername);
			this.Controls.Add(this.textBoxNumOfColumnsInMiniView);
			this.Controls.Add(this.labelNoOfColumns);
			this.Controls.Add(this.labelMminutes);
			this.Controls.Add(this.textBoxSynchPeriod);
			this.Controls.Add(this.labelSynch);
			this.Controls.Add(this.checkBoxEnableAutoSynch);
			this.Controls.Add(this.textBoxServer);
			this.Controls.Add(this.labelServer);
			this.Menu = this.mainMenuOptions;
			this.Name = "serverSettingsForm";
			this.Text = "Settings";
			this.Load += new System.EventHandler(this.serverSettingsForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
