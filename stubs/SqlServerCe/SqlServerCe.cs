// Stand-in for System.Data.SqlServerCe (SQL Server Compact), which can't be had here: only the
// members that the program calls, handing the work to SQLite through Mono.Data.Sqlite.
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : Exception
    {
        public SqlCeException(string message) : base(message)
        {
        }
    }

    public class SqlCeConnection : IDisposable
    {
        internal SqliteConnection connection;
        internal SqlCeTransaction pending;
        private SqliteConnection autocommit;

        public SqlCeConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;

            // the DataSource is a path or a file URI, with either separator
            string path = builder["DataSource"].ToString().Replace('\\', '/');
            if (path.StartsWith("file:"))
            {
                path = "/" + path.Substring("file:".Length).TrimStart('/');
            }
            connection = new SqliteConnection("Data Source=" + path);
        }

        public ConnectionState State
        {
            get { return connection.State; }
        }

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }

        public void Dispose()
        {
            connection.Dispose();
            if (autocommit != null)
            {
                autocommit.Dispose();
                autocommit = null;
            }
        }

        /// <summary> Only the commands that are given the transaction take part in it.</summary>
        public SqlCeTransaction BeginTransaction()
        {
            pending = new SqlCeTransaction(this, connection.BeginTransaction(true));
            return pending;
        }

        /// <summary> The SQLite connection that a command runs on: while a transaction is pending, a
        /// command that is not given it runs outside it, in autocommit mode, on a connection of its own.</summary>
        internal SqliteConnection For(SqlCeTransaction transaction)
        {
            if (pending == null || transaction == pending)
            {
                return connection;
            }
            if (autocommit == null)
            {
                autocommit = new SqliteConnection(connection.ConnectionString);
                autocommit.Open();
            }
            return autocommit;
        }
    }

    public class SqlCeTransaction
    {
        private SqlCeConnection connection;
        private SqliteTransaction transaction;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction transaction)
        {
            this.connection = connection;
            this.transaction = transaction;
        }

        public void Commit()
        {
            connection.pending = null;
            transaction.Commit();
        }

        public void Rollback()
        {
            connection.pending = null;
            transaction.Rollback();
        }
    }

    public class SqlCeParameter
    {
        public string ParameterName { get; set; }
        public SqlDbType SqlDbType { get; set; }
        public int Size { get; set; }
        public string SourceColumn { get; set; }
        public DataRowVersion SourceVersion { get; set; }
        public object Value { get; set; }

        public SqlCeParameter()
        {
        }

        public SqlCeParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
        }
    }

    public class SqlCeParameterCollection : List<SqlCeParameter>
    {
        public SqlCeParameter Add(string parameterName, SqlDbType dbType, int size, string sourceColumn)
        {
            SqlCeParameter parameter = new SqlCeParameter(parameterName, dbType);
            parameter.Size = size;
            parameter.SourceColumn = sourceColumn;
            Add(parameter);
            return parameter;
        }
    }

    public class SqlCeCommand : IDisposable
    {
        private string commandText;
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;
        private SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            this.commandText = commandText;
            this.connection = connection;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction)
            : this(commandText, connection)
        {
            this.transaction = transaction;
        }

        public SqlCeParameterCollection Parameters
        {
            get { return parameters; }
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = ToSqlite())
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary> The same command for SQLite, its values converted to the parameters' types.</summary>
        internal SqliteCommand ToSqlite()
        {
            // T-SQL's + between a string and another value concatenates, as SQLite's || does
            SqliteCommand command = new SqliteCommand(Regex.Replace(commandText, @"\+(?=\s*')|(?<='\s*)\+", "||"), connection.For(transaction));

            foreach (SqlCeParameter parameter in parameters)
            {
                string text = parameter.Value as string;
                if (text != null && parameter.SqlDbType == SqlDbType.NVarChar && parameter.Size > 0 && text.Length > parameter.Size)
                {
                    throw new SqlCeException(String.Format("{0} : String truncation: max={1}, len={2}, value '{3}'.",
                        parameter.ParameterName, parameter.Size, text.Length, text));
                }

                if (parameter.Value == null)
                {
                    throw new SqlCeException(String.Format("A parameter is missing: {0} has no value.", parameter.ParameterName));
                }

                DbType type = parameter.SqlDbType == SqlDbType.Int ? DbType.Int32
                    : parameter.SqlDbType == SqlDbType.DateTime ? DbType.DateTime : DbType.String;
                command.Parameters.Add(parameter.ParameterName, type).Value = parameter.Value;
            }
            return command;
        }

        public void Dispose()
        {
        }
    }

    public delegate void SqlCeRowUpdatedEventHandler(object sender, SqlCeRowUpdatedEventArgs e);

    public class SqlCeRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        public SqlCeRowUpdatedEventArgs(DataRow dataRow, Exception errors)
            : base(dataRow, null, StatementType.Insert, null)
        {
            Errors = errors;
        }
    }

    public class SqlCeDataAdapter : IDisposable
    {
        public SqlCeCommand SelectCommand { get; set; }
        public SqlCeCommand InsertCommand { get; set; }
        public SqlCeCommand UpdateCommand { get; set; }
        public bool ContinueUpdateOnError { get; set; }
        public event SqlCeRowUpdatedEventHandler RowUpdated;

        public SqlCeDataAdapter()
        {
        }

        public SqlCeDataAdapter(SqlCeCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(SelectCommand.ToSqlite()))
            {
                return adapter.Fill(dataSet, srcTable);
            }
        }

        public int Update(DataTable dataTable)
        {
            return Update(dataTable.Select(null, null, DataViewRowState.Added));
        }

        /// <summary> Inserts the rows through InsertCommand; each row is then handed to RowUpdated,
        /// with the error that failed it, if any.</summary>
        public int Update(DataRow[] dataRows)
        {
            int count = 0;

            foreach (DataRow row in dataRows)
            {
                Exception error = null;
                try
                {
                    foreach (SqlCeParameter parameter in InsertCommand.Parameters)
                    {
                        parameter.Value = row[parameter.SourceColumn];
                    }
                    count += InsertCommand.ExecuteNonQuery();
                    row.AcceptChanges();
                }
                catch (Exception ex)
                {
                    if (!ContinueUpdateOnError)
                    {
                        throw;
                    }
                    error = ex;
                }

                if (RowUpdated != null)
                {
                    RowUpdated(this, new SqlCeRowUpdatedEventArgs(row, error));
                }
            }
            return count;
        }

        public void Dispose()
        {
        }
    }
}
