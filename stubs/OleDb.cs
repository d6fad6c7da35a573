// Stand-in for the Jet OLE DB provider, which only Windows has (Mono's System.Data.OleDb is not
// implemented). It holds just the members Tools.cs calls and hands the work to SQLite through
// Mono.Data.Sqlite, on the file named by the connection string's Data Source. A file that does
// not exist yet is created with the schema in proxies.sql, from the program's own folder.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal SqliteConnection sqlite;
        private string file;

        public OleDbConnection(string connectionString)
        {
            file = new DbConnectionStringBuilder { ConnectionString = connectionString }["Data Source"].ToString();
            sqlite = new SqliteConnection("Data Source=" + file);
        }

        public void Open()
        {
            bool created = !File.Exists(file);
            sqlite.Open();
            if (created)
                new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "proxies.sql")), sqlite).ExecuteNonQuery();
        }

        public void Close()
        {
            sqlite.Close();
        }
    }

    public class OleDbParameter
    {
        internal object value;

        public OleDbParameter(string name, object value)
        {
            this.value = value;
        }
    }

    public class OleDbCommand
    {
        internal OleDbConnection connection;
        private string sql;
        public List<OleDbParameter> Parameters = new List<OleDbParameter>();

        public OleDbCommand(string sql, OleDbConnection connection)
        {
            this.sql = sql;
            this.connection = connection;
        }

        // Jet binds parameters by position, not by name: each @name takes the next parameter added.
        internal SqliteCommand toSqlite()
        {
            SqliteCommand command = new SqliteCommand(Regex.Replace(sql, @"@\w+", "?"), connection.sqlite);
            foreach (OleDbParameter parameter in Parameters)
                command.Parameters.Add(new SqliteParameter { Value = parameter.value });
            return command;
        }

        public int ExecuteNonQuery()
        {
            return toSqlite().ExecuteNonQuery();
        }
    }

    public class OleDbDataAdapter
    {
        private OleDbCommand command;

        public OleDbDataAdapter(OleDbCommand command)
        {
            this.command = command;
        }

        // As a data adapter does, a closed connection is opened for the fill and closed after it.
        public int Fill(DataTable table)
        {
            bool closed = command.connection.sqlite.State == ConnectionState.Closed;
            if (closed)
                command.connection.Open();
            try
            {
                return new SqliteDataAdapter(command.toSqlite()).Fill(table);
            }
            finally
            {
                if (closed)
                    command.connection.Close();
            }
        }
    }
}
