// Stand-in for the Oracle client Oracle.ManagedDataAccess (ODP.NET), which is not served for .NET
// Framework here, and for the Oracle server, which does not run here. It keeps the names the
// library calls and hands the SQL on to PostgreSQL 15 with the orafce extension through Npgsql:
// `Data Source` names the database, `User Id` and `Password` its role; host and port come from the
// settings PGHOST and PGPORT. The Oracle SQL that PostgreSQL lacks is rewritten by OracleSql.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType { Char, Decimal, Date }

    public sealed class OracleConnection : DbConnection
    {
        private NpgsqlConnection moConnection;

        public OracleConnection() { }

        public OracleConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString { get; set; }

        public override ConnectionState State => moConnection?.State ?? ConnectionState.Closed;

        public override string Database => moConnection?.Database;

        /// <summary>
        /// This gives the PostgreSQL host, or null before Open, unlike ODP.NET, where DataSource is
        /// the Data Source named in the connection string.
        /// </summary>
        public override string DataSource => moConnection?.Host;

        public override string ServerVersion => moConnection?.ServerVersion;

        internal NpgsqlConnection Npgsql => moConnection;

        public override void Open()
        {
            var loOracle = new DbConnectionStringBuilder { ConnectionString = ConnectionString ?? string.Empty };
            string Setting(string tcKey) => loOracle.TryGetValue(tcKey, out object loValue) ? Convert.ToString(loValue) : null;
            var loBuilder = new NpgsqlConnectionStringBuilder
            {
                Host = Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1",
                Port = int.TryParse(Environment.GetEnvironmentVariable("PGPORT"), out int lnPort) ? lnPort : 5432,
                Database = Setting("Data Source"),
                Username = Setting("User Id")?.ToLowerInvariant(), // Oracle user names are not case-sensitive
                Password = Setting("Password"),
                SearchPath = "oracle, pg_catalog, public",
                Pooling = !string.Equals(Setting("Pooling"), "false", StringComparison.OrdinalIgnoreCase),
            };
            moConnection?.Dispose();
            moConnection = new NpgsqlConnection(loBuilder.ConnectionString);
            try
            {
                moConnection.Open();
            }
            catch (Exception ex) when (ex is NpgsqlException || ex is ArgumentException)
            {
                throw OracleException.From(ex);
            }
        }

        public override void Close() => moConnection?.Close();

        public new OracleCommand CreateCommand() => new OracleCommand(null, this);

        public new OracleTransaction BeginTransaction() => new OracleTransaction(moConnection.BeginTransaction());

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => moConnection.BeginTransaction(isolationLevel);

        /// <summary>
        /// The base DbConnection.CreateCommand throws in this stub, unlike ODP.NET, where it
        /// returns an OracleCommand; only the new CreateCommand works.
        /// </summary>
        protected override DbCommand CreateDbCommand() => throw new NotSupportedException("Use CreateCommand.");

        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();
    }

    /// <summary>
    /// This stub's transaction offers only Commit, unlike ODP.NET, whose OracleTransaction also has
    /// Rollback and can be disposed.
    /// </summary>
    public sealed class OracleTransaction
    {
        private readonly NpgsqlTransaction moTransaction;

        internal OracleTransaction(NpgsqlTransaction toTransaction) { moTransaction = toTransaction; }

        public void Commit() => moTransaction.Commit();
    }

    public sealed class OracleException : DbException
    {
        public OracleException(string message, int number, Exception inner) : base(message, inner)
        {
            Number = number;
            HResult = number;
        }

        public int Number { get; }

        // The Oracle numbers that PostgreSQL's refusals stand for.
        private static readonly Dictionary<string, int> OracleNumbers = new Dictionary<string, int>
        {
            { "28P01", 1017 },  // wrong password
            { "28000", 1017 },  // unknown role
            { "3D000", 12154 }, // unknown database: the Data Source does not resolve
            { "42P01", 942 },   // table or view does not exist
            { "42703", 904 },   // invalid identifier
            { "42601", 900 },   // invalid SQL statement
            { "42883", 904 },   // unknown function
            { "23505", 1 },     // unique constraint violated
            { "22001", 12899 }, // value too large for column
        };

        internal static OracleException From(Exception ex)
        {
            int lnNumber = ex is PostgresException loServer && OracleNumbers.TryGetValue(loServer.SqlState, out int lnKnown)
                ? lnKnown
                : ex is PostgresException ? 20000 : 12541; // otherwise: no listener
            return new OracleException(string.Format("ORA-{0:00000}: {1}", lnNumber, ex.Message), lnNumber, ex);
        }
    }

    public sealed class OracleParameter
    {
        public OracleParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public OracleParameter(string parameterName, OracleDbType oracleDbType)
        {
            ParameterName = parameterName;
            OracleDbType = oracleDbType;
            HasType = true;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public OracleDbType OracleDbType { get; set; }
        public int Size { get; set; }
        internal bool HasType { get; }

        // Oracle keeps an empty string as NULL; strings otherwise go untyped, so that the server
        // takes the type of the column they meet, as Oracle converts them.
        internal NpgsqlParameter ToNpgsql()
        {
            object loValue = Value ?? DBNull.Value;
            if (loValue is string lcText && lcText.Length == 0)
            {
                loValue = DBNull.Value;
            }
            if (loValue is DBNull)
            {
                return new NpgsqlParameter { Value = DBNull.Value, NpgsqlDbType = NpgsqlDbType.Unknown };
            }
            if (HasType && OracleDbType == OracleDbType.Decimal)
            {
                return new NpgsqlParameter { Value = Convert.ToDecimal(loValue, CultureInfo.InvariantCulture) };
            }
            if (HasType && OracleDbType == OracleDbType.Date)
            {
                return new NpgsqlParameter { Value = Convert.ToDateTime(loValue, CultureInfo.InvariantCulture), NpgsqlDbType = NpgsqlDbType.Timestamp };
            }
            if (loValue is string || (HasType && OracleDbType == OracleDbType.Char))
            {
                return new NpgsqlParameter { Value = Convert.ToString(loValue, CultureInfo.InvariantCulture), NpgsqlDbType = NpgsqlDbType.Unknown };
            }
            return new NpgsqlParameter { Value = loValue };
        }
    }

    public sealed class OracleParameterCollection
    {
        private readonly List<OracleParameter> moItems = new List<OracleParameter>();

        public int Count => moItems.Count;

        public OracleParameter this[int index] => moItems[index];

        public OracleParameter Add(OracleParameter parameter)
        {
            moItems.Add(parameter);
            return parameter;
        }

        public OracleParameter Add(string name, object value) => Add(new OracleParameter(name, value));

        public OracleParameter Add(string name, OracleDbType dbType) => Add(new OracleParameter(name, dbType));

        public OracleParameter Add(string name, OracleDbType dbType, int size) => Add(new OracleParameter(name, dbType) { Size = size });

        public void AddRange(OracleParameter[] parameters) => moItems.AddRange(parameters);

        public void Clear() => moItems.Clear();

        internal OracleParameter Find(string tcName) =>
            moItems.FirstOrDefault(p => string.Equals((p.ParameterName ?? "").TrimStart(':'), tcName, StringComparison.OrdinalIgnoreCase));

        internal List<OracleParameter> Items => moItems;
    }

    public sealed class OracleCommand
    {
        public OracleCommand() { }

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public OracleConnection Connection { get; set; }
        public OracleTransaction Transaction { get; set; }
        public bool BindByName { get; set; }
        /// <summary>
        /// ArrayBindCount is stored but never read here, so a statement runs once, unlike ODP.NET,
        /// which runs it once for each element of array-bound values.
        /// </summary>
        public int ArrayBindCount { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        public int ExecuteNonQuery()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("Connection must be open for this operation");
            }
            try
            {
                using (NpgsqlCommand loCommand = ToNpgsql())
                {
                    if (CommandType != CommandType.StoredProcedure)
                    {
                        return loCommand.ExecuteNonQuery();
                    }
                    // A procedure's output parameters come back as the one row that CALL returns; a
                    // Char output comes back blank-padded to its Size, as Oracle hands back CHAR.
                    using (NpgsqlDataReader loReader = loCommand.ExecuteReader())
                    {
                        int lnOrdinal = 0;
                        if (loReader.Read())
                        {
                            foreach (OracleParameter loParameter in Parameters.Items.Where(p => p.Direction == ParameterDirection.Output))
                            {
                                loParameter.Value = loReader.GetValue(lnOrdinal++);
                                if (loParameter.HasType && loParameter.OracleDbType == OracleDbType.Char && loParameter.Value is string lcText)
                                {
                                    loParameter.Value = lcText.PadRight(loParameter.Size);
                                }
                            }
                        }
                        return -1;
                    }
                }
            }
            catch (NpgsqlException ex)
            {
                throw OracleException.From(ex);
            }
        }

        internal NpgsqlCommand ToNpgsql()
        {
            var loCommand = new NpgsqlCommand { Connection = Connection?.Npgsql };
            if (CommandType == CommandType.StoredProcedure)
            {
                // ODP.NET binds a procedure's arguments in the order they were added; an output
                // argument of a PostgreSQL procedure is passed as NULL.
                var laArguments = new List<string>();
                foreach (OracleParameter loParameter in Parameters.Items)
                {
                    if (loParameter.Direction == ParameterDirection.Output)
                    {
                        laArguments.Add("NULL");
                        continue;
                    }
                    loCommand.Parameters.Add(loParameter.ToNpgsql());
                    laArguments.Add("$" + loCommand.Parameters.Count);
                }
                loCommand.CommandText = "CALL " + CommandText + "(" + string.Join(", ", laArguments) + ")";
                return loCommand;
            }
            loCommand.CommandText = OracleSql.Translate(CommandText, BindByName, out List<string> laPlaceholders);
            foreach (string lcName in laPlaceholders.Select((n, i) => BindByName ? n : i.ToString()))
            {
                OracleParameter loParameter = BindByName ? Parameters.Find(lcName)
                    : int.Parse(lcName) < Parameters.Count ? Parameters[int.Parse(lcName)] : null;
                if (loParameter == null)
                {
                    throw new OracleException("ORA-01008: not all variables bound", 1008, null);
                }
                loCommand.Parameters.Add(loParameter.ToNpgsql());
            }
            return loCommand;
        }
    }

    public sealed class OracleDataAdapter
    {
        public OracleDataAdapter() { }

        public OracleDataAdapter(OracleCommand selectCommand) { SelectCommand = selectCommand; }

        public OracleDataAdapter(string selectCommandText, OracleConnection selectConnection)
        {
            SelectCommand = new OracleCommand(selectCommandText, selectConnection);
        }

        public OracleDataAdapter(string selectCommandText, string selectConnectionString)
            : this(selectCommandText, new OracleConnection(selectConnectionString)) { }

        public OracleCommand SelectCommand { get; set; }

        public int Fill(DataTable dataTable) => Fill(loAdapter => loAdapter.Fill(dataTable));

        public int Fill(DataSet dataSet) => Fill(loAdapter => loAdapter.Fill(dataSet));

        // As ADO.NET adapters do, a closed connection is opened for the fill and closed after it.
        private int Fill(Func<NpgsqlDataAdapter, int> toFill)
        {
            OracleConnection loConnection = SelectCommand.Connection;
            bool llOpened = loConnection.State != ConnectionState.Open;
            if (llOpened)
            {
                loConnection.Open();
            }
            try
            {
                using (NpgsqlCommand loCommand = SelectCommand.ToNpgsql())
                using (var loAdapter = new NpgsqlDataAdapter(loCommand))
                {
                    return toFill(loAdapter);
                }
            }
            catch (NpgsqlException ex)
            {
                throw OracleException.From(ex);
            }
            finally
            {
                if (llOpened)
                {
                    loConnection.Close();
                }
            }
        }
    }
}
