-- The audit table the audit client (GalraNo.Audit.Client) writes, for the main database schema
-- (127_GalraNoData/sql/schema.sql), in its form.

CREATE TABLE audit_log (
    audit_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    session_id varchar(64) NULL,
    audit_group varchar(50) NULL,
    audit_event varchar(100) NULL,
    details varchar(max) NULL,
    create_timestamp datetime NULL
);
