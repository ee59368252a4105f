/*
 * Runs the uploader against the local PostgreSQL behind the Oracle stub, once through the
 * program's entry point and then through uploadReportSchemas and uploadReportLayouts directly.
 * Each test checks both the console tally and the rows read back with Workspace.Scalar. Every test
 * writes its JSON config and files into a fresh Workspace and keys its rows by that workspace's
 * Id, so it counts only its own rows.
 */
using System.Collections.Generic;
using ReportFileUploader.Model;
using Xunit;

namespace ReportFileUploader.Tests
{
    /// <summary>Needs the local PostgreSQL that stubs/start-postgres.sh starts.</summary>
    public class UploadTests
    {
        [Fact]
        public void MainUploadsEverySchemaAndLayoutOfTheConfigFolder()
        {
            using (var workspace = new Workspace())
            {
                workspace.WriteConfig("ReportSchemas.json", new ReportSchemaInfo { reportSchemas = new List<ReportSchema> { workspace.Schema("A", "schema A"), workspace.Schema("B", "schema B") } });
                workspace.WriteConfig("ReportLayouts.json", new ReportLayoutInfo { reportLayouts = new List<ReportLayout> { workspace.Layout("L1", "N", "<a/>"), workspace.Layout("L2", "N", "<b/>") } });

                // Invokes Main with no arguments; it reads the config files the workspace just
                // wrote, and standard input is the workspace's empty reader.
                typeof(ReportUploader).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });

                // Schema ids are Id plus a name, hence LIKE; both layouts share rpt_id = Id and
                // differ only by layout_name.
                Assert.Equal("schema A,schema B", Workspace.Scalar($"SELECT string_agg(rpt_mdl_text, ',' ORDER BY rpt_id) FROM trea_rpt_mdl WHERE rpt_id LIKE '{workspace.Id}%'"));
                Assert.Equal("<a/>,<b/>", Workspace.Scalar($"SELECT string_agg(convert_from(rpt_layout, 'UTF8'), ',' ORDER BY layout_name) FROM trea_rpt_layout WHERE rpt_id = '{workspace.Id}'"));
            }
        }

        [Fact]
        public void SchemaUploadUpdatesOnConflictStoresNoEmptyFileAndCountsAMissingOneAsFailed()
        {
            using (var workspace = new Workspace())
            {
                ReportSchema schema = workspace.Schema("A", "first");
                var missing = new ReportSchema { reportId = workspace.Id + "M", schemaPath = "config/missing.txt" };
                // There are three entries: one with text, one empty file and one missing path. The
                // expected tally is one success and one failure out of three, so the empty file
                // counts as neither and stores no row.
                workspace.WriteConfig("ReportSchemas.json", new ReportSchemaInfo { reportSchemas = new List<ReportSchema> { schema, workspace.Schema("E", ""), missing } });

                new ReportUploader().uploadReportSchemas(Workspace.Connect());
                Assert.Contains("[成功 : 1,失敗 : 1/共 : 3]", workspace.Output.ToString());
                Assert.Contains("報表格式檔讀取失敗...", workspace.Output.ToString());
                Assert.Equal(1L, Workspace.Scalar($"SELECT count(*) FROM trea_rpt_mdl WHERE rpt_id LIKE '{workspace.Id}%'"));

                // With the same id and new content, the second upload updates the existing row
                // instead of failing, and sets last_upd_by to SYS_ADMIN.
                System.IO.File.WriteAllText(schema.schemaPath, "second");
                new ReportUploader().uploadReportSchemas(Workspace.Connect());
                Assert.Equal("second SYS_ADMIN", Workspace.Scalar($"SELECT rpt_mdl_text || ' ' || last_upd_by FROM trea_rpt_mdl WHERE rpt_id = '{schema.reportId}'"));
            }
        }

        [Fact]
        public void LayoutOverwriteNInsertsYUpdatesOtherIsSkippedAndNOnAnExistingKeyOrAMissingFileFails()
        {
            using (var workspace = new Workspace())
            {
                ReportLayout layout = workspace.Layout("L1", "n", "<v1/>");
                ReportLayout missing = workspace.Layout("L3", "N", "<m/>");
                missing.layoutPath = "config/missing.xml";
                // The missing file fails, lowercase n still inserts L1, and the X entry is skipped
                // and counted neither way.
                workspace.WriteConfig("ReportLayouts.json", new ReportLayoutInfo { reportLayouts = new List<ReportLayout> { missing, layout, workspace.Layout("L2", "X", "<x/>") } });
                new ReportUploader().uploadReportLayouts(Workspace.Connect());
                Assert.Contains("[成功 : 1,失敗 : 1/共 : 3]", workspace.Output.ToString());
                Assert.Equal(1L, Workspace.Scalar($"SELECT count(*) FROM trea_rpt_layout WHERE rpt_id = '{workspace.Id}'"));

                // Layout rewrites L1.xml on each call, so creating update after duplicate leaves
                // <v2/> on disk for both. With overwrite Y the missing file still fails, update
                // succeeds, and N on the existing L1 fails, which gives one success and two
                // failures.
                ReportLayout duplicate = workspace.Layout("L1", "N", "<v3/>");
                ReportLayout update = workspace.Layout("L1", "y", "<v2/>");
                update.layoutOrder = "7";
                missing.overwrite = "Y";
                workspace.WriteConfig("ReportLayouts.json", new ReportLayoutInfo { reportLayouts = new List<ReportLayout> { missing, update, duplicate } });
                new ReportUploader().uploadReportLayouts(Workspace.Connect());
                Assert.Contains("[成功 : 1,失敗 : 2/共 : 3]", workspace.Output.ToString());
                Assert.Equal("<v2/> title <v2/> 7", Workspace.Scalar($"SELECT convert_from(rpt_layout, 'UTF8') || ' ' || layout_title || ' ' || layout_order FROM trea_rpt_layout WHERE rpt_id = '{workspace.Id}'"));
            }
        }
    }
}
