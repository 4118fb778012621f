// Stand-in for SQL Server: an ADO.NET provider over SQLite translating the project's T-SQL.
// The command: translates CommandText (TSql.Translate) and binds its parameters to a fresh SqliteCommand
// each time it runs. DateTime values are bound as text "yyyy-MM-dd HH:mm:ss.fff" (as getdate() gives), bool as 0/1.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    public sealed class StubCommand : DbCommand
    {
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private readonly StubParameterCollection _parameters = new StubParameterCollection();
        private StubConnection _connection;
        private StubTransaction _transaction;
        private SqliteCommand _last;

        public StubCommand() { }
        public StubCommand(string commandText, StubConnection connection = null)
        {
            CommandText = commandText;
            _connection = connection;
        }

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get => _connection;
            set => _connection = (StubConnection)value;
        }

        protected override DbTransaction DbTransaction
        {
            get => _transaction;
            set => _transaction = (StubTransaction)value;
        }

        protected override DbParameterCollection DbParameterCollection => _parameters;

        public override void Cancel() { _last?.Cancel(); }
        /// <summary>
        /// Does nothing in this stub, unlike SqlCommand.Prepare, which has the server prepare the
        /// command before it runs.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new StubParameter();

        public override int ExecuteNonQuery()
        {
            var call = Exec();
            // For exec calls this stub returns -1 whatever the procedures change, where SqlCommand
            // reports the rows affected unless SET NOCOUNT ON is in effect.
            if (call != null) { Run(call); return -1; }
            using (var c = Build()) return c.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            var call = Exec();
            if (call != null)
            {
                var tables = Run(call);
                return tables.Count > 0 && tables[0].Rows.Count > 0 ? tables[0].Rows[0][0] : null;
            }
            using (var c = Build()) return c.ExecuteScalar();
        }

        /// <summary>"exec p …" of a procedure kept in the database (several, separated by ";", run in turn), or null.</summary>
        private List<Routines.Call> Exec()
        {
            Open();
            var calls = new List<Routines.Call>();
            foreach (string part in Routines.SplitTopLevel(CommandText, ';'))
            {
                if (part.Trim().Length == 0) continue;
                var call = Routines.ParseExec(part, _connection.Routines, name =>
                {
                    int i = _parameters.IndexOf(name);
                    return i < 0 ? DBNull.Value : ToSqlite(((DbParameter)_parameters[i]).Value);
                });
                if (call == null) return null;
                calls.Add(call);
            }
            return calls.Count > 0 ? calls : null;
        }

        private List<DataTable> Run(List<Routines.Call> calls)
        {
            var tables = new List<DataTable>();
            foreach (var call in calls)
                tables.AddRange(Routines.Run(call, _connection.Inner, _transaction?.Inner, _connection.Routines));
            return tables;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var call = Exec();
            if (call != null) return new DataTableReader(Run(call).ToArray());
            var c = Build();
            _last?.Dispose();
            _last = c;
            _connection.TrackReaderCommand(c);
            return c.ExecuteReader(behavior);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _last != null) { _last.Dispose(); _last = null; }
            base.Dispose(disposing);
        }

        private void Open()
        {
            if (_connection == null || _connection.State != ConnectionState.Open)
                throw new InvalidOperationException("SqlServerStub: the command's connection is not open.");
            // Any other command type throws here, while SqlCommand also runs
            // CommandType.StoredProcedure with the procedure name as CommandText.
            if (CommandType != CommandType.Text)
                throw new NotSupportedException("SqlServerStub: only CommandType.Text is supported.");
        }

        private SqliteCommand Build()
        {
            Open();
            var c = _connection.Inner.CreateCommand();
            c.CommandText = TSql.Translate(Routines.InlineFunctions(CommandText, _connection.Routines));
            c.CommandTimeout = CommandTimeout;
            if (_transaction?.Inner != null) c.Transaction = _transaction.Inner;
            foreach (DbParameter p in _parameters)
            {
                string name = p.ParameterName ?? "";
                if (name.Length > 0 && name[0] != '@' && name[0] != ':' && name[0] != '$') name = "@" + name;
                c.Parameters.Add(new SqliteParameter(name, ToSqlite(p.Value)));
            }
            return c;
        }

        internal static object ToSqlite(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                case DBNull _: return v;
                case DateTime d: return d.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
                // The offset is dropped: the value is turned into local time text, whereas
                // SqlClient can send a datetimeoffset value with its offset kept.
                case DateTimeOffset o: return o.LocalDateTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
                case bool b: return b ? 1L : 0L;
                case Enum e: return Convert.ToInt64(e, CultureInfo.InvariantCulture);
                case Guid g: return g.ToString();
                case char ch: return ch.ToString();
                default: return v;
            }
        }
    }

    public sealed class StubParameter : DbParameter
    {
        private DbType? _dbType;

        public StubParameter() { }
        public StubParameter(string name, object value) { ParameterName = name; Value = value; }

        public override DbType DbType
        {
            get => _dbType ?? Infer(Value);
            set => _dbType = value;
        }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; } = true;
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { _dbType = null; }

        private static DbType Infer(object v)
        {
            switch (v)
            {
                case int _: return DbType.Int32;
                case long _: return DbType.Int64;
                case short _: return DbType.Int16;
                case bool _: return DbType.Boolean;
                case decimal _: return DbType.Decimal;
                case double _: return DbType.Double;
                case float _: return DbType.Single;
                case DateTime _: return DbType.DateTime;
                case Guid _: return DbType.Guid;
                case byte[] _: return DbType.Binary;
                default: return DbType.String;
            }
        }
    }

    public sealed class StubParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> _items = new List<DbParameter>();

        public override int Count => _items.Count;
        public override object SyncRoot => ((ICollection)_items).SyncRoot;
        public override bool IsFixedSize => false;
        public override bool IsReadOnly => false;
        public override bool IsSynchronized => false;

        public override int Add(object value) { _items.Add((DbParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() => _items.Clear();
        public override bool Contains(object value) => _items.Contains((DbParameter)value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => _items.GetEnumerator();
        public override int IndexOf(object value) => _items.IndexOf((DbParameter)value);

        public override int IndexOf(string parameterName)
        {
            string n = Bare(parameterName);
            return _items.FindIndex(p => string.Equals(Bare(p.ParameterName), n, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) => _items.Insert(index, (DbParameter)value);
        public override void Remove(object value) => _items.Remove((DbParameter)value);
        public override void RemoveAt(int index) => _items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => _items.RemoveAt(Found(parameterName));
        protected override DbParameter GetParameter(int index) => _items[index];
        protected override DbParameter GetParameter(string parameterName) => _items[Found(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => _items[index] = value;
        protected override void SetParameter(string parameterName, DbParameter value) => _items[Found(parameterName)] = value;

        private int Found(string name)
        {
            int i = IndexOf(name);
            if (i < 0) throw new IndexOutOfRangeException("SqlServerStub: no parameter " + name);
            return i;
        }

        private static string Bare(string name) => (name ?? "").TrimStart('@', ':', '$');
    }
}
