/*
 * Reads and writes the application's settings as named values under one per-user registry key.
 * Each setting is a static property that goes to the registry on every access, with no caching.
 * Getters fall back to a fixed default in two cases: when the value name is absent, through the
 * default argument of Registry.GetValue, and when the key itself is absent, where GetValue returns
 * null. Integer and boolean values are read back by parsing their text form. Reading or writing
 * WebServiceAddress also pushes the address into DAWebService.URL, which is how the stored server
 * address reaches the web service proxy.
 */
using Microsoft.Win32;

namespace DAEIOBoardMobile
{
    public static class DASettings
    {
        /// <summary>
        /// Full path including the hive name, which is the form the static Registry.GetValue and
        /// Registry.SetValue helpers take.
        /// </summary>
        private const string EBRegistryKey = "HKEY_CURRENT_USER" + @"\Software\Sytaria\EIOBoardMobile";

        //AdminUserName
        public static string AdminUserName
        {
            get
            {
                object val = Registry.GetValue(EBRegistryKey, "AdminUserName", "");

                if (val == null)
                {
                    val = "";
                }

                return val.ToString();
            }
            set
            {
                Registry.SetValue(EBRegistryKey, "AdminUserName", value);
            }
        }

        //AdminPassword
        public static string AdminPassword
        {
            get
            {
                object val = Registry.GetValue(EBRegistryKey, "AdminPassword", "");

                if (val == null)
                {
                    val = "";
                }

                return val.ToString();
            }
            set
            {
                Registry.SetValue(EBRegistryKey, "AdminPassword", value);
            }
        }

        //WebServiceAddress
        public static string WebServiceAddress
        {
            get
            {
                object val = Registry.GetValue(EBRegistryKey, "WebServiceAddress", "");

                if (val == null) { val = ""; }
                // Each read with a non-empty stored address repoints the shared proxy, while an
                // empty value leaves the proxy on its previous or built-in URL.
                if(val.ToString() != "") DAWebService.URL = DAWebService.FormatServiceUrl(val.ToString());

                return val.ToString();
            }
            set
            {
                Registry.SetValue(EBRegistryKey, "WebServiceAddress", value);
                DAWebService.URL = value;
            }
        }

        //LastSynchDate
        public static string LastSynchDate
        {
            get
            {
                object val = Registry.GetValue(EBRegistryKey, "LastSynchDate", "");

                if (val == null)
                {
                    val = "";
                }

                return val.ToString();
            }
            set
            {
                Registry.SetValue(EBRegistryKey, "LastSynchDate", value);
            }
        }

        //OrganizationSys
        public static int OrganizationSys
        {
            get
            {
                object val = Registry.GetValue(EBRegistryKey, "OrganizationSys", 0);

                if (val == null)
                {
                    val = 0;
                }

                // SetValue stores an int as a DWORD, which comes back as an int and round-trips
                // through ToString and int.Parse; a stored value that is not integer text makes
                // int.Parse throw FormatException.
                return int.Parse(val.ToString());
            }
            set
            {
                Registry.SetValue(EBRegistryKey, "OrganizationSys", value);
            }
        }

        //AutoSynchPeriod
        public static int AutoSynchPeriod
        {
            get
            {
                // Example: with the key present but no AutoSynchPeriod value, GetValue returns the
                // default 5, giving "5" and then 5; with no key at all it returns null and the
                // branch below supplies the same 5.
                object val = Registry.GetValue(EBRegistryKey, "AutoSynchPeriod", 5);

                if (val == null)
                {
                    val = 5;
                }

                return int.Parse(val.ToString());
            }
            set
            {
                Registry.SetValue(EBRegistryKey, "AutoSynchPeriod", value);
            }
        }

        //NumOfColumnsInMiniView
        public static int NumOfColumnsInMiniView
        {
            get
            {
                object val = Registry.GetValue(EBRegistryKey, "NumOfColumnsInMiniView", 2);

                if (val == null)
                {
                    val = 2;
                }

                return int.Parse(val.ToString());
            }
            set
            {
                Registry.SetValue(EBRegistryKey, "NumOfColumnsInMiniView", value);
            }
        }

        //ConnectionCheckPeriod
        public static int ConnectionCheckPeriod
        {
            get
            {
                object val = Registry.GetValue(EBRegistryKey, "ConnectionCheckPeriod", 3);

                if (val == null)
                {
                    val = 3;
                }

                return int.Parse(val.ToString());
            }
            set
            {
                Registry.SetValue(EBRegistryKey, "ConnectionCheckPeriod", value);
            }
        }
        
        //UseAutoSynch
        public static bool UseAutoSynch
        {
            get
            {
                object val = Registry.GetValue(EBRegistryKey, "UseAutoSynch", true);

                if (val == null)
                {
                    val = "true";
                }

                // A bool is written through its text form, "True" or "False", and bool.Parse
                // accepts any letter case, so both stored values and the lower-case fallback
                // parse.
                return bool.Parse(val.ToString());
            }
            set
            {
                Registry.SetValue(EBRegistryKey, "UseAutoSynch", value);
            }
        }

        //Show Guests
        public static bool ShowGuests
        {
            get
            {
                object val = Registry.GetValue(EBRegistryKey, "ShowGuests", false);

                if (val == null)
                {
                    val = "false";
                }

                return bool.Parse(val.ToString());
            }
            set
            {
                Registry.SetValue(EBRegistryKey, "ShowGuests", value);
            }
        }
    }
}
