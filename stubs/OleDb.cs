// Stand-in for the Jet OLE DB provider, which exists only on Windows. Compiled into DataBase
// off Windows in place of System.Data.OleDb, it hands every call on to Mono's SQLite provider:
// the connection string's "Data source" names an SQLite file and Database's SQL runs unchanged.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        Integer = 3,
        VarChar = 200,
        LongVarChar = 201
    }

    public sealed class OleDbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();
        private string _connectionString;

        /// <summary>
        /// Only "Data source" is read; like Jet, opening a file that is not there fails.
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value;
                DbConnectionStringBuilder parts = new DbConnectionStringBuilder();
                parts.ConnectionString = value;
                object file;
                parts.TryGetValue("Data source", out file);
                Inner.ConnectionString = "Data Source=" + Convert.ToString(file).Trim() + ";FailIfMissing=True";
            }
        }

        public void Open()
        {
            Inner.Open();
        }
    }

    public sealed class OleDbCommand
    {
        internal readonly SqliteCommand Inner;
        private readonly OleDbParameterCollection _parameters;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            Inner = new SqliteCommand(commandText, connection.Inner);
            _parameters = new OleDbParameterCollection(Inner);
        }

        public OleDbParameterCollection Parameters
        {
            get { return _parameters; }
        }
    }

    /// <summary>
    /// Parameters bind to the "?" markers by position, as in OLE DB; their names are not matched.
    /// </summary>
    public sealed class OleDbParameterCollection
    {
        private readonly SqliteCommand _command;

        internal OleDbParameterCollection(SqliteCommand command)
        {
            _command = command;
        }

        public SqliteParameter Add(string name, OleDbType type, int size, string sourceColumn)
        {
            SqliteParameter parameter = new SqliteParameter(name, type == OleDbType.Integer ? DbType.Int32 : DbType.String);
            parameter.Size = size;
            parameter.SourceColumn = sourceColumn;
            _command.Parameters.Add(parameter);
            return parameter;
        }
    }

    public sealed class OleDbDataAdapter
    {
        private readonly SqliteDataAdapter _inner;
        private OleDbCommand _select, _update, _delete, _insert;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
        {
            _inner = new SqliteDataAdapter(selectCommandText, connection.Inner);
        }

        public DataTableMappingCollection TableMappings
        {
            get { return _inner.TableMappings; }
        }

        public OleDbCommand SelectCommand
        {
            get { return _select; }
            set { _select = value; _inner.SelectCommand = value.Inner; }
        }

        public OleDbCommand UpdateCommand
        {
            get { return _update; }
            set { _update = value; _inner.UpdateCommand = value.Inner; }
        }

        public OleDbCommand DeleteCommand
        {
            get { return _delete; }
            set { _delete = value; _inner.DeleteCommand = value.Inner; }
        }

        public OleDbCommand InsertCommand
        {
            get { return _insert; }
            set { _insert = value; _inner.InsertCommand = value.Inner; }
        }

        public int Fill(DataTable table)
        {
            return _inner.Fill(table);
        }

        public int Update(DataSet dataSet, string srcTable)
        {
            return _inner.Update(dataSet, srcTable);
        }
    }
}
