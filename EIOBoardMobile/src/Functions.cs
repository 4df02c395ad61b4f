using System;


namespace EIOBoardMobile
{
    /// <summary>
    /// Summary description for Functions.
    /// </summary>
    public class Functions
    {
        #region Fields (2) 

        public static TimeSpan ClientTimeZoneOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
        public static string EBRegistryKey = @"HKEY_CURRENT_USER\Software\Sytaria\EIOBoardOffline";

        #endregion Fields 
        public static TimeSpan ServerTimeZoneOffset;

        #region Methods (5) 

        // Public Methods (5) 
        /// <summary>
        /// Set time zone offset
        /// </summary>
        /// <param name="dt">Args are the current time</param>
        /// <returns>DateTime</returns>
        public static DateTime DateOffset(DateTime dt, bool Inverse)
        {
            DateTime result = new DateTime(dt.Ticks);
            if (!Inverse)
            {
               result = result.Add(ClientTimeZoneOffset - ServerTimeZoneOffset);
            }
            else
            {
                result = result.Add(ServerTimeZoneOffset - ClientTimeZoneOffset);
            }
            return result;
        }

        /// <summary>
        /// Fix bad formatting of date and time
        /// </summary>
        /// <param name="dt">Args are the bad formatted date & time</param>
        /// <returns>string</returns>
        public static string CorrectingDateTime(string dt)
        {
            string[] arrDate = dt.Split(new Char[] { ' ', '/', '\\', ':', '-' });
            if (arrDate.Length == 4)
            {
                return dt + ":00";
            }
            return dt;
        }


        /// <summary>
        /// Convert date & time - standard format for date + time localization
        /// depend on server's time zone setting (+2 etc.)
        /// </summary>
        /// <param name="dt">Args are the current date & time</param>
        /// <returns>object</returns>
        public static object DateOffsetObj(object dt, bool Inverse)
        {
            if (dt == null || dt is System.DBNull)
            {
                return dt;
            }

            string value;
            DateTime dtReturn;
            bool onlyTime;

            if (dt is string)
            {
                value = Convert.ToString(dt);
                if (value.Length == 0)
                {
                    return value;
                }
                if (value.Length <= DateTime.Now.ToShortTimeString().Length)
                {
                    onlyTime = true;

                    //add date
                    value = DateTime.Now.ToShortDateString() + " " + value;
                } else
                {
                    onlyTime = false;
                }
                        
                try
                {
                    //dates from the json are in the format: --2013-08-29T18:43:00+03:00
                    if (value.IndexOf("T") > -1 && value.Length == 25)
                    {
                        value = value.Substring(0, 19);
                        value = value.Replace('T', ' ');
                    }
                    dtReturn = DateOffset(Convert.ToDateTime(value), Inverse);
                }
                catch (Exception ex)
                {
                    try
                    {
                        value = CorrectingDateTime(value);
                        dtReturn = DateOffset(Convert.ToDateTime(value), Inverse);
                    }
                    catch (Exception ex2)
                    {
                        value = "";
                        return value;
                    }
                }


                if (onlyTime)
                {
                    return dtReturn.ToShortTimeString();
                }
                else
                {
                    return dtReturn.ToString();
                }
            }

            if (dt is System.DateTime)
            {
                return DateOffset(Convert.ToDateTime(dt), Inverse);
            }
            else
            {
                return DateOffset(Convert.ToDateTime(dt), Inverse);
            }
        }

        #endregion Methods 
    }
}
