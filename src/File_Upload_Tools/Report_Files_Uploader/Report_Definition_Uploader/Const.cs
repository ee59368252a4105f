/*
 * Relative paths of the three JSON config files the uploader reads; they resolve against the
 * working directory.
 */
namespace ReportFileUploader
{
    internal class Const
    {
        public const string ConnJsonPath = ".\\config\\ConnectionInfo.json";
        public const string ReportLayoutJsonPath = ".\\config\\ReportLayouts.json";
        public const string ReportSchemaJsonPath = ".\\config\\ReportSchemas.json";
    }
}
