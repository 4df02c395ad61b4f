// Stand-in for the organization's web service, which can't be had here: a small SOAP 1.1 server on
// 127.0.0.1 that serves SQLLoadData and SQLRunCommand for real, on a SQLite database made at start
// from Seed.sql. The SQL comes and goes wrapped by the library's own DAEIOBoard.DAEncryption.
// Start: mono WebService.exe PORT; the program's Settings then name the server 127.0.0.1:PORT.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DAEIOBoard;
using Mono.Data.Sqlite;

namespace WebService
{
    public static class Program
    {
        private static SqliteConnection database = new SqliteConnection("Data Source=:memory:");
        private static DAEncryption encryption = new DAEncryption();

        public static void Main(string[] args)
        {
            database.Open();
            string seed = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Seed.sql"));
            new SqliteCommand(seed, database).ExecuteNonQuery();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:{0}/webservice/service.asmx", args[0]);

            while (true)
            {
                Answer(listener.GetContext());
            }
        }

        /// <summary> Runs the SQL of one SOAP request; a statement that fails becomes a SOAP fault.</summary>
        private static void Answer(HttpListenerContext context)
        {
            string body;
            try
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlNode operation = request.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].FirstChild;
                string sql = encryption.Decrypt(Convert.FromBase64String(operation["bytSQLString", "EIOBoardWebService"].InnerText));

                string result = "true";
                if (operation.LocalName == "SQLLoadData")
                {
                    DataSet data = new DataSet();
                    new SqliteDataAdapter(ToSqlite(sql)).Fill(data);
                    StringWriter xml = new StringWriter();
                    data.WriteXml(xml);
                    result = Convert.ToBase64String(encryption.Encrypt(xml.ToString()));
                }
                else
                {
                    ToSqlite(sql).ExecuteNonQuery();
                }
                body = String.Format("<{0}Response xmlns=\"EIOBoardWebService\"><{0}Result>{1}</{0}Result></{0}Response>", operation.LocalName, result);
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 500;
                body = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>";
            }

            byte[] answer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + body + "</soap:Body></soap:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        /// <summary> The T-SQL that the program sends, made to run on SQLite.</summary>
        private static SqliteCommand ToSqlite(string sql)
        {
            SqliteCommand command = new SqliteCommand(database);

            // SELECT TOP n ... is SELECT ... LIMIT n
            Match top = Regex.Match(sql, @"\bTOP\s+(\d+)\s", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                sql = sql.Remove(top.Index, top.Length) + " LIMIT " + top.Groups[1].Value;
            }

            // the minutes from the server's local time to UTC
            sql = Regex.Replace(sql, @"datediff\(mi,\s*getdate\(\),\s*GetUTCDate\(\)\)",
                Math.Round((DateTime.UtcNow - DateTime.Now).TotalMinutes).ToString(), RegexOptions.IgnoreCase);

            // Exec [dbo.]Name @Parameter = value, ...: the procedure's SQL from Procedures, with the values bound
            Match exec = Regex.Match(sql, @"^\s*Exec\s+(?:dbo\.)?(\w+)(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (exec.Success)
            {
                command.CommandText = "SELECT Body FROM Procedures WHERE Name = @Name";
                command.Parameters.AddWithValue("@Name", exec.Groups[1].Value);
                sql = (string)command.ExecuteScalar();
                command.Parameters.Clear();

                foreach (Match parameter in Regex.Matches(sql, @"@\w+"))
                {
                    if (!command.Parameters.Contains(parameter.Value))
                    {
                        command.Parameters.AddWithValue(parameter.Value, DBNull.Value);
                    }
                }
                foreach (Match argument in Regex.Matches(exec.Groups[2].Value, @"(@\w+)\s*=\s*(?:'((?:[^']|'')*)'|(\d+))"))
                {
                    command.Parameters[argument.Groups[1].Value].Value = argument.Groups[2].Success
                        ? (object)argument.Groups[2].Value.Replace("''", "'") : long.Parse(argument.Groups[3].Value);
                }
            }

            command.CommandText = sql;
            return command;
        }
    }
}
