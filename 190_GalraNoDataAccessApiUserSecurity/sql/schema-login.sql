-- Tables the log-in and session services read (190 user security, 191 licence, 192 organizational
-- units, 193 person look-up), for the main database schema (127_GalraNoData/sql/schema.sql), in
-- its form. They also read user_group_xref, security_groups, enterprise and practice
-- (132_GalraNoiFXCache/sql/cache.sql). The tables it already holds also need these columns:
--   user_mstr: pin varchar(255) NULL
--   person: address_line_1 varchar(255) NULL, address_line_2 varchar(255) NULL, city varchar(255) NULL, state varchar(255) NULL, zip varchar(255) NULL, ssn varchar(255) NULL
--   enterprise (cache.sql): enterprise_chart_ind char(1) NULL

-- The permissions granted to the members of a security group: PermissionType and
-- PermissionTokenType by name, and the security position.
CREATE TABLE security_group_permissions (
    group_id int NOT NULL,
    permission_type varchar(30) NOT NULL,
    token_type varchar(30) NOT NULL,
    position bigint NOT NULL
);

-- The locations a practice works at.
CREATE TABLE practice_location_xref (
    practice_id varchar(4) NOT NULL,
    location_id uniqueidentifier NOT NULL
);
