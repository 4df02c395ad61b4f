/*
 * Shows every user's status in a grid that can switch between a full view (one user per row,
 * sortable by header) and a mini view (several names packed into each row), and keeps that data in
 * step with a server. Three form timers share the status label: timerDetectConnection polls the
 * Connected check, timerSynch counts down to an automatic synchronization, and timerUpdateSyncText
 * shows which table is being synchronized. Synchronizing starts a background thread. ReloadData
 * then rebuilds AllUsersStatusDS, redraws the current view and re-arms the timers. Tapping a cell
 * fills the shared user-details form from AllUsersStatusDS and shows it.
 */
using System; 
using System.ComponentModel; 
using System.Data;
using System.Drawing; 
using System.Text; 
using System.Threading;  
using System.Windows.Forms; 
using System.Data.SqlServerCe; 
using DAEIOBoardMobile;  
using AdvancedDataGridColumnStyle; 
using ColumnStyle = AdvancedDataGridColumnStyle.ColumnStyle;

namespace EIOBoardMobile
{
    /// <summary>
    /// Is the form that lists user statuses; its menu, timers and grid all work on the
    /// AllUsersStatusDS data set and the labelLastSynch label.
    /// </summary>
    public class viewStatusForm : Form
    {
        /// <summary>
        /// Signature for a callback that reports whether a synchronization succeeded; DelMethod
        /// holds one pointing at ReloadData.
        /// </summary>
        public delegate void delegateMethod(Boolean result);              

        private IContainer components = null;
        private MainMenu mainMenu1;
        /// <summary>
        /// Grid bound either to the first table of AllUsersStatusDS (full view) or to a table built
        /// in ShowMiniView (mini view).
        /// </summary>
        private System.Windows.Forms.DataGrid dgvUserStatuses;
        private MenuItem menuItemOptions;
        /// <summary>
        /// Its text names the view the user can switch to, not the one on screen: "Mini view" means
        /// the full view is shown and "Full view" means the mini view is shown. Several methods
        /// read this text to find the current view.
        /// </summary>
        private MenuItem menuItemOtherView;        
        /// <summary>
        /// Ticks once a second while the auto-sync countdown runs; each tick turns it off and
        /// re-enables it only when more seconds remain.
        /// </summary>
        private System.Windows.Forms.Timer timerSynch; 
        private MenuItem menuItemSynchronize;
        /// <summary>
        /// Docked at the bottom and shared by all three timers, the Load code and the sync code.
        /// Its text ("Connected", "Disconnected", "Synchronizing") is also read back to decide what
        /// to write next.
        /// </summary>
        private Label labelLastSynch;
        private MenuItem menuItemAppSettings;
        private MenuItem menuItemExit;
        /// <summary>
        /// Polls the Connected check, turning itself off at the start of each tick and back on only
        /// while polling should go on.
        /// </summary>
        private System.Windows.Forms.Timer timerDetectConnection;
        /// <summary>
        /// Runs every 50 ms during a synchronization to copy the current table name into the label.
        /// </summary>
        private System.Windows.Forms.Timer timerUpdateSyncText;
        private MenuItem menuItemMainScreen;
        /// <summary>
        /// Table style last built by one of the two Create methods; ShowFullView and ShowMiniView
        /// add it to the grid after building it.
        /// </summary>
        private DataGridTableStyle DGStyle;
        /// <summary>
        /// Holds the users and statuses loaded by DataAccess.GetAllUsersStatuses; its first table
        /// feeds the full view, the mini view and every lookup made on a cell tap.
        /// </summary>
        private DataSet AllUsersStatusDS;
        /// <summary>
        /// Set to ReloadData when the form loads, so code that gets this form can report a
        /// synchronization result.
        /// </summary>
        public delegateMethod DelMethod;
        //------------------------   
        private int _organizationSys;
        /// <summary>
        /// Chooses between the auto-sync countdown (true) and connection polling only (false).
        /// </summary>
        private bool _useAutoSynch;
        private bool _includeGuests;
        /// <summary>
        /// Text of the last successful sync time; empty or null means no sync has happened yet, and
        /// the label messages change to match.
        /// </summary>
        private string _lastRefreshDateStr;
        private int _autoSynchPeriodInMinutes;
        private int _numOfColumnsInMiniView;
        private int _connectionCheckPeriodInSeconds;
        /// <summary>
        /// Sort clause passed to GetAllUsersStatuses, as a column name followed by ASC or DESC;
        /// header clicks in the full view rebuild it.
        /// </summary>
        private string _sortColName;
        
        /// <summary>
        /// Seconds left before the next auto-sync; timerSynch lowers it by one each second. 600 is
        /// the value for a 10-minute period (10 × 60).
        /// </summary>
        private int timerCounter = 600;
        
        public viewStatusForm()
        {
            InitializeComponent(); 
        }

        /// <summary>
        /// Releases the designer components first and then clears GlobalData.StatusForm, so later
        /// code sees no live status form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {           
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);

            if (GlobalData.StatusForm != null)
            {
                GlobalData.StatusForm = null;
            }
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemOtherView = new System.Windows.Forms.MenuItem();
            this.menuItemAppSettings = new System.Windows.Forms.MenuItem();
            this.menuItemMainScreen = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemSynchronize = new System.Windows.Forms.MenuItem();
            this.dgvUserStatuses = new System.Windows.Forms.DataGrid();
            this.timerSynch = new System.Windows.Forms.Timer();
            this.labelLastSynch = new System.Windows.Forms.Label();
            this.timerDetectConnection = new System.Windows.Forms.Timer();
            this.timerUpdateSyncText = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            this.mainMenu1.MenuItems.Add(this.menuItemSynchronize);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemOtherView);
            this.menuItemOptions.MenuItems.Add(this.menuItemAppSettings);
            this.menuItemOptions.MenuItems.Add(this.menuItemMainScreen);
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            this.menuItemOptions.Text = "Options"; 
            // 
            // menuItemOtherView
            // 
            this.menuItemOtherView.Text = "Mini view";
            this.menuItemOtherView.Click += new System.EventHandler(this.menuItemOtherView_Click);             
            // 
            // menuItemAppSettings
            // 
            this.menuItemAppSettings.Text = "Settings";
            this.menuItemAppSettings.Click += new System.EventHandler(this.menuItemAppSettings_Click);             
            // 
            // menuItemMainScreen
            // 
            this.menuItemMainScreen.Text = "Main Screen";
            this.menuItemMainScreen.Click += new System.EventHandler(this.menuItemMainScreen_Click);             
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click); 
             
           // 
            // menuItemSynch
            // 
            this.menuItemSynchronize.Text = "Synchronize";
            this.menuItemSynchronize.Click += new System.EventHandler(this.menuItemSynchronize_Click);             
            // 
            // dataGridUserStatuses
            //
            this.dgvUserStatuses.BackgroundColor = Color.White;  
            this.dgvUserStatuses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvUserStatuses.Location = new System.Drawing.Point(0, 0);
            this.dgvUserStatuses.Name = "dgvUserStatuses"; 
            this.dgvUserStatuses.RowHeadersVisible = false;             
            this.dgvUserStatuses.Size = new System.Drawing.Size(240, 242);
            this.dgvUserStatuses.TabIndex = 2;
            this.dgvUserStatuses.MouseUp +=new MouseEventHandler(dgvUserStatuses_MouseUp);   
            //
            // timerSynch
            //             
            this.timerSynch.Interval = 1000; // 1 second interval 
            this.timerSynch.Tick += new EventHandler(timerSynch_Tick); 
            // 
            // labelLastSynch
            // 
            this.labelLastSynch.Dock = DockStyle.Bottom;  
            this.labelLastSynch.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelLastSynch.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelLastSynch.Location = new System.Drawing.Point(0, 248);
            this.labelLastSynch.Name = "labelLastSynch";
            this.labelLastSynch.Size = new System.Drawing.Size(240, 20);
            this.labelLastSynch.TextAlign = System.Drawing.ContentAlignment.TopCenter; 
            // 
            // timerDetectConnection
            //             
            this.timerDetectConnection.Interval = 3000;
            this.timerDetectConnection.Tick += new EventHandler(timerDetectConnection_Tick);             
            // 
            // timerUpdateSyncText
            //             
            this.timerUpdateSyncText.Interval = 50; 
            this.timerUpdateSyncText.Tick += new EventHandler(timerUpdateSyncText_Tick); 
            // 
            // viewStatusForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false; 
            this.Controls.Add(this.labelLastSynch); 
            this.Controls.Add(this.dgvUserStatuses); 
            this.Menu = this.mainMenu1; 
            this.Name = "viewStatusForm";
            this.Text = "User Statuses";
            this.Load += new System.EventHandler(this.viewStatusForm_Load);
            this.Closing += new CancelEventHandler(viewStatusForm_Closing);
            this.Resize += new EventHandler(viewStatusForm_Resize); 
            this.ResumeLayout(false);
        }
        #endregion

        ////////////////-------Properties--------///////////////  
        public int OrganizationSys
        {
            // Organization key passed to GetAllUsersStatuses whenever the data is reloaded.
            get
            { return _organizationSys; }
            set
            { _organizationSys = value; }
        }
        
        public bool UseAutoSynch
        {
            get
            { return _useAutoSynch; }
            set
            { _useAutoSynch = value; }
        }

        public bool IncludeGuests
        {
            get
            { return _includeGuests; }
            set
            { _includeGuests = value; }
        }

        /// <summary>
        /// Setting it also rewrites the label, but only when the label already shows a Connected or
        /// Disconnected message; a countdown or "Synchronizing" text is left alone.
        /// </summary>
        public string LastRefreshDateStr
        {
            get
            { return _lastRefreshDateStr; }
            set
            {
                _lastRefreshDateStr = value;

                // The match is case-sensitive, so "Disconnected" does not contain "Connected" and
                // each message keeps its own prefix.
                if (labelLastSynch.Text.IndexOf("Connected") != -1)
                {
                    labelLastSynch.Text = "Connected-Last Sync: " + LastRefreshDateStr;
                }
                else if (labelLastSynch.Text.IndexOf("Disconnected") != -1)
                {
                    labelLastSynch.Text = "Disconnected-Last Sync: " + LastRefreshDateStr;
                }
            }
        }

        /// <summary>
        /// Number of users placed side by side in one mini-view row; ShowMiniView and
        /// CreateDataGridStyleForMiniView both read it.
        /// </summary>
        public int NumOfColumnsInMiniView
        {
            get
            { return _numOfColumnsInMiniView; }
            set
            { _numOfColumnsInMiniView = value; }
        }

        /// <summary>
        /// Length of the auto-sync period in minutes; it is turned into seconds (× 60) each time
        /// timerCounter is reset.
        /// </summary>
        public int AutoSynchPeriodInMinutes
        {
            get
            { return _autoSynchPeriodInMinutes; }
            set
            { _autoSynchPeriodInMinutes = value; }
        }

        /// <summary>
        /// The setter converts seconds to milliseconds and applies the value to the polling timer
        /// at once, e.g. 3 becomes an interval of 3000.
        /// </summary>
        public int ConnectionCheckPeriodInSeconds
        {
            get
            { return _connectionCheckPeriodInSeconds; }
            set
            { 
                _connectionCheckPeriodInSeconds = value;
                
                if (timerDetectConnection != null )
                {
                    timerDetectConnection.Interval = value * 1000;                
                }
            }
        }

        public string SortColName
        {
            get
            { return _sortColName; }
            set
            { _sortColName = value; }
        }

        /// <summary>
        /// Lets other forms write status messages into this form's bottom label.
        /// </summary>
        public Label MSGLabel
        {
            get
            {
                return labelLastSynch; 
            }
        }
        ///////////////-------Overridden Methods--------///////////////  

        public void Init() {
           
        }

        /// <summary>
        /// Each read sends a one-row query through DAWebService, so every use costs a network round
        /// trip on the calling thread.
        /// </summary>
        public static Boolean Connected
        {
            get
            {
               // Any exception from the query or from the cleanup calls ends in the catch, so the
               // property returns false instead of throwing.
               try
                {
                    DataSet Ds = DAWebService.LoadSQLFromWeb(" SELECT TOP 1 * FROM Contacts "); 
                    // An empty table collection counts as disconnected even when the call itself
                    // succeeds.
                    if ((Ds == null) || (Ds.Tables.Count == 0))
                    {
                        Ds.Clear();
                        Ds.Dispose();
                        return false;
                    }

                    Ds.Clear();
                    Ds.Dispose();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets up the timers and loads the data. It runs when the form loads and again when a
        /// header tap changes the sort; in the second case the sender is the grid.
        /// </summary>
        public void viewStatusForm_Load(object sender, EventArgs e)
        {
            if (UseAutoSynch)
            {                
                // A re-run caused by a header sort passes the grid as sender, so the countdown
                // already running is not restarted.
                if (sender != dgvUserStatuses)
                { 
             
                    timerDetectConnection.Interval = ConnectionCheckPeriodInSeconds * 1000;
                    timerDetectConnection.Enabled = true; 
                
                    timerSynch.Interval = 1000;
                    timerCounter = AutoSynchPeriodInMinutes * 60;
                
                    // When the server can be reached the countdown takes over and polling stops;
                    // otherwise polling keeps running until timerDetectConnection_Tick finds a
                    // connection.
                    if(Connected)
                    {
                        timerSynch.Enabled = true;
                        timerDetectConnection.Enabled = false;
                    }
                }
            }
            else if (!UseAutoSynch)
            {              
                // Without auto-sync only polling runs, and the label is set straight away from the
                // connection state and from whether any sync has happened.
                timerDetectConnection.Interval = ConnectionCheckPeriodInSeconds * 1000;
                timerDetectConnection.Enabled = true; 

                timerSynch.Enabled = false;       
       
                if(!Connected)
                {
                    if(!string.IsNullOrEmpty(LastRefreshDateStr))
                        this.labelLastSynch.Text = "Disconnected-Last Sync: " + LastRefreshDateStr; 
                    else
                        labelLastSynch.Text = "Disconnected-Data not Refreshed yet"; 
                } 
                else
                { 
                    if(!string.IsNullOrEmpty(LastRefreshDateStr))
                        this.labelLastSynch.Text = "Connected-Last Sync: " + LastRefreshDateStr; 
                    else
                        labelLastSynch.Text = "Connected-Data not Refreshed yet";  
                } 
            }

            // create a data set to hold the data from the database            
            if (AllUsersStatusDS != null)
            {
                // The grid is detached before the old data set is cleared and disposed, so it
                // never stays bound to disposed data.
                dgvUserStatuses.DataSource = null;
                AllUsersStatusDS.Clear();
                AllUsersStatusDS.Dispose();
            }

            AllUsersStatusDS = new DataSet(); 
            // Loads using the current organization and sort, which is how a new SortColName from a
            // header tap takes effect.
            DataAccess.GetAllUsersStatuses(null, OrganizationSys, SortColName, AllUsersStatusDS);  

             // ReloadData re-enables the Synchronize item and restarts the timers after a
             // synchronization, so the path that ends a sync must reach it, for example through
             // DelMethod.
             DelMethod = new delegateMethod(ReloadData);

             // Every load shows the full view, even when the mini view was on screen before.
             ShowFullView();  

             // Called directly so the grid height fits the label before any real resize event
             // happens.
             viewStatusForm_Resize(null, null); 

            if (AllUsersStatusDS == null)
                AllUsersStatusDS = new DataSet();
        } 

        /// <summary>
        /// Builds the seven-column full-view style. Its MappingName "Users" must equal the bound
        /// table's TableName, or the DataGrid ignores the style.
        /// </summary>
        private void CreateDataGridStyleForFullView()
        {
            DGStyle = new DataGridTableStyle(); 
            DGStyle.MappingName = "Users";

            // Each column uses ColumnStyle from AdvancedDataGridColumnStyle; the full view passes
            // -1 and the mini view passes the users-per-row count.
            DataGridColumnStyle LastNameCol = new ColumnStyle(-1);
            LastNameCol.MappingName = "LastName";
            LastNameCol.HeaderText = "Last Name";
            LastNameCol.Width = 70;
            DGStyle.GridColumnStyles.Add(LastNameCol);

            DataGridColumnStyle FirstNameCol = new ColumnStyle(-1);
            FirstNameCol.MappingName = "FirstName";
            FirstNameCol.HeaderText = "First Name";
            FirstNameCol.Width = 70;
            DGStyle.GridColumnStyles.Add(FirstNameCol); 

            DataGridColumnStyle StatusCol = new ColumnStyle(-1);
            StatusCol.MappingName = "Status";
            StatusCol.HeaderText = "Status";
            StatusCol.Width = 90;
            DGStyle.GridColumnStyles.Add(StatusCol);

            DataGridColumnStyle DateReturnCol = new ColumnStyle(-1);
            DateReturnCol.MappingName = "DateReturning";
            DateReturnCol.HeaderText = "Returning";
            DateReturnCol.Width = 80;
            DGStyle.GridColumnStyles.Add(DateReturnCol);

            // The variable is reused for a second column; the first one stays in the style because
            // it was added on the line above.
            DateReturnCol = new ColumnStyle(-1);
            DateReturnCol.MappingName = "TimeReturning";
            DateReturnCol.HeaderText = "Time";
            DateReturnCol.Width = 80;
            DGStyle.GridColumnStyles.Add(DateReturnCol);

            DataGridColumnStyle CommentCol = new ColumnStyle(-1);
            CommentCol.MappingName = "Comment";
            CommentCol.HeaderText = "Comment";
            CommentCol.Width = 150;
            DGStyle.GridColumnStyles.Add(CommentCol);

            DataGridColumnStyle ExtCol = new ColumnStyle(-1);
            ExtCol.MappingName = "Ext";
            ExtCol.HeaderText = "Ext";
            ExtCol.Width = 50;
            DGStyle.GridColumnStyles.Add(ExtCol); 
        } 

        /// <summary>
        /// Maps only the UserNName columns, so the Color and ContactSys columns built in
        /// ShowMiniView are not displayed. The hidden ContactSys values are still read when a
        /// mini-view cell is tapped.
        /// </summary>
        private void CreateDataGridStyleForMiniView(DataSet Ds)
        { 
            DGStyle = new DataGridTableStyle();
            DGStyle.MappingName = "Users"; 
           
            // Runs from 1, matching the User1Name…UserNName names made in ShowMiniView.
            for (int i = 1; i <= NumOfColumnsInMiniView; i++)
            {
                DataGridColumnStyle NameCol = new ColumnStyle(NumOfColumnsInMiniView);
                string colName = string.Format("User{0}Name", i);
                NameCol.MappingName = colName;
                NameCol.Width = 120; 
                DGStyle.GridColumnStyles.Add(NameCol);               
            }    
        }

        /// <summary>
        /// Handles taps on the grid: in the full view a header tap re-sorts and a cell tap opens
        /// the user details, and in the mini view a cell tap opens the details of the user in that
        /// slot. Any exception is swallowed.
        /// </summary>
        private void dgvUserStatuses_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // While a synchronization runs the Synchronize item is disabled, and that also
                // blocks taps on the grid.
                if (!menuItemSynchronize.Enabled)
                {
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;
                
                string colName;
                // The menu reads "mini view" while the full view is on screen, so this branch
                // handles the full view.
                if (this.menuItemOtherView.Text.ToLower() == "mini view")
                {
                    DataGrid.HitTestInfo htInfo;
                    htInfo = dgvUserStatuses.HitTest(e.X, e.Y);

                    if (htInfo.Type == DataGrid.HitTestType.ColumnHeader)
                    {
                        // With one row or none there is nothing to sort, so the tap does nothing.
                        if (((DataTable)dgvUserStatuses.DataSource).Rows.Count <= 1)
                        {
                            return;
                        }
                        Cursor.Current = Cursors.WaitCursor; 

                        // Finds the data column of the tapped header from the first table style,
                        // which is the one ShowFullView adds.
                        colName = dgvUserStatuses.TableStyles[0].GridColumnStyles[htInfo.Column].MappingName;

                        if (string.IsNullOrEmpty(SortColName))
                        {
                            SortColName = colName + " ASC";
                        }
                        else
                        {
                            // Tapping the column that is already sorted flips its direction;
                            // tapping any other column starts ascending. For example "LastName
                            // ASC" becomes "LastName DESC", and a tap on Status then gives "Status
                            // ASC".
                            if (SortColName.IndexOf(colName) > -1)
                            {
                                if (SortColName.IndexOf("ASC") > -1)
                                {
                                    SortColName = colName + " DESC"; 
                                }
                                else
                                {
                                    SortColName = colName + " ASC ";                                     
                                }
                            }
                            else
                            {
                                SortColName = colName + " ASC"; 
                            }
                        }
                        // Reloads through the Load handler with the grid as sender, so the new
                        // sort is sent to GetAllUsersStatuses without resetting the countdown.
                        viewStatusForm_Load(dgvUserStatuses, null); 
                        Cursor.Current = Cursors.Default;
                    }

                    if (htInfo.Type == DataGrid.HitTestType.Cell)
                    {
                        if (GlobalData.UserDetailsForm == null)
                        {
                            // One details form is shared through GlobalData and created on first
                            // use; later taps only refill it.
                            GlobalData.UserDetailsForm = new userDetailsForm();
                        }

                        // Identity, status and comment come from the tapped row of the bound
                        // table, which in the full view is the first table of AllUsersStatusDS.
                        GlobalData.UserDetailsForm.ContactSys =
                                  int.Parse(((DataTable)dgvUserStatuses.DataSource).Rows[htInfo.Row]["ContactSys"].ToString());
                        GlobalData.UserDetailsForm.UserSys =
                                  int.Parse(((DataTable)dgvUserStatuses.DataSource).Rows[htInfo.Row]["UserSys"].ToString());
                        GlobalData.UserDetailsForm.CurrentStatus =
                                  ((DataTable)dgvUserStatuses.DataSource).Rows[htInfo.Row]["Status"].ToString();

                        Object tempObject =
                                ((DataTable)dgvUserStatuses.DataSource).Rows[htInfo.Row]["Comment"];

                        // Removes the blue font tags so the details form gets plain text. A DBNull
                        // value is not null; its ToString gives an empty string, so it also ends
                        // up empty.
                        if (tempObject != null)
                        {
                            tempObject = (tempObject.ToString().Trim()).Replace("<font color=blue>", "");
                            tempObject = (tempObject.ToString().Trim()).Replace("</font>", "");
                        }
                        else
                        {
                            tempObject = "";
                        }

                        GlobalData.UserDetailsForm.Comment = tempObject.ToString();

                        try
                        {
                            //========================================
                            for (int i = 0; i < AllUsersStatusDS.Tables[0].Rows.Count; i++)
                            {
                                // The return date, time and status type are found by matching
                                // ContactSys in AllUsersStatusDS rather than read by grid row
                                // position.
                                int contact = int.Parse(AllUsersStatusDS.Tables[0].Rows[i]["ContactSys"].ToString());
                                if (contact == GlobalData.UserDetailsForm.ContactSys)
                                {
                                    GlobalData.UserDetailsForm.DateReturning = AllUsersStatusDS.Tables[0].Rows[i]["DateReturning"];
                                    GlobalData.UserDetailsForm.TimeReturning = AllUsersStatusDS.Tables[0].Rows[i]["TimeReturning"];
                                    GlobalData.UserDetailsForm.StatusTypeSys = AllUsersStatusDS.Tables[0].Rows[i]["StatusTypeSys"];
                                    break;
                                }
                            }
                            // DateUpdated goes through Functions.DateOffsetObj with false before
                            // being parsed; any failure in this block, including the lookup above,
                            // sets MinValue.
                            Object DateUpdated =
                                ((DataTable)dgvUserStatuses.DataSource).Rows[htInfo.Row]["DateUpdated"];
                            GlobalData.UserDetailsForm.DateUpdated =
                                      DateTime.Parse(Functions.DateOffsetObj(DateUpdated, false).ToString());
                        }
                        catch
                        {
                            GlobalData.UserDetailsForm.DateUpdated = DateTime.MinValue;
                        }
                        // Show and Activate come before LoadUserData, and all the properties are
                        // set before it, so it works on the values just assigned.
                        GlobalData.UserDetailsForm.Show();
                        GlobalData.UserDetailsForm.Activate();
                        GlobalData.UserDetailsForm.LoadUserData();
                    }
                }
                else // mini view
                {
                    DataGrid.HitTestInfo htInfo;
                    htInfo = dgvUserStatuses.HitTest(e.X, e.Y);

                    if (htInfo.Type == DataGrid.HitTestType.Cell)
                    {
                        try
                        {
                            // In the mini view each shown column c stands for the data columns 3c,
                            // 3c+1 and 3c+2 (name, colour, ContactSys). For example, a tap on the
                            // second shown column (c = 1) reads column 5, that slot's ContactSys.
                            int contactSys = int.Parse(((DataTable)dgvUserStatuses.DataSource).Rows[htInfo.Row][(htInfo.Column * 3) + 2].ToString());                             

                            // The mini-view table holds only names, colours and keys, so the
                            // details are looked up in the full data set by ContactSys.
                            if (AllUsersStatusDS != null && AllUsersStatusDS.Tables.Count > 0)
                            {
                                for (int i = 0; i < AllUsersStatusDS.Tables[0].Rows.Count; i++)
                                {
                                    int contact = int.Parse(AllUsersStatusDS.Tables[0].Rows[i]["ContactSys"].ToString());

                                    // Only the first matching contact is used; the break below
                                    // ends the search.
                                    if (contact == contactSys)
                                    {
                                        if (GlobalData.UserDetailsForm == null)
                                        {
                                            GlobalData.UserDetailsForm = new userDetailsForm();
                                        }

                                        GlobalData.UserDetailsForm.ContactSys =
                                          int.Parse(AllUsersStatusDS.Tables[0].Rows[i]["ContactSys"].ToString());
                                        GlobalData.UserDetailsForm.UserSys =
                                          int.Parse(AllUsersStatusDS.Tables[0].Rows[i]["UserSys"].ToString());
                                        GlobalData.UserDetailsForm.CurrentStatus =
                                          AllUsersStatusDS.Tables[0].Rows[i]["Status"].ToString();

                                        Object tempObject =
                                          AllUsersStatusDS.Tables[0].Rows[i]["Comment"];

                                        if (tempObject != null)
                                        {
                                            tempObject = ((tempObject.ToString().Trim()).Replace("<font color=blue>", ""));
                                            tempObject = ((tempObject.ToString().Trim()).Replace("</font>", ""));
                                        }
                                        else
                                        {
                                            tempObject = "";
                                        }

                                        GlobalData.UserDetailsForm.Comment = tempObject.ToString();

                                        try
                                        {
                                            //=============
                                            GlobalData.UserDetailsForm.DateReturning = AllUsersStatusDS.Tables[0].Rows[i]["DateReturning"];
                                            // Unlike the full-view path, every field here,
                                            // DateUpdated included, comes from the same
                                            // AllUsersStatusDS row.
                                            GlobalData.UserDetailsForm.TimeReturning = AllUsersStatusDS.Tables[0].Rows[i]["TimeReturning"];
                                            GlobalData.UserDetailsForm.StatusTypeSys = AllUsersStatusDS.Tables[0].Rows[i]["StatusTypeSys"];

                                            Object DateUpdated = AllUsersStatusDS.Tables[0].Rows[i]["DateUpdated"];

                                            GlobalData.UserDetailsForm.DateUpdated =
                                              DateTime.Parse(Functions.DateOffsetObj(DateUpdated, false).ToString());
                                        }
                                        catch
                                        {
                                            GlobalData.UserDetailsForm.DateUpdated = DateTime.MinValue;
                                        }

                                        GlobalData.UserDetailsForm.Show();
                                        GlobalData.UserDetailsForm.Activate();
                                        GlobalData.UserDetailsForm.LoadUserData();

                                        break;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // Blank padding cells in the last mini row cannot be parsed, so those taps end in
                // the empty catch above and open nothing.
                Cursor.Current = Cursors.Default;
            }
            catch (Exception exp)
            { }
        }

        /// <summary>
        /// Makes the grid fill the form above the bottom label with a 2-pixel gap, e.g. a form of
        /// 268 and a label of 20 give a grid of 246.
        /// </summary>
        private void viewStatusForm_Resize(object sender, EventArgs e)
        {
            dgvUserStatuses.Height = this.Height - this.labelLastSynch.Height - 2;           
        }

        /// <summary>
        /// Starts a synchronization when the server can be reached; otherwise it shows the
        /// disconnected message and goes back to polling.
        /// </summary>
        private void menuItemSynchronize_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (Connected)
                { 
                    // Disabling the item also blocks grid taps until ReloadData enables it again.
                    this.menuItemSynchronize.Enabled = false;
                    // Before synching, overide /set the local Offset with the current server offset 
                    object ServerOffset = DataAccess.GetServerTimeZoneOffset();
                    // The server offset is taken as minutes and negated, so a server value of 300
                    // gives a TimeSpan of -300 minutes (-5 hours).
                    Functions.ServerTimeZoneOffset = new TimeSpan(0, (Convert.ToInt32(ServerOffset) * -1), 0);

                    // Set to registry
                    Microsoft.Win32.Registry.SetValue(Functions.EBRegistryKey, "ServerTimeZoneOffset", (Convert.ToInt32(ServerOffset) * -1));

                    // Both the countdown and polling stop during the sync; only the 50 ms label
                    // timer runs.
                    this.timerSynch.Enabled = false; 
                    timerDetectConnection.Enabled = false; 

                    timerUpdateSyncText.Enabled = true;

                    // timerSynch_Tick and timerUpdateSyncText_Tick test for this word before
                    // changing the label.
                    this.labelLastSynch.Text = "Synchronizing";

                    // The sync runs on its own thread so the form stays responsive;
                    // timerUpdateSyncText shows its progress.
                    Thread syncThread = new Thread(new ThreadStart(Synchronize));
                    syncThread.Start();
                }
                else
                {
                    if(!string.IsNullOrEmpty(LastRefreshDateStr))
                        labelLastSynch.Text = "Disconnected-Last Sync: " + LastRefreshDateStr; 
                    else
                        labelLastSynch.Text = "Disconnected-Data not Refreshed yet"; 

                    timerDetectConnection.Enabled = true;
                }
            }
            catch (Exception exp)
            {
                // If setup throws, the item is enabled again and polling restarts, so the form
                // does not stay stuck.
                this.menuItemSynchronize.Enabled = true;
                timerDetectConnection.Enabled = true;
            }
        }

        /// <summary>
        /// Thread entry point: gives this form to a SynchronizationThread and runs its Synch method
        /// on the worker thread.
        /// </summary>
        private void Synchronize()
        { 
            SynchronizationThread threadObject = new SynchronizationThread(this); 
            threadObject.Synch(); 
        }

        /// <summary>
        /// Ends a synchronization. On success it reloads the data, redraws the view on screen and
        /// restarts the countdown or polling; on failure it shows an error and restarts polling.
        /// </summary>
        private void ReloadData(Boolean result)
        { 
            // Stops the progress timer first, so the "Synchronizing" text is no longer
            // overwritten.
            timerUpdateSyncText.Enabled = false;

            menuItemSynchronize.Enabled = true; 

            if (result)
            {
                if (AllUsersStatusDS != null)
                {
                    dgvUserStatuses.DataSource = null;
                    AllUsersStatusDS.Clear(); 
                    AllUsersStatusDS.Dispose(); 
                }

                AllUsersStatusDS = new DataSet(); 
                DataAccess.GetAllUsersStatuses(null, OrganizationSys, SortColName, AllUsersStatusDS); 

                // "full view" in the menu means the mini view is on screen, so the reload keeps
                // the view the user had.
                if (this.menuItemOtherView.Text.ToLower() == "full view")
                {
                    ShowMiniView();
                }
                else
                {
                    ShowFullView();
                }

                //========
                LastRefreshDateStr = DateTime.Now.ToShortDateString() + ' ' + DateTime.Now.ToShortTimeString();
                // Replaces the label outright, because the LastRefreshDateStr setter only rewrites
                // Connected or Disconnected messages. DASettings also keeps the same time.
                this.labelLastSynch.Text = "Last Sync: " + LastRefreshDateStr; 
                DASettings.LastSynchDate = LastRefreshDateStr;
                //=====================  
                try
                {
                    // An error from the main form's label update is ignored, so it never stops the
                    // timers below from being re-armed.
                    if (GlobalData.MainForm != null)
                    {
                        GlobalData.MainForm.RefreshLastSyncLabel(labelLastSynch.Text); 
                    }
                }
                catch
                {
                } 
                //=====================  
                if (UseAutoSynch)
                {
                    // Resets the countdown to the full period, e.g. 10 minutes gives 600
                    // one-second ticks.
                    timerSynch.Interval = 1000; 
                    timerCounter = AutoSynchPeriodInMinutes * 60;
                    timerSynch.Enabled = true;
                }
                else
                {
                    timerDetectConnection.Interval = ConnectionCheckPeriodInSeconds * 1000;                   
                    timerDetectConnection.Enabled = true;
                }    
            }
            else
            {
                // Shows the data-access error for 2 seconds and then the failure text for 1
                // second; without an error text only the failure text is shown, for 2 seconds.
                if (!string.IsNullOrEmpty(DataAccess.currentError))
                {
                    labelLastSynch.Text = DataAccess.currentError;
                    Thread.Sleep(2000);
                    labelLastSynch.Text = "Synchronization failed";
                    Thread.Sleep(1000);  
                }
                else
                {
                    labelLastSynch.Text = "Synchronization failed";
                    Thread.Sleep(2000);                    
                }
                // After a failure only polling restarts; the countdown comes back once a tick
                // finds a connection.
                timerDetectConnection.Interval = ConnectionCheckPeriodInSeconds * 1000;               
                timerDetectConnection.Enabled = true;
            }
        }


        /// <summary>
        /// Switches the grid to the view named in the menu text; the Show methods then change the
        /// text to name the other view.
        /// </summary>
        private void menuItemOtherView_Click(object sender, EventArgs e)
         {
            try
            {
                Cursor.Current = Cursors.WaitCursor; 

                if (menuItemOtherView.Text.ToLower() == "full view")
                {
                    ShowFullView();
                }
                else
                {
                    ShowMiniView();
                }

                Cursor.Current = Cursors.Default;
            }
            catch (Exception exp)
            { }
        }

        /// <summary>
        /// Binds the first table of AllUsersStatusDS with a new full-view style. The old styles are
        /// cleared before the new one is added, so only one style ever applies.
        /// </summary>
        private void ShowFullView()
        {
            // Show the full view
            CreateDataGridStyleForFullView();

            dgvUserStatuses.TableStyles.Clear();
            dgvUserStatuses.ColumnHeadersVisible = true;
            dgvUserStatuses.DataSource = AllUsersStatusDS.Tables[0];
            dgvUserStatuses.TableStyles.Add(DGStyle);                     
             
            // From now on the menu offers the mini view.
            menuItemOtherView.Text = "Mini view";      
        }

        /// <summary>
        /// Builds a new table that places NumOfColumnsInMiniView users in each row, as name, colour
        /// and ContactSys for each slot, and binds it with headers hidden.
        /// </summary>
        private void ShowMiniView()
        {
            // show the mini view
            dgvUserStatuses.DataSource = null;
            // If the data set does not hold exactly one table, the grid is left empty, though the
            // menu text still changes below.
            dgvUserStatuses.TableStyles.Clear();
            dgvUserStatuses.ColumnHeadersVisible = false;

            if (AllUsersStatusDS.Tables.Count == 1)
            {
                DataTable DT = new DataTable();

                //::::::::   CREATE THE TABLE      ::::::::::::// 
                for (int i = 1; i <= NumOfColumnsInMiniView; i++)
                {
                    // For each slot i, three columns are added in a fixed order (name, colour,
                    // ContactSys); the tap handler depends on that order when it computes 3c + 2.
                    string NameColName = string.Format("User{0}Name", i);
                    string ColorColName = string.Format("User{0}Color", i);
                    string ContactSysColName = string.Format("User{0}ContactSys", i);

                    DT.Columns.Add(NameColName);
                    DT.Columns.Add(ColorColName);
                    DT.Columns.Add(ContactSysColName);  
                }

                //:::::::::  POPULATE THE TABLE :::::::::::::// 
                int x = NumOfColumnsInMiniView - 1;

                // Fills only complete rows. With 3 per row and 7 users, x = 2: i = 0 and i = 3
                // pass (both < 5), and i = 6 stops the loop, so users 0–5 fill two rows.
                for (int i = 0; i < AllUsersStatusDS.Tables[0].Rows.Count - x; i += x + 1)
                {
                    object[] RowContents = new object[(x + 1) * 3];

                    int k = 0;
                    // j moves in steps of three through the row array while k counts users, so
                    // user i+k fills slots j, j+1 and j+2.
                    for (int j = 0; j < (x + 1) * 3; j += 3)
                    {
                        // Set the user names
                        object UserName = AllUsersStatusDS.Tables[0].Rows[i + k]["LastName"].ToString() + ", " + 
                                                AllUsersStatusDS.Tables[0].Rows[i + k]["FirstName"].ToString();
                        // Set the user Colors
                        object UserColor = AllUsersStatusDS.Tables[0].Rows[i + k]["ColorCode"];
                        // Set the user Contacts
                        object ContactSys = AllUsersStatusDS.Tables[0].Rows[i + k]["ContactSys"];

                        RowContents[j] = UserName;
                        RowContents[j + 1] = UserColor;
                        RowContents[j + 2] = ContactSys;
                        
                        k++;
                    }
                    DT.Rows.Add(RowContents);
                }

                // Fill Remain Rows
                int remainUsers = AllUsersStatusDS.Tables[0].Rows.Count % NumOfColumnsInMiniView;
                // The remainder of the division goes into one last row. In the 7-users, 3-per-row
                // example remainUsers = 1, so user 7 − 1 + 0 = 6 fills the first slot and the
                // other two slots are null.
                int rowCount = AllUsersStatusDS.Tables[0].Rows.Count;

                if (remainUsers > 0)
                {
                    object[] RowContents = new object[(x + 1) * 3];

                    for (int j = 0; j < NumOfColumnsInMiniView * 3; j += 3)
                    {
                        object tempName;
                        object tempColor;
                        object tempContactSys;

                        // j / 3 is the slot index; slots past the remainder are left null, so
                        // those cells appear blank.
                        if ((j / 3) < remainUsers)
                        {
                            tempName = AllUsersStatusDS.Tables[0].Rows[rowCount - remainUsers + (j / 3)]["LastName"].ToString() + ", " +
                                        AllUsersStatusDS.Tables[0].Rows[rowCount - remainUsers + (j / 3)]["FirstName"].ToString();
                            tempColor = AllUsersStatusDS.Tables[0].Rows[rowCount - remainUsers + (j / 3)]["ColorCode"];
                            tempContactSys = AllUsersStatusDS.Tables[0].Rows[rowCount - remainUsers + (j / 3)]["ContactSys"];
                        }
                        else
                        {
                            tempName = null;
                            tempColor = null;
                            tempContactSys = null;
                        }

                        RowContents[j] = tempName;
                        RowContents[j + 1] = tempColor;
                        RowContents[j + 2] = tempContactSys;
                         
                    }

                    DT.Rows.Add(RowContents);
                }
                //================================= 
                DataSet Ds = new DataSet();
                
                // The table is named "Users" to match the MappingName of the mini style, so the
                // grid applies it. It is also added to a data set.
                DT.TableName = "Users"; 
                Ds.Tables.Add(DT); 

                CreateDataGridStyleForMiniView(Ds); 

                dgvUserStatuses.DataSource = DT;
                dgvUserStatuses.TableStyles.Add(DGStyle);
            }

            // From now on the menu offers the full view.
            menuItemOtherView.Text = "Full view"; 
        }

        /// <summary>
        /// Opens the shared settings form, creating it once with this form passed in, and calls
        /// LoadData on later opens so it shows current values.
        /// </summary>
        private void menuItemAppSettings_Click(System.Object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor; 
            
            if (GlobalData.SettingsForm == null)
            {             
                GlobalData.SettingsForm = new serverSettingsForm(this);                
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
        /// Runs the auto-sync countdown one second at a time. At zero it starts a sync and leaves
        /// the timer off; ReloadData or a successful poll restarts it.
        /// </summary>
        private void timerSynch_Tick(object sender, EventArgs e)
        { 
            try
            {
                // Turning the timer off at the start means a slow tick never overlaps the next
                // one.
                this.timerSynch.Enabled = false;
                timerCounter--;

                
                // The countdown text is not shown while a sync is reported, so it does not hide
                // the progress message.
                if (labelLastSynch.Text.ToLower().IndexOf("synchronizing") == -1)
                {
                    StringBuilder refreshText = new StringBuilder("Refreshing in ");
                    refreshText.Append(timerCounter.ToString());
                    refreshText.Append(" Seconds"); 

                    this.labelLastSynch.Text = refreshText.ToString();
                }

                // For a 1-minute period, 60 ticks bring the counter from 60 to 0 and start the
                // sync. The counter is then reset at once, and the next countdown starts from it.
                if (timerCounter == 0)
                {
                    menuItemSynchronize_Click(null, null);
                    timerCounter = AutoSynchPeriodInMinutes * 60;
                    this.timerSynch.Enabled = false;
                }
                else
                {                    
                    this.timerSynch.Enabled = true;
                }
            }
            catch (Exception exp)
            {
            }
        }


        /// <summary>
        /// Polls the connection. When connected with auto-sync on, it passes control to the
        /// countdown and stays off; otherwise it updates the label and keeps polling.
        /// </summary>
        private void timerDetectConnection_Tick(object sender, EventArgs e)
        {
            try
            {
                timerDetectConnection.Enabled = false; 

                // Each check goes through the web query of the Connected property, so the interval
                // set by ConnectionCheckPeriodInSeconds limits how often that query runs.
                if (Connected)
                {
                    if (UseAutoSynch)
                    {
                        if(string.IsNullOrEmpty(LastRefreshDateStr))
                            this.labelLastSynch.Text = "Connected-Data not Refreshed yet";
                        else
                            this.labelLastSynch.Text = "Connected-Last Sync: " + LastRefreshDateStr;
                         
                        timerSynch.Interval = 1000; 
                        timerCounter = AutoSynchPeriodInMinutes * 60;
                        this.timerSynch.Enabled = true; 
                    }
                    else
                    {
                        if(string.IsNullOrEmpty(LastRefreshDateStr))
                            this.labelLastSynch.Text = "Connected-Data not Refreshed yet";
                        else
                            this.labelLastSynch.Text = "Connected-Last Sync: " + LastRefreshDateStr; 

                        timerDetectConnection.Enabled = true; 
                    } 
                }
                else 
                {
                    if(string.IsNullOrEmpty(LastRefreshDateStr))
                        labelLastSynch.Text = "Disconnected-Data not Refreshed yet"; 
                    else
                        labelLastSynch.Text = "Disconnected-Last Sync: " + LastRefreshDateStr; 

                    timerDetectConnection.Enabled = true; 
                }

            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Adds the name of the table being synchronized to the label, but only while the label
        /// still says "Synchronizing" and GlobalSyncText.SyncInTable is not empty.
        /// </summary>
        private void timerUpdateSyncText_Tick(object sender, EventArgs e)
        {
            try
            {
                timerUpdateSyncText.Enabled = false;

                if (GlobalSyncText.SyncInTable != "" &&
                    labelLastSynch.Text.ToLower().IndexOf("synchronizing") > -1)
                {
                    labelLastSynch.Text = "Synchronizing " + GlobalSyncText.SyncInTable;
                }

                // The timer re-arms itself each tick; ReloadData and the Closing handler are the
                // places that turn it off.
                timerUpdateSyncText.Enabled = true;
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Stops all three timers, then disposes and clears every form held in GlobalData, this
        /// form and the main form included, so closing this form shuts down those forms too.
        /// </summary>
        private void viewStatusForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.timerSynch.Enabled = false;
            this.timerUpdateSyncText.Enabled = false;
            this.timerDetectConnection.Enabled = false; 

            if (GlobalData.UserDetailsForm != null)
            {
                GlobalData.UserDetailsForm.Dispose();
                GlobalData.UserDetailsForm = null;
            }

            if (GlobalData.SettingsForm != null)
            {
                GlobalData.SettingsForm.Dispose();
                GlobalData.SettingsForm = null;
            }

            if (GlobalData.StatusForm != null)
            {
                GlobalData.StatusForm.Dispose();
                GlobalData.StatusForm = null;
            }

            if (GlobalData.MainForm != null)
            {
                GlobalData.MainForm.Dispose();
                GlobalData.MainForm = null;
            }
        }

        /// <summary>
        /// Closing the form runs the Closing handler above, which takes down the other shared forms
        /// too.
        /// </summary>
        private void menuItemExit_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                this.Close();      
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Shows the shared main form, creating it only if GlobalData holds none, and brings it to
        /// the front.
        /// </summary>
        private void menuItemMainScreen_Click(System.Object sender, System.EventArgs e)
        {
            try
            {                
                Cursor.Current = Cursors.WaitCursor;

                if (GlobalData.MainForm == null)
                {                    
                    GlobalData.MainForm = new MainForm(); 
                }

                GlobalData.MainForm.Show();               
                GlobalData.MainForm.Activate();

                Cursor.Current = Cursors.Default;
            }
            catch (Exception exp)
            {
            }          
        }
    }
}
