/*
 * Checks Config.ReadConfig and ReportInfo against the config files copied into the build output,
 * and checks that an empty or absent file gives false or null and a console message instead of an
 * exception.
 */
using System;
using System.IO;
using ReportFileUploader.Model;
using Xunit;

namespace ReportFileUploader.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ShippedConfigReadsThroughConstsPathsAndReportInfoListsItsEntries()
        {
            // The shipped paths are relative and other tests move the current directory, so the
            // build output is made current first.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            ConnectionInfo connectionInfo = null;
            Assert.True(Config.ReadConfig(ref connectionInfo, Const.ConnJsonPath));
            Assert.Equal("report_admin", connectionInfo.getDbConnectionInfo().user);

            ReportSchema schema = Assert.Single(new ReportInfo().GetReportSchemas());
            ReportLayout layout = Assert.Single(new ReportInfo().GetReportLayouts());
            Assert.Equal("SAMPLE_RPT", schema.reportId);
            Assert.Equal(("SAMPLE_RPT", "1", "N"), (layout.reportId, layout.layoutOrder, layout.overwrite));
            Assert.True(File.Exists(schema.schemaPath) && File.Exists(layout.layoutPath));
        }

        [Fact]
        public void MissingOrEmptyConfigGivesFalseAndSaysWhy()
        {
            using (var workspace = new Workspace())
            {
                // The workspace holds only ConnectionInfo.json, so this empties the schemas file
                // while the layouts file stays absent.
                File.WriteAllText("config/ReportSchemas.json", "");
                var reportSchemaInfo = new ReportSchemaInfo();
                Assert.False(Config.ReadConfig(ref reportSchemaInfo, Const.ReportSchemaJsonPath));
                // A failed read leaves the ref argument as it was rather than setting it to null.
                Assert.NotNull(reportSchemaInfo);
                Assert.Null(new ReportInfo().GetReportLayouts());
                Assert.Contains("設定檔讀取失敗 : ./config/ReportLayouts.json", workspace.Output.ToString());
            }
        }
    }
}
