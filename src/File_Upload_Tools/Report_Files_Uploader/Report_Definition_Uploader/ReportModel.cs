using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using static System.Net.WebRequestMethods;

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
            return null;
        }

        public List<ReportSchema> GetReportSchemas()
        {
            return null;
        }
    }
}
