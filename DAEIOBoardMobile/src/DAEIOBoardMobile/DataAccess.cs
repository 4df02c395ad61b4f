/*
 * Keeps a local SQL Server Compact database file in the program's folder in step with a server,
 * and reads that local copy for display. Synchronize runs inside one transaction on the shared
 * static connection myConn. For each of five tables it fetches rows by sending SQL text to
 * DAWebService.LoadSQLFromWeb, deletes every local row, then inserts the fetched rows through a
 * data adapter whose INSERT is built from whichever columns came back. mobileAdapter_RowUpdated
 * retries rows that fail with a string truncation error. GetAllUsersStatuses and GetContactInfo
 * read the local file through myConn, while GetServerTimeZoneOffset and TestConnection query the
 * server only. myConn must be open before Synchronize runs, because BeginTransaction needs an open
 * connection; the readers use data adapters, which open and close a closed connection on their
 * own.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using System.Text;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace DAEIOBoardMobile
{
    /// <summary>
    /// Every member is static, so all callers share one connection (myConn), one error text
    /// (currentError) and one file location; nothing here is per-instance or per-thread.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// Only the file name; ConnectionString and MakeDatabseFileWritable each join it to the
        /// directory of the executing assembly, so both always point at the same file.
        /// </summary>
        public static string DataBaseName
        {
            get
            {
                return "DataBase.sdf";
            }
        }

        public static string ConnectionString
        {
            get
            {
                // CodeBase of the executing assembly is where the program was loaded from;
                // GetDirectoryName drops the file name, so the database is expected in the same
                // folder as the program itself, not in the current directory.
                string exePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);

                // Produces "DataSource = <folder>\DataBase.sdf;Persist Security Info=False". For a
                // program in \Program Files\Board this gives "DataSource = \Program
                // Files\Board\DataBase.sdf;Persist Security Info=False". The separator is appended
                // by hand, relying on GetDirectoryName returning the folder without a trailing
                // backslash.
                StringBuilder cs = new StringBuilder();
                cs.Append("DataSource = ");
                cs.Append(exePath);
                cs.Append(@"\");
                cs.Append(DataBaseName);
                cs.Append(";Persist Security Info=False");
                // The string is rebuilt on every read, but myConn reads it only once when the
                // class is first used, so the connection keeps the path computed at that moment.
                return cs.ToString();

            }
        }

        /// <summary>
        /// Returns the difference in minutes between the server's UTC time and its local time.
        /// </summary>
        public static object GetServerTimeZoneOffset()
        {
            try
            {
                DataSet returnValue = new DataSet();
                // datediff with mi counts minutes from the server's local time to its UTC time. A
                // server at local 07:00 while UTC is 12:00 yields 300. A server ahead of UTC
                // yields a negative number, and a server on UTC yields 0.
                StringBuilder sql = new StringBuilder(" SELECT datediff(mi,getdate(),GetUTCDate()) AS ServerTimeZoneOffset ");
                // This query runs on the server, not against the local file, so the offset
                // describes the server's clock rather than the device's.
                returnValue = DAWebService.LoadSQLFromWeb(sql.ToString());
                // Callers receive either the boxed column value from the first row or null. A null
                // DataSet or a table with no rows makes this line or the next throw, and the catch
                // below turns that into null as well.
                if (returnValue.Tables.Count > 0)
                {
                    return returnValue.Tables[0].Rows[0]["ServerTimeZoneOffset"];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a lost connection, is reported only as a null result; no
                // message is shown and nothing is rethrown.
                return null;
            }
        }

        /// <summary>
        /// Fills the caller's DataSet with every row of the local UsersStatuses table under the
        /// table name "Users" and returns that same DataSet instance. Rows are added to whatever
        /// the DataSet already holds, so a caller that reuses one DataSet must clear the Users
        /// table first to avoid accumulating rows. Errors are shown in a message box, and the
        /// DataSet is still returned, possibly without the new rows.
        /// </summary>
        public static DataSet GetAllUsersStatuses(int? userSys, int organizationSys, string orderColumnName, DataSet ds)
        {
            // DoEvents processes pending window messages so the screen stays responsive while this
            // runs on the UI thread; it is repeated before the fill for the same reason.
            System.Windows.Forms.Application.DoEvents();

            SqlCeCommand cmd = null;
            StringBuilder sql = new StringBuilder();
            SqlCeDataAdapter da = null;

            try
            {
                //'dataset with users to be returned
                sql.Append(" SELECT * FROM UsersStatuses ");

                // ORDER BY is written before the column text is known, so the block below must
                // leave orderColumnName non-empty; the default branch guarantees that.
                sql.Append(" ORDER BY ");

                // Sanitizing happens before the empty check on purpose. Input made only of
                // stripped characters, such as "';", becomes an empty string and falls through to
                // the default LastName, FirstName ordering instead of leaving a dangling ORDER BY.
                orderColumnName = SanitizeOrderBy(orderColumnName);

                //'sort data
                if (string.IsNullOrEmpty(orderColumnName))
                {
                    // Default sort when the caller gives no usable column, producing " SELECT *
                    // FROM UsersStatuses  ORDER BY  LastName, FirstName ".
                    orderColumnName = " LastName, FirstName ";
                }
                else
                {
                    // Tie-breakers are appended so equal sort keys still come out in name order.
                    // "Status DESC" becomes "Status DESC,LastName, FirstName " and "LastName DESC"
                    // becomes "LastName DESC , FirstName ". IndexOf is case-sensitive, so
                    // "lastname" counts as neither name and receives both tie-breakers; the
                    // FirstName test is reached only when LastName is absent.
                    if (orderColumnName.IndexOf("LastName") > -1)
                    {
                        orderColumnName = orderColumnName + " , FirstName ";
                    }
                    else if (orderColumnName.IndexOf("FirstName") > -1)
                    {
                        orderColumnName = orderColumnName + " , LastName ";
                    }
                    else
                    {
                        orderColumnName = orderColumnName + ",LastName, FirstName ";
                    }
                }

                sql.Append(orderColumnName);
                // The command is bound to the shared myConn with no transaction, so it reads
                // whatever the local tables hold at this moment.
                cmd = new SqlCeCommand(sql.ToString(), myConn);


                System.Windows.Forms.Application.DoEvents();
                //'retreive records from the database
                da = new SqlCeDataAdapter(cmd);
                // Fill opens myConn if it is closed and restores its previous state afterwards. It
                // creates the "Users" table in ds if missing, otherwise adds rows to the existing
                // one.
                da.Fill(ds, "Users");

                sql.Remove(0, sql.ToString().Length);


                // The same objects are disposed again in the finally block; the finally block is
                // the part that also runs when Fill throws before reaching this point.
                cmd.Dispose();
                da.SelectCommand.Dispose();
                da.Dispose();


            }
            catch (Exception ex)
            {
                // Any failure, including a bad column name that survived sanitizing, ends here;
                // the user sees the message and ds is returned with whatever it held before.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                // Cleanup repeats the disposal so the command and adapter are released even after
                // an exception. The inner catch discards cleanup errors so they cannot replace the
                // normal return of ds.
                try
                {
                    if (cmd != null)
                        cmd.Dispose();

                    if (da != null)
                    {
                        if (da.SelectCommand != null)
                            da.SelectCommand.Dispose();

                        da.Dispose();
                    }

                    sql.Remove(0, sql.ToString().Length);
                }
                catch (Exception ex)
                {
                }
            }

            return ds;
        }

        /// <summary>
        /// Keeps only letters, digits, whitespace, comma, underscore, dot and square brackets.
        /// "[Status] DESC;" becomes "[Status] DESC". Null or empty input is returned unchanged.
        /// char.IsLetterOrDigit also accepts non-ASCII letters, so accented column names pass
        /// through.
        /// </summary>
        private static string SanitizeOrderBy(string orderColumnName)
        {
            if (string.IsNullOrEmpty(orderColumnName))
                return orderColumnName;

            StringBuilder clean = new StringBuilder();
            foreach (char c in orderColumnName)
            {
                // The allowed set covers plain and bracketed column names, qualified names with a
                // dot, comma-separated lists and ASC/DESC keywords. Quotes, semicolons, dashes and
                // parentheses are dropped.
                if (char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || c == ',' || c == '_' || c == '.' || c == '[' || c == ']')
                    clean.Append(c);
            }
            return clean.ToString();
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubling each single quote keeps the value inside one '...' literal: "O'Neil"
            // becomes "O''Neil". Null stays null, and StringBuilder.Append of a null string
            // appends nothing, so a null value ends up as the empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Resets the attributes of the sdf file so that it can be written to.
        /// </summary>
        public static bool MakeDatabseFileWritable()
        {
            try
            {
                // Uses the same folder lookup as ConnectionString, so the file changed here is the
                // one myConn opens.
                string exePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                FileInfo fi = new FileInfo(System.IO.Path.Combine(exePath, DataAccess.DataBaseName));
                // Assigning Attributes replaces the whole attribute set rather than adding flags,
                // so ReadOnly, Hidden and any other flag not listed are cleared in one step.
                fi.Attributes = FileAttributes.Archive | System.IO.FileAttributes.Normal;
                // True means only that the attribute change did not throw; the file is not opened
                // or checked for writing here.
                return true;
            }
            catch (Exception ex)
            {
                // A missing file, a bad path or a denied change all map to false; no exception
                // leaves the method.
                return false;
            }
        }

        /// <summary>
        /// Created once, when the class is first used, from ConnectionString. Nothing in this class
        /// opens or closes it, so the caller owns its state. Synchronize's transaction and both
        /// local readers all go through this single instance.
        /// </summary>
        public static SqlCeConnection myConn = new SqlCeConnection(DataAccess.ConnectionString);
        /// <summary>
        /// Cleared at the start of each Synchronize call and set only when a general exception's
        /// message contains "error contacting server" in any letter case. Synchronize can return
        /// false while this stays empty, so callers must check the return value, not this text.
        /// </summary>
        public static string currentError = "";

        /// <summary> Replaces the local Contacts, Organizations, Users, Colors and UsersStatuses
        /// tables with the data retrieved from the server.</summary>
        public static bool Synchronize(int orgSys, bool includeGuests)
        {
            // Holds the single transaction that wraps every DELETE and INSERT below. It stays null
            // until BeginTransaction succeeds, which is why each catch checks it before rolling
            // back.
            SqlCeTransaction myTrans = null;

            currentError = "";

            DataSet myDataSet = new DataSet();
            SqlCeDataAdapter mobileAdapter = new SqlCeDataAdapter();
            // With ContinueUpdateOnError set, a failing row does not throw out of Update. The
            // error is handed to RowUpdated in e.Errors and the adapter goes on with the next row,
            // which is what lets mobileAdapter_RowUpdated repair truncated rows.
            mobileAdapter.ContinueUpdateOnError = true;
            // The adapter is created fresh on each call, so the handler is attached exactly once
            // per adapter and never piles up across repeated synchronizations.
            mobileAdapter.RowUpdated += new SqlCeRowUpdatedEventHandler(mobileAdapter_RowUpdated);


            // One variable carries the current command through all five table steps: first each
            // table's DELETE, then its INSERT. The previous command is disposed before every
            // reassignment.
            SqlCeCommand update = null;

            try
            {
                // Gives the UI a chance to repaint before the long run of server calls and local
                // writes starts on this thread.
                System.Windows.Forms.Application.DoEvents();

                // BeginTransaction requires myConn to be open. If it is closed, the exception
                // lands in the general catch with myTrans still null, so nothing is rolled back
                // and the method returns false before touching any table.
                myTrans = myConn.BeginTransaction();

                //'Contacts Table
                GlobalSyncText.SyncInTable = "Contacts";

                // GlobalSyncText.SyncInTable, set just above, names the table being processed so
                // other code can read the current step. It is set before each of the five steps
                // and cleared only after a successful commit.
                myDataSet.Clear();
                myDataSet.Dispose();
                myDataSet = new DataSet();

                // orgSys is an int, so its text is digits and an optional minus sign. With orgSys
                // 12 the query ends "WHERE Contacts.OrganizationSys =  12 AND
                // Contacts.CurrentValue = 1", keeping only current contacts of that organization.
                StringBuilder sql = new StringBuilder();
                sql.Append(" SELECT Contacts.* ");
                sql.Append(" FROM Contacts ");
                sql.Append(" WHERE Contacts.OrganizationSys =  ");
                sql.Append(orgSys.ToString());
                sql.Append(" AND Contacts.CurrentValue = 1 ");

                //'retieve data from database
                myDataSet = DAWebService.LoadSQLFromWeb(sql.ToString());

                // update is still null on this first pass; the same guard appears in every later
                // step, where it releases the previous table's INSERT command.
                if (update != null)
                {
                    update.Dispose();
                }

                if (mobileAdapter.InsertCommand != null)
                {
                    mobileAdapter.InsertCommand.Dispose();
                }

                //'delete all contact data
                update = new SqlCeCommand("DELETE FROM contacts", myConn, myTrans);

                Application.DoEvents();
                // Every local contact is removed before the server result is examined, inside the
                // transaction. If the server returned no table, the insert block below is skipped
                // and Contacts is committed empty. If any later step throws, the rollback brings
                // the deleted rows back.
                update.ExecuteNonQuery();

                // The column list is fixed text, and the VALUES list built below must match it
                // position by position. The 38 columns named here are followed by 38 checks in the
                // same order.
                StringBuilder columns = new StringBuilder();

                //'build insert command based on the columns received from the webservice
                columns.Append("INSERT INTO contacts");
                columns.Append(" ([ContactSys],[AccountSys],[OrganizationSys],[SalesmanSys],[Position],[Phone],[Fax],[Ext] ");
                columns.Append(" ,[ContactName],[FirstName],[LastName],[EmailAddress],[ContactPictureLocation],[Pager],[Cell] ");
                columns.Append(" ,[HomePhone],[HomeAddress],[HomeCity],[HomeState],[HomeZip],[HomeFax],[HomeEmail],[HireDate] ");
                columns.Append(" ,[DateAdded],[DateDeleted],[DeletedBySys],[CurrentValue],[ImageSys],[PhoneChars],[MSNAccountName] ");
                columns.Append(" ,[AIMAccountName],[ShowHomeInfo],[OrganizationLocationSys],[GroupList],[GroupSysList],[StaticComment] ");
                columns.Append(" ,[VendorSys],[ManufacturerSys]) ");
                columns.Append(" VALUES ( ");

                SqlCeParameter sqlParam = new SqlCeParameter();
                // The INSERT is built and run only when the server sent at least one table.
                // Otherwise this table step ends with just the DELETE applied.
                if (myDataSet != null && myDataSet.Tables.Count > 0)
                {
                    // Each slot receives either a parameter placeholder or a literal null, so a
                    // column the server did not send is still filled positionally with NULL. The
                    // first entry has no leading comma and every later one does. If the server
                    // omits AccountSys and Fax, the list reads
                    // "(@ContactSys,null,@OrganizationSys,@SalesmanSys,@Position,@Phone,null,@Ext,...".
                    if (myDataSet.Tables[0].Columns.Contains("ContactSys"))
                    {
                        columns.Append("@ContactSys");
                    }
                    else
                    {
                        columns.Append("null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("AccountSys"))
                    {
                        columns.Append(",@AccountSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("OrganizationSys"))
                    {
                        columns.Append(",@OrganizationSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("SalesmanSys"))
                    {
                        columns.Append(",@SalesmanSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Position"))
                    {
                        columns.Append(",@Position");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Phone"))
                    {
                        columns.Append(",@Phone");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Fax"))
                    {
                        columns.Append(",@Fax");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Ext"))
                    {
                        columns.Append(",@Ext");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ContactName"))
                    {
                        columns.Append(",@ContactName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("FirstName"))
                    {
                        columns.Append(",@FirstName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("LastName"))
                    {
                        columns.Append(",@LastName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("EmailAddress"))
                    {
                        columns.Append(",@EmailAddress");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ContactPictureLocation"))
                    {
                        columns.Append(",@ContactPictureLocation");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Pager"))
                    {
                        columns.Append(",@Pager");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Cell"))
                    {
                        columns.Append(",@Cell");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomePhone"))
                    {
                        columns.Append(",@HomePhone");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeAddress"))
                    {
                        columns.Append(",@HomeAddress");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeCity"))
                    {
                        columns.Append(",@HomeCity");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeState"))
                    {
                        columns.Append(",@HomeState");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeZip"))
                    {
                        columns.Append(",@HomeZip");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeFax"))
                    {
                        columns.Append(",@HomeFax");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeEmail"))
                    {
                        columns.Append(",@HomeEmail");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HireDate"))
                    {
                        columns.Append(",@HireDate");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateAdded"))
                    {
                        columns.Append(",@DateAdded");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateDeleted"))
                    {
                        columns.Append(",@DateDeleted");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DeletedBySys"))
                    {
                        columns.Append(",@DeletedBySys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("CurrentValue"))
                    {
                        columns.Append(",@CurrentValue");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ImageSys"))
                    {
                        columns.Append(",@ImageSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("PhoneChars"))
                    {
                        columns.Append(",@PhoneChars");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("MSNAccountName"))
                    {
                        columns.Append(",@MSNAccountName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("AIMAccountName"))
                    {
                        columns.Append(",@AIMAccountName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ShowHomeInfo"))
                    {
                        columns.Append(",@ShowHomeInfo");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("OrganizationLocationSys"))
                    {
                        columns.Append(",@OrganizationLocationSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("GroupList"))
                    {
                        columns.Append(",@GroupList");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("GroupSysList"))
                    {
                        columns.Append(",@GroupSysList");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("StaticComment"))
                    {
                        columns.Append(",@StaticComment");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("VendorSys"))
                    {
                        columns.Append(",@VendorSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ManufacturerSys"))
                    {
                        columns.Append(",@ManufacturerSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }

                    // Closes the VALUES list. The full text now holds exactly one entry per column
                    // named above.
                    columns.Append(")");

                    // update still holds the DELETE command, which has already run; it is released
                    // before the variable takes the INSERT command.
                    if (update != null)
                    {
                        update.Dispose();
                    }

                    // Enlisting the INSERT in myTrans makes the inserts commit or roll back
                    // together with the DELETE above.
                    update = new SqlCeCommand(columns.ToString(), myConn, myTrans);

                    // Parameters are added under the same Contains tests used for the
                    // placeholders, so every @name in the text has exactly one parameter and no
                    // extras. Each parameter maps the DataTable column of the same name, which is
                    // how the adapter picks up each row's value. That name match is also what lets
                    // mobileAdapter_RowUpdated index e.Row by the parameter name it finds in an
                    // error message.
                    if (myDataSet.Tables[0].Columns.Contains("ContactSys"))
                    {
                        sqlParam = update.Parameters.Add("@ContactSys", System.Data.SqlDbType.Int, 4, "ContactSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("AccountSys"))
                    {
                        sqlParam = update.Parameters.Add("@AccountSys", System.Data.SqlDbType.Int, 4, "AccountSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("OrganizationSys"))
                    {
                        sqlParam = update.Parameters.Add("@OrganizationSys", System.Data.SqlDbType.Int, 4, "OrganizationSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("SalesmanSys"))
                    {
                        sqlParam = update.Parameters.Add("@SalesmanSys", System.Data.SqlDbType.Int, 4, "SalesmanSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Position"))
                    {
                        // String parameters carry the sizes written here. A value longer than the
                        // column's limit fails with a string truncation error, and the handler
                        // cuts it to the maximum reported in that error and retries.
                        sqlParam = update.Parameters.Add("@Position", System.Data.SqlDbType.NVarChar, 100, "Position");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Phone"))
                    {
                        sqlParam = update.Parameters.Add("@Phone", System.Data.SqlDbType.NVarChar, 20, "Phone");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Fax"))
                    {
                        sqlParam = update.Parameters.Add("@Fax", System.Data.SqlDbType.NVarChar, 20, "Fax");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Ext"))
                    {
                        sqlParam = update.Parameters.Add("@Ext", System.Data.SqlDbType.NVarChar, 20, "Ext");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ContactName"))
                    {
                        sqlParam = update.Parameters.Add("@ContactName", System.Data.SqlDbType.NVarChar, 100, "ContactName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("FirstName"))
                    {
                        sqlParam = update.Parameters.Add("@FirstName", System.Data.SqlDbType.NVarChar, 50, "FirstName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("LastName"))
                    {
                        sqlParam = update.Parameters.Add("@LastName", System.Data.SqlDbType.NVarChar, 50, "LastName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("EmailAddress"))
                    {
                        sqlParam = update.Parameters.Add("@EmailAddress", System.Data.SqlDbType.NVarChar, 100, "EmailAddress");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ContactPictureLocation"))
                    {
                        sqlParam = update.Parameters.Add("@ContactPictureLocation", System.Data.SqlDbType.NVarChar, 255, "ContactPictureLocation");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Pager"))
                    {
                        sqlParam = update.Parameters.Add("@Pager", System.Data.SqlDbType.NVarChar, 20, "Pager");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Cell"))
                    {
                        sqlParam = update.Parameters.Add("@Cell", System.Data.SqlDbType.NVarChar, 20, "Cell");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomePhone"))
                    {
                        sqlParam = update.Parameters.Add("@HomePhone", System.Data.SqlDbType.NVarChar, 20, "HomePhone");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeAddress"))
                    {
                        sqlParam = update.Parameters.Add("@HomeAddress", System.Data.SqlDbType.NVarChar, 100, "HomeAddress");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeCity"))
                    {
                        sqlParam = update.Parameters.Add("@HomeCity", System.Data.SqlDbType.NVarChar, 100, "HomeCity");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeState"))
                    {
                        sqlParam = update.Parameters.Add("@HomeState", System.Data.SqlDbType.NVarChar, 100, "HomeState");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeZip"))
                    {
                        sqlParam = update.Parameters.Add("@HomeZip", System.Data.SqlDbType.NVarChar, 20, "HomeZip");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeFax"))
                    {
                        sqlParam = update.Parameters.Add("@HomeFax", System.Data.SqlDbType.NVarChar, 20, "HomeFax");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HomeEmail"))
                    {
                        sqlParam = update.Parameters.Add("@HomeEmail", System.Data.SqlDbType.NVarChar, 255, "HomeEmail");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("HireDate"))
                    {
                        sqlParam = update.Parameters.Add("@HireDate", System.Data.SqlDbType.DateTime, 8, "HireDate");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateAdded"))
                    {
                        sqlParam = update.Parameters.Add("@DateAdded", System.Data.SqlDbType.DateTime, 8, "DateAdded");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateDeleted"))
                    {
                        sqlParam = update.Parameters.Add("@DateDeleted", System.Data.SqlDbType.DateTime, 8, "DateDeleted");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DeletedBySys"))
                    {
                        sqlParam = update.Parameters.Add("@DeletedBySys", System.Data.SqlDbType.Int, 4, "DeletedBySys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("CurrentValue"))
                    {
                        sqlParam = update.Parameters.Add("@CurrentValue", System.Data.SqlDbType.Int, 4, "CurrentValue");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ImageSys"))
                    {
                        sqlParam = update.Parameters.Add("@ImageSys", System.Data.SqlDbType.Int, 4, "ImageSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("PhoneChars"))
                    {
                        sqlParam = update.Parameters.Add("@PhoneChars", System.Data.SqlDbType.NVarChar, 100, "PhoneChars");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("MSNAccountName"))
                    {
                        sqlParam = update.Parameters.Add("@MSNAccountName", System.Data.SqlDbType.NVarChar, 100, "MSNAccountName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("AIMAccountName"))
                    {
                        sqlParam = update.Parameters.Add("@AIMAccountName", System.Data.SqlDbType.NVarChar, 100, "AIMAccountName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ShowHomeInfo"))
                    {
                        sqlParam = update.Parameters.Add("@ShowHomeInfo", System.Data.SqlDbType.Int, 4, "ShowHomeInfo");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("OrganizationLocationSys"))
                    {
                        sqlParam = update.Parameters.Add("@OrganizationLocationSys", System.Data.SqlDbType.Int, 4, "OrganizationLocationSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("GroupList"))
                    {
                        sqlParam = update.Parameters.Add("@GroupList", System.Data.SqlDbType.NVarChar, 100, "GroupList");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("GroupSysList"))
                    {
                        sqlParam = update.Parameters.Add("@GroupSysList", System.Data.SqlDbType.NVarChar, 100, "GroupSysList");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("StaticComment"))
                    {
                        sqlParam = update.Parameters.Add("@StaticComment", System.Data.SqlDbType.NVarChar, 100, "StaticComment");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("VendorSys"))
                    {
                        sqlParam = update.Parameters.Add("@VendorSys", System.Data.SqlDbType.Int, 4, "VendorSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ManufacturerSys"))
                    {
                        sqlParam = update.Parameters.Add("@ManufacturerSys", System.Data.SqlDbType.Int, 4, "ManufacturerSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }

                    // The adapter runs InsertCommand once for each row whose RowState is Added.
                    // UpdateCommand and DeleteCommand are never set here, so only Added rows from
                    // the server table are inserted.
                    mobileAdapter.InsertCommand = update;

                    // Rows that fail do not stop the loop, because ContinueUpdateOnError is set;
                    // each failure first passes through mobileAdapter_RowUpdated.
                    mobileAdapter.Update(myDataSet.Tables[0]);

                }

                //'Organizations Table
                GlobalSyncText.SyncInTable = "Organizations";

                // Every table step repeats the same order: release the previous DataSet, fetch
                // from the server, release the previous commands, delete the local rows, then
                // insert if a table came back.
                if (myDataSet != null)
                {
                    myDataSet.Clear();
                    myDataSet.Dispose();
                }
                myDataSet = new DataSet();

                sql = new StringBuilder();
                sql.Append("SELECT * FROM Organizations WHERE Organizations.OrganizationSys = ");
                sql.Append(orgSys.ToString());
                sql.Append(" --and Organizations.Intranet=1");

                //'retieve data from database
                myDataSet = DAWebService.LoadSQLFromWeb(sql.ToString());

                // update holds the Contacts INSERT at this point, which is also the adapter's
                // InsertCommand; both references are released before the Organizations commands
                // replace them.
                if (update != null)
                {
                    update.Dispose();
                }

                if (mobileAdapter.InsertCommand != null)
                {
                    mobileAdapter.InsertCommand.Dispose();
                }

                //'delete all organization data
                update = new SqlCeCommand("DELETE FROM Organizations", myConn, myTrans);
                // Like Contacts, the local Organizations rows go before the server result is
                // checked, and only the commit or rollback at the end makes this permanent or
                // undoes it.
                update.ExecuteNonQuery();

                // Ten columns are listed here, and the ten checks below fill the VALUES list in
                // the same order.
                columns = new StringBuilder("INSERT INTO Organizations");
                columns.Append("([OrganizationSys],[Name],[Description],[CurrentValue],[ExpirationDate]");
                columns.Append(",[MaxUsers],[RenewalPrice],[Demo],[Intranet],[OrganizationKey]) VALUES(");

                sqlParam = new SqlCeParameter();
                if (myDataSet != null && myDataSet.Tables.Count > 0)
                {
                    if (myDataSet.Tables[0].Columns.Contains("OrganizationSys"))
                    {
                        columns.Append("@OrganizationSys");
                    }
                    else
                    {
                        columns.Append("null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Name"))
                    {
                        columns.Append(",@Name");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Description"))
                    {
                        columns.Append(",@Description");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("CurrentValue"))
                    {
                        columns.Append(",@CurrentValue");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ExpirationDate"))
                    {
                        columns.Append(",@ExpirationDate");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("MaxUsers"))
                    {
                        columns.Append(",@MaxUsers");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("RenewalPrice"))
                    {
                        columns.Append(",@RenewalPrice");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Demo"))
                    {
                        columns.Append(",@Demo");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Intranet"))
                    {
                        columns.Append(",@Intranet");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("OrganizationKey"))
                    {
                        columns.Append(",@OrganizationKey");
                    }
                    else
                    {
                        columns.Append(",null");
                    }

                    columns.Append(")");

                    if (update != null)
                    {
                        update.Dispose();
                    }

                    // Enlisted in myTrans like the Contacts insert, so organizations are committed
                    // only together with the other four tables.
                    update = new SqlCeCommand(columns.ToString(), myConn, myTrans);

                    if (myDataSet.Tables[0].Columns.Contains("OrganizationSys"))
                    {
                        sqlParam = update.Parameters.Add("@OrganizationSys", System.Data.SqlDbType.Int, 4, "OrganizationSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Name"))
                    {
                        sqlParam = update.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 100, "Name");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Description"))
                    {
                        sqlParam = update.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar, 255, "Description");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("CurrentValue"))
                    {
                        sqlParam = update.Parameters.Add("@CurrentValue", System.Data.SqlDbType.Int, 4, "CurrentValue");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ExpirationDate"))
                    {
                        sqlParam = update.Parameters.Add("@ExpirationDate", System.Data.SqlDbType.DateTime, 8, "ExpirationDate");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("MaxUsers"))
                    {
                        sqlParam = update.Parameters.Add("@MaxUsers", System.Data.SqlDbType.Int, 4, "MaxUsers");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("RenewalPrice"))
                    {
                        sqlParam = update.Parameters.Add("@RenewalPrice", System.Data.SqlDbType.Int, 4, "RenewalPrice");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Demo"))
                    {
                        sqlParam = update.Parameters.Add("@Demo", System.Data.SqlDbType.Int, 4, "Demo");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Intranet"))
                    {
                        sqlParam = update.Parameters.Add("@Intranet", System.Data.SqlDbType.Int, 4, "Intranet");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("OrganizationKey"))
                    {
                        sqlParam = update.Parameters.Add("@OrganizationKey", System.Data.SqlDbType.NVarChar, 50, "OrganizationKey");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }

                    mobileAdapter.InsertCommand = update;

                    // Inserts the organization rows; per-row failures go to the RowUpdated handler
                    // and do not abort the step.
                    mobileAdapter.Update(myDataSet.Tables[0]);

                }

                //'Users Table
                GlobalSyncText.SyncInTable = "Users";

                if (myDataSet != null)
                {
                    myDataSet.Clear();
                    myDataSet.Dispose();
                }
                myDataSet = new DataSet();

                sql = new StringBuilder();
                // The join keeps only users whose contact belongs to the organization, with both
                // the user and the contact current. With orgSys 12 the filter reads "WHERE
                // Contacts.OrganizationSys = 12 AND Users.CurrentValue = 1 AND
                // Contacts.CurrentValue = 1". Only Users.* is selected, so no Contacts columns
                // reach the local Users table.
                sql.Append(" SELECT Users.*  ");
                sql.Append(" FROM Users INNER JOIN Contacts  ");
                sql.Append(" ON Users.ContactSys = Contacts.ContactSys   ");
                sql.Append(" WHERE Contacts.OrganizationSys = ");
                sql.Append(orgSys.ToString());
                sql.Append(" AND Users.CurrentValue = 1 AND Contacts.CurrentValue = 1  ");

                //'retieve data from database
                myDataSet = DAWebService.LoadSQLFromWeb(sql.ToString());


                if (update != null)
                {
                    update.Dispose();
                }

                if (mobileAdapter.InsertCommand != null)
                {
                    mobileAdapter.InsertCommand.Dispose();
                }

                //'delete all user data
                update = new SqlCeCommand("DELETE FROM Users", myConn, myTrans);
                // Local users are deleted after the server fetch and inside the same transaction,
                // so a failure in any later table still restores them.
                update.ExecuteNonQuery();

                columns.Remove(0, columns.ToString().Length);


                columns = new StringBuilder();

                //'build insert command based on the columns received from the webservice
                columns.Append("INSERT INTO Users");
                // Thirteen columns are listed, and the thirteen checks below fill the VALUES list
                // in the same order.
                columns.Append("([UserSys],[ContactSys],[UserName],[Password],[DateCreated]");
                columns.Append(",[DateUpdated],[DeletedBySys],[DateDeleted],[CurrentValue]");
                columns.Append(",[UserPIN],[UserID],[PhoneUserName],[IsAddedByAD]) ");
                columns.Append("VALUES (");

                sqlParam = new SqlCeParameter();
                if (myDataSet != null && myDataSet.Tables.Count > 0)
                {
                    if (myDataSet.Tables[0].Columns.Contains("UserSys"))
                    {
                        columns.Append("@UserSys");
                    }
                    else
                    {
                        columns.Append("null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ContactSys"))
                    {
                        columns.Append(",@ContactSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("UserName"))
                    {
                        columns.Append(",@UserName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Password"))
                    {
                        columns.Append(",@Password");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateCreated"))
                    {
                        columns.Append(",@DateCreated");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateUpdated"))
                    {
                        columns.Append(",@DateUpdated");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DeletedBySys"))
                    {
                        columns.Append(",@DeletedBySys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateDeleted"))
                    {
                        columns.Append(",@DateDeleted");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("CurrentValue"))
                    {
                        columns.Append(",@CurrentValue");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("UserPIN"))
                    {
                        columns.Append(",@UserPIN");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("UserID"))
                    {
                        columns.Append(",@UserID");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("PhoneUserName"))
                    {
                        columns.Append(",@PhoneUserName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("IsAddedByAD"))
                    {
                        columns.Append(",@IsAddedByAD");
                    }
                    else
                    {
                        columns.Append(",null");
                    }

                    columns.Append(")");

                    if (update != null)
                    {
                        update.Dispose();
                    }

                    // Enlisted in myTrans so the user inserts share the fate of the DELETE above.
                    update = new SqlCeCommand(columns.ToString(), myConn, myTrans);

                    if (myDataSet.Tables[0].Columns.Contains("UserSys"))
                    {
                        sqlParam = update.Parameters.Add("@UserSys", System.Data.SqlDbType.Int, 4, "UserSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ContactSys"))
                    {
                        sqlParam = update.Parameters.Add("@ContactSys", System.Data.SqlDbType.Int, 4, "ContactSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("UserName"))
                    {
                        sqlParam = update.Parameters.Add("@UserName", System.Data.SqlDbType.NVarChar, 100, "UserName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Password"))
                    {
                        sqlParam = update.Parameters.Add("@Password", System.Data.SqlDbType.NVarChar, 100, "Password");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateCreated"))
                    {
                        sqlParam = update.Parameters.Add("@DateCreated", System.Data.SqlDbType.DateTime, 8, "DateCreated");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateUpdated"))
                    {
                        sqlParam = update.Parameters.Add("@DateUpdated", System.Data.SqlDbType.DateTime, 8, "DateUpdated");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DeletedBySys"))
                    {
                        sqlParam = update.Parameters.Add("@DeletedBySys", System.Data.SqlDbType.Int, 4, "DeletedBySys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateDeleted"))
                    {
                        sqlParam = update.Parameters.Add("@DateDeleted", System.Data.SqlDbType.DateTime, 8, "DateDeleted");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("CurrentValue"))
                    {
                        sqlParam = update.Parameters.Add("@CurrentValue", System.Data.SqlDbType.Int, 4, "CurrentValue");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("UserPIN"))
                    {
                        sqlParam = update.Parameters.Add("@UserPIN", System.Data.SqlDbType.NVarChar, 30, "UserPIN");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("UserID"))
                    {
                        sqlParam = update.Parameters.Add("@UserID", System.Data.SqlDbType.NVarChar, 30, "UserID");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("PhoneUserName"))
                    {
                        sqlParam = update.Parameters.Add("@PhoneUserName", System.Data.SqlDbType.NVarChar, 100, "PhoneUserName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("IsAddedByAD"))
                    {
                        // IsAddedByAD is the only Bit parameter in the whole method; every other
                        // flag-like column here is sent as Int.
                        sqlParam = update.Parameters.Add("@IsAddedByAD", System.Data.SqlDbType.Bit, 1, "IsAddedByAD");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }


                    mobileAdapter.InsertCommand = update;

                    // Inserts the user rows, with truncation failures repaired by the RowUpdated
                    // handler.
                    mobileAdapter.Update(myDataSet.Tables[0]);

                }


                //'Colors Table

                GlobalSyncText.SyncInTable = "Colors";

                if (myDataSet != null)
                {
                    myDataSet.Clear();
                    myDataSet.Dispose();
                }
                myDataSet = new DataSet();

                // Colors has no organization filter, so every synchronization copies the server's
                // full color list whatever orgSys is.
                sql = new StringBuilder("SELECT * FROM Colors");

                //'retieve data from database
                myDataSet = DAWebService.LoadSQLFromWeb(sql.ToString());

                if (update != null)
                {
                    update.Dispose();
                }

                if (mobileAdapter.InsertCommand != null)
                {
                    mobileAdapter.InsertCommand.Dispose();
                }

                //'delete all color data
                update = new SqlCeCommand("DELETE FROM Colors", myConn, myTrans);
                // The DELETE runs inside the transaction like the earlier steps, so colors are
                // replaced only if the whole synchronization commits.
                update.ExecuteNonQuery();

                columns.Remove(0, columns.ToString().Length);

                columns = new StringBuilder();

                //'build insert command based on the columns received from the webservice
                columns.Append("INSERT INTO Colors ");
                // Four columns; the four checks below keep the VALUES list aligned with them.
                columns.Append(" ([ColorSys],[ColorCode],[ColorName],[Sequence] )");
                columns.Append(" VALUES (");

                sqlParam = new SqlCeParameter();
                if (myDataSet != null && myDataSet.Tables.Count > 0)
                {
                    if (myDataSet.Tables[0].Columns.Contains("ColorSys"))
                    {
                        columns.Append("@ColorSys");
                    }
                    else
                    {
                        columns.Append("null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ColorCode"))
                    {
                        columns.Append(",@ColorCode");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ColorName"))
                    {
                        columns.Append(",@ColorName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Sequence"))
                    {
                        columns.Append(",@Sequence");
                    }
                    else
                    {
                        columns.Append(",null");
                    }

                    columns.Append(")");

                    if (update != null)
                    {
                        update.Dispose();
                    }

                    update = new SqlCeCommand(columns.ToString(), myConn, myTrans);

                    if (myDataSet.Tables[0].Columns.Contains("ColorSys"))
                    {
                        // All four color parameters, including ColorSys and Sequence, are declared
                        // NVarChar with size 255 rather than Int.
                        sqlParam = update.Parameters.Add("@ColorSys", System.Data.SqlDbType.NVarChar, 255, "ColorSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ColorCode"))
                    {
                        sqlParam = update.Parameters.Add("@ColorCode", System.Data.SqlDbType.NVarChar, 255, "ColorCode");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ColorName"))
                    {
                        sqlParam = update.Parameters.Add("@ColorName", System.Data.SqlDbType.NVarChar, 255, "ColorName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Sequence"))
                    {
                        sqlParam = update.Parameters.Add("@Sequence", System.Data.SqlDbType.NVarChar, 255, "Sequence");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }

                    mobileAdapter.InsertCommand = update;

                    // Inserts the color rows, with per-row errors routed to the handler.
                    mobileAdapter.Update(myDataSet.Tables[0]);
                }


                //'User Statuses Table

                GlobalSyncText.SyncInTable = "Users Statuses";

                if (myDataSet != null)
                {
                    myDataSet.Clear();
                    myDataSet.Dispose();
                }
                myDataSet = new DataSet();

                // With orgSys 12 the text is "Exec eb_GetUserStatuses @OrganizationSys = 12". When
                // includeGuests is true, ", @blnShowGuests = 2" is appended; otherwise that
                // argument is not sent at all.
                sql = new StringBuilder(String.Format("Exec eb_GetUserStatuses @OrganizationSys = {0}", orgSys));
                if (includeGuests)
                    sql.Append(", @blnShowGuests = 2");

                //'retieve data from database
                myDataSet = DAWebService.LoadSQLFromWeb(sql.ToString());

                // Only update is released here; unlike the earlier steps there is no separate
                // InsertCommand release before this table's DELETE.
                if (update != null)
                {
                    update.Dispose();
                }


                //'delete all records
                update = new SqlCeCommand("DELETE FROM UsersStatuses", myConn, myTrans);
                // Clears the local status list inside the transaction, so GetAllUsersStatuses sees
                // the old rows until the commit below replaces them.
                update.ExecuteNonQuery();

                columns.Remove(0, columns.ToString().Length);


                columns = new StringBuilder();

                //'build insert command based on the columns received from the webservice
                columns.Append("INSERT INTO UsersStatuses ");
                // Twenty columns are listed, and the twenty checks below follow the same order,
                // ending with ColorCode and UserSys.
                columns.Append(" ([OriginalComment],[ContactSys],[LastName],[FirstName],[Ext],[StaticComment],");
                columns.Append(" [Status],[StatusSys],[StatusTypeSys],[OrganizationSys],[EmailAddress],[DateReturning],");
                columns.Append(" [TimeReturning],[Comment],[DateUpdated],[LocationSys],[AccountSys],[UserName],");
                columns.Append(" [ColorCode],[UserSys])");
                columns.Append(" VALUES (");

                sqlParam = new SqlCeParameter();
                if (myDataSet != null && myDataSet.Tables.Count > 0)
                {
                    if (myDataSet.Tables[0].Columns.Contains("OriginalComment"))
                    {
                        columns.Append("@OriginalComment");
                    }
                    else
                    {
                        columns.Append("null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ContactSys"))
                    {
                        columns.Append(",@ContactSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("LastName"))
                    {
                        columns.Append(",@LastName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("FirstName"))
                    {
                        columns.Append(",@FirstName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Ext"))
                    {
                        columns.Append(",@Ext");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("StaticComment"))
                    {
                        columns.Append(",@StaticComment");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Status"))
                    {
                        columns.Append(",@Status");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("StatusSys"))
                    {
                        columns.Append(",@StatusSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("StatusTypeSys"))
                    {
                        columns.Append(",@StatusTypeSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("OrganizationSys"))
                    {
                        columns.Append(",@OrganizationSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("EmailAddress"))
                    {
                        columns.Append(",@EmailAddress");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateReturning"))
                    {
                        columns.Append(",@DateReturning");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("TimeReturning"))
                    {
                        columns.Append(",@TimeReturning");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Comment"))
                    {
                        columns.Append(",@Comment");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateUpdated"))
                    {
                        columns.Append(",@DateUpdated");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("LocationSys"))
                    {
                        columns.Append(",@LocationSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("AccountSys"))
                    {
                        columns.Append(",@AccountSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("UserName"))
                    {
                        columns.Append(",@UserName");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ColorCode"))
                    {
                        columns.Append(",@ColorCode");
                    }
                    else
                    {
                        columns.Append(",null");
                    }
                    if (myDataSet.Tables[0].Columns.Contains("UserSys"))
                    {
                        columns.Append(",@UserSys");
                    }
                    else
                    {
                        columns.Append(",null");
                    }

                    columns.Append(")");

                    if (update != null)
                    {
                        update.Dispose();
                    }

                    // The last INSERT command of the run. It is still the adapter's InsertCommand
                    // when the finally block disposes it.
                    update = new SqlCeCommand(columns.ToString(), myConn, myTrans);


                    if (myDataSet.Tables[0].Columns.Contains("OriginalComment"))
                    {
                        sqlParam = update.Parameters.Add("@OriginalComment", System.Data.SqlDbType.NVarChar, 512, "OriginalComment");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ContactSys"))
                    {
                        sqlParam = update.Parameters.Add("@ContactSys", System.Data.SqlDbType.Int, 4, "ContactSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("LastName"))
                    {
                        sqlParam = update.Parameters.Add("@LastName", System.Data.SqlDbType.NVarChar, 50, "LastName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("FirstName"))
                    {
                        sqlParam = update.Parameters.Add("@FirstName", System.Data.SqlDbType.NVarChar, 50, "FirstName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Ext"))
                    {
                        sqlParam = update.Parameters.Add("@Ext", System.Data.SqlDbType.NVarChar, 20, "Ext");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("StaticComment"))
                    {
                        sqlParam = update.Parameters.Add("@StaticComment", System.Data.SqlDbType.NVarChar, 512, "StaticComment");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Status"))
                    {
                        sqlParam = update.Parameters.Add("@Status", System.Data.SqlDbType.NVarChar, 512, "Status");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("StatusSys"))
                    {
                        sqlParam = update.Parameters.Add("@StatusSys", System.Data.SqlDbType.Int, 4, "StatusSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("StatusTypeSys"))
                    {
                        sqlParam = update.Parameters.Add("@StatusTypeSys", System.Data.SqlDbType.Int, 4, "StatusTypeSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("OrganizationSys"))
                    {
                        sqlParam = update.Parameters.Add("@OrganizationSys", System.Data.SqlDbType.Int, 4, "OrganizationSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("EmailAddress"))
                    {
                        sqlParam = update.Parameters.Add("@EmailAddress", System.Data.SqlDbType.NVarChar, 255, "EmailAddress");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateReturning"))
                    {
                        sqlParam = update.Parameters.Add("@DateReturning", System.Data.SqlDbType.DateTime, 8, "DateReturning");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("TimeReturning"))
                    {
                        // TimeReturning is sent as text, while DateReturning in the slot before it
                        // is sent as DateTime.
                        sqlParam = update.Parameters.Add("@TimeReturning", System.Data.SqlDbType.NVarChar, 100, "TimeReturning");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("Comment"))
                    {
                        sqlParam = update.Parameters.Add("@Comment", System.Data.SqlDbType.NVarChar, 1024, "Comment");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("DateUpdated"))
                    {
                        sqlParam = update.Parameters.Add("@DateUpdated", System.Data.SqlDbType.DateTime, 8, "DateUpdated");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("LocationSys"))
                    {
                        sqlParam = update.Parameters.Add("@LocationSys", System.Data.SqlDbType.Int, 4, "LocationSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("AccountSys"))
                    {
                        sqlParam = update.Parameters.Add("@AccountSys", System.Data.SqlDbType.Int, 4, "AccountSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("UserName"))
                    {
                        sqlParam = update.Parameters.Add("@UserName", System.Data.SqlDbType.NVarChar, 255, "UserName");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("ColorCode"))
                    {
                        sqlParam = update.Parameters.Add("@ColorCode", System.Data.SqlDbType.NVarChar, 200, "ColorCode");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }
                    if (myDataSet.Tables[0].Columns.Contains("UserSys"))
                    {
                        sqlParam = update.Parameters.Add("@UserSys", System.Data.SqlDbType.Int, 4, "UserSys");
                        sqlParam.SourceVersion = DataRowVersion.Original;
                    }


                    mobileAdapter.InsertCommand = update;


                    // Inserts the status rows. This is the final table write before the commit.
                    mobileAdapter.Update(myDataSet.Tables[0]);
                }

                // Commit happens only after all five tables have been deleted and refilled. An
                // exception in any step skips it, and the matching catch rolls back all five,
                // leaving the local file as it was before the call.
                myTrans.Commit();

                //'clear the global value of the synctext label
                GlobalSyncText.SyncInTable = "";

                // True means the transaction committed, even if some rows failed and were skipped
                // under ContinueUpdateOnError.
                return true;
            }
            catch (SqlCeException ex)
            {
                // Errors raised by the local Compact database are shown to the user before the
                // rollback.
                MessageBox.Show(ex.Message);
                if (myTrans != null)
                {
                    myTrans.Rollback();
                }
                return false;
            }
            catch (SqlException ex)
            {
                // SqlException from System.Data.SqlClient is handled like the local errors: a
                // message box, then a rollback and false.
                MessageBox.Show(ex.Message);
                if (myTrans != null)
                {
                    myTrans.Rollback();
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any other exception is not shown to the user. Only a message containing "error
                // contacting server", compared in lower case, is translated into currentError;
                // every other message leaves currentError empty.
                if (ex.Message.ToLower().IndexOf("error contacting server") > -1)
                {
                    currentError = "Connection to the server was lost.";
                }
                if (myTrans != null)
                {
                    myTrans.Rollback();
                }
                return false;
            }
            finally
            {
                // Runs on every path, after success and after each catch, releasing the last
                // DataSet and the adapter's commands whatever step was reached.
                if (myDataSet != null)
                {
                    myDataSet.Clear();
                    myDataSet.Dispose();
                }

                if (mobileAdapter.InsertCommand != null)
                    mobileAdapter.InsertCommand.Dispose();

                if (mobileAdapter.SelectCommand != null)
                    mobileAdapter.SelectCommand.Dispose();

                if (mobileAdapter.UpdateCommand != null)
                    mobileAdapter.UpdateCommand.Dispose();

                if (mobileAdapter != null)
                    mobileAdapter.Dispose();

                if (update != null)
                    update.Dispose();
            }
        }

        /// <summary>
        /// Called by the adapter after each row it tries to insert. It acts only on string
        /// truncation errors: it reads the column name and maximum length from the error text,
        /// shortens that column's value, marks the row as Added again and sends it back through the
        /// same adapter. Every other error, and any failure inside this handler, is ignored, so the
        /// row simply stays uninserted.
        /// </summary>
        public static void mobileAdapter_RowUpdated(object sender, System.Data.Common.RowUpdatedEventArgs e)
        {
            try
            {
                // Matches "string truncation" in any letter case; rows that succeeded have no
                // Errors and pass untouched.
                if (e.Errors != null && e.Errors.Message.ToLower().IndexOf("string truncation") >= 0)
                {
                    //if an error is thrown from updating performing insert, truncate the data being added
                    string col = e.Errors.Message.Substring(e.Errors.Message.IndexOf("@") + 1).Split(' ')[0];
                    // col is the word right after the first "@" in the message, up to the next
                    // space. For a message containing "... @Phone ... max=20, ..." it is "Phone",
                    // which matches the DataTable column because every parameter is named after
                    // its source column.
                    col = col.Trim();
                    // max is the text after the first "max=" up to the next comma, "20" in the
                    // example above. If that text is not a whole number, int.Parse throws and the
                    // empty catch ends the handler without a retry.
                    string max = e.Errors.Message.Substring(e.Errors.Message.IndexOf("max=") + 4).Split(',')[0];

                    int maxLength = int.Parse(max);
                    // Keeps the first maxLength characters: with max 20, a 25-character value
                    // becomes its first 20 characters. A value already no longer than the maximum
                    // makes Substring throw, which the catch swallows.
                    e.Row[col] = e.Row[col].ToString().Substring(0, maxLength);

                    // SetAdded is only allowed on an Unchanged row, so AcceptChanges must run
                    // first. Together they leave the row in Added state, which is what makes the
                    // adapter run InsertCommand for it again.
                    e.Row.AcceptChanges();
                    e.Row.SetAdded();

                    //perform insert
                    SqlCeDataAdapter ma = (SqlCeDataAdapter)sender;

                    DataRow[] rows = new DataRow[1];
                    rows[0] = e.Row;

                    // This Update raises RowUpdated again for the same row. If a second column is
                    // also too long, the handler runs again and trims that one, continuing one
                    // column per pass until the insert succeeds or a non-truncation error stops
                    // it.
                    ma.Update(rows);

                }
            }
            catch (Exception ex)
            {
            }

        }

        #region "Get Records"

        /// <summary> Retrieves the contact, organization and user details for a contact.</summary>
        public static DataSet GetContactInfo(int? UserSys, int ContactSys)
        {
            // Created before the try so the caller always receives a DataSet; after an error it
            // may have no ContactInfo table, and with an unknown ContactSys the table has zero
            // rows.
            DataSet returnValue = new DataSet();

            try
            {
                //'sql to retrieve user's information

                StringBuilder sql = new StringBuilder();
                sql.Append(" SELECT ");
                sql.Append(" c.ShowHomeInfo AS ShowHomeInfo ");
                sql.Append(" ,c.ContactSys,FirstName ");
                sql.Append(" ,LastName ");
                sql.Append(" ,Phone ");
                sql.Append(" ,Position ");
                sql.Append(" ,Fax ");
                sql.Append(" ,Ext ");
                sql.Append(" ,ContactPictureLocation ");
                sql.Append(" ,EmailAddress ");
                sql.Append(" ,Cell ");
                sql.Append(" ,HomeAddress ");
                sql.Append(" ,HomeCity ");
                sql.Append(" ,HomeState ");
                sql.Append(" ,HomeZip ");
                sql.Append(" ,HomePhone ");
                sql.Append(" ,HomeFax ");
                sql.Append(" ,HomeEmail ");
                sql.Append(" ,Pager ");
                // FullName is built in the query as first name, space, last name, so callers do
                // not have to join the two fields themselves.
                sql.Append(" ,FirstName + ' ' + LastName AS FullName ");
                // A contact with no organization reports -1 instead of NULL, so callers can
                // compare it as a plain number.
                sql.Append(" ,CASE WHEN c.OrganizationSys IS NULL THEN -1 ELSE c.OrganizationSys END AS OrganizationSys ");
                sql.Append(" ,o.Name OrganizationName ");
                sql.Append(" ,o.Description OrganizationDescription ");
                sql.Append(" ,c.MSNAccountName ");
                sql.Append(" ,c.AIMAccountName ");
                sql.Append(" ,u.UserID ");
                sql.Append(" ,u.UserPIN ");
                sql.Append(" ,StaticComment ");
                sql.Append(" ,Password ");
                sql.Append(" FROM  ");
                sql.Append(" Contacts c ");
                // The LEFT join keeps the contact when it has no matching organization, with
                // OrganizationName and OrganizationDescription then NULL.
                sql.Append(" LEFT OUTER JOIN Organizations o ON c.OrganizationSys = o.OrganizationSys ");
                // This join is tied only to the parameter, not to the contact: the user columns
                // come from the row whose UserSys equals @UserSys. When no user matches, the
                // contact is still returned with UserID, UserPIN and the user columns as NULL.
                sql.Append(" LEFT OUTER JOIN Users u ON u.UserSys = @UserSys ");
                sql.Append(" WHERE  ");
                sql.Append(" c.ContactSys = @ContactSys ");

                SqlCeCommand sqlComm = new SqlCeCommand(sql.ToString(), myConn);

                SqlCeParameter sqlParam = new SqlCeParameter("@UserSys", SqlDbType.Int);
                // A null UserSys is sent as DBNull.Value, i.e. SQL NULL. Since u.UserSys = NULL is
                // never true, the user columns come back NULL while the contact row is still
                // returned.
                sqlParam.Value = (object)UserSys ?? DBNull.Value;
                sqlComm.Parameters.Add(sqlParam);

                sqlParam = new SqlCeParameter("@ContactSys", SqlDbType.Int);
                sqlParam.Value = ContactSys;
                sqlComm.Parameters.Add(sqlParam);

                SqlCeDataAdapter da = new SqlCeDataAdapter(sqlComm);
                // Fill opens myConn if needed and restores its state. The result lands in a table
                // named ContactInfo, one row per contact and matched user pair.
                da.Fill(returnValue, "ContactInfo");

                sql.Remove(0, sql.Length);

                da.SelectCommand.Dispose();
                da.Dispose();
                sqlComm.Dispose();

                // Lets pending UI messages run after the local query, which runs on the calling
                // thread.
                Application.DoEvents();

            }
            catch (Exception ex)
            {
                // Only a fixed message is shown; the exception text is discarded and the caller
                // gets the DataSet as it stood.
                MessageBox.Show("Error retreiving contact info.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            return returnValue;
        }

        #endregion


        /// <summary> Checks that the server can be reached and that the admin credentials are valid,
        /// returning the organization's OrganizationSys, or -1 on failure.</summary>
        public static int TestConnection(string serverAddress, string adminUsername, string adminPassword)
        {

            // Two stages, each with its own catch: first a trivial query proves the server
            // answers, then the stored procedure checks the credentials. Every failure shows a
            // message box and yields -1.
            try
            {
                // SELECT '1' returns a single cell with the text 1, so anything else in that cell
                // means the reply did not come from a working query.
                DataSet ds = DAWebService.LoadSQLFromWeb("SELECT '1'");

                // The tests short-circuit in order: a null DataSet, then no tables, then the first
                // cell. A table with no rows makes Rows[0] throw, so that case is reported by the
                // catch with the exception's own message instead of the server-address hint.
                if ((ds == null) ||
                    (ds.Tables.Count == 0) ||
                    (ds.Tables[0].Rows[0][0].ToString() != "1"))
                {
                    MessageBox.Show("Error contacting Server, check your server address");
                    return -1;
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
                return -1;
            }

            try
            {
                DataSet ds;

                // Both values are written into quoted literals, with quotes doubled by
                // EscapeSqlLiteral. For user "o'neil" and password "pw" the text is " Exec
                // dbo.LoginCheck @UserName = 'o''neil', @Password = 'pw'".
                StringBuilder sql = new StringBuilder(" Exec dbo.LoginCheck @UserName = '");
                sql.Append(EscapeSqlLiteral(adminUsername));
                sql.Append("', @Password = '");
                sql.Append(EscapeSqlLiteral(adminPassword));
                sql.Append("'");
                ds = DAWebService.LoadSQLFromWeb(sql.ToString());
                // Success means the procedure returned at least one row; no row, no table or a
                // null DataSet all count as rejected credentials.
                if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                {
                    // The first row's OrganizationSys is read as text and parsed. A missing
                    // column, or a value that is not a whole number such as a NULL turned into an
                    // empty string, throws and is reported through the catch as -1.
                    return int.Parse(ds.Tables[0].Rows[0]["OrganizationSys"].ToString());
                }
                else
                {
                    MessageBox.Show("Invalid username or password.", "Error");
                    return -1;
                }
            }
            catch (Exception ex)
            {
                // Errors from the login stage are shown with their own message, and -1 is returned
                // as for rejected credentials, so callers cannot tell the two apart by the return
                // value.
                MessageBox.Show(ex.Message, "Error");
                return -1;
            }
        }
    }
}
