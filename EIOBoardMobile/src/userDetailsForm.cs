/*
 * Shows one contact's details in read-only labels and closes itself when no contact is chosen. The
 * status values (CurrentStatus, Comment, DateUpdated, DateReturning, StatusTypeSys) and the
 * UserSys/ContactSys keys must be set before the form loads, because the Load handler reads them.
 * LoadUserData clears every value label and fetches the contact's phone, cell, email, pager,
 * extension and name through DataAccess.GetContactInfo. It takes status, comment and last-updated
 * text straight from the properties and builds the returning text with FormatReturningDateTime.
 * Both the Back menu item and Dispose clear GlobalData.UserDetailsForm.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DAEIOBoardMobile;

namespace EIOBoardMobile
{
    /// <summary>
    /// Summary description for userDetailsForm.
    /// </summary>
    public class userDetailsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Defaults to 0 and is passed, together with ContactSys, to DataAccess.GetContactInfo.
        /// </summary>
        int _userSys = 0;
        int _contactSys;
        string _currentStatus;
        string _comment;
        /// <summary>
        /// These are typed as object so they can stay null; FormatReturningDateTime reads them only
        /// through ToString() after a null check.
        /// </summary>
        object _dateReturning;
        object _timeReturning;
        object _statusTypeSys;
        DateTime _dateUpdated;
        
        public int UserSys { get { return _userSys; } set { _userSys = value; } }
        public int ContactSys { get { return _contactSys; } set { _contactSys = value; } }
        /// <summary>
        /// Only an empty string is replaced with "unspecified"; a null field passes the != "" test
        /// and is returned as null.
        /// </summary>
        public string CurrentStatus { get { if (_currentStatus != "") { return _currentStatus; } else { return "unspecified"; } } set { _currentStatus = value; } }
        public string Comment { get { return _comment; } set { _comment = value; } }
        public object DateReturning { get { return _dateReturning; } set { _dateReturning = value; } }
        public object TimeReturning { get { return _timeReturning; } set { _timeReturning = value; } }
        public object StatusTypeSys { get { return _statusTypeSys; } set { _statusTypeSys = value; } }
        public DateTime DateUpdated { get { return _dateUpdated; } set { _dateUpdated = value; } }

        



        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelOfName;
        private System.Windows.Forms.Label labelOfCurrentStatus;
        private System.Windows.Forms.Label labelCurrentStatus;
        private System.Windows.Forms.Label labelOfComment;
        private System.Windows.Forms.Label labelComment;
        private System.Windows.Forms.Label labelOfLastUpdated;
        private System.Windows.Forms.Label labelLastUpdated;
        private System.Windows.Forms.Label labelOfPhone;
        private System.Windows.Forms.Label labelPhone;
        private System.Windows.Forms.Label labelOfCell;
        private System.Windows.Forms.Label labelCell;
        private System.Windows.Forms.Label labelOfEmail;
        private System.Windows.Forms.Label labelEmail;
        private System.Windows.Forms.Label labelOfPager;
        private System.Windows.Forms.Label labelPager;
        private System.Windows.Forms.Label labelOfExt;
        private System.Windows.Forms.Label labelExt;
        private System.Windows.Forms.MenuItem menuItemBack;
        private System.Windows.Forms.Label labelOfDateReturning;
        private System.Windows.Forms.Label labelDateReturning;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public userDetailsForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();            
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemBack = new System.Windows.Forms.MenuItem();
            this.labelName = new System.Windows.Forms.Label();
            this.labelOfName = new System.Windows.Forms.Label();
            this.labelOfCurrentStatus = new System.Windows.Forms.Label();
            this.labelCurrentStatus = new System.Windows.Forms.Label();
            this.labelOfComment = new System.Windows.Forms.Label();
            this.labelComment = new System.Windows.Forms.Label();
            this.labelOfLastUpdated = new System.Windows.Forms.Label();
            this.labelLastUpdated = new System.Windows.Forms.Label();
            this.labelOfPhone = new System.Windows.Forms.Label();
            this.labelPhone = new System.Windows.Forms.Label();
            this.labelOfCell = new System.Windows.Forms.Label();
            this.labelCell = new System.Windows.Forms.Label();
            this.labelOfEmail = new System.Windows.Forms.Label();
            this.labelEmail = new System.Windows.Forms.Label();
            this.labelOfPager = new System.Windows.Forms.Label();
            this.labelPager = new System.Windows.Forms.Label();
            this.labelOfExt = new System.Windows.Forms.Label();
            this.labelExt = new System.Windows.Forms.Label();
            this.labelOfDateReturning = new System.Windows.Forms.Label();
            this.labelDateReturning = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemBack);
            // 
            // menuItemBack
            // 
            this.menuItemBack.Text = "Back";
            this.menuItemBack.Click += new System.EventHandler(this.menuItemBack_Click);
            // 
            // labelName
            // 
            this.labelName.Font = new System.Drawing.Font("Tahoma", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelName.Location = new System.Drawing.Point(2, 0);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(100, 15);
            this.labelName.Text = "Name:";
            // 
            // labelOfName
            // 
            this.labelOfName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfName.Location = new System.Drawing.Point(2, 18);
            this.labelOfName.Name = "labelOfName";
            this.labelOfName.Size = new System.Drawing.Size(221, 15);
            // 
            // labelOfCurrentStatus
            // 
            this.labelOfCurrentStatus.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfCurrentStatus.Location = new System.Drawing.Point(2, 54);
            this.labelOfCurrentStatus.Name = "labelOfCurrentStatus";
            this.labelOfCurrentStatus.Size = new System.Drawing.Size(221, 15);
            // 
            // labelCurrentStatus
            // 
            this.labelCurrentStatus.Font = new System.Drawing.Font("Tahoma", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelCurrentStatus.Location = new System.Drawing.Point(2, 36);
            this.labelCurrentStatus.Name = "labelCurrentStatus";
            this.labelCurrentStatus.Size = new System.Drawing.Size(100, 15);
            this.labelCurrentStatus.Text = "Current Status:";
            // 
            // labelOfComment
            // 
            this.labelOfComment.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfComment.Location = new System.Drawing.Point(2, 162);
            this.labelOfComment.Name = "labelOfComment";
            this.labelOfComment.Size = new System.Drawing.Size(221, 15);
            // 
            // labelComment
            // 
            this.labelComment.Font = new System.Drawing.Font("Tahoma", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelComment.Location = new System.Drawing.Point(2, 144);
            this.labelComment.Name = "labelComment";
            this.labelComment.Size = new System.Drawing.Size(100, 15);
            this.labelComment.Text = "Comment:";
            // 
            // labelOfLastUpdated
            // 
            this.labelOfLastUpdated.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfLastUpdated.Location = new System.Drawing.Point(2, 126);
            this.labelOfLastUpdated.Name = "labelOfLastUpdated";
            this.labelOfLastUpdated.Size = new System.Drawing.Size(221, 15);
            // 
            // labelLastUpdated
            // 
            this.labelLastUpdated.Font = new System.Drawing.Font("Tahoma", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelLastUpdated.Location = new System.Drawing.Point(2, 108);
            this.labelLastUpdated.Name = "labelLastUpdated";
            this.labelLastUpdated.Size = new System.Drawing.Size(100, 15);
            this.labelLastUpdated.Text = "Last Updated:";
            // 
            // labelOfPhone
            // 
            this.labelOfPhone.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfPhone.Location = new System.Drawing.Point(2, 198);
            this.labelOfPhone.Name = "labelOfPhone";
            this.labelOfPhone.Size = new System.Drawing.Size(100, 15);
            // 
            // labelPhone
            // 
            this.labelPhone.Font = new System.Drawing.Font("Tahoma", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelPhone.Location = new System.Drawing.Point(2, 180);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(100, 15);
            this.labelPhone.Text = "Phone:";
            // 
            // labelOfCell
            // 
            this.labelOfCell.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfCell.Location = new System.Drawing.Point(2, 234);
            this.labelOfCell.Name = "labelOfCell";
            this.labelOfCell.Size = new System.Drawing.Size(100, 15);
            // 
            // labelCell
            // 
            this.labelCell.Font = new System.Drawing.Font("Tahoma", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelCell.Location = new System.Drawing.Point(2, 216);
            this.labelCell.Name = "labelCell";
            this.labelCell.Size = new System.Drawing.Size(100, 15);
            this.labelCell.Text = "Cell:";
            // 
            // labelOfEmail
            // 
            this.labelOfEmail.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfEmail.Location = new System.Drawing.Point(2, 270);
            this.labelOfEmail.Name = "labelOfEmail";
            this.labelOfEmail.Size = new System.Drawing.Size(221, 15);
            // 
            // labelEmail
            // 
            this.labelEmail.Font = new System.Drawing.Font("Tahoma", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelEmail.Location = new System.Drawing.Point(2, 252);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new System.Drawing.Size(100, 15);
            this.labelEmail.Text = "Email:";
            // 
            // labelOfPager
            // 
            this.labelOfPager.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfPager.Location = new System.Drawing.Point(110, 234);
            this.labelOfPager.Name = "labelOfPager";
            this.labelOfPager.Size = new System.Drawing.Size(105, 15);
            // 
            // labelPager
            // 
            this.labelPager.Font = new System.Drawing.Font("Tahoma", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelPager.Location = new System.Drawing.Point(110, 216);
            this.labelPager.Name = "labelPager";
            this.labelPager.Size = new System.Drawing.Size(105, 15);
            this.labelPager.Text = "Pager:";
            // 
            // labelOfExt
            // 
            this.labelOfExt.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfExt.Location = new System.Drawing.Point(110, 198);
            this.labelOfExt.Name = "labelOfExt";
            this.labelOfExt.Size = new System.Drawing.Size(105, 15);
            // 
            // labelExt
            // 
            this.labelExt.Font = new System.Drawing.Font("Tahoma", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelExt.Location = new System.Drawing.Point(110, 180);
            this.labelExt.Name = "labelExt";
            this.labelExt.Size = new System.Drawing.Size(105, 15);
            this.labelExt.Text = "Ext:";
            // 
            // labelOfDateReturning
            // 
            this.labelOfDateReturning.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfDateReturning.Location = new System.Drawing.Point(2, 90);
            this.labelOfDateReturning.Name = "labelOfDateReturning";
            this.labelOfDateReturning.Size = new System.Drawing.Size(221, 15);
            // 
            // labelDateReturning
            // 
            this.labelDateReturning.Font = new System.Drawing.Font("Tahoma", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelDateReturning.Location = new System.Drawing.Point(2, 72);
            this.labelDateReturning.Name = "labelDateReturning";
            this.labelDateReturning.Size = new System.Drawing.Size(100, 15);
            this.labelDateReturning.Text = "Returning:";
            // 
            // userDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.labelOfDateReturning);
            this.Controls.Add(this.labelDateReturning);
            this.Controls.Add(this.labelOfPager);
            this.Controls.Add(this.labelPager);
            this.Controls.Add(this.labelOfExt);
            this.Controls.Add(this.labelExt);
            this.Controls.Add(this.labelOfEmail);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.labelOfCell);
            this.Controls.Add(this.labelCell);
            this.Controls.Add(this.labelOfPhone);
            this.Controls.Add(this.labelPhone);
            this.Controls.Add(this.labelOfLastUpdated);
            this.Controls.Add(this.labelLastUpdated);
            this.Controls.Add(this.labelOfComment);
            this.Controls.Add(this.labelComment);
            this.Controls.Add(this.labelOfCurrentStatus);
            this.Controls.Add(this.labelCurrentStatus);
            this.Controls.Add(this.labelOfName);
            this.Controls.Add(this.labelName);
            this.Menu = this.mainMenu1;
            this.Name = "userDetailsForm";
            this.Text = "Contact Details";
            this.Load += new System.EventHandler(this.userDetailsForm_Load);
            this.ResumeLayout(false);
        }
        #endregion

        #region *** Methods ***
        /// <summary>
        /// Loading runs only when the form is first shown, so the properties must already be set by
        /// then.
        /// </summary>
        private void userDetailsForm_Load(object sender, System.EventArgs e)
        {
            LoadUserData();
        }
        /// <summary>
        /// Blanking every value label first means a failed lookup never leaves values from an
        /// earlier load on screen.
        /// </summary>
        public void LoadUserData()
        {
            labelOfCell.Text = "";
            labelOfComment.Text = "";
            labelOfEmail.Text = "";
            labelOfCurrentStatus.Text = "";
            labelOfExt.Text = "";
            labelOfLastUpdated.Text = "";
            labelOfName.Text = "";
            labelOfPager.Text = "";
            labelOfPhone.Text = "";
            labelOfDateReturning.Text = "";

            // Zero or a negative ContactSys counts as no selection, so the form shows a message
            // and closes instead of querying.
            if (ContactSys > 0)
            {
                try
                {
                    // Only the first row of the first table is read; an empty result throws at
                    // Rows[0] and lands in the catch below.
                    DataSet ds = DataAccess.GetContactInfo(UserSys, ContactSys);
                    DataTable tbl = ds.Tables[0];

                    // A database NULL comes back as DBNull.Value rather than null, and its
                    // ToString() is an empty string, so such columns also show blank.
                    if (tbl.Rows[0]["Cell"] != null)
                    {
                        labelOfCell.Text = tbl.Rows[0]["Cell"].ToString();
                    }
                    else
                    {
                        labelOfCell.Text = "";
                    }
                    labelOfComment.Text = Comment;
                   
                    if (tbl.Rows[0]["EmailAddress"]!= null)
                    {
                        labelOfEmail.Text = tbl.Rows[0]["EmailAddress"].ToString();
                    }
                    else
                    {
                        labelOfEmail.Text = "";
                    }
                    labelOfCurrentStatus.Text = CurrentStatus;
                    if (tbl.Rows[0]["Ext"] != null)
                    {
                        labelOfExt.Text = tbl.Rows[0]["Ext"].ToString();
                    }
                    else
                    {
                        labelOfExt.Text = "";
                    }
                    // DateTime.MinValue marks a DateUpdated that was never set, and in that case
                    // the label stays blank.
                    if (DateUpdated != DateTime.MinValue)
                    {
                        labelOfLastUpdated.Text = DateUpdated.ToString();
                    }
                    labelOfDateReturning.Text = FormatReturningDateTime();
                    if (tbl.Rows[0]["FullName"] != null)
                    {
                        labelOfName.Text = tbl.Rows[0]["FullName"].ToString();
                    }
                    else
                    {
                        labelOfName.Text = "";
                    }
                    if (tbl.Rows[0]["Pager"] != null)
                    {
                        labelOfPager.Text = tbl.Rows[0]["Pager"].ToString();
                    }
                    else
                    {
                        labelOfPager.Text = "";
                    }
                    if (tbl.Rows[0]["Phone"] != null)
                    {
                        labelOfPhone.Text = tbl.Rows[0]["Phone"].ToString();
                    }
                    else
                    {
                        labelOfPhone.Text = "";
                    }
                    // Forces the status label to repaint straight away rather than waiting for the
                    // next paint cycle.
                    labelOfCurrentStatus.Refresh();
                }
                catch (Exception err)
                {
                    // The form stays open after an error, and any labels filled before the failure
                    // keep their values.
                    MessageBox.Show(err.Message);
                }
            }
            else
            {
                MessageBox.Show("No user is selected");
                Close();
            }
        }

        /// <summary>
        /// Closing alone would also clear the global reference through Dispose, but here it is
        /// cleared explicitly as well.
        /// </summary>
        private void menuItemBack_Click(object sender, EventArgs e)
        {
            this.Close();
            GlobalData.UserDetailsForm = null;
        }

        /// <summary>
        /// Returns "date time", where the date part is "Today", "Tomorrow", a short date,
        /// "Unspecified" or empty. Any unexpected failure returns "".
        /// </summary>
        private string FormatReturningDateTime()
        {
            string datePortion;
            string timePortion;
            string dateString;
            DateTime retResult;
            DateTime retDate;
            string statusType;

            try
            {
                datePortion = "";
                timePortion = "";
                dateString = "";

                // A null DateReturning leaves dateString empty, so the Parse below throws and the
                // date part becomes empty.
                if (DateReturning != null)
                {
                    dateString = DateReturning.ToString();
                }
                
                timePortion = "";

                statusType = "";
                if (StatusTypeSys != null)
                {
                    statusType = StatusTypeSys.ToString();
                }

                try
                {
                    // A value whose date equals DateTime.MinValue's date is treated as no return
                    // date at all.
                    DateTime parsedDate = DateTime.Parse(dateString);

                    if ((parsedDate.ToShortDateString()) == DateTime.MinValue.ToShortDateString())
                    {
                        datePortion = "";
                    }
                    else
                    {
                        // The string form of the value from Functions.DateOffsetObj is what all
                        // later tests and conversions work on.
                        datePortion = Functions.DateOffsetObj(dateString, false).ToString();
                    }
                }
                catch
                {
                    datePortion = "";
                }


                // Empty, "unspecified" or "unknown" text (in any case), or text containing 1900 or
                // 1901 (for example "1/1/1900"), counts as no date.
                if (String.IsNullOrEmpty(datePortion) || datePortion.ToLower() == "unspecified" || datePortion.ToLower() == "unknown" || datePortion.IndexOf("1900") >= 0 || datePortion.IndexOf("1901") >= 0)
                {
                    // With no date, a contact whose status type matches GlobalData.StatusType_In
                    // shows a blank result, and any other status shows "Unspecified".
                    if (statusType == GlobalData.StatusType_In.ToString())
                    {
                        datePortion = "";
                        timePortion = "";
                    }
                    else
                    {
                        datePortion = "Unspecified";
                        timePortion = "";
                    }
                }
                else
                {
                    try
                    {
                        // Takes the time of day from the date part before the date part is
                        // overwritten with a day label below.
                        timePortion = Convert.ToDateTime(datePortion).ToShortTimeString();

                        retResult = Convert.ToDateTime(datePortion);
                        // Converting the short date string back to a DateTime strips the time, so
                        // the value can be compared with today's midnight. For example, a value
                        // for 17:30 today becomes "Today" plus the short time string.
                        retDate = Convert.ToDateTime(retResult.ToShortDateString());
                        if (retDate == Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                        {
                            datePortion = "Today";
                        }
                        else if (retDate == (Convert.ToDateTime(DateTime.Now.ToShortDateString()).AddDays(1)))
                        {
                            // Exactly one calendar day after today becomes "Tomorrow"; later or
                            // earlier dates fall through to the short date.
                            datePortion = "Tomorrow";
                        }
                        else
                        {
                            datePortion = retDate.ToShortDateString();
                        }


                    }
                    catch (Exception)
                    {
                        
                    }
                }

                // When a part is empty the separating space is still there, so the no-date In case
                // yields a single space and the Unspecified case yields "Unspecified ".
                return String.Format("{0} {1}", datePortion, timePortion);
            }
            catch
            {
                // Any failure outside the inner try blocks gives an empty returning label rather
                // than an error.
                return "";
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
            // Runs whatever the disposing flag is, so the global reference is cleared however the
            // form is torn down.
            if (GlobalData.UserDetailsForm != null)
            {
                GlobalData.UserDetailsForm = null;
            }
        }
    }
}
