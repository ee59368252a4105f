/*
 * Gives each test a throwaway working folder, writes the uploader's config as JSON with
 * DataContractJsonSerializer next to the files it names, opens the stub Oracle connection and
 * reads results straight from PostgreSQL. Construction switches the process-wide current directory
 * and Console.Out, and Dispose puts both back and deletes the folder.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using Npgsql;
using Oracle.ManagedDataAccess.Client;
using ReportFileUploader.Model;
using Xunit;

// Each test sets the current directory and the console, which the whole process shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReportFileUploader.Tests
{
    /// <summary>
    /// A folder with its own config/ (the shipped ConnectionInfo.json), made the current directory as the program expects;
    /// the console is captured and standard input is empty. Ids start with a fresh prefix, so runs don't meet in the tables.
    /// </summary>
    internal sealed class Workspace : IDisposable
    {
        private readonly string previousDirectory = Directory.GetCurrentDirectory();
        private readonly TextWriter previousOut = Console.Out;
        /// <summary>
        /// The folder is made under the system temp path, and Dispose deletes it with everything in
        /// it.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory("rpt-").FullName;
        public readonly StringWriter Output = new StringWriter();
        /// <summary>
        /// The Id is T followed by the first 12 hex digits of a GUID. Schema appends a name to it,
        /// so T1a2b3c4d5e6f becomes T1a2b3c4d5e6fA.
        /// </summary>
        public readonly string Id = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);

        public Workspace()
        {
            Directory.CreateDirectory(Path.Combine(folder, "config"));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "config", "ConnectionInfo.json"), Path.Combine(folder, "config", "ConnectionInfo.json"));
            // config/ is created and filled by absolute paths before the folder becomes current;
            // after that, the relative paths in WriteConfig, Schema and Layout resolve into it.
            Directory.SetCurrentDirectory(folder);
            Console.SetOut(Output);
            Console.SetIn(new StringReader(""));
        }

        public void WriteConfig(string name, object config)
        {
            // File.Create replaces an existing file, so writing the same name again replaces that
            // config.
            using (var stream = File.Create(Path.Combine("config", name)))
            {
                new DataContractJsonSerializer(config.GetType()).WriteObject(stream, config);
            }
        }

        public ReportSchema Schema(string name, string text)
        {
            // A later call with the same name, here or in Layout, overwrites the file, so the last
            // content written is the one that stays.
            File.WriteAllText(Path.Combine("config", name + ".txt"), text);
            return new ReportSchema { reportId = Id + name, schemaPath = "config/" + name + ".txt" };
        }

        public ReportLayout Layout(string name, string overwrite, string content)
        {
            File.WriteAllText(Path.Combine("config", name + ".xml"), content);
            return new ReportLayout
            {
                reportId = Id, layoutName = name, layoutTitle = "title " + content, layoutFormat = "xml", layoutType = "PDF",
                layoutOrder = "1", layoutVersion = "1.0", overwrite = overwrite, layoutPath = "config/" + name + ".xml"
            };
        }

        private static DbConnection Shipped()
        {
            ConnectionInfo connectionInfo = null;
            // The config is read by absolute path from the build output, so this works whichever
            // directory is current.
            Assert.True(Config.ReadConfig(ref connectionInfo, Path.Combine(AppContext.BaseDirectory, "config", "ConnectionInfo.json")));
            return connectionInfo.getDbConnectionInfo();
        }

        public static OracleConnection Connect()
        {
            DbConnection c = Shipped();
            return new OracleConnection($"User Id={c.user};Password={c.password};Data Source={c.service}");
        }

        /// <summary>Reads back what the uploads stored, on PostgreSQL itself.</summary>
        public static object Scalar(string sql)
        {
            DbConnection c = Shipped();
            // This expects service in the form host:port/database; for example, db:5432/rpt splits
            // into db, 5432 and rpt.
            string[] hostPortDatabase = c.service.Split(':', '/');
            using (var connection = new NpgsqlConnection($"Host={hostPortDatabase[0]};Port={hostPortDatabase[1]};Database={hostPortDatabase[2]};Username={c.user};Password={c.password}"))
            {
                connection.Open();
                return new NpgsqlCommand(sql, connection).ExecuteScalar();
            }
        }

        public void Dispose()
        {
            // The old directory is made current before the folder is deleted, because a process's
            // current directory cannot be deleted on Windows.
            Console.SetOut(previousOut);
            Directory.SetCurrentDirectory(previousDirectory);
            Directory.Delete(folder, true);
        }
    }
}
