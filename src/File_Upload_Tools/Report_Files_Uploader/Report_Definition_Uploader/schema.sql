-- The report tables that SqlStatements.cs writes to (PostgreSQL).
CREATE TABLE IF NOT EXISTS trea_rpt_mdl (
    rpt_id       varchar(100) PRIMARY KEY,
    rpt_mdl_text text NOT NULL,
    created_by   varchar(50),
    created_dt   timestamp DEFAULT now(),
    last_upd_by  varchar(50),
    last_upd_dt  timestamp
);

-- Columns in the order of sqlAddReportLayout's VALUES; the insert fills layout_status with 0 and layout_flag with 'N'.
CREATE TABLE IF NOT EXISTS trea_rpt_layout (
    rpt_id        varchar(100) NOT NULL,
    layout_name   varchar(100) NOT NULL,
    layout_title  varchar(200),
    layout_format varchar(20)  NOT NULL,
    layout_type   varchar(50),
    layout_status smallint,
    rpt_layout    bytea,
    layout_order  smallint,
    layout_ver    varchar(20)  NOT NULL,
    layout_flag   char(1),
    created_by    varchar(50),
    created_dt    timestamp,
    last_upd_by   varchar(50),
    last_upd_dt   timestamp,
    PRIMARY KEY (rpt_id, layout_name, layout_format, layout_ver)
);
