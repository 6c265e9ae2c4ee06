-- Tables the list and preference caches (GalraNo.iFX.Cache) read, for the main database schema
-- (127_GalraNoData/sql/schema.sql), in its form. The tables it already holds also need these
-- columns:
--   provider_mstr: national_provider_id varchar(255) NULL
--   provider_practice_mstr: enterprise_id varchar(255) NULL, dea_nbr varchar(255) NULL, enable_paq_ind char(1) NULL
--   user_mstr: privacy_level int NULL
--   diagnosis_code_mstr: diagnosis_code_lib_id uniqueidentifier NULL, description varchar(255) NULL
--   code_tables: delete_ind char(1) NULL
--   user_provider_xref: provider_id uniqueidentifier NULL, enterprise_id varchar(255) NULL, practice_id varchar(255) NULL, effective_date datetime NULL, end_date datetime NULL
--   diagnosis_status_mstr: note varchar(255) NULL, delete_ind char(1) NULL
--   diagnosis_severity_mstr: note varchar(255) NULL, delete_ind char(1) NULL

CREATE TABLE erx_provider_mstr (
    provider_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    spi_nbr varchar(255) NULL,
    supervising_provider_id uniqueidentifier NULL,
    require_supervisor_ind char(1) NULL,
    surescripts_service_level int NULL,
    phone varchar(255) NULL,
    fax varchar(255) NULL,
    enroll_date datetime NULL,
    unenroll_date datetime NULL
);

CREATE TABLE pharmacy_mstr (
    pharmacy_id uniqueidentifier NULL,
    name varchar(255) NULL,
    address_line_1 varchar(255) NULL,
    address_line_2 varchar(255) NULL,
    city varchar(255) NULL,
    state varchar(255) NULL,
    zip varchar(255) NULL,
    phone varchar(255) NULL,
    alt_phone varchar(255) NULL,
    alt_phone_desc varchar(255) NULL,
    fax varchar(255) NULL,
    ncpdp_id varchar(255) NULL,
    chief_pharm_name varchar(255) NULL,
    rx_by_fax_ind varchar(255) NULL,
    mail_order_ind varchar(255) NULL,
    pharmacy_model varchar(255) NULL,
    surescripts_enroll_date datetime NULL,
    surescripts_unenroll_date datetime NULL,
    rxhub_enroll_date datetime NULL,
    rxhub_unenroll_date datetime NULL,
    delete_ind varchar(255) NULL
);

CREATE TABLE user_group_xref (
    user_id int NULL,
    group_id int NULL
);

CREATE TABLE security_groups (
    group_id int NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE enterprise (
    enterprise_id varchar(255) NULL,
    enterprise_name varchar(255) NULL,
    delete_ind char(1) NULL
);

CREATE TABLE practice (
    practice_id varchar(255) NULL,
    enterprise_id varchar(255) NULL,
    practice_name varchar(255) NULL,
    delete_ind char(1) NULL
);

CREATE TABLE zip_code_mstr (
    city varchar(255) NULL,
    state varchar(255) NULL,
    latitude float NULL,
    longitude float NULL
);

CREATE TABLE allergy_reaction_mstr (
    reaction_id varchar(255) NULL,
    description varchar(255) NULL,
    delete_ind char(1) NULL
);

CREATE TABLE timezone_xref (
    zone_name varchar(255) NULL,
    windows_zone_name varchar(255) NULL
);

CREATE TABLE local_site_info (
    site_id varchar(255) NULL
);

CREATE TABLE preference_groups (
    pref_group varchar(30) NOT NULL,
    enterprise_id varchar(5) NULL,
    practice_id varchar(4) NULL,
    pref_key varchar(100) NOT NULL,
    pref_value varchar(max) NULL
);

CREATE TABLE user_pref (
    enterprise_id varchar(5) NULL,
    practice_id varchar(4) NULL,
    user_id int NOT NULL,
    item_name varchar(100) NOT NULL,
    item_value varchar(max) NULL
);
