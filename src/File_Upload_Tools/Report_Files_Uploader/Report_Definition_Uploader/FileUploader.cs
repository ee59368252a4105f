/*
 * Entry point: reads the database service and account from the connection JSON, builds an Oracle
 * connection string, then uploads report schemas and then report layouts. Each upload gets a new
 * OracleConnection because the uploader disposes the one it receives. A console read pauses after
 * each step so the operator can check its summary.
 */
using Oracle.ManagedDataAccess.Client;
using ReportFileUploader;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System;
using ReportFileUploader.Model;

namespace ReportFileUploader
{
    internal class Program
    {
        #region Properties
        public static string user;
        public static string pwd;
        public static string db;
        #endregion

        #region Main
        static void Main(string[] args)
        {
            ConnectionInfo connectionInfo = null;
            // If the connection file cannot be read, ReadConfig has already printed the reason,
            // and the program exits without touching the database.
            if (!Config.ReadConfig(ref connectionInfo, Const.ConnJsonPath))
            {
                return;
            }
            DbConnection dbConnection = connectionInfo.getDbConnectionInfo();
            user = dbConnection.user;
            pwd = dbConnection.password;
            db = dbConnection.service;
            string connectionString = $"User Id={user};Password={pwd};Data Source={db}";

            ReportUploader reportUploader = new ReportUploader();
            reportUploader.uploadReportSchemas(new OracleConnection(connectionString));
            Console.ReadLine();
            reportUploader.uploadReportLayouts(new OracleConnection(connectionString));
            Console.ReadLine();
        }
        #endregion
    }
}
