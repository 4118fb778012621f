// Stand-in for SQL Server: an ADO.NET provider over SQLite (Mono.Data.Sqlite) that runs the project's T-SQL,
// translated just before it runs (see TSql.cs). Registered under <system.data><DbProviderFactories> as
// invariant "SqlServerStub", type "SqlServerStub.SqlServerStubFactory, SqlServerStub".
using System.Data.Common;

namespace SqlServerStub
{
    public sealed class SqlServerStubFactory : DbProviderFactory
    {
        public static readonly SqlServerStubFactory Instance = new SqlServerStubFactory();

        private SqlServerStubFactory() { }

        public override DbConnection CreateConnection() => new StubConnection();
        public override DbCommand CreateCommand() => new StubCommand();
        public override DbParameter CreateParameter() => new StubParameter();
        public override DbDataAdapter CreateDataAdapter() => new StubDataAdapter();
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new DbConnectionStringBuilder();
    }
}
