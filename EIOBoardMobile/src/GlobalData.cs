/*
 * Holds application-wide constants and shared form references. These are status type ids 1 to 3,
 * plus default database and auto-sync settings, several kept as strings.
 */
using System.Windows.Forms;

namespace EIOBoardMobile
{
    internal class GlobalData
    {
        #region Global Variables

        public const int StatusType_In = 1;
        public const int StatusType_Out = 2;
        public const int StatusType_Unavailable = 3;

        public const string DatabaseDefault = "SolutionSavant";
        public const string UserNameDefault = "sa";
        public const string PasswordDefault = "<database-password>";
        public const string AutoSynchPeriodDefault = "5";
        public const bool UseAutoSynchDefault = true;
        public const string NumOfColumnsInMiniViewDefault = "2";

        /// <summary>
        /// These static fields start null and each holds one shared form instance once set,
        /// reachable from anywhere in the assembly.
        /// </summary>
        static public viewStatusForm StatusForm;
        static public serverSettingsForm SettingsForm;
        static public userDetailsForm UserDetailsForm;
        public static MainForm MainForm;

        #endregion
     }
}
