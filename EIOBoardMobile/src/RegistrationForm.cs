/*
 * Shows a registration code built from the device ID and checks a typed activation code against
 * it. On load, zeros and hyphens are stripped from the device ID string, with a fixed fallback if
 * nothing is left. On OK, a valid activation code is decoded into either a day count or " NO".
 * That becomes an expiry date string or "NO", which is re-encoded and written to the registry with
 * the activation code. Any failure shows the same red message, and success asks the user to
 * restart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography;




namespace EIOBoardMobile
{
	public class RegistrationForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        internal System.Windows.Forms.TextBox txtRegistrationCode;
        internal System.Windows.Forms.Label lblError;
        internal System.Windows.Forms.Button cmdExit;
        internal System.Windows.Forms.Button cmdOK;
        internal System.Windows.Forms.TextBox txtActivationCode;
        internal System.Windows.Forms.Label lblActivationCode;
        internal System.Windows.Forms.Label lblRegisterationCode;
        internal System.Windows.Forms.Label lblHeader;

        //-------------------------------------------------------  class methods

        public RegistrationForm()
        {
            InitializeComponent();
        }

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
        private void cmdExit_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void cmdOK_Click(object sender, System.EventArgs e)
        {

            try
            {
                // Both codes are uppercased before the check, so the case typed does not matter.
                // An empty registration code short-circuits straight to the error branch.
                if ((!(String.IsNullOrEmpty(this.txtRegistrationCode.Text))) && (Activation.CheckActivation(this.txtRegistrationCode.Text.ToUpper(), this.txtActivationCode.Text.ToUpper())))     // valid unlock code
                {
                    String Code;
                    String dateInformation;
                    String Info = Activation.DecodeActivationCode(this.txtActivationCode.Text);

                    // The text after the first "|" is compared with " NO", leading space included.
                    // If there is no "|", IndexOf gives -1 and the whole string is compared.
                    if (Info.Substring(Info.IndexOf("|") + 1) != " NO")
                    {
                        DateTime dt = System.DateTime.Now;
                        dateInformation = dt.AddDays(Convert.ToDouble(Info.Substring(Info.IndexOf("|") + 1))).ToShortDateString();
                    }
                    else
                        dateInformation = "NO";

                    // The encoded value holds the computed expiry date or "NO", not the day count.
                    Code = Activation.CreateActivationCode(dateInformation);

                    // place code in registry
                    Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows\\CurrentVersion", "InformationOffline", this.txtActivationCode.Text);
                    // Both values go under the same key, and the activation code is stored as
                    // typed, not uppercased.
                    Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows\\CurrentVersion", "CodeOffline", Code);

                    lblError.ForeColor = Color.Blue;
                    lblError.Text = "Activation Verification Successful.  Press Exit to exit EIOBoard Mobile, then restart the application.";
                    lblError.Show();
                    // Disabling OK prevents repeat registry writes; the new values are read only
                    // after restarting.
                    cmdOK.Enabled = false;

                }
				else
				{
                    lblError.ForeColor = Color.Red;
                    lblError.Text = "Invalid Activation Code Entered";
                    lblError.Show();
				}
			}
			catch (Exception)
			{
                // Failures in checking, decoding, date arithmetic or the registry writes all look
                // the same to the user as a wrong code.
                lblError.ForeColor = Color.Red;
                lblError.Text = "Invalid Activation Code Entered";
                lblError.Show();
            }


        }

        

        private void RegistrationForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void RegistrationForm_Load(object sender, System.EventArgs e)
        {
            lblError.Hide();
            string DeviceSerial = "";
            try
            {
                DeviceID devID = new DeviceID();
                string stDevID = devID.ToString();
                // Every "0" and "-" is removed, so only the other characters of the device ID make
                // up the code.
                DeviceSerial = stDevID.Replace("0", "").Replace("-","");
                if (string.IsNullOrEmpty(DeviceSerial))
                {
                    // A device ID made only of zeros and hyphens leaves an empty string, so the
                    // fixed code is used instead.
                    DeviceSerial = "6206";
                }
            }
            catch
            {
                // If reading the device ID throws, the same fixed code is used.
                DeviceSerial = "6206";
            }
            txtRegistrationCode.Text = DeviceSerial;
            txtActivationCode.Focus();
        }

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
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.txtRegistrationCode = new System.Windows.Forms.TextBox();
            this.lblError = new System.Windows.Forms.Label();
            this.cmdExit = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.txtActivationCode = new System.Windows.Forms.TextBox();
            this.lblActivationCode = new System.Windows.Forms.Label();
            this.lblRegisterationCode = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtRegistrationCode
            // 
            this.txtRegistrationCode.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtRegistrationCode.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtRegistrationCode.Location = new System.Drawing.Point(27, 52);
            this.txtRegistrationCode.Name = "txtRegistrationCode";
            this.txtRegistrationCode.ReadOnly = true;
            this.txtRegistrationCode.Size = new System.Drawing.Size(186, 19);
            this.txtRegistrationCode.TabIndex = 39;
            // 
            // lblError
            // 
            this.lblError.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblError.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(5, 142);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(230, 60);
            this.lblError.Text = "Invalid Registration Code";
            this.lblError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblError.Visible = false;
            // 
            // cmdExit
            // 
            this.cmdExit.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmdExit.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cmdExit.Location = new System.Drawing.Point(6, 231);
            this.cmdExit.Name = "cmdExit";
            this.cmdExit.Size = new System.Drawing.Size(55, 22);
            this.cmdExit.TabIndex = 38;
            this.cmdExit.Text = "Exit";
            this.cmdExit.Click += new System.EventHandler(this.cmdExit_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmdOK.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cmdOK.Location = new System.Drawing.Point(182, 231);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(55, 22);
            this.cmdOK.TabIndex = 37;
            this.cmdOK.Text = "OK";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // txtActivationCode
            // 
            this.txtActivationCode.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtActivationCode.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtActivationCode.Location = new System.Drawing.Point(27, 103);
            this.txtActivationCode.Name = "txtActivationCode";
            this.txtActivationCode.Size = new System.Drawing.Size(186, 19);
            this.txtActivationCode.TabIndex = 36;
            this.txtActivationCode.TabStop = false;
            // 
            // lblActivationCode
            // 
            this.lblActivationCode.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblActivationCode.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblActivationCode.Location = new System.Drawing.Point(9, 79);
            this.lblActivationCode.Name = "lblActivationCode";
            this.lblActivationCode.Size = new System.Drawing.Size(102, 16);
            this.lblActivationCode.Text = "Activation Code:";
            // 
            // lblRegisterationCode
            // 
            this.lblRegisterationCode.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblRegisterationCode.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblRegisterationCode.Location = new System.Drawing.Point(9, 28);
            this.lblRegisterationCode.Name = "lblRegisterationCode";
            this.lblRegisterationCode.Size = new System.Drawing.Size(102, 16);
            this.lblRegisterationCode.Text = "Registration Code:";
            // 
            // lblHeader
            // 
            this.lblHeader.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lblHeader.Location = new System.Drawing.Point(45, 5);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(150, 16);
            this.lblHeader.Text = "EIOBoard Registration";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // RegistrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.txtRegistrationCode);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.cmdExit);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.txtActivationCode);
            this.Controls.Add(this.lblActivationCode);
            this.Controls.Add(this.lblRegisterationCode);
            this.Controls.Add(this.lblHeader);
            this.Menu = this.mainMenu1;
            this.Name = "RegistrationForm";
            this.Text = "EIOBoard Registration";
            this.Load += new System.EventHandler(this.RegistrationForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.RegistrationForm_Closing);
            this.ResumeLayout(false);

        }
	}
}
