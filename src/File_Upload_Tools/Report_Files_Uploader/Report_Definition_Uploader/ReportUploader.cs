/*
 * Pushes report definitions into the database over an Oracle connection. One pass upserts schema
 * text read from files listed in the schema JSON; another inserts or updates layout files listed
 * in the layout JSON. Each pass opens and disposes the connection it is given and reads its list
 * through Config.ReadConfig. It then handles entries one at a time, so a failing entry is logged
 * and counted without stopping the rest. SQL text comes from SqlStatements, all output goes
 * through Utility.ConsoleWrite, and each pass ends with a success, failure and total summary.
 */
using Oracle.ManagedDataAccess.Client;
using ReportFileUploader.Model;
using System;
using System.IO;
using System.Linq;

namespace ReportFileUploader
{
    /// <summary>
    /// Holds no state; each method works only with the connection it is handed and the JSON list it
    /// reads.
    /// </summary>
    public class ReportUploader
    {
        /// <summary>
        /// 上傳報表格式檔
        /// </summary>
        /// <param name="oracleConnection"></param>
        public void uploadReportSchemas(OracleConnection oracleConnection)
        {
            // The using block below disposes the passed connection on exit, so a caller must
            // supply a new connection for each call rather than reuse one.
            string sql = SqlStatements.sqlUploadReportSchema;
            using (var conn = oracleConnection)
            {
                // An open failure is not caught here; it propagates to the caller before any entry
                // is processed.
                conn.Open();
                Utility.ConsoleWrite("連線到 DB 成功...");
                Utility.ConsoleWrite("開始上傳 Report Schema 格式檔...");

                ReportSchemaInfo reportSchemaInfo = null;
                // If the schema list cannot be read, ReadConfig has already printed the reason,
                // and the method ends without a summary.
                if (Model.Config.ReadConfig(ref reportSchemaInfo, Const.ReportSchemaJsonPath))
                {
                    // ttlCnt counts every listed entry, but sucCnt and failCnt change only on
                    // uploads and exceptions. An entry whose file reads as empty lands in neither
                    // counter, so the two can sum to less than the total.
                    int ttlCnt = reportSchemaInfo.reportSchemas.Count();
                    int sucCnt = 0, failCnt = 0;
                    foreach (var reportSchema in reportSchemaInfo.reportSchemas)
                    {
                        Utility.ConsoleWrite("====================================================================");
                        Utility.ConsoleWrite($"ReportId : {reportSchema.reportId}, reportSchemaPath : {reportSchema.schemaPath}", false, Utility.NewLinePosition.after);
                        Utility.ConsoleWrite("====================================================================");
                        try
                        {
                            // The schema path is opened exactly as written in the JSON, so a
                            // relative path resolves against the working directory; a missing file
                            // throws into the catch below.
                            string rptMdTxt = "";
                            // READ REPORT MODEL TEXT.
                            using (var sr = new StreamReader(reportSchema.schemaPath))
                            {
                                rptMdTxt = sr.ReadToEnd();
                            }
                            // An empty file is reported and skipped without any database call.
                            if (rptMdTxt.Length > 0)
                            {
                                OracleCommand cmd = new OracleCommand(sql, conn);
                                // Binding by name is needed because the statement uses
                                // :p_rpt_mdl_text twice; one named parameter fills both the insert
                                // values and the update branch.
                                cmd.BindByName = true;
                                {
                                    cmd.Parameters.Add("p_rpt_id", OracleDbType.Varchar2, reportSchema.reportId, System.Data.ParameterDirection.Input);
                                    // The schema text is bound as a Clob, the large-text type,
                                    // rather than as Varchar2 like the report id.
                                    cmd.Parameters.Add("p_rpt_mdl_text", OracleDbType.Clob, rptMdTxt, System.Data.ParameterDirection.Input);
                                }
                                // The affected row count is not checked; completing this call is
                                // what counts as success.
                                cmd.ExecuteNonQuery();
                                Utility.ConsoleWrite($"ReportId : {reportSchema.reportId}, reportSchemaPath : {reportSchema.schemaPath}", false, Utility.NewLinePosition.after);
                                sucCnt++;
                            }
                            else
                            {
                                Utility.ConsoleWrite("報表格式檔讀取失敗...");
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception from reading the file, binding or executing lands here
                            // and is counted, and the loop moves on to the next entry.
                            failCnt++;
                            Utility.ConsoleWrite($"ReportId : {reportSchema.reportId}, reportSchemaPath : {reportSchema.schemaPath}");
                            Utility.ConsoleWrite("Upload Report Schema Failed...");
                            Utility.ConsoleWrite(e.ToString());
                        }
                    }
                    Utility.ConsoleWrite("====================================================================");
                    Utility.ConsoleWrite($"所有 Report Schema 格式檔已全數上傳 [成功 : {sucCnt},失敗 : {failCnt}/共 : {ttlCnt}]，請檢查是否正確！(Press any keys to continue...)");
                }
            }
        }

        /// <summary>
        /// 上傳報表版型
        /// </summary>
        /// <param name="oracleConnection"></param>
        public void uploadReportLayouts(OracleConnection oracleConnection)
        {
            // The connection is handled the same way as in uploadReportSchemas: the passed
            // connection is opened here and disposed when the using block ends.
            string sqlAddReportLayout = SqlStatements.sqlAddReportLayout;
            string sqlUploadReportLayout = SqlStatements.sqlUploadReportLayout;

            using (OracleConnection conn = oracleConnection)
            {
                conn.Open();
                Utility.ConsoleWrite("連線到 DB 成功...");
                Utility.ConsoleWrite("開始上傳報表...");
                // The new instance is only a placeholder; a successful read replaces it with the
                // deserialized object.
                var reportLayoutInfo = new ReportLayoutInfo();
                if (Model.Config.ReadConfig(ref reportLayoutInfo, Const.ReportLayoutJsonPath))
                {
                    // An entry whose overwrite flag is neither Y nor N falls to the default case
                    // and changes neither counter. For example, flags "y", "N" and "X", with the
                    // second upload failing, give success 1, fail 1, total 3.
                    int ttlCnt = reportLayoutInfo.reportLayouts.Count();
                    int sucCnt = 0, failCnt = 0;
                    foreach (var reportLayout in reportLayoutInfo.reportLayouts)
                    {
                        Utility.ConsoleWrite("====================================================================");
                        Utility.ConsoleWrite($"ReportId : {reportLayout.reportId}, layoutName : {reportLayout.layoutName}, layoutFormat : {reportLayout.layoutFormat}, layoutVersion : {reportLayout.layoutVersion}, layoutPath : {reportLayout.layoutPath}", false, Utility.NewLinePosition.after);
                        Utility.ConsoleWrite("====================================================================");

                        // This parameter object only carries the file bytes. The command gets its
                        // own Blob parameter built from p_rpt_layout.Value, and each branch's
                        // finally disposes this object.
                        OracleParameter p_rpt_layout = new OracleParameter("p_rpt_layout", OracleDbType.Blob, System.Data.ParameterDirection.Input);

                        // The flag is compared case-insensitively: Y updates an existing row and N
                        // inserts a new one.
                        switch (reportLayout.overwrite.ToUpper())
                        {
                            case "Y":
                                Utility.ConsoleWrite("Overwrite layout ! updating report layout to DB...");
                                try
                                {
                                    // File.ReadAllBytes loads the whole layout file into memory; a
                                    // missing path throws into the catch and counts as a failure.
                                    p_rpt_layout.Value = File.ReadAllBytes(reportLayout.layoutPath);
                                    OracleCommand overWriteCommand = new OracleCommand(sqlUploadReportLayout, conn);
                                    // Binding by name matters because parameters are added in a
                                    // different order from their placeholders in the UPDATE text,
                                    // where the four key values sit in the WHERE clause.
                                    overWriteCommand.BindByName = true;
                                    overWriteCommand.Parameters.Add("p_rpt_layout", OracleDbType.Blob, p_rpt_layout.Value, System.Data.ParameterDirection.Input);
                                    overWriteCommand.Parameters.Add("p_layout_title", OracleDbType.Varchar2, reportLayout.layoutTitle, System.Data.ParameterDirection.Input);
                                    overWriteCommand.Parameters.Add("p_layout_type", OracleDbType.Varchar2, reportLayout.layoutType, System.Data.ParameterDirection.Input);
                                    // layoutOrder is a string in the model but is bound as Int16,
                                    // so the provider must convert it; any exception from binding
                                    // or executing is caught below and counted as a failure.
                                    overWriteCommand.Parameters.Add("p_layout_order", OracleDbType.Int16, reportLayout.layoutOrder, System.Data.ParameterDirection.Input);
                                    overWriteCommand.Parameters.Add("p_rpt_id", OracleDbType.Varchar2, reportLayout.reportId, System.Data.ParameterDirection.Input);
                                    overWriteCommand.Parameters.Add("p_layout_name", OracleDbType.Varchar2, reportLayout.layoutName, System.Data.ParameterDirection.Input);
                                    overWriteCommand.Parameters.Add("p_layout_format", OracleDbType.Varchar2, reportLayout.layoutFormat, System.Data.ParameterDirection.Input);
                                    overWriteCommand.Parameters.Add("p_layout_ver", OracleDbType.Varchar2, reportLayout.layoutVersion, System.Data.ParameterDirection.Input);
                                    // The update matches on report id, layout name, format and
                                    // version. The returned row count is ignored, so an update
                                    // that matches no row still counts as a success.
                                    overWriteCommand.ExecuteNonQuery();
                                    sucCnt++;
                                }
                                catch (Exception e)
                                {
                                    failCnt++;
                                    // Handle the exception. e.g. log it and skip.
                                    Utility.ConsoleWrite($"ReportId : {reportLayout.reportId}, layoutName : {reportLayout.layoutName}, layoutFormat : {reportLayout.layoutFormat}, layoutVersion : {reportLayout.layoutVersion}, layoutPath : {reportLayout.layoutPath}, overwrite : {reportLayout.overwrite}", false, Utility.NewLinePosition.after);
                                    Utility.ConsoleWrite("Upload Report Layout Failed...");
                                    Utility.ConsoleWrite(e.ToString());
                                }
                                finally { p_rpt_layout.Dispose(); }
                                break;

                            case "N":
                                Utility.ConsoleWrite("Add a new layout ! updating report layout to DB...");
                                try
                                {
                                    // The N branch builds the same parameter set as Y but runs the
                                    // INSERT, so the same file-reading, binding and counting rules
                                    // apply.
                                    p_rpt_layout.Value = File.ReadAllBytes(reportLayout.layoutPath);
                                    OracleCommand addCommand = new OracleCommand(sqlAddReportLayout, conn);
                                    addCommand.BindByName = true;
                                    addCommand.Parameters.Add("p_rpt_layout", OracleDbType.Blob, p_rpt_layout.Value, System.Data.ParameterDirection.Input);
                                    addCommand.Parameters.Add("p_layout_title", OracleDbType.Varchar2, reportLayout.layoutTitle, System.Data.ParameterDirection.Input);
                                    addCommand.Parameters.Add("p_layout_type", OracleDbType.Varchar2, reportLayout.layoutType, System.Data.ParameterDirection.Input);
                                    addCommand.Parameters.Add("p_layout_order", OracleDbType.Int16, reportLayout.layoutOrder, System.Data.ParameterDirection.Input);
                                    addCommand.Parameters.Add("p_rpt_id", OracleDbType.Varchar2, reportLayout.reportId, System.Data.ParameterDirection.Input);
                                    addCommand.Parameters.Add("p_layout_name", OracleDbType.Varchar2, reportLayout.layoutName, System.Data.ParameterDirection.Input);
                                    addCommand.Parameters.Add("p_layout_format", OracleDbType.Varchar2, reportLayout.layoutFormat, System.Data.ParameterDirection.Input);
                                    addCommand.Parameters.Add("p_layout_ver", OracleDbType.Varchar2, reportLayout.layoutVersion, System.Data.ParameterDirection.Input);
                                    addCommand.ExecuteNonQuery();
                                    sucCnt++;
                                }
                                catch (Exception e)
                                {
                                    failCnt++;
                                    // Handle the exception. e.g. log it and skip.
                                    Utility.ConsoleWrite($"ReportId : {reportLayout.reportId}, layoutName : {reportLayout.layoutName}, layoutFormat : {reportLayout.layoutFormat}, layoutVersion : {reportLayout.layoutVersion}, layoutPath : {reportLayout.layoutPath}, overwrite : {reportLayout.overwrite}", false, Utility.NewLinePosition.after);
                                    Utility.ConsoleWrite("Upload Report Layout Failed...");
                                    Utility.ConsoleWrite(e.ToString());
                                }
                                finally { p_rpt_layout.Dispose(); }
                                break;
                            // An unrecognized flag gets no upload and no log line beyond the
                            // header already printed.
                            default:
                                break;
                        }
                    }
                    Utility.ConsoleWrite("====================================================================");
                    Utility.ConsoleWrite($"所有報表已全數上傳 [成功 : {sucCnt},失敗 : {failCnt}/共 : {ttlCnt}]，請檢查是否正確！(Press any keys to continue...)");
                }
            }
        }
    }
}
