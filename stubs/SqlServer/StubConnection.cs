// Stand-in for SQL Server: an ADO.NET provider over SQLite translating the project's T-SQL.
// The connection: "Data Source" is the SQLite file, "Scripts" the folder of *.sql files that create it
// when the file does not exist yet (batches split on GO lines). Other keys are ignored.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    public sealed class StubConnection : DbConnection
    {
        private static readonly object CreateLock = new object();

        private string _connectionString = "";
        private SqliteConnection _inner;
        // Commands whose readers may still be alive; disposed on Close.
        private readonly List<SqliteCommand> _readerCommands = new List<SqliteCommand>();

        public StubConnection() { }
        public StubConnection(string connectionString) { ConnectionString = connectionString; }

        internal SqliteConnection Inner => _inner;

        /// <summary>The procedures and functions kept in this database.</summary>
        internal Dictionary<string, Routine> Routines => SqlServerStub.Routines.Of(_inner, DataSource);

        public override string ConnectionString
        {
            get => _connectionString;
            set => _connectionString = value ?? "";
        }

        /// <summary>
        /// Always "main", and ChangeDatabase below does nothing, unlike SqlConnection, whose
        /// Database reports the current database and whose ChangeDatabase switches to another one.
        /// </summary>
        public override string Database => "main";
        public override string DataSource => ResolvePath(Get("Data Source") ?? Get("DataSource"));
        /// <summary>
        /// Gives an empty string while closed, where SqlConnection.ServerVersion throws
        /// InvalidOperationException on a closed connection.
        /// </summary>
        public override string ServerVersion => _inner != null ? _inner.ServerVersion : "";
        public override ConnectionState State => _inner?.State ?? ConnectionState.Closed;
        protected override DbProviderFactory DbProviderFactory => SqlServerStubFactory.Instance;

        public override void ChangeDatabase(string databaseName) { }

        public override void Open()
        {
            if (State == ConnectionState.Open) return;
            string file = DataSource;
            if (string.IsNullOrEmpty(file))
                throw new InvalidOperationException("SqlServerStub: the connection string has no Data Source.");
            string scripts = Get("Scripts");
            EnsureDatabase(file, string.IsNullOrEmpty(scripts) ? null : ResolvePath(scripts));

            var inner = new SqliteConnection(InnerConnectionString(file));
            inner.Open();
            using (var c = inner.CreateCommand())
            {
                c.CommandText = "PRAGMA busy_timeout = 30000";
                c.ExecuteNonQuery();
            }
            _inner = inner;
        }

        public override void Close()
        {
            foreach (var c in _readerCommands) { try { c.Dispose(); } catch { } }
            _readerCommands.Clear();
            if (_inner != null)
            {
                _inner.Close();
                _inner.Dispose();
                _inner = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (State != ConnectionState.Open)
                throw new InvalidOperationException("SqlServerStub: the connection is not open.");
            // The requested isolation level is not passed to SQLite; StubTransaction only stores
            // it and reports it back.
            return new StubTransaction(this, _inner.BeginTransaction(), isolationLevel);
        }

        protected override DbCommand CreateDbCommand() => new StubCommand { Connection = this };

        internal void TrackReaderCommand(SqliteCommand command) => _readerCommands.Add(command);

        private string Get(string key)
        {
            var b = new DbConnectionStringBuilder();
            try { b.ConnectionString = _connectionString; } catch (ArgumentException) { return null; }
            return b.TryGetValue(key, out object v) ? Convert.ToString(v) : null;
        }

        private static string InnerConnectionString(string file)
        {
            var b = new DbConnectionStringBuilder();
            b["Data Source"] = file;
            b["Version"] = "3";
            return b.ConnectionString;
        }

        /// <summary>|DataDirectory| → AppDomain's DataDirectory (or BaseDirectory); relative → from BaseDirectory.</summary>
        internal static string ResolvePath(string path)
        {
            if (string.IsNullOrEmpty(path)) return path;
            const string token = "|DataDirectory|";
            int i = path.IndexOf(token, StringComparison.OrdinalIgnoreCase);
            if (i >= 0)
            {
                string dir = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(dir)) dir = AppDomain.CurrentDomain.BaseDirectory;
                string rest = path.Substring(i + token.Length).TrimStart('/', '\\');
                path = Path.Combine(dir.Replace('\\', '/'), rest);
            }
            path = path.Replace('\\', '/');
            if (!Path.IsPathRooted(path))
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            return Path.GetFullPath(path);
        }

        // ---- creating the database from the scripts ----

        private static readonly Regex GoLine = new Regex(@"^[ \t]*go[ \t]*(?:\d+[ \t]*)?(?:--[^\r\n]*)?\r?$",
            RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);

        /// <summary>Creates the file from the scripts if it does not exist (built beside it, then moved into place).</summary>
        private static void EnsureDatabase(string file, string scriptsDir)
        {
            if (File.Exists(file)) return;
            lock (CreateLock)
            {
                if (File.Exists(file)) return;
                string dir = Path.GetDirectoryName(file);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                string tmp = file + ".building";
                if (File.Exists(tmp)) File.Delete(tmp);
                try
                {
                    using (var conn = new SqliteConnection(InnerConnectionString(tmp)))
                    {
                        conn.Open();
                        if (scriptsDir != null) RunScripts(conn, scriptsDir);
                        conn.Close();
                    }
                    File.Move(tmp, file);
                    SqlServerStub.Routines.Forget(file);
                }
                catch
                {
                    try { if (File.Exists(tmp)) File.Delete(tmp); } catch { }
                    throw;
                }
            }
        }

        private static void RunScripts(SqliteConnection conn, string scriptsDir)
        {
            if (!Directory.Exists(scriptsDir))
                throw new DirectoryNotFoundException("SqlServerStub: Scripts folder not found: " + scriptsDir);
            var files = Directory.GetFiles(scriptsDir, "*.sql")
                .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).ToList();
            using (var tx = conn.BeginTransaction())
            {
                var routines = new Dictionary<string, Routine>(StringComparer.OrdinalIgnoreCase);
                foreach (var f in files)
                {
                    var batches = GoLine.Split(File.ReadAllText(f));
                    for (int n = 0; n < batches.Length; n++)
                    {
                        string batch = batches[n];
                        if (SqlServerStub.Routines.Store(conn, tx, batch, routines)) continue;
                        string sql = TSql.Translate(SqlServerStub.Routines.InlineFunctions(batch, routines));
                        if (sql.Trim().Trim(';').Trim().Length == 0) continue;
                        try
                        {
                            using (var cmd = conn.CreateCommand())
                            {
                                cmd.Transaction = tx;
                                cmd.CommandText = sql;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new InvalidOperationException(string.Format(
                                "SqlServerStub: {0}, batch {1}: {2}\n-- translated:\n{3}",
                                Path.GetFileName(f), n + 1, ex.Message, sql), ex);
                        }
                    }
                }
                tx.Commit();
            }
        }
    }

    public sealed class StubTransaction : DbTransaction
    {
        private readonly StubConnection _connection;
        private readonly IsolationLevel _level;
        internal SqliteTransaction Inner { get; private set; }

        internal StubTransaction(StubConnection connection, SqliteTransaction inner, IsolationLevel level)
        {
            _connection = connection;
            Inner = inner;
            // Unspecified is reported as Serializable, while SqlClient begins a ReadCommitted
            // transaction for it; in this stub the level is only reported and never applied to the
            // SQLite transaction.
            _level = level == IsolationLevel.Unspecified ? IsolationLevel.Serializable : level;
        }

        public override IsolationLevel IsolationLevel => _level;
        protected override DbConnection DbConnection => _connection;
        public override void Commit() => Inner.Commit();
        public override void Rollback() => Inner.Rollback();

        protected override void Dispose(bool disposing)
        {
            if (disposing && Inner != null) { Inner.Dispose(); Inner = null; }
            base.Dispose(disposing);
        }
    }

    public sealed class StubDataAdapter : DbDataAdapter
    {
        public StubDataAdapter() { }
        public StubDataAdapter(DbCommand selectCommand) { SelectCommand = selectCommand; }
    }
}
