/*
 * Holds the SQL text the uploader binds by name: one upsert for schema text keyed by report id,
 * plus an update and an insert for layout rows.
 */
namespace ReportFileUploader
{
    internal class SqlStatements
    {
        public static string sqlUploadReportSchema = @"
			INSERT INTO trea_rpt_mdl (rpt_id, rpt_mdl_text, created_by) VALUES (:p_rpt_id, :p_rpt_mdl_text, 'SYS_ADMIN') 
			ON CONFLICT (rpt_id) DO UPDATE SET RPT_MDL_TEXT = :p_rpt_mdl_text, LAST_UPD_BY = 'SYS_ADMIN', LAST_UPD_DT =  now()
			";

        /// <summary>
        /// Rows are matched on report id, layout name, format and version. Besides the last-update
        /// columns, the update also rewrites created_by.
        /// </summary>
        public static string sqlUploadReportLayout = @"
		UPDATE trea_rpt_layout SET 
			rpt_layout = :p_rpt_layout,
			layout_title = :p_layout_title,
			layout_type = :p_layout_type,
			layout_order = :p_layout_order,
			created_by = 'SYS_ADMIN',
			last_upd_by = 'SYS_ADMIN',
			last_upd_dt = now()
		WHERE rpt_id = :p_rpt_id 
			AND layout_name = :p_layout_name 
			AND layout_format = :p_layout_format 
            AND layout_ver = :p_layout_ver";

        /// <summary>
        /// No column list is given, so the values are positional and must follow the table's column
        /// order; the literals 0 and 'N' fill fixed columns between the bound values.
        /// </summary>
        public static string sqlAddReportLayout = @"INSERT INTO trea_rpt_layout
			VALUES (:p_rpt_id,:p_layout_name,:p_layout_title, :p_layout_format, :p_layout_type,0,:p_rpt_layout,:p_layout_order,:p_layout_ver, 'N', 'SYS_ADMIN',now(),'SYS_ADMIN',now())
		";
    }
}
