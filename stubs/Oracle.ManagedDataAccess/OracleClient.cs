// Stand-in for ODP.NET and an Oracle database: the few Oracle.ManagedDataAccess.Client members that the uploader calls,
// each statement handed on to a local PostgreSQL through Npgsql (the uploader's statements are PostgreSQL's dialect).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Npgsql;
using NpgsqlTypes;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType
    {
        Blob,
        Clob,
        Int16,
        Varchar2
    }

    public class OracleConnection : IDisposable
    {
        internal readonly NpgsqlConnection npgsqlConnection;

        /// <param name="connectionString">User Id=...;Password=...;Data Source=host:port/database (EZConnect)</param>
        public OracleConnection(string connectionString)
        {
            var settings = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // Only an EZConnect Data Source of host[:port]/database is read here, unlike ODP.NET,
            // which also accepts a TNS alias or a full descriptor; a value with no slash makes the
            // Substring below throw.
            string dataSource = (string)settings["Data Source"];
            string hostPort = dataSource.Split('/')[0];
            var builder = new NpgsqlConnectionStringBuilder
            {
                Host = hostPort.Split(':')[0],
                Database = dataSource.Substring(hostPort.Length + 1),
                Username = (string)settings["User Id"],
                Password = (string)settings["Password"]
            };
            if (hostPort.Contains(':'))
            {
                builder.Port = int.Parse(hostPort.Split(':')[1], CultureInfo.InvariantCulture);
            }
            npgsqlConnection = new NpgsqlConnection(builder.ConnectionString);
        }

        public void Open() => npgsqlConnection.Open();

        public void Dispose() => npgsqlConnection.Dispose();
    }

    public class OracleParameter : IDisposable
    {
        public OracleParameter(string parameterName, OracleDbType oracleDbType, ParameterDirection direction)
        {
            ParameterName = parameterName;
            OracleDbType = oracleDbType;
            Direction = direction;
        }

        public string ParameterName { get; }
        public OracleDbType OracleDbType { get; }
        public ParameterDirection Direction { get; }
        public object Value { get; set; }

        public void Dispose()
        {
        }

        /// <summary>The value converted to its type, as ODP.NET does, with PostgreSQL's type for it.</summary>
        internal NpgsqlParameter ToNpgsqlParameter()
        {
            var parameter = new NpgsqlParameter { ParameterName = ParameterName, Direction = Direction };
            switch (OracleDbType)
            {
                case OracleDbType.Blob:
                    parameter.NpgsqlDbType = NpgsqlDbType.Bytea;
                    parameter.Value = Value ?? DBNull.Value;
                    break;
                case OracleDbType.Int16:
                    parameter.NpgsqlDbType = NpgsqlDbType.Smallint;
                    parameter.Value = Value == null ? DBNull.Value : Convert.ToInt16(Value, CultureInfo.InvariantCulture);
                    break;
                default:
                    parameter.NpgsqlDbType = OracleDbType == OracleDbType.Clob ? NpgsqlDbType.Text : NpgsqlDbType.Varchar;
                    parameter.Value = Value == null ? DBNull.Value : Convert.ToString(Value, CultureInfo.InvariantCulture);
                    break;
            }
            return parameter;
        }
    }

    public class OracleParameterCollection : List<OracleParameter>
    {
        public OracleParameter Add(string parameterName, OracleDbType oracleDbType, object value, ParameterDirection direction)
        {
            var parameter = new OracleParameter(parameterName, oracleDbType, direction) { Value = value };
            Add(parameter);
            return parameter;
        }
    }

    public class OracleCommand
    {
        private readonly string commandText;
        private readonly OracleConnection connection;

        public OracleCommand(string commandText, OracleConnection connection)
        {
            this.commandText = commandText;
            this.connection = connection;
        }

        /// <summary>
        /// Stored but never read: ODP.NET binds parameters by position unless BindByName is true,
        /// while this stub always leaves binding by name to Npgsql.
        /// </summary>
        public bool BindByName { get; set; }

        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        /// <summary>Runs the statement on PostgreSQL; Npgsql binds the :name placeholders by name.</summary>
        public int ExecuteNonQuery()
        {
            using (var command = new NpgsqlCommand(commandText, connection.npgsqlConnection))
            {
                foreach (var parameter in Parameters)
                {
                    command.Parameters.Add(parameter.ToNpgsqlParameter());
                }
                return command.ExecuteNonQuery();
            }
        }
    }
}
