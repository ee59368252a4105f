/*
 * Defines the shapes the JSON config files deserialize into, plus the generic reader that fills
 * them. Config.ReadConfig opens a file and runs DataContractJsonSerializer for the requested type.
 * On failure it prints the error and returns false instead of throwing. ReportInfo wraps it to
 * return the schema or layout list, or null when the read fails. JSON keys must match these
 * property names, such as dbConnection, reportSchemas and reportLayouts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;

namespace ReportFileUploader.Model
{
    public class DbConnection
    {
        public string service { get; set; }
        public string user { get; set; }
        public string password { get; set; }
    }

    public class ConnectionInfo
    {
        public DbConnection dbConnection { get; set; }

        public DbConnection getDbConnectionInfo()
        {
            return dbConnection;
        }
    }

    public class ReportSchema
    {
        public string reportId { get; set; }
        public string schemaPath { get; set; }
    }

    public class ReportLayout
    {
        public string reportId { get; set; }
        public string layoutName { get; set; }
        public string layoutTitle { get; set; }
        public string layoutFormat { get; set; }
        public string layoutType { get; set; }
        public string layoutOrder { get; set; }
        public string layoutVersion { get; set; }
        /// <summary>
        /// overwrite holds the Y/N flag that the layout upload switches on, and layoutOrder stays
        /// text even though the upload binds it as a number.
        /// </summary>
        public string overwrite { get; set; }
        public string layoutPath { get; set; }
    }

    public class ReportLayoutInfo
    {
        public List<ReportLayout> reportLayouts { get; set; }
    }

    public class ReportSchemaInfo
    {
        public List<ReportSchema> reportSchemas { get; set; }
    }

    public class ReportInfo
    {
        public List<ReportLayout> GetReportLayouts()
        {
            ReportLayoutInfo reportLayoutInfo = null;
            return Config.ReadConfig(ref reportLayoutInfo, Const.ReportLayoutJsonPath) ? reportLayoutInfo.reportLayouts : null;
        }

        public List<ReportSchema> GetReportSchemas()
        {
            ReportSchemaInfo reportSchemaInfo = null;
            return Config.ReadConfig(ref reportSchemaInfo, Const.ReportSchemaJsonPath) ? reportSchemaInfo.reportSchemas : null;
        }
    }

    public class Config
    {
        /// <summary>
        /// 讀取 JSON 設定檔
        /// </summary>
        /// <param name="config">讀入的設定</param>
        /// <param name="path">設定檔路徑</param>
        /// <returns>是否讀取成功</returns>
        public static bool ReadConfig<T>(ref T config, string path)
        {
            // Backslashes in the configured paths are swapped for the platform separator, so the
            // same constant paths open on non-Windows systems.
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    // config is assigned only when deserialization completes; on any failure it
                    // keeps the value the caller passed in.
                    config = (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
                }
                return true;
            }
            catch (Exception e)
            {
                // Any exception, from a missing file to malformed JSON, is printed with the
                // resolved path and turned into a false return.
                Utility.ConsoleWrite($"設定檔讀取失敗 : {path}");
                Utility.ConsoleWrite(e.Message);
                return false;
            }
        }
    }
}
