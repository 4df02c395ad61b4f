/*
 * Builds and checks activation codes by XOR-ing each character with a repeating secret word and
 * writing each result as decimal digit pairs. CheckRegisteredVersion decodes registry-stored data,
 * compares it with a device-derived ID and an expiry date, and shows the registration dialog when
 * a check fails.
 */
using System;
using System.Windows.Forms;

namespace EIOBoardMobile
{
    public static class Activation
    {
        public static bool CheckActivation(string strRegistationCode, string strActivationCode)
       {
        string strInstallationCode;
        bool blnRes=true;

        strInstallationCode=DecodeActivationCode(strActivationCode);

        try
        {
        // The decoded text must contain a "|"; the part before it is compared case-insensitively
        // with the registration code, and a missing "|" makes Substring throw, which yields false.
        if (strInstallationCode.Substring(0,strInstallationCode.IndexOf("|")).ToLower() 
            == strRegistationCode.ToLower())
        {
            blnRes=true;
        }
        else
        {
            blnRes=false;
        }
        }
        catch 
        {
            blnRes=false;
        }

        return blnRes;

       }

        public static string CreateActivationCode(string strRegistrationCode)
       {
        string strActivation = "";
        int intCount, intPos;

        string strSecretWord = "SECRET_WORD_PLACEHOLDER";

           try
           {
	       for(intCount=1;intCount<=strRegistrationCode.Length;intCount++)
	            {
		        // The 1-based index wraps over the secret word: with a 4-letter word, indices 1 to
		        // 5 pick letters 1,2,3,4,1, since remainder 0 maps to the last letter.
		        intPos=intCount % strSecretWord.Length;

		        if (intPos == 0)
			    intPos=strSecretWord.Length;

                // The XOR of the two character codes is formatted with at least two digits, e.g. 5
                // becomes "05", so decoding can read fixed pairs.
                strActivation = strActivation + Convert.ToInt32
                    (strSecretWord[intPos-1] ^ strRegistrationCode[intCount-1]).ToString("0#");
	            }
            }

           catch(Exception)
           {
               strActivation = "";
           }

        return strActivation;
       }
  

        public static string DecodeActivationCode(string strActivationCode)
        {
        string strRegistrationCode = "";

        int intCount, intPos;
        int intCount2;

        string strSecretWord = "SECRET_WORD_PLACEHOLDER";
 
        // Reads the code two digits at a time; an odd length leaves a one-character tail that
        // makes Substring throw.
        for(intCount=1;intCount<=strActivationCode.Length;intCount=intCount+2)
      	 {
            // These steps turn the pair starts 1,3,5 into character indices 1,2,3, matching the
            // index used when encoding.
            double d1=(double)intCount/2;
	        double d2=d1-System.Math.Floor(d1);
       	   if (d2 >= .5)
	               intCount2=(int)System.Math.Floor((decimal)d1)+1;
           else
	              intCount2 =(int)System.Math.Floor((decimal)d1);

	    intPos=((int)System.Math.Round((decimal)intCount2)) % strSecretWord.Length;

        if (intPos == 0)
		    intPos=strSecretWord.Length;

            // XOR is its own inverse, so applying the same secret letter to the parsed number
            // restores the original character.
            strRegistrationCode = strRegistrationCode +  (char)(strSecretWord[intPos-1] 
                ^ Convert.ToInt32(strActivationCode.Substring(intCount-1,2),10));

      		}

        return strRegistrationCode;
        }


     public static bool CheckRegisteredVersion()
     {
        //Return true if the software is registered.
        //False if not.
        string CPUID = null;
        string CreationInformation = null;
        string strTempInformation = null;
        string CodeCheck = null;
     
       try
       {
           try
           {
               DeviceID enc=new DeviceID();
               string strEncryption = enc.ToString();

               // This stripped device ID is what the stored installation data must match; a fixed
               // fallback replaces it when empty or unreadable.
               CPUID = strEncryption.Replace("0","").Replace("-","");
               
               if (string.IsNullOrEmpty(CPUID))
                   CPUID = "6206";
           }
           catch
		   {
			   CPUID = "6206";
		   }

      
        CreationInformation  = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows\\CurrentVersion","InformationOffline","").ToString();
        CreationInformation = DecodeActivationCode(CreationInformation);

        CodeCheck = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows\\CurrentVersion","CodeOffline","").ToString();
        CodeCheck = DecodeActivationCode(CodeCheck);

        if (!string.IsNullOrEmpty(CreationInformation))
            strTempInformation = Microsoft.VisualBasic.Strings.Mid(CreationInformation, 1, Microsoft.VisualBasic.Strings.InStr(CreationInformation, "|", Microsoft.VisualBasic.CompareMethod.Text) - 1);
        else
            strTempInformation = "";
        
        // An empty stored prefix skips the device check; otherwise a mismatch opens the
        // registration dialog, and Cancel exits the application.
        if (strTempInformation != CPUID && strTempInformation!="")
        {
            using (RegistrationForm objRegistrationForm = new RegistrationForm())
            {
                if(objRegistrationForm.ShowDialog() == DialogResult.Cancel)
                {
                  Application.Exit();
                }
            }
            return false;
        }
        else
        {
            // Unless the decoded value is "no", it is parsed as an expiry date, and a date already
            // past also opens the dialog.
            if (CodeCheck.ToLower() != "no")
            {
                if(DateTime.Parse(CodeCheck).Subtract(DateTime.Now).TotalDays < 0)
                {
                    using (RegistrationForm objRegistrationForm = new RegistrationForm())
                    {
                        if(objRegistrationForm.ShowDialog() == DialogResult.Cancel)
                        {
                          Application.Exit();
                        }
                    }
                    return false;
                }
            }

        }
       }
       catch
       {
           // Any failure, such as an unparsable date, is treated as unregistered.
           using (RegistrationForm frmRegistration = new RegistrationForm())
           {
               if (frmRegistration.ShowDialog() == DialogResult.Cancel)
               {
                   Application.Exit();
               }
           }
           return false;
       }

        return true;

     }
    }
}
