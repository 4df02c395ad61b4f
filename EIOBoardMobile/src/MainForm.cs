using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Microsoft.Win32;
using DAEIOBoardMobile;
using System.Data.SqlServerCe;
using EIOBoardMobile;

namespace EIOBoardMobile
{
	/// <summary>
	/// Main Form
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		#region Fields (13) 

		private System.ComponentModel.IContainer components;
		// Required designer variable.
		private MainMenu mainMenu1;
		private PictureBox pictureBoxEIOBoardLogo;
		private PictureBox pictureBoxSytaria;
		private MenuItem menuItemOptions;
		private MenuItem menuItemStatusBoard;
		private MenuItem menuItemAppSettings;
		private Label labelVersion;
		private Label labelVersionNum;
		private Button buttonSettings;
		private Button buttonStatusBoard;
		private MenuItem menuItemExit;
		private Label labelLastSynch;
		private MenuItem menuItemRegister;

		#endregion Fields 

		#region Constructors (2) 

		/// <summary>
		/// Class C'tor
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			InitCurrentVersion();
			
			//mark the database file as writeable
			DataAccess.MakeDatabseFileWritable();
        }

		#endregion Constructors 

		#region Methods (15) 

		// Public Methods (4) 

		/// <summary>
		/// Retrieve the current application version
		/// </summary>
		public void InitCurrentVersion()
		{
			try
			{
				// Get the executing assembly's version info.
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.Version ver = assembly.GetName().Version;
                labelVersionNum.Text = ver.ToString(3);
			}
			catch (Exception er)
			{
			}

		}

        /// <summary>
        /// Define last synchronisation date's label text
        /// </summary>
        /// <param name="date">Args are the date of last synchronisation</param>
        public void RefreshLastSyncLabel(string date)
        {
            labelLastSynch.Text = "";

            if (!string.IsNullOrEmpty(date))
            {
                labelLastSynch.Text = date;
            }
            else
            {
                labelLastSynch.Text = "";
            }
        }


		// Private Methods (10) 

		/// <summary>
		/// Release the resources and exit the application once the form is closed
		/// </summary>
		private void MainForm_Closed(object sender, EventArgs e)
		{
			MainForm_Closing(null, null);
			Application.Exit();
		}

		/// <summary>
		/// Respond to close button on form top menu
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//try to close (dispose) the connection to the database, to enable subsequent synchronisation
			try
			{
				if (DataAccess.myConn.State != ConnectionState.Closed)
				{
					DataAccess.myConn.Close();
					DataAccess.myConn.Dispose();
				}
			}
			catch
			{ }

			//make sure to dispose all forms
			if (GlobalData.StatusForm != null)
			{
				GlobalData.StatusForm.Dispose();
				GlobalData.StatusForm = null;
			}
			if (GlobalData.SettingsForm != null)
			{
				GlobalData.SettingsForm.Dispose();
				GlobalData.SettingsForm = null;
			}
			if (GlobalData.UserDetailsForm != null)
			{
				GlobalData.UserDetailsForm.Dispose();
				GlobalData.UserDetailsForm = null;
			}

		}

		/// <summary>
		/// Close and Exit the procedures of this form.
		/// </summary>
		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			MainForm_Closing(null, null);
			//closing the procedures of this form.
			Application.Exit();
		}

		/// <summary>
		/// Respond to the "load" event of the current form, showing the main form
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

            //open the connection to the database
            if (DataAccess.myConn.State != ConnectionState.Open)
            {
                DataAccess.myConn.Open();
            };                       

			//check registration
			if (!Activation.CheckRegisteredVersion())
			{
				using (RegistrationForm myRegForm = new RegistrationForm())
				{
					if (myRegForm.ShowDialog() == DialogResult.Cancel)
					{
						Application.Exit();
						return;
					}
				}
			}
			GlobalData.MainForm = this;

			labelLastSynch.Text = "";
			//load the status board only first time
			if (GlobalData.StatusForm == null)
			{
                GlobalData.StatusForm = new viewStatusForm();

				//if settings havent been configured yet - open the settings page
				if (DASettings.OrganizationSys == 0)
				{
					Cursor.Current = Cursors.Default;
					GlobalData.StatusForm = null;
					return;
				}

				//if settings havent been configured yet - disable requesting data
				if (DASettings.WebServiceAddress == "" || DASettings.AdminUserName == "")
				{
					Cursor.Current = Cursors.Default;
					GlobalData.StatusForm = null;
					return;
				}
				DAWebService.URL = DASettings.WebServiceAddress;

				GlobalData.StatusForm.OrganizationSys = DASettings.OrganizationSys;
				GlobalData.StatusForm.UseAutoSynch = DASettings.UseAutoSynch;
				GlobalData.StatusForm.IncludeGuests = DASettings.ShowGuests;
				GlobalData.StatusForm.AutoSynchPeriodInMinutes = DASettings.AutoSynchPeriod;
				GlobalData.StatusForm.NumOfColumnsInMiniView= DASettings.NumOfColumnsInMiniView;
				GlobalData.StatusForm.ConnectionCheckPeriodInSeconds = DASettings.ConnectionCheckPeriod;

				//set time of last synch
				if (DASettings.LastSynchDate != "")
				{
					labelLastSynch.Text = "Last Sync: " + DASettings.LastSynchDate;
				}
				else
				{
					labelLastSynch.Text = "";
				}

				if (DASettings.WebServiceAddress != "" && DASettings.AdminUserName != "" && DASettings.OrganizationSys > 0)
				{
					GlobalData.StatusForm.Show();
					
					//retrieve server's timezone offset
					Functions.ServerTimeZoneOffset = new TimeSpan(0, Convert.ToInt32(Registry.GetValue(Functions.EBRegistryKey, "ServerTimeZoneOffset", 0)), 0);
				}
				else
				{
					Cursor.Current = Cursors.Default;
					GlobalData.StatusForm = null;
					return;
				}
			}
			else
			{
				//set time of last synch
				if (DASettings.LastSynchDate != "")
				{
					labelLastSynch.Text = "Last Sync: " + DASettings.LastSynchDate;
				}
				else
				{
					labelLastSynch.Text = "";
				}
			}
						
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Show the status board form
		/// </summary>
		private void menuItemStatusBoard_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			//if settings havent been configured yet - force opening the settings page
			if (DASettings.WebServiceAddress == "" || DASettings.AdminUserName== "")
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Application settings are not configured yet.");
				return;
			}
			DAWebService.URL = DASettings.WebServiceAddress;

			if (GlobalData.StatusForm == null)
			{
				GlobalData.StatusForm = new viewStatusForm();
			}
			GlobalData.StatusForm.OrganizationSys = DASettings.OrganizationSys;
			GlobalData.StatusForm.UseAutoSynch = DASettings.UseAutoSynch;
			GlobalData.StatusForm.IncludeGuests = DASettings.ShowGuests;
			GlobalData.StatusForm.AutoSynchPeriodInMinutes = DASettings.AutoSynchPeriod;
			GlobalData.StatusForm.NumOfColumnsInMiniView = DASettings.NumOfColumnsInMiniView;
			GlobalData.StatusForm.ConnectionCheckPeriodInSeconds = DASettings.ConnectionCheckPeriod;
			GlobalData.StatusForm.LastRefreshDateStr = DASettings.LastSynchDate;
			
			if (DASettings.WebServiceAddress != "" && DASettings.AdminUserName != "" && DASettings.OrganizationSys > 0)
			{
				GlobalData.StatusForm.Show();
				GlobalData.StatusForm.Activate();
            }
            else
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Application settings are not configured yet.");
                return;
            }
			
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Show the application settings form
		/// </summary>
		private void menuItemAppSettings_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			if (GlobalData.SettingsForm == null)
			{
				//opened from the Options in the menu, ask for no periodic refresh
				GlobalData.SettingsForm = new serverSettingsForm(null);
			}
			else
			{
				 GlobalData.SettingsForm.LoadData();
			}
			
			GlobalData.SettingsForm.Show();
			GlobalData.SettingsForm.Activate();

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Respond to the "resize" event of the current form
		/// </summary>
		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			pictureBoxEIOBoardLogo.Width = this.Width;
			pictureBoxSytaria.Width = this.Width;
		}

        /// <summary>
        /// Respond to the "register" event of the current form
        /// </summary>
        private void menuItemRegister_Click(object sender, System.EventArgs e)
        {
            using (RegistrationForm myRegForm = new RegistrationForm())
            {
                myRegForm.ShowDialog();
            }
        }

		#region Dispose and initialize (2) 

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (GlobalData.StatusForm != null)
			{
				GlobalData.StatusForm.Dispose();
				GlobalData.StatusForm = null;
			}
			if (GlobalData.SettingsForm != null)
			{
				GlobalData.SettingsForm.Dispose();
				GlobalData.SettingsForm = null;
			}
			if (GlobalData.UserDetailsForm != null)
			{
				GlobalData.UserDetailsForm.Dispose();
				GlobalData.UserDetailsForm = null;
			}

			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			if (GlobalData.MainForm != null)
			{
				GlobalData.MainForm = null;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemStatusBoard = new System.Windows.Forms.MenuItem();
            this.menuItemAppSettings = new System.Windows.Forms.MenuItem();
            this.menuItemRegister = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.pictureBoxEIOBoardLogo = new System.Windows.Forms.PictureBox();
            this.pictureBoxSytaria = new System.Windows.Forms.PictureBox();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelVersionNum = new System.Windows.Forms.Label();
            this.buttonSettings = new System.Windows.Forms.Button();
            this.buttonStatusBoard = new System.Windows.Forms.Button();
            this.labelLastSynch = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemStatusBoard);
            this.menuItemOptions.MenuItems.Add(this.menuItemAppSettings);
            this.menuItemOptions.MenuItems.Add(this.menuItemRegister);
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemStatusBoard
            // 
            this.menuItemStatusBoard.Text = "Status Board";
            this.menuItemStatusBoard.Click += new System.EventHandler(this.menuItemStatusBoard_Click);
            // 
            // menuItemAppSettings
            // 
            this.menuItemAppSettings.Text = "Settings";
            this.menuItemAppSettings.Click += new System.EventHandler(this.menuItemAppSettings_Click);
            // 
            // menuItemRegister
            // 
            this.menuItemRegister.Text = "Register";
            this.menuItemRegister.Click += new System.EventHandler(this.menuItemRegister_Click);
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // pictureBoxEIOBoardLogo
            // 
            this.pictureBoxEIOBoardLogo.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pictureBoxEIOBoardLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxEIOBoardLogo.Image")));
            this.pictureBoxEIOBoardLogo.Location = new System.Drawing.Point(0, 7);
            this.pictureBoxEIOBoardLogo.Name = "pictureBoxEIOBoardLogo";
            this.pictureBoxEIOBoardLogo.Size = new System.Drawing.Size(240, 55);
            this.pictureBoxEIOBoardLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
         
            // 
            // pictureBoxSytaria
            // 
            this.pictureBoxSytaria.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pictureBoxSytaria.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSytaria.Image")));
            this.pictureBoxSytaria.Location = new System.Drawing.Point(0, 202);
            this.pictureBoxSytaria.Name = "pictureBoxSytaria";
            this.pictureBoxSytaria.Size = new System.Drawing.Size(240,48);
            this.pictureBoxSytaria.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            
         
            // 
            // labelVersion
            // 
            this.labelVersion.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelVersion.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelVersion.Location = new System.Drawing.Point(74, 181);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(60, 20);
            this.labelVersion.Text = "Version:";
         
            // 
            // labelVersionNum
            // 
            this.labelVersionNum.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelVersionNum.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelVersionNum.Location = new System.Drawing.Point(128, 181);
            this.labelVersionNum.Name = "labelVersionNum";
            this.labelVersionNum.Size = new System.Drawing.Size(38, 20);
            this.labelVersionNum.Text = "7.0.0"; 
            // 
            // buttonSettings
            // 
            this.buttonSettings.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonSettings.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.buttonSettings.Location = new System.Drawing.Point(30, 87);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(72, 20);
            this.buttonSettings.TabIndex = 4;
            this.buttonSettings.Text = "Settings";
            this.buttonSettings.Click += new System.EventHandler(this.menuItemAppSettings_Click);
            // 
            // buttonStatusBoard
            // 
            this.buttonStatusBoard.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonStatusBoard.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.buttonStatusBoard.Location = new System.Drawing.Point(122, 87);
            this.buttonStatusBoard.Name = "buttonStatusBoard";
            this.buttonStatusBoard.Size = new System.Drawing.Size(88, 20);
            this.buttonStatusBoard.TabIndex = 5;
            this.buttonStatusBoard.Text = "Status Board";
            this.buttonStatusBoard.Click += new System.EventHandler(this.menuItemStatusBoard_Click);
            // 
            // labelLastSynch
            // 
            this.labelLastSynch.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelLastSynch.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelLastSynch.Location = new System.Drawing.Point(30, 127);
            this.labelLastSynch.Name = "labelLastSynch";
            this.labelLastSynch.Size = new System.Drawing.Size(180, 34);
            this.labelLastSynch.Text = "Last synchronized at:  14/10/2008 12:00:00";
            this.labelLastSynch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.labelLastSynch);
            this.Controls.Add(this.buttonStatusBoard);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.labelVersionNum);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.pictureBoxSytaria);
            this.Controls.Add(this.pictureBoxEIOBoardLogo);
            this.Menu = this.mainMenu1;
            this.Name = "MainForm";
            this.Text = "EIOBoard Mobile";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Closed += new System.EventHandler(this.MainForm_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.ResumeLayout(false);

		}
		#endregion

		#endregion Dispose and initialize 


		#endregion Methods 
	}
}
