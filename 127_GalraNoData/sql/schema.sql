-- Schema of the main database: the tables, columns and stored procedures the code uses, in SQL
-- Server's dialect. Batches are separated by GO; one column a line.

CREATE TABLE configuration_options (
    app_name varchar(30) NOT NULL,
    instance_name varchar(30) NOT NULL,
    key_name varchar(60) NOT NULL,
    option_value varchar(255) NULL,
    created_by int NULL,
    modified_by int NULL,
    create_timestamp datetime NULL,
    modify_timestamp datetime NULL,
    PRIMARY KEY (app_name, instance_name, key_name)
);

CREATE TABLE version (
    product_id varchar(10) NULL,
    version varchar(30) NULL,
    delete_ind char(1) NULL,
    create_timestamp datetime NULL
);

GO

-- Tables and columns named by the code's own statements; timezone_xref.reference_id is what
-- the *_tz columns hold.
CREATE TABLE accounts (
    acct_id uniqueidentifier NULL,
    acct_nbr int NULL,
    create_timestamp datetime NULL,
    created_by int NULL,
    enterprise_id varchar(255) NULL,
    guar_id uniqueidentifier NULL,
    guar_type varchar(255) NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE all_appointments (
    appointment_date varchar(20) NULL,
    appt_date varchar(20) NULL,
    begintime varchar(255) NULL
);

CREATE TABLE allergy_delete_reason (
    comments varchar(255) NULL,
    provider_id uniqueidentifier NULL,
    sort_order int NULL,
    in_use_ind char(1) NULL,
    created_by int NULL,
    modified_by int NULL
);

CREATE TABLE allergy_mstr (
    allergy_id varchar(255) NULL,
    allergy_type_id int NULL,
    description varchar(255) NULL
);

CREATE TABLE allergy_reaction_mstr (
    delete_ind char(1) NULL,
    description varchar(255) NULL,
    reaction_id varchar(255) NULL
);

CREATE TABLE appointment_members (
    appt_date varchar(20) NULL,
    appt_id uniqueidentifier NULL,
    delete_ind char(1) NULL,
    practice_id varchar(255) NULL,
    resource_id uniqueidentifier NULL
);

CREATE TABLE appointments (
    appt_date varchar(20) NULL,
    appt_id uniqueidentifier NULL,
    appt_type varchar(255) NULL,
    begintime varchar(255) NULL,
    cancel_ind char(1) NULL,
    create_timestamp datetime NULL,
    created_by int NULL,
    delete_ind char(1) NULL,
    description varchar(255) NULL,
    details varchar(255) NULL,
    duration varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    endtime varchar(255) NULL,
    enterprise_id varchar(255) NULL,
    event_id uniqueidentifier NULL,
    location_id uniqueidentifier NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    rendering_provider_id uniqueidentifier NULL,
    resched_ind char(1) NULL,
    room varchar(255) NULL,
    status varchar(255) NULL,
    workflow_room varchar(255) NULL,
    workflow_status varchar(255) NULL
);

CREATE TABLE audit_log (
    audit_event varchar(255) NULL,
    audit_group varchar(255) NULL,
    create_timestamp datetime NULL,
    details varchar(255) NULL,
    session_id uniqueidentifier NULL
);

CREATE TABLE btu_version (
    btu_version varchar(255) NULL,
    create_timestamp datetime NULL
);

CREATE TABLE charges (
    practice_id varchar(255) NULL,
    source_id uniqueidentifier NULL,
    source_type varchar(255) NULL
);

CREATE TABLE claims (
    enc_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE code_tables (
    code varchar(255) NULL,
    code_type varchar(255) NULL,
    delete_ind char(1) NULL,
    description varchar(255) NULL
);

CREATE TABLE diagnosis_code_mstr (
    delete_ind char(1) NULL,
    description varchar(255) NULL,
    diagnosis_code_id varchar(255) NULL,
    diagnosis_code_lib_id uniqueidentifier NULL,
    icd9cm_code_id varchar(255) NULL
);

CREATE TABLE diagnosis_severity_mstr (
    delete_ind char(1) NULL,
    description varchar(255) NULL,
    note varchar(255) NULL,
    severity_id int NULL
);

CREATE TABLE diagnosis_status_mstr (
    delete_ind char(1) NULL,
    description varchar(255) NULL,
    note varchar(255) NULL,
    status_id int NULL
);

CREATE TABLE doc_field_mstr (
    description varchar(255) NULL,
    doc_field_id uniqueidentifier NULL
);

CREATE TABLE doc_queue_final (
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE doc_queue_pend (
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE doc_type_mstr (
    description varchar(255) NULL,
    doc_type_id uniqueidentifier NULL
);

CREATE TABLE document (
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    delete_ind char(1) NULL,
    description varchar(255) NULL,
    doc_number varchar(255) NULL,
    doc_type_id uniqueidentifier NULL,
    document_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE dur_audit (
    audit_id uniqueidentifier NULL,
    create_timestamp datetime NULL DEFAULT CURRENT_TIMESTAMP,
    event_data varchar(255) NULL,
    event_text varchar(255) NULL,
    uniq_id uniqueidentifier NULL,
    created_by int NULL,
    modified_by int NULL,
    event_type_id int NULL,
    dur_source int NULL,
    dur_action int NULL,
    causative_agent varchar(255) NULL,
    override_text varchar(255) NULL,
    create_timestamp_tz int NULL,
    modify_timestamp_tz int NULL
);

CREATE TABLE employer_mstr (
    employer_id uniqueidentifier NULL
);

CREATE TABLE employer_payers (
    delete_ind char(1) NULL,
    employer_id uniqueidentifier NULL,
    employer_payer_id uniqueidentifier NULL,
    payer_id uniqueidentifier NULL
);

CREATE TABLE enc_sliding_fee_schedules (
    enc_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE encounter_audit (
    audit_timestamp datetime NULL,
    audit_timestamp_tz int NULL,
    audit_type varchar(255) NULL,
    enc_create_time varchar(255) NULL,
    enc_create_time_tz int NULL,
    enc_id uniqueidentifier NULL,
    enc_modify_time varchar(255) NULL,
    enc_modify_time_tz int NULL,
    enterprise_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    uniq_id uniqueidentifier NULL,
    user_id int NULL
);

CREATE TABLE encounter_diags (
    create_timestamp datetime NULL,
    created_by int NULL,
    enc_id uniqueidentifier NULL,
    icd9cm_code_desc varchar(255) NULL,
    icd9cm_code_id varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    seq_nbr int NULL
);

CREATE TABLE encounter_notes (
    delete_ind char(1) NULL,
    enc_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE encounter_payer (
    auth_code_id uniqueidentifier NULL,
    claim_type varchar(255) NULL,
    create_timestamp datetime NULL,
    created_by int NULL,
    encounter_copay_amt varchar(255) NULL,
    enterprise_id varchar(255) NULL,
    gabetterhealth_nbr varchar(255) NULL,
    ins_type varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    notify_date varchar(20) NULL,
    notify_user_id int NULL,
    opt_claim_value_1 varchar(255) NULL,
    person_id uniqueidentifier NULL,
    precert_nbr varchar(255) NULL,
    pro_date varchar(20) NULL,
    pro_procedure varchar(255) NULL,
    pro_state varchar(255) NULL,
    release_of_info varchar(255) NULL,
    use_rem_enc_auth_ind char(1) NULL,
    verify_date varchar(20) NULL,
    verify_user_id int NULL,
    cob varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    insured_person_id uniqueidentifier NULL,
    payer_id uniqueidentifier NULL,
    person_payer_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE encounter_ub92_information (
    enc_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE encounters_proc_codes (
    enc_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE encounters_ud_specific (
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    enc_id uniqueidentifier NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    practice_id varchar(255) NULL,
    ud_specific1 varchar(255) NULL,
    ud_specific10 varchar(255) NULL,
    ud_specific11 varchar(255) NULL,
    ud_specific12 varchar(255) NULL,
    ud_specific13 varchar(255) NULL,
    ud_specific14 varchar(255) NULL,
    ud_specific15 varchar(255) NULL,
    ud_specific16 varchar(255) NULL,
    ud_specific17 varchar(255) NULL,
    ud_specific18 varchar(255) NULL,
    ud_specific19 varchar(255) NULL,
    ud_specific2 varchar(255) NULL,
    ud_specific20 varchar(255) NULL,
    ud_specific21 varchar(255) NULL,
    ud_specific22 varchar(255) NULL,
    ud_specific23 varchar(255) NULL,
    ud_specific24 varchar(255) NULL,
    ud_specific25 varchar(255) NULL,
    ud_specific26 varchar(255) NULL,
    ud_specific27 varchar(255) NULL,
    ud_specific28 varchar(255) NULL,
    ud_specific29 varchar(255) NULL,
    ud_specific3 varchar(255) NULL,
    ud_specific30 varchar(255) NULL,
    ud_specific31 varchar(255) NULL,
    ud_specific32 varchar(255) NULL,
    ud_specific33 varchar(255) NULL,
    ud_specific34 varchar(255) NULL,
    ud_specific35 varchar(255) NULL,
    ud_specific36 varchar(255) NULL,
    ud_specific37 varchar(255) NULL,
    ud_specific38 varchar(255) NULL,
    ud_specific39 varchar(255) NULL,
    ud_specific4 varchar(255) NULL,
    ud_specific40 varchar(255) NULL,
    ud_specific41 varchar(255) NULL,
    ud_specific42 varchar(255) NULL,
    ud_specific43 varchar(255) NULL,
    ud_specific44 varchar(255) NULL,
    ud_specific45 varchar(255) NULL,
    ud_specific46 varchar(255) NULL,
    ud_specific47 varchar(255) NULL,
    ud_specific48 varchar(255) NULL,
    ud_specific49 varchar(255) NULL,
    ud_specific5 varchar(255) NULL,
    ud_specific50 varchar(255) NULL,
    ud_specific6 varchar(255) NULL,
    ud_specific7 varchar(255) NULL,
    ud_specific8 varchar(255) NULL,
    ud_specific9 varchar(255) NULL
);

CREATE TABLE enterprise (
    delete_ind char(1) NULL,
    enterprise_id varchar(255) NULL,
    enterprise_chart_ind char(1) NULL,
    enterprise_name varchar(255) NULL
);

CREATE TABLE epm_user_pref (
    annotation_color varchar(255) NULL,
    annotation_font varchar(255) NULL,
    annotation_font_size varchar(255) NULL,
    default_watermark_text varchar(255) NULL,
    default_watermark_text_ind char(1) NULL,
    disable_signature_warning_ind char(1) NULL,
    single_click_signature_ind char(1) NULL,
    spool_each_page_ind char(1) NULL,
    user_id int NULL
);

CREATE TABLE equip_report_types (
    equip_report_description varchar(255) NULL,
    equip_report_num varchar(255) NULL
);

CREATE TABLE equipment_tests (
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE erx_provider_mstr (
    address_line_1 varchar(255) NULL,
    address_line_2 varchar(255) NULL,
    city varchar(255) NULL,
    state varchar(255) NULL,
    zip varchar(255) NULL,
    enroll_date datetime NULL,
    fax varchar(255) NULL,
    phone varchar(255) NULL,
    practice_id varchar(255) NULL,
    provider_id uniqueidentifier NULL,
    require_supervisor_ind char(1) NULL,
    spi_nbr varchar(255) NULL,
    supervising_provider_id uniqueidentifier NULL,
    surescripts_service_level int NULL,
    unenroll_date datetime NULL
);

CREATE TABLE events (
    event varchar(255) NULL,
    event_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE ext_charge_holding_tank (
    enc_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    transaction_id uniqueidentifier NULL
);

CREATE TABLE hopi_ (
    detail1 varchar(255) NULL,
    detail2 varchar(255) NULL,
    detail3 varchar(255) NULL,
    detail4 varchar(255) NULL,
    detail5 varchar(255) NULL,
    detail6 varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL
);

CREATE TABLE hopi_ex_ (
    cc_number varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    seq_no int NULL,
    txt_chief_complaint varchar(255) NULL,
    txt_note varchar(255) NULL,
    txt_reason varchar(255) NULL,
    txt_specialty varchar(255) NULL
);

CREATE TABLE icd9cm_code_mstr (
    delete_ind char(1) NULL,
    description varchar(255) NULL,
    icd9cm_code_id varchar(255) NULL,
    risk_adjust_code_ind char(1) NULL
);

CREATE TABLE ics_annotation (
    annotation_blob image NULL,
    annotation_id uniqueidentifier NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    document_id uniqueidentifier NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    page_id uniqueidentifier NULL,
    page_number int NULL
);

CREATE TABLE imaging_annotation (
    annotation_blob image NULL,
    create_timestamp datetime NULL,
    image_id uniqueidentifier NULL,
    page_number int NULL
);

CREATE TABLE imaging_preferences (
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    enterprise_id char(5) NULL,
    ipreference_id uniqueidentifier NULL,
    item_id uniqueidentifier NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    page_number int NULL,
    practice_id char(4) NULL,
    preference varchar(255) NULL,
    preference_type int NULL
);

CREATE TABLE index_value (
    doc_field_id uniqueidentifier NULL,
    document_id uniqueidentifier NULL,
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    value varchar(255) NULL
);

CREATE TABLE intrf_enc_g_xref (
    guid_id uniqueidentifier NULL
);

CREATE TABLE intrf_enc_xref (
    internal_rec_id uniqueidentifier NULL
);

CREATE TABLE lab_nor (
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    delete_ind char(1) NULL,
    documents_ind char(1) NULL,
    enc_id uniqueidentifier NULL,
    enc_timestamp datetime NULL,
    enc_timestamp_tz int NULL,
    enterprise_id varchar(255) NULL,
    generated_by varchar(255) NULL,
    intrf_msg varchar(255) NULL,
    lab_id varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    ng_order_ind char(1) NULL,
    ngn_status varchar(255) NULL,
    order_num uniqueidentifier NULL,
    order_type varchar(255) NULL,
    ordering_provider varchar(255) NULL,
    paq_provider_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    sign_off_date varchar(20) NULL,
    sign_off_date_tz int NULL,
    sign_off_person varchar(255) NULL,
    signoff_comments_ind char(1) NULL,
    test_desc varchar(255) NULL,
    test_location varchar(255) NULL,
    test_status varchar(255) NULL,
    ufo_num varchar(255) NULL
);

CREATE TABLE lab_order_signoff (
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    order_id uniqueidentifier NULL,
    signoff_comment varchar(255) NULL
);

CREATE TABLE lab_results_obr_p (
    coll_date_time varchar(255) NULL,
    coll_date_time_tz int NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    date_time_reported varchar(255) NULL,
    date_time_reported_tz int NULL,
    delete_ind char(1) NULL,
    ng_test_desc varchar(255) NULL,
    ngn_order_num varchar(255) NULL,
    obr_comment varchar(255) NULL,
    obs_batt_id varchar(255) NULL,
    order_result_stat varchar(255) NULL,
    spec_src_code1 varchar(255) NULL,
    spec_src_code1_txt varchar(255) NULL,
    test_desc varchar(255) NULL,
    unique_obr_num varchar(255) NULL
);

CREATE TABLE lab_results_obx (
    abnorm_flags varchar(255) NULL,
    clinical_name varchar(255) NULL,
    comment_ind char(1) NULL,
    create_timestamp datetime NULL,
    delete_ind char(1) NULL,
    loinc_code varchar(255) NULL,
    obs_date_time varchar(255) NULL,
    obs_date_time_tz int NULL,
    obs_id varchar(255) NULL,
    observ_result_stat varchar(255) NULL,
    observ_value varchar(255) NULL,
    obx_seq_num varchar(255) NULL,
    prod_id_code1 varchar(255) NULL,
    prod_id_code1_txt varchar(255) NULL,
    prod_id_code1_typ varchar(255) NULL,
    ref_range varchar(255) NULL,
    result_comment varchar(255) NULL,
    result_desc varchar(255) NULL,
    result_seq_num varchar(255) NULL,
    unique_obr_num varchar(255) NULL,
    units varchar(255) NULL
);

CREATE TABLE local_site_info (
    site_id varchar(255) NULL
);

CREATE TABLE location_mstr (
    address_line_1 varchar(255) NULL,
    address_line_2 varchar(255) NULL,
    city varchar(255) NULL,
    state varchar(255) NULL,
    zip varchar(255) NULL,
    phone varchar(255) NULL,
    fax varchar(255) NULL,
    location_id uniqueidentifier NULL,
    location_name varchar(255) NULL
);

CREATE TABLE master_im_ (
    chiefcomplaint1 varchar(255) NULL,
    chiefcomplaint2 varchar(255) NULL,
    chiefcomplaint3 varchar(255) NULL,
    chiefcomplaint4 varchar(255) NULL,
    chiefcomplaint5 varchar(255) NULL,
    chiefcomplaint6 varchar(255) NULL,
    chk_medreviewed varchar(255) NULL,
    chk_noallergies varchar(255) NULL,
    chk_nomed varchar(255) NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE mstr_lists (
    delete_ind char(1) NULL,
    list_order varchar(255) NULL,
    mstr_list_item_desc varchar(255) NULL,
    mstr_list_type varchar(255) NULL,
    show_in_emr_ind char(1) NULL
);

CREATE TABLE ng_export (
    enc_id uniqueidentifier NULL
);

CREATE TABLE notes (
    appt_id uniqueidentifier NULL,
    delete_ind char(1) NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE page (
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    delete_ind char(1) NULL,
    document_id uniqueidentifier NULL,
    file_name varchar(255) NULL,
    location varchar(255) NULL,
    page_id uniqueidentifier NULL,
    sequence_nbr int NULL,
    sub_location varchar(255) NULL
);

CREATE TABLE paq_custom_rules (
    practice_id varchar(255) NULL,
    user_id int NULL
);

CREATE TABLE paq_quick_comments (
    practice_id varchar(255) NULL,
    user_id int NULL
);

CREATE TABLE paq_signoff_history (
    app_created_by varchar(255) NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    item_file varchar(255) NULL,
    item_format varchar(255) NULL,
    item_id uniqueidentifier NULL,
    item_name varchar(255) NULL,
    item_type varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    provider_id uniqueidentifier NULL,
    reassigned_provider_id uniqueidentifier NULL,
    signoff_action varchar(255) NULL,
    signoff_desc varchar(255) NULL,
    signoff_user_id uniqueidentifier NULL,
    unique_id uniqueidentifier NULL
);

CREATE TABLE pat_apt_status_hx_ (
    enc_id uniqueidentifier NULL
);

CREATE TABLE patient (
    guar_id uniqueidentifier NULL,
    guar_type varchar(255) NULL,
    print_stmt_ind char(1) NULL,
    med_rec_nbr int NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    relation_code varchar(255) NULL,
    privacy_level int NULL
);

CREATE TABLE patient_ (
    blood_type varchar(255) NULL,
    cell_phone varchar(255) NULL,
    emer_addr1 varchar(255) NULL,
    emer_addr2 varchar(255) NULL,
    emer_altphone varchar(255) NULL,
    emer_city varchar(255) NULL,
    emer_first varchar(255) NULL,
    emer_last varchar(255) NULL,
    emer_mi varchar(255) NULL,
    emer_phone varchar(255) NULL,
    emer_relation varchar(255) NULL,
    emer_state varchar(255) NULL,
    emer_zip varchar(255) NULL,
    enterprise_id varchar(255) NULL,
    no_active_meds_ind char(1) NULL,
    noallergies varchar(255) NULL,
    person_id uniqueidentifier NULL,
    pharm1fax varchar(255) NULL,
    pharm2fax varchar(255) NULL,
    pharm_1 varchar(255) NULL,
    pharm_2 varchar(255) NULL,
    pharm_phone1 varchar(255) NULL,
    pharm_phone2 varchar(255) NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE patient_allergy (
    allergy_id varchar(255) NULL,
    allergy_type_id int NULL,
    audit_id uniqueidentifier NULL,
    date_onset varchar(255) NULL,
    date_resolved varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    rxn_desc varchar(255) NULL,
    uniq_id uniqueidentifier NULL,
    allergy_type varchar(255) NULL,
    allergy_comment varchar(255) NULL,
    provider_id uniqueidentifier NULL,
    location_id uniqueidentifier NULL,
    created_by varchar(255) NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    modified_by varchar(255) NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    source_product_id varchar(255) NULL,
    severity_code int NULL,
    intolerance_ind varchar(255) NULL,
    causative_agent varchar(255) NULL,
    row_timestamp datetime NULL
);

CREATE TABLE patient_allergy_reactions (
    modify_timestamp datetime NULL,
    patient_allergy_id uniqueidentifier NULL,
    reaction_code varchar(255) NULL,
    reaction_desc varchar(255) NULL
);

CREATE TABLE patient_audio (
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE patient_diagnosis (
    chronic_ind char(1) NULL,
    diagnosis_code_lib_id varchar(255) NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    date_diagnosed varchar(255) NULL,
    date_onset_sympt varchar(255) NULL,
    date_resolved varchar(255) NULL,
    description varchar(255) NULL,
    diagnosis_code_id varchar(255) NULL,
    dx_priority varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    encounter_dx_priority varchar(255) NULL,
    enterprise_id varchar(255) NULL,
    icd9cm_code_id varchar(255) NULL,
    location_id uniqueidentifier NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    note varchar(255) NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    provider_id uniqueidentifier NULL,
    row_timestamp datetime NULL,
    severity_id int NULL,
    source_product_id varchar(255) NULL,
    status_id int NULL,
    uniq_id uniqueidentifier NULL
);

CREATE TABLE patient_documents (
    app_created_by varchar(255) NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    document_desc varchar(255) NULL,
    document_id uniqueidentifier NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    file_format varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    paq_provider_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    signoff_status varchar(255) NULL
);

CREATE TABLE patient_documents_archive (
    archive_doc_id uniqueidentifier NULL,
    binarydata image NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    document_desc varchar(255) NULL,
    document_id uniqueidentifier NULL,
    document_status varchar(255) NULL,
    document_type varchar(255) NULL,
    enterprise_id varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE patient_email (
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    email_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    file_path varchar(255) NULL,
    store_as_blob_ind char(1) NULL,
    blob_dsn varchar(255) NULL,
    created_by int NULL,
    create_timestamp datetime NULL
);

CREATE TABLE patient_encounter (
    bp_diastolic varchar(255) NULL,
    bp_systolic varchar(255) NULL,
    prim_er_billing_status varchar(255) NULL,
    print_stmt_ind char(1) NULL,
    pulse varchar(255) NULL,
    sec_er_billing_status varchar(255) NULL,
    sim_emr_prompt_ind char(1) NULL,
    admit_date varchar(20) NULL,
    billable_ind char(1) NULL,
    billable_timestamp datetime NULL,
    billable_timestamp_tz int NULL,
    case_id uniqueidentifier NULL,
    casemgt_case_id uniqueidentifier NULL,
    clinical_ind char(1) NULL,
    cob1_insured_person_id uniqueidentifier NULL,
    cob1_payer_id uniqueidentifier NULL,
    cob1_person_payer_id uniqueidentifier NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    discharge_date varchar(20) NULL,
    enc_id uniqueidentifier NULL,
    enc_nbr int NULL,
    enc_status varchar(255) NULL,
    enc_timestamp datetime NULL,
    enc_timestamp_tz int NULL,
    enterprise_id varchar(255) NULL,
    group_enc_id uniqueidentifier NULL,
    guar_id uniqueidentifier NULL,
    guar_type varchar(255) NULL,
    location_id uniqueidentifier NULL,
    lock_ind char(1) NULL,
    lock_timestamp datetime NULL,
    lock_timestamp_tz int NULL,
    locked_by int NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    onset_date varchar(20) NULL,
    onset_time varchar(255) NULL,
    optical_ind char(1) NULL,
    parent_enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    refer_provider_id uniqueidentifier NULL,
    refer_provider_name varchar(255) NULL,
    remarks varchar(255) NULL,
    rendering_provider_id uniqueidentifier NULL,
    site_id varchar(255) NULL,
    source_product_id varchar(255) NULL
);

CREATE TABLE patient_equip_rpt (
    create_timestamp datetime NULL,
    equip_report_num varchar(255) NULL,
    test_status varchar(255) NULL,
    uniq_id uniqueidentifier NULL
);

CREATE TABLE patient_group_members (
    group_id int NULL,
    person_id uniqueidentifier NULL
);

CREATE TABLE patient_ics_images (
    document_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    signoff_status varchar(255) NULL
);

CREATE TABLE patient_images (
    app_created_by varchar(255) NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    file_format varchar(255) NULL,
    image_desc varchar(255) NULL,
    image_id uniqueidentifier NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    orig_image_file varchar(255) NULL,
    paq_provider_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    signoff_status varchar(255) NULL
);

CREATE TABLE patient_medication (
    date_stopped varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    start_date varchar(20) NULL,
    gcn_seqno int NULL,
    hicl_seqno int NULL,
    medication_name varchar(255) NULL,
    generic_name varchar(255) NULL,
    brand_name varchar(255) NULL,
    marked_ineffective char(1) NULL,
    note varchar(255) NULL,
    uniq_id uniqueidentifier NULL,
    sig_desc varchar(255) NULL,
    rx_refills varchar(10) NULL,
    delete_ind char(1) NULL,
    created_by int NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    location_id uniqueidentifier NULL,
    provider_id uniqueidentifier NULL,
    ndc_id varchar(255) NULL,
    medid int NULL,
    sig_codes varchar(255) NULL,
    rx_quanity varchar(255) NULL,
    generic_ok_ind char(1) NULL,
    samples_ind char(1) NULL,
    dispense_as_writtn_ind char(1) NULL,
    org_refills varchar(10) NULL,
    date_last_refilled varchar(8) NULL,
    prescribed_else_ind char(1) NULL,
    rx_units varchar(255) NULL,
    rx_comment varchar(255) NULL,
    rx_special_instruction varchar(255) NULL,
    print_spanish_ind char(1) NULL,
    selected_generic_ind char(1) NULL,
    diagnosis_code_id varchar(255) NULL,
    diagnosis_code_id2 varchar(255) NULL,
    diagnosis_code_id3 varchar(255) NULL,
    reprndc_ind char(1) NULL,
    prn_ind char(1) NULL,
    prn_reason varchar(255) NULL,
    formulary_id uniqueidentifier NULL,
    Formu_Override_code varchar(255) NULL,
    Formu_Override_text varchar(255) NULL,
    original_rx_ndc varchar(255) NULL,
    formu_status varchar(255) NULL,
    dur_audit_mask int NULL,
    dur_audit_id uniqueidentifier NULL,
    send_audit_id uniqueidentifier NULL,
    last_audit_type char(1) NULL,
    lot_number varchar(255) NULL,
    expiration_date varchar(255) NULL,
    renew_parent_id uniqueidentifier NULL,
    ng_med_rx_unit_code varchar(255) NULL,
    old_uniq_id uniqueidentifier NULL,
    rx_renew_note varchar(255) NULL,
    poeostrid int NULL,
    refill_limit int NULL,
    refill_limit_date varchar(8) NULL,
    prescribed_else_location varchar(255) NULL,
    prior_auth_ind char(1) NULL,
    prior_auth_id varchar(255) NULL,
    prior_auth_date varchar(8) NULL,
    privacy_ind char(1) NULL,
    refills_left int NULL,
    custom_dosage_order_id uniqueidentifier NULL,
    auto_calc_ind char(1) NULL,
    pbm_id varchar(255) NULL,
    formu_data varchar(255) NULL,
    formu_summ_data varchar(255) NULL,
    source_product_id varchar(255) NULL
);

CREATE TABLE patient_notes (
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE patient_problems (
    created_by int NULL,
    date_resolved varchar(255) NULL,
    description varchar(255) NULL,
    id uniqueidentifier NULL,
    modified_by int NULL,
    resolved_by int NULL,
    resolved_reason varchar(255) NULL,
    delete_ind char(1) NULL,
    enterprise_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE patient_procedure (
    amount varchar(255) NULL,
    date_resolved varchar(8) NULL,
    row_timestamp datetime NULL,
    cpt4_code_id varchar(255) NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    delete_ind char(1) NULL,
    diagnosis_code_id_1 varchar(255) NULL,
    diagnosis_code_id_2 varchar(255) NULL,
    diagnosis_code_id_3 varchar(255) NULL,
    diagnosis_code_id_4 varchar(255) NULL,
    diagnosis_code_id_5 varchar(255) NULL,
    diagnosis_code_id_6 varchar(255) NULL,
    diagnosis_code_id_7 varchar(255) NULL,
    diagnosis_code_id_8 varchar(255) NULL,
    diagnosis_code_lib_id_1 varchar(255) NULL,
    diagnosis_code_lib_id_2 varchar(255) NULL,
    diagnosis_code_lib_id_3 varchar(255) NULL,
    diagnosis_code_lib_id_4 varchar(255) NULL,
    diagnosis_code_lib_id_5 varchar(255) NULL,
    diagnosis_code_lib_id_6 varchar(255) NULL,
    diagnosis_code_lib_id_7 varchar(255) NULL,
    diagnosis_code_lib_id_8 varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    location_id uniqueidentifier NULL,
    modified_by int NULL,
    modifier_id_1 varchar(255) NULL,
    modifier_id_2 varchar(255) NULL,
    modifier_id_3 varchar(255) NULL,
    modifier_id_4 varchar(255) NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    note varchar(255) NULL,
    person_id uniqueidentifier NULL,
    place_of_service varchar(255) NULL,
    practice_id varchar(255) NULL,
    provider_id uniqueidentifier NULL,
    quadrant varchar(255) NULL,
    service_date varchar(20) NULL,
    service_item_desc varchar(255) NULL,
    service_item_id varchar(255) NULL,
    service_item_lib_id uniqueidentifier NULL,
    source_product_id varchar(255) NULL,
    suppress_billing_ind char(1) NULL,
    surface varchar(255) NULL,
    tooth varchar(255) NULL,
    uniq_id uniqueidentifier NULL,
    units varchar(255) NULL
);

CREATE TABLE patient_referral (
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE payer_mstr (
    delete_ind char(1) NULL,
    payer_id uniqueidentifier NULL,
    payer_name varchar(255) NULL
);

CREATE TABLE pending_charge (
    enc_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE person (
    address_line_1 varchar(255) NULL,
    address_line_2 varchar(255) NULL,
    city varchar(255) NULL,
    enterprise_id varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    practice_id varchar(255) NULL,
    primarycare_prov_id uniqueidentifier NULL,
    ssn varchar(255) NULL,
    state varchar(255) NULL,
    zip varchar(255) NULL,
    alt_phone varchar(255) NULL,
    alt_phone_ext varchar(255) NULL,
    cell_phone varchar(255) NULL,
    date_of_birth varchar(20) NULL,
    day_phone varchar(255) NULL,
    day_phone_ext varchar(255) NULL,
    delete_ind char(1) NULL,
    doc_type_id uniqueidentifier NULL,
    email_address varchar(255) NULL,
    first_name varchar(255) NULL,
    home_phone varchar(255) NULL,
    image_id uniqueidentifier NULL,
    last_name varchar(255) NULL,
    marital_status varchar(255) NULL,
    middle_name varchar(255) NULL,
    person_id uniqueidentifier NULL,
    person_nbr int NULL,
    primarycare_prov_name varchar(255) NULL,
    religion varchar(255) NULL,
    sex char(1) NULL
);

CREATE TABLE person_employers (
    employer_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL
);

CREATE TABLE person_payer (
    active_ind char(1) NULL,
    def_cob varchar(255) NULL,
    default_payer_date varchar(20) NULL,
    delete_ind char(1) NULL,
    employer_id uniqueidentifier NULL,
    payer_id uniqueidentifier NULL,
    payer_name varchar(255) NULL,
    person_id uniqueidentifier NULL,
    person_payer_id uniqueidentifier NULL,
    policy_eff_date varchar(20) NULL,
    policy_exp_date varchar(20) NULL
);

CREATE TABLE person_payers_rel_exclud (
    employer_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    person_payer_id uniqueidentifier NULL,
    relation_person_id uniqueidentifier NULL
);

CREATE TABLE person_race_xref (
    person_id uniqueidentifier NULL
);

CREATE TABLE person_relationship (
    delete_ind char(1) NULL,
    person_id uniqueidentifier NULL,
    related_person_id uniqueidentifier NULL,
    relation_code varchar(255) NULL
);

CREATE TABLE person_supp_role_xref (
    support_role_code varchar(255) NULL,
    support_role_id uniqueidentifier NULL
);

CREATE TABLE person_support_role (
    address_line_1 varchar(255) NULL,
    address_line_2 varchar(255) NULL,
    cell_phone varchar(255) NULL,
    city varchar(255) NULL,
    create_timestamp datetime NULL,
    created_by int NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    relation_code varchar(255) NULL,
    state varchar(255) NULL,
    support_role_id uniqueidentifier NULL,
    zip varchar(255) NULL
);

CREATE TABLE pharmacy_mstr (
    active_erx_ind varchar(255) NULL,
    address_line_1 varchar(255) NULL,
    address_line_2 varchar(255) NULL,
    alt_phone varchar(255) NULL,
    alt_phone_desc varchar(255) NULL,
    chief_pharm_name varchar(255) NULL,
    city varchar(255) NULL,
    delete_ind char(1) NULL,
    fax varchar(255) NULL,
    mail_order_ind varchar(255) NULL,
    name varchar(255) NULL,
    ncpdp_id varchar(255) NULL,
    pharmacy_id uniqueidentifier NULL,
    pharmacy_model varchar(255) NULL,
    phone varchar(255) NULL,
    rx_by_fax_ind varchar(255) NULL,
    rxhub_enroll_date datetime NULL,
    rxhub_unenroll_date datetime NULL,
    state varchar(255) NULL,
    surescripts_enroll_date datetime NULL,
    surescripts_unenroll_date datetime NULL,
    zip varchar(255) NULL
);

CREATE TABLE practice (
    address_line_1 varchar(255) NULL,
    address_line_2 varchar(255) NULL,
    city varchar(255) NULL,
    state varchar(255) NULL,
    zip varchar(255) NULL,
    phone varchar(255) NULL,
    fax varchar(255) NULL,
    delete_ind char(1) NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    practice_name varchar(255) NULL
);

CREATE TABLE practice_mstr_files (
    mstr_file_id uniqueidentifier NULL,
    mstr_file_type varchar(255) NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE preference_groups (
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    pref_group varchar(255) NULL,
    pref_key varchar(255) NULL,
    pref_value varchar(255) NULL
);

CREATE TABLE preference_list (
    preference_id uniqueidentifier NULL,
    preference_value varchar(255) NULL,
    user_id int NULL
);

CREATE TABLE preferences (
    preference_id uniqueidentifier NULL,
    preference_name varchar(255) NULL
);

CREATE TABLE provider_mstr (
    address_line_1 varchar(255) NULL,
    address_line_2 varchar(255) NULL,
    city varchar(255) NULL,
    state varchar(255) NULL,
    zip varchar(255) NULL,
    phone varchar(255) NULL,
    degree varchar(255) NULL,
    delete_ind char(1) NULL,
    description varchar(255) NULL,
    email varchar(255) NULL,
    first_name varchar(255) NULL,
    last_name varchar(255) NULL,
    middle_name varchar(255) NULL,
    national_provider_id varchar(255) NULL,
    other_lic_desc varchar(255) NULL,
    other_lic_id varchar(255) NULL,
    provider_id uniqueidentifier NULL,
    salutory_name varchar(255) NULL
);

CREATE TABLE provider_practice_mstr (
    attending_ind char(1) NULL,
    dea_nbr varchar(255) NULL,
    delete_ind char(1) NULL,
    enable_paq_ind char(1) NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    provider_id uniqueidentifier NULL
);

CREATE TABLE resources (
    delete_ind char(1) NULL,
    description varchar(255) NULL,
    phys_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    resource_id uniqueidentifier NULL
);

CREATE TABLE rx_refill_request (
    matched_person_id uniqueidentifier NULL,
    provider_id uniqueidentifier NULL,
    refill_response varchar(255) NULL,
    workflow_task_id uniqueidentifier NULL,
    request_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    pharmacy_id uniqueidentifier NULL,
    ndc_id varchar(255) NULL,
    request_med varchar(255) NULL,
    req_refill_qty varchar(10) NULL,
    requested_amount varchar(255) NULL,
    days_supply varchar(10) NULL,
    sig varchar(255) NULL,
    dea_class varchar(10) NULL,
    last_fill_date varchar(8) NULL,
    notes varchar(255) NULL,
    status char(1) NULL,
    enmail_id uniqueidentifier NULL,
    create_timestamp datetime NULL
);

CREATE TABLE erx_message_history (
    message_id uniqueidentifier NULL,
    enrollment_type varchar(255) NULL,
    message_type varchar(255) NULL,
    message_text text NULL,
    pharmacy_id uniqueidentifier NULL,
    provider_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    order_id uniqueidentifier NULL,
    response_type varchar(255) NULL,
    response_text text NULL,
    create_timestamp datetime NULL
);

CREATE TABLE surescripts_msg_export (
    message_id uniqueidentifier NULL,
    message_type varchar(255) NULL,
    message_text text NULL,
    status char(1) NULL,
    create_timestamp datetime NULL
);

CREATE TABLE surescripts_settings (
    account_id varchar(255) NULL,
    portal_id varchar(255) NULL
);

CREATE TABLE security_groups (
    enterprise_id varchar(255) NULL,
    group_id int NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE security_items (
    delete_ind char(1) NULL,
    description varchar(255) NULL,
    item_type varchar(255) NULL,
    perm_pos varchar(255) NULL
);

CREATE TABLE signoff_map (
    item_name varchar(255) NULL,
    item_type varchar(255) NULL,
    practice_id varchar(255) NULL
);

CREATE TABLE signoff_queue (
    create_timestamp datetime NULL,
    created_by int NULL,
    item_key varchar(255) NULL,
    item_notes text NULL,
    item_type varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    user_id int NULL
);

CREATE TABLE sysobjects (
    name varchar(255) NULL,
    xtype varchar(255) NULL
);

CREATE TABLE system_counters (
    counter_nbr int NULL,
    counter_type varchar(255) NULL
);

CREATE TABLE task_appointment_xref (
    appointment_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    task_id uniqueidentifier NULL
);

CREATE TABLE task_encounter_xref (
    encounter_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    task_id uniqueidentifier NULL
);

CREATE TABLE task_mstr (
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    task_id uniqueidentifier NULL,
    task_source_type varchar(255) NULL,
    task_desc varchar(255) NULL,
    task_due_date datetime NULL,
    task_person_id uniqueidentifier NULL
);

CREATE TABLE telephone_call_ (
    call_details varchar(255) NULL,
    chk_med_quest_dp varchar(255) NULL,
    chk_other_dp varchar(255) NULL,
    chk_outgoing_call_dp varchar(255) NULL,
    chk_rx_renewal_dp varchar(255) NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    mas_time varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    msg_date varchar(20) NULL,
    opt_medmngt_status varchar(255) NULL,
    opt_medquest_status varchar(255) NULL,
    opt_other_status varchar(255) NULL,
    opt_outgoingcall_status varchar(255) NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    taken_by varchar(255) NULL
);

CREATE TABLE telephone_contact_ (
    comments varchar(255) NULL,
    contactdate varchar(255) NULL,
    contacttime varchar(255) NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    employee varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    mt varchar(255) NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    seq_no int NULL,
    txt_contact_by varchar(255) NULL,
    txt_reason varchar(255) NULL,
    txt_tasked_to varchar(255) NULL,
    txt_type varchar(255) NULL
);

CREATE TABLE telephone_med_mngt_ (
    chk_approved varchar(255) NULL,
    chk_approved2 varchar(255) NULL,
    chk_approved3 varchar(255) NULL,
    chk_approved4 varchar(255) NULL,
    chk_approved5 varchar(255) NULL,
    chk_approved6 varchar(255) NULL,
    chk_appt_sched varchar(255) NULL,
    chk_appt_sched2 varchar(255) NULL,
    chk_appt_sched3 varchar(255) NULL,
    chk_appt_sched4 varchar(255) NULL,
    chk_appt_sched5 varchar(255) NULL,
    chk_appt_sched6 varchar(255) NULL,
    chk_call varchar(255) NULL,
    chk_call2 varchar(255) NULL,
    chk_call3 varchar(255) NULL,
    chk_call4 varchar(255) NULL,
    chk_call5 varchar(255) NULL,
    chk_call6 varchar(255) NULL,
    chk_e_rx varchar(255) NULL,
    chk_e_rx2 varchar(255) NULL,
    chk_e_rx3 varchar(255) NULL,
    chk_e_rx4 varchar(255) NULL,
    chk_e_rx5 varchar(255) NULL,
    chk_e_rx6 varchar(255) NULL,
    chk_fax varchar(255) NULL,
    chk_fax2 varchar(255) NULL,
    chk_fax3 varchar(255) NULL,
    chk_fax4 varchar(255) NULL,
    chk_fax5 varchar(255) NULL,
    chk_fax6 varchar(255) NULL,
    chk_not_approved varchar(255) NULL,
    chk_not_approved2 varchar(255) NULL,
    chk_not_approved3 varchar(255) NULL,
    chk_not_approved4 varchar(255) NULL,
    chk_not_approved5 varchar(255) NULL,
    chk_not_approved6 varchar(255) NULL,
    chk_patient varchar(255) NULL,
    chk_printed varchar(255) NULL,
    chk_printed2 varchar(255) NULL,
    chk_printed3 varchar(255) NULL,
    chk_printed4 varchar(255) NULL,
    chk_printed5 varchar(255) NULL,
    chk_printed6 varchar(255) NULL,
    chk_req_notification varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    created_by int NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    opt_med_pop varchar(255) NULL,
    opt_med_pop1 varchar(255) NULL,
    opt_med_pop2 varchar(255) NULL,
    opt_med_pop3 varchar(255) NULL,
    opt_med_pop4 varchar(255) NULL,
    opt_med_pop5 varchar(255) NULL,
    opt_med_pop6 varchar(255) NULL,
    opt_preferred_contact varchar(255) NULL,
    person_id uniqueidentifier NULL,
    pre_pharmacy varchar(255) NULL,
    rxrefill_pharselect varchar(255) NULL,
    txt_call_date varchar(20) NULL,
    txt_call_takenby varchar(255) NULL,
    txt_call_takenby_uid varchar(255) NULL,
    txt_call_time varchar(255) NULL,
    txt_call_type varchar(255) NULL,
    txt_com_qu_ref1 varchar(255) NULL,
    txt_com_qu_ref2 varchar(255) NULL,
    txt_com_qu_ref3 varchar(255) NULL,
    txt_com_qu_ref4 varchar(255) NULL,
    txt_com_qu_ref5 varchar(255) NULL,
    txt_com_qu_ref6 varchar(255) NULL,
    txt_comment varchar(255) NULL,
    txt_concern varchar(255) NULL,
    txt_contact_type varchar(255) NULL,
    txt_contact_type_hld varchar(255) NULL,
    txt_duration varchar(255) NULL,
    txt_email varchar(255) NULL,
    txt_ext varchar(255) NULL,
    txt_initial_user_name varchar(255) NULL,
    txt_med varchar(255) NULL,
    txt_med2 varchar(255) NULL,
    txt_med3 varchar(255) NULL,
    txt_med4 varchar(255) NULL,
    txt_med5 varchar(255) NULL,
    txt_med6 varchar(255) NULL,
    txt_name varchar(255) NULL,
    txt_notification varchar(255) NULL,
    txt_phone_other varchar(255) NULL,
    txt_phone_other_ext varchar(255) NULL,
    txt_relationship varchar(255) NULL,
    txt_relationship_hld varchar(255) NULL,
    txt_return_call varchar(255) NULL,
    txt_strength1 varchar(255) NULL,
    txt_strength2 varchar(255) NULL,
    txt_strength3 varchar(255) NULL,
    txt_strength4 varchar(255) NULL,
    txt_strength5 varchar(255) NULL,
    txt_strength6 varchar(255) NULL,
    txt_task_priority varchar(255) NULL,
    txt_tasked_to varchar(255) NULL,
    txt_tasked_to_uid varchar(255) NULL,
    txt_urgency varchar(255) NULL
);

CREATE TABLE telephone_med_prescribe_ (
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    txt_sig_desc1 varchar(255) NULL,
    txt_sig_desc2 varchar(255) NULL,
    txt_sig_desc3 varchar(255) NULL,
    txt_sig_desc5 varchar(255) NULL,
    txt_sig_desc6 varchar(255) NULL,
    txt_sig_desc7 varchar(255) NULL
);

CREATE TABLE telephone_med_quest_ (
    chk_adjust_med varchar(255) NULL,
    chk_already_saved varchar(255) NULL,
    chk_com_adjust varchar(255) NULL,
    chk_com_appt varchar(255) NULL,
    chk_com_counsel varchar(255) NULL,
    chk_com_new_med varchar(255) NULL,
    chk_com_other varchar(255) NULL,
    chk_com_referral varchar(255) NULL,
    chk_com_send_res varchar(255) NULL,
    chk_counsel_pt varchar(255) NULL,
    chk_new_med varchar(255) NULL,
    chk_other_action varchar(255) NULL,
    chk_patient varchar(255) NULL,
    chk_referral varchar(255) NULL,
    chk_sched_appt varchar(255) NULL,
    chk_send_results varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    created_by int NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    opt_preferred_contact varchar(255) NULL,
    txt_adjust_med varchar(255) NULL,
    txt_appt_when varchar(255) NULL,
    txt_call_date varchar(20) NULL,
    txt_call_takenby varchar(255) NULL,
    txt_call_takenby_uid varchar(255) NULL,
    txt_call_time varchar(255) NULL,
    txt_call_type varchar(255) NULL,
    txt_comment varchar(255) NULL,
    txt_concern varchar(255) NULL,
    txt_contact_type varchar(255) NULL,
    txt_counsel_pt varchar(255) NULL,
    txt_duration varchar(255) NULL,
    txt_name varchar(255) NULL,
    txt_new_med varchar(255) NULL,
    txt_other varchar(255) NULL,
    txt_phone_other varchar(255) NULL,
    txt_phone_other_ext varchar(255) NULL,
    txt_relationship varchar(255) NULL,
    txt_send_ref varchar(255) NULL,
    txt_task_priority varchar(255) NULL,
    txt_tasked_to varchar(255) NULL,
    txt_tasked_to_uid varchar(255) NULL,
    txt_test_resul varchar(255) NULL,
    txt_urgency varchar(255) NULL
);

CREATE TABLE telephone_outgoing_ (
    chk_action_1 varchar(255) NULL,
    chk_action_2 varchar(255) NULL,
    chk_action_3 varchar(255) NULL,
    chk_action_4 varchar(255) NULL,
    chk_action_5 varchar(255) NULL,
    chk_action_6 varchar(255) NULL,
    chk_already_saved varchar(255) NULL,
    chk_patient varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    created_by int NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    opt_preferred_contact varchar(255) NULL,
    txt_actions_1 varchar(255) NULL,
    txt_actions_2 varchar(255) NULL,
    txt_actions_3 varchar(255) NULL,
    txt_actions_4 varchar(255) NULL,
    txt_actions_5 varchar(255) NULL,
    txt_actions_6 varchar(255) NULL,
    txt_call_date varchar(20) NULL,
    txt_call_takenby varchar(255) NULL,
    txt_call_takenby_uid varchar(255) NULL,
    txt_call_time varchar(255) NULL,
    txt_call_type varchar(255) NULL,
    txt_comment varchar(255) NULL,
    txt_contact_type varchar(255) NULL,
    txt_name varchar(255) NULL,
    txt_phone_other varchar(255) NULL,
    txt_phone_other_ext varchar(255) NULL,
    txt_relationship varchar(255) NULL,
    txt_task_priority varchar(255) NULL,
    txt_tasked_to varchar(255) NULL,
    txt_tasked_to_uid varchar(255) NULL,
    txt_urgency varchar(255) NULL
);

CREATE TABLE telephoneother_ (
    chk_action_1 varchar(255) NULL,
    chk_action_2 varchar(255) NULL,
    chk_action_3 varchar(255) NULL,
    chk_action_4 varchar(255) NULL,
    chk_action_5 varchar(255) NULL,
    chk_action_6 varchar(255) NULL,
    chk_action_7 varchar(255) NULL,
    chk_already_saved varchar(255) NULL,
    chk_com_act1 varchar(255) NULL,
    chk_com_act2 varchar(255) NULL,
    chk_com_act3 varchar(255) NULL,
    chk_com_act4 varchar(255) NULL,
    chk_com_act5 varchar(255) NULL,
    chk_com_act6 varchar(255) NULL,
    chk_com_act7 varchar(255) NULL,
    chk_patient varchar(255) NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    created_by int NULL,
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    opt_preferred_contact varchar(255) NULL,
    txt_actions_1 varchar(255) NULL,
    txt_actions_2 varchar(255) NULL,
    txt_actions_3 varchar(255) NULL,
    txt_actions_4 varchar(255) NULL,
    txt_actions_5 varchar(255) NULL,
    txt_actions_6 varchar(255) NULL,
    txt_actions_7 varchar(255) NULL,
    txt_call_date varchar(20) NULL,
    txt_call_takenby varchar(255) NULL,
    txt_call_takenby_uid varchar(255) NULL,
    txt_call_time varchar(255) NULL,
    txt_call_type varchar(255) NULL,
    txt_comment varchar(255) NULL,
    txt_contact_type varchar(255) NULL,
    txt_name varchar(255) NULL,
    txt_phone_other varchar(255) NULL,
    txt_phone_other_ext varchar(255) NULL,
    txt_relationship varchar(255) NULL,
    txt_task_priority varchar(255) NULL,
    txt_tasked_to varchar(255) NULL,
    txt_tasked_to_uid varchar(255) NULL,
    txt_urgency varchar(255) NULL
);

CREATE TABLE template_audit (
    create_timestamp datetime NULL,
    created_by int NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    group_enc_id uniqueidentifier NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL,
    parent_template_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    template_id uniqueidentifier NULL,
    template_type varchar(255) NULL
);

CREATE TABLE templates (
    perm_pos varchar(255) NULL,
    source_template varchar(255) NULL,
    template_display_name varchar(255) NULL,
    template_id uniqueidentifier NULL,
    template_name varchar(255) NULL,
    template_type varchar(255) NULL
);

CREATE TABLE timezone_xref (
    reference_id int NULL,
    windows_zone_name varchar(255) NULL,
    zone_name varchar(255) NULL
);

CREATE TABLE trans_detail (
    practice_id varchar(255) NULL,
    source_id uniqueidentifier NULL
);

CREATE TABLE transactions (
    practice_id varchar(255) NULL,
    source_id uniqueidentifier NULL,
    source_type varchar(255) NULL
);

CREATE TABLE user_group_xref (
    group_id int NULL,
    user_id int NULL
);

CREATE TABLE user_mstr (
    email_login_id varchar(255) NULL,
    first_name varchar(255) NULL,
    last_name varchar(255) NULL,
    login_id varchar(255) NULL,
    mi varchar(255) NULL,
    password varchar(255) NULL,
    pin varchar(255) NULL,
    privacy_level int NULL,
    user_id int NULL
);

CREATE TABLE user_pref (
    enterprise_id varchar(255) NULL,
    item_name varchar(255) NULL,
    item_value varchar(255) NULL,
    practice_id varchar(255) NULL,
    user_id int NULL
);

CREATE TABLE user_provider_relationship (
    relationship_desc varchar(255) NULL,
    relationship_id int NULL
);

CREATE TABLE user_provider_xref (
    effective_date datetime NULL,
    end_date datetime NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    provider_id uniqueidentifier NULL,
    relationship_id int NULL,
    user_id int NULL
);

CREATE TABLE user_todo_list (
    pat_item_type varchar(255) NULL,
    task_completed varchar(255) NULL,
    task_deleted varchar(255) NULL,
    task_id uniqueidentifier NULL,
    user_id int NULL,
    pat_item_id varchar(255) NULL
);

CREATE TABLE view_cat_assign_mstr (
    cat_id uniqueidentifier NULL,
    create_timestamp datetime NULL,
    object_name varchar(255) NULL
);

CREATE TABLE view_categories_mstr (
    cat_desc varchar(255) NULL,
    cat_id uniqueidentifier NULL,
    delete_ind char(1) NULL
);

CREATE TABLE view_history (
    cat_id uniqueidentifier NULL,
    enc_id uniqueidentifier NULL,
    enc_timestamp datetime NULL,
    enc_timestamp_tz int NULL,
    enterprise_id varchar(255) NULL,
    object_id uniqueidentifier NULL,
    object_type varchar(255) NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    view_history_id uniqueidentifier NULL
);

CREATE TABLE zip_code_mstr (
    city varchar(255) NULL,
    latitude float NULL,
    longitude float NULL,
    state varchar(255) NULL,
    zip varchar(255) NULL
);

-- The patients allowed to have their prescriptions sent to a mail-order pharmacy.
CREATE TABLE patient_mail_order_permission (
    person_id uniqueidentifier NULL,
    permission_ind char(1) NULL
);
GO

-- Whether an encounter is locked (Y or N).
CREATE FUNCTION dbo.fn_is_encounter_Locked (@enc_id uniqueidentifier)
RETURNS char(1)
AS
BEGIN
    RETURN (SELECT ISNULL(MAX(lock_ind), 'N') FROM patient_encounter WHERE enc_id = @enc_id);
END
GO

-- The file vault's binary stores, one a repository.
CREATE TABLE binarydataimg (
    enterprise_id char(5) NULL,
    practice_id char(4) NULL,
    binaryid uniqueidentifier NOT NULL PRIMARY KEY,
    binarytype varchar(10) NULL,
    binarydescription varchar(255) NULL,
    create_timestamp datetime NULL,
    created_by int NULL,
    modify_timestamp datetime NULL,
    modified_by int NULL,
    binarydata image NULL
);

CREATE TABLE binarydatadoc (
    enterprise_id char(5) NULL,
    practice_id char(4) NULL,
    binaryid uniqueidentifier NOT NULL PRIMARY KEY,
    binarytype varchar(10) NULL,
    binarydescription varchar(255) NULL,
    create_timestamp datetime NULL,
    created_by int NULL,
    modify_timestamp datetime NULL,
    modified_by int NULL,
    binarydata image NULL
);

CREATE TABLE binarydataaudio (
    enterprise_id char(5) NULL,
    practice_id char(4) NULL,
    binaryid uniqueidentifier NOT NULL PRIMARY KEY,
    binarytype varchar(10) NULL,
    binarydescription varchar(255) NULL,
    create_timestamp datetime NULL,
    created_by int NULL,
    modify_timestamp datetime NULL,
    modified_by int NULL,
    binarydata image NULL
);

CREATE TABLE binarydatanote (
    enterprise_id char(5) NULL,
    practice_id char(4) NULL,
    binaryid uniqueidentifier NOT NULL PRIMARY KEY,
    binarytype varchar(10) NULL,
    binarydescription varchar(255) NULL,
    create_timestamp datetime NULL,
    created_by int NULL,
    modify_timestamp datetime NULL,
    modified_by int NULL,
    binarydata image NULL
);

CREATE TABLE binarydataemail (
    enterprise_id char(5) NULL,
    practice_id char(4) NULL,
    binaryid uniqueidentifier NOT NULL PRIMARY KEY,
    binarytype varchar(10) NULL,
    binarydescription varchar(255) NULL,
    create_timestamp datetime NULL,
    created_by int NULL,
    modify_timestamp datetime NULL,
    modified_by int NULL,
    binarydata image NULL
);

CREATE TABLE binarydataequip (
    enterprise_id char(5) NULL,
    practice_id char(4) NULL,
    binaryid uniqueidentifier NOT NULL PRIMARY KEY,
    binarytype varchar(10) NULL,
    binarydescription varchar(255) NULL,
    create_timestamp datetime NULL,
    created_by int NULL,
    modify_timestamp datetime NULL,
    modified_by int NULL,
    binarydata image NULL
);
GO

-- Patients with an appointment tomorrow that is neither cancelled nor deleted.
CREATE PROCEDURE ng_mobile_GetNextDayAppointmentPatients
    @pi_enterprise_id char(5)
AS
BEGIN
    SELECT DISTINCT a.person_id
    FROM appointments a WITH (NOLOCK)
    WHERE a.enterprise_id = @pi_enterprise_id
      AND a.appt_date = CONVERT(char(8), DATEADD(day, 1, GETDATE()), 112)
      AND a.person_id IS NOT NULL
      AND ISNULL(a.cancel_ind, 'N') = 'N'
      AND ISNULL(a.delete_ind, 'N') = 'N';
END
GO

CREATE PROCEDURE ng_mobile_GetNextDayAppointmentPatientsByProviderId
    @pi_provider_id uniqueidentifier
AS
BEGIN
    SELECT DISTINCT a.person_id
    FROM appointments a WITH (NOLOCK)
    WHERE a.rendering_provider_id = @pi_provider_id
      AND a.appt_date = CONVERT(char(8), DATEADD(day, 1, GETDATE()), 112)
      AND a.person_id IS NOT NULL
      AND ISNULL(a.cancel_ind, 'N') = 'N'
      AND ISNULL(a.delete_ind, 'N') = 'N';
END
GO

-- The next number of a counter, e.g. "0001encounter" for practice 0001's encounter numbers.
CREATE PROCEDURE ng_get_system_counter_nbr
    @po_result_code int OUTPUT,
    @po_result_message varchar(255) OUTPUT,
    @pi_counter_type varchar(30),
    @po_counter_nbr int OUTPUT
AS
BEGIN
    UPDATE system_counters SET counter_nbr = counter_nbr + 1 WHERE counter_type = @pi_counter_type;
    INSERT INTO system_counters (counter_type, counter_nbr)
        SELECT @pi_counter_type, 1 WHERE NOT EXISTS (SELECT 1 FROM system_counters WHERE counter_type = @pi_counter_type);
    SET @po_counter_nbr = (SELECT counter_nbr FROM system_counters WHERE counter_type = @pi_counter_type);
    SET @po_result_code = 0;
    SET @po_result_message = '';
END
GO

-- A guarantor's account in a practice, numbered after the practice's last one.
CREATE PROCEDURE ng_add_account
    @po_result_code int OUTPUT,
    @po_result_message varchar(255) OUTPUT,
    @pi_practice_id char(4),
    @pi_enterprise_id char(5),
    @pi_site_id char(3),
    @pio_acct_id varchar(36) OUTPUT,
    @po_acct_nbr int OUTPUT,
    @pi_guar_id uniqueidentifier,
    @pi_guar_type char(1),
    @pi_user_id int
AS
BEGIN
    SET @pio_acct_id = NEWID();
    SET @po_acct_nbr = (SELECT ISNULL(MAX(acct_nbr), 0) + 1 FROM accounts WHERE practice_id = @pi_practice_id);
    INSERT INTO accounts (acct_id, acct_nbr, practice_id, enterprise_id, guar_id, guar_type, created_by, create_timestamp)
        VALUES (@pio_acct_id, @po_acct_nbr, @pi_practice_id, @pi_enterprise_id, @pi_guar_id, @pi_guar_type, @pi_user_id, GETDATE());
    SET @po_result_code = 0;
    SET @po_result_message = '';
END
GO

-- Marks a patient as taking no active medications (Y) or clears the mark.
CREATE PROCEDURE ng_med_set_no_active_meds_ind
    @pi_sPracticeId char(4),
    @pi_sPersonId uniqueidentifier,
    @pi_sNoActiveMeds char(1)
AS
BEGIN
    UPDATE patient_ SET no_active_meds_ind = @pi_sNoActiveMeds
    WHERE person_id = @pi_sPersonId AND practice_id = @pi_sPracticeId;
END
GO

-- A new medication of the patient (the encounter is the one given), and the renewal of one: a
-- copy of it with the renewal's dates, quantity and sig, whose parent is the medication renewed.
CREATE PROCEDURE ng_add_patient_med
    @po_result_code int OUTPUT,
    @po_result_message varchar(255) OUTPUT,
    @po_new_med_id uniqueidentifier OUTPUT,
    @pio_enc_id uniqueidentifier OUTPUT,
    @pi_enterprise_id char(5),
    @pi_practice_id char(4),
    @pi_person_id uniqueidentifier,
    @pi_ndc_id varchar(255),
    @pi_provider_id uniqueidentifier,
    @pi_user_id int,
    @pi_location_id uniqueidentifier,
    @pi_start_date varchar(8),
    @pi_stop_date varchar(8),
    @pi_sig_codes varchar(255),
    @pi_rx_quantity varchar(255),
    @pi_rx_refill varchar(10),
    @pi_generic_ok char(1),
    @pi_dispensed_as_wrtn char(1),
    @pi_org_refills varchar(10),
    @pi_sig_desc varchar(255),
    @pi_rxelsewhere char(1),
    @pi_rx_units varchar(255),
    @pi_diagcode varchar(255),
    @pi_rx_unit_code varchar(255),
    @pi_renew_parent_id uniqueidentifier,
    @pi_refill_limit int,
    @pi_special_instructions varchar(255),
    @pi_custom_dosage_id uniqueidentifier,
    @pi_poeostr_id int,
    @pi_refills_left int,
    @pi_prn_ind char(1),
    @pi_prn_reason varchar(255),
    @pi_create_timestamp_tz int,
    @pi_modify_timestamp_tz int,
    @pi_med_id int,
    @pi_gcn_seqno int,
    @pi_medication_name varchar(255)
AS
BEGIN
    SET @po_new_med_id = NEWID();
    INSERT INTO patient_medication (uniq_id, enc_id, enterprise_id, practice_id, person_id, ndc_id, provider_id, location_id, start_date, date_stopped,
        sig_codes, rx_quanity, rx_refills, generic_ok_ind, dispense_as_writtn_ind, org_refills, sig_desc, prescribed_else_ind, rx_units, diagnosis_code_id,
        ng_med_rx_unit_code, renew_parent_id, refill_limit, rx_special_instruction, custom_dosage_order_id, poeostrid, refills_left, prn_ind, prn_reason,
        medid, gcn_seqno, medication_name, hicl_seqno, generic_name, brand_name, marked_ineffective, delete_ind,
        created_by, create_timestamp, create_timestamp_tz, modified_by, modify_timestamp, modify_timestamp_tz)
    SELECT @po_new_med_id, @pio_enc_id, @pi_enterprise_id, @pi_practice_id, @pi_person_id, @pi_ndc_id, @pi_provider_id, @pi_location_id, @pi_start_date, @pi_stop_date,
        @pi_sig_codes, @pi_rx_quantity, @pi_rx_refill, @pi_generic_ok, @pi_dispensed_as_wrtn, @pi_org_refills, @pi_sig_desc, @pi_rxelsewhere, @pi_rx_units, @pi_diagcode,
        @pi_rx_unit_code, @pi_renew_parent_id, @pi_refill_limit, @pi_special_instructions, @pi_custom_dosage_id, @pi_poeostr_id, @pi_refills_left, @pi_prn_ind, @pi_prn_reason,
        @pi_med_id, @pi_gcn_seqno, @pi_medication_name, (SELECT MAX(hicl_seqno) FROM fdb_medication WHERE ndc_id = @pi_ndc_id),
        (SELECT MAX(generic_name) FROM fdb_medication WHERE ndc_id = @pi_ndc_id), (SELECT MAX(brand_name) FROM fdb_medication WHERE ndc_id = @pi_ndc_id), 'N', 'N',
        @pi_user_id, GETDATE(), @pi_create_timestamp_tz, @pi_user_id, GETDATE(), @pi_modify_timestamp_tz;
    SET @po_result_code = 0;
    SET @po_result_message = '';
END
GO

CREATE PROCEDURE ng_renew_patient_med
    @po_result_code int OUTPUT,
    @po_result_message varchar(255) OUTPUT,
    @po_new_med_id uniqueidentifier OUTPUT,
    @pio_enc_id uniqueidentifier OUTPUT,
    @pi_old_med_id uniqueidentifier,
    @pi_provider_id uniqueidentifier,
    @pi_user_id int,
    @pi_location_id uniqueidentifier,
    @pi_start_date varchar(8),
    @pi_stop_date varchar(8),
    @pi_sig_codes varchar(255),
    @pi_rx_quantity varchar(255),
    @pi_rx_refill varchar(10),
    @pi_sig_desc varchar(255),
    @pi_rx_units varchar(255),
    @pi_custom_dosage_id uniqueidentifier,
    @pi_poeostr_id int,
    @pi_modify_timestamp_tz int
AS
BEGIN
    SET @po_new_med_id = NEWID();
    INSERT INTO patient_medication (uniq_id, enc_id, enterprise_id, practice_id, person_id, ndc_id, provider_id, location_id, start_date, date_stopped,
        sig_codes, rx_quanity, rx_refills, generic_ok_ind, dispense_as_writtn_ind, org_refills, sig_desc, prescribed_else_ind, rx_units, diagnosis_code_id,
        ng_med_rx_unit_code, renew_parent_id, refill_limit, rx_special_instruction, custom_dosage_order_id, poeostrid, refills_left, prn_ind, prn_reason,
        medid, gcn_seqno, medication_name, hicl_seqno, generic_name, brand_name, marked_ineffective, delete_ind,
        created_by, create_timestamp, create_timestamp_tz, modified_by, modify_timestamp, modify_timestamp_tz)
    SELECT @po_new_med_id, @pio_enc_id, enterprise_id, practice_id, person_id, ndc_id, @pi_provider_id, @pi_location_id, @pi_start_date, @pi_stop_date,
        @pi_sig_codes, @pi_rx_quantity, @pi_rx_refill, generic_ok_ind, dispense_as_writtn_ind, @pi_rx_refill, @pi_sig_desc, prescribed_else_ind, @pi_rx_units, diagnosis_code_id,
        ng_med_rx_unit_code, @pi_old_med_id, refill_limit, rx_special_instruction, @pi_custom_dosage_id, @pi_poeostr_id, @pi_rx_refill, prn_ind, prn_reason,
        medid, gcn_seqno, medication_name, hicl_seqno, generic_name, brand_name, 'N', 'N',
        @pi_user_id, GETDATE(), @pi_modify_timestamp_tz, @pi_user_id, GETDATE(), @pi_modify_timestamp_tz
    FROM patient_medication WHERE uniq_id = @pi_old_med_id;
    SET @po_result_code = 0;
    SET @po_result_message = '';
END
GO

-- A patient's lab results, panel by panel; an empty practice id means every practice of the
-- enterprise (an enterprise chart).
CREATE PROCEDURE ng_lab_get_results
    @pi_person_id uniqueidentifier,
    @pi_enterprise_id char(5),
    @pi_practice_id char(4)
AS
BEGIN
    SELECT r.obs_batt_id, r.test_desc, x.obs_id, l.enc_id,
        x.result_desc, x.observ_value, x.abnorm_flags, r.coll_date_time, l.create_timestamp AS orderTime,
        x.units, x.ref_range, x.obx_seq_num, r.unique_obr_num, x.obs_date_time,
        x.create_timestamp AS resultTime, x.result_seq_num, x.comment_ind, r.ngn_order_num,
        x.result_comment AS comments, r.create_timestamp AS panelTime, r.obr_comment,
        r.order_result_stat AS panelStatus, x.observ_result_stat, r.ng_test_desc, x.clinical_name,
        r.coll_date_time_tz, l.create_timestamp_tz AS order_create_timestamp_tz
    FROM lab_nor l WITH (NOLOCK), lab_results_obr_p r WITH (NOLOCK)
        LEFT JOIN lab_results_obx x WITH (NOLOCK) ON (r.unique_obr_num = x.unique_obr_num AND ISNULL(x.delete_ind, 'N') <> 'Y')
    WHERE l.person_id = @pi_person_id
      AND l.enterprise_id = @pi_enterprise_id
      AND (@pi_practice_id = '' OR l.practice_id = @pi_practice_id)
      AND l.order_num = r.ngn_order_num
      AND ISNULL(l.delete_ind, 'N') <> 'Y'
      AND ISNULL(r.delete_ind, 'N') <> 'Y'
    ORDER BY r.test_desc, r.create_timestamp DESC, x.result_seq_num;
END
GO

-- The sign-off queue: documents, images and lab orders waiting for (or given) a provider's
-- sign-off, with the patient and encounter they belong to. Labs are pending until signed off.
CREATE VIEW paq_queue_items AS
    SELECT 'D' AS [Item Type], d.person_id, d.enc_id, e.enc_timestamp, d.document_id AS [Unique ID],
        d.document_desc AS [Item Name], d.document_desc AS [Item Desc], NULL AS [Item File], d.file_format AS [Format],
        d.created_by, d.create_timestamp, d.modified_by, d.modify_timestamp, d.app_created_by,
        d.create_timestamp_tz, d.modify_timestamp_tz, e.enc_timestamp_tz, NULL AS perm_pos, NULL AS [Secondary ID],
        p.last_name, p.first_name, p.middle_name, p.date_of_birth, p.sex, pt.med_rec_nbr, d.signoff_status AS status,
        d.enterprise_id, d.practice_id, d.paq_provider_id
    FROM patient_documents d WITH (NOLOCK)
        INNER JOIN person p WITH (NOLOCK) ON p.person_id = d.person_id
        LEFT JOIN patient_encounter e WITH (NOLOCK) ON e.enc_id = d.enc_id
        LEFT JOIN patient pt WITH (NOLOCK) ON pt.person_id = d.person_id AND pt.practice_id = d.practice_id
    UNION ALL
    SELECT 'I', i.person_id, i.enc_id, e.enc_timestamp, i.image_id, i.image_desc, i.image_desc, i.orig_image_file, i.file_format,
        i.created_by, i.create_timestamp, i.modified_by, i.modify_timestamp, i.app_created_by,
        i.create_timestamp_tz, i.modify_timestamp_tz, e.enc_timestamp_tz, NULL, NULL,
        p.last_name, p.first_name, p.middle_name, p.date_of_birth, p.sex, pt.med_rec_nbr, i.signoff_status,
        i.enterprise_id, i.practice_id, i.paq_provider_id
    FROM patient_images i WITH (NOLOCK)
        INNER JOIN person p WITH (NOLOCK) ON p.person_id = i.person_id
        LEFT JOIN patient_encounter e WITH (NOLOCK) ON e.enc_id = i.enc_id
        LEFT JOIN patient pt WITH (NOLOCK) ON pt.person_id = i.person_id AND pt.practice_id = i.practice_id
    UNION ALL
    SELECT 'L', l.person_id, l.enc_id, l.enc_timestamp, l.order_num, l.test_desc, l.test_desc, NULL, NULL,
        l.created_by, l.create_timestamp, l.modified_by, l.modify_timestamp, NULL,
        l.create_timestamp_tz, l.modify_timestamp_tz, l.enc_timestamp_tz, NULL, NULL,
        p.last_name, p.first_name, p.middle_name, p.date_of_birth, p.sex, pt.med_rec_nbr,
        CASE WHEN l.sign_off_date IS NULL THEN 'P' ELSE 'A' END,
        l.enterprise_id, l.practice_id, l.paq_provider_id
    FROM lab_nor l WITH (NOLOCK)
        INNER JOIN person p WITH (NOLOCK) ON p.person_id = l.person_id
        LEFT JOIN patient pt WITH (NOLOCK) ON pt.person_id = l.person_id AND pt.practice_id = l.practice_id
    WHERE ISNULL(l.delete_ind, 'N') <> 'Y';
GO

-- A provider's queue in one sign-off status, of the item kinds asked for.
CREATE PROCEDURE ng_provider_approval_queue_mobile
    @pi_enterprise_id char(5),
    @pi_practice_id char(4),
    @pi_provider_id uniqueidentifier,
    @pi_all_practices_flag bit = 0,
    @pi_signoff_status char(1),
    @pi_use_documents_flag bit,
    @pi_use_notes_flag bit,
    @pi_use_images_flag bit,
    @pi_use_ics_flag bit,
    @pi_use_labs_flag bit,
    @pi_provider_type char(1),
    @pi_include_exclude_flag int = 0,
    @pi_current_user_id int = 0,
    @pi_use_reports_flag bit = 0,
    @pi_use_hie_flag bit = 0
AS
BEGIN
    SELECT * FROM paq_queue_items
    WHERE enterprise_id = @pi_enterprise_id
      AND (@pi_all_practices_flag = 1 OR practice_id = @pi_practice_id)
      AND paq_provider_id = @pi_provider_id
      AND status = @pi_signoff_status
      AND ((@pi_use_documents_flag = 1 AND [Item Type] = 'D')
        OR (@pi_use_images_flag = 1 AND [Item Type] = 'I')
        OR (@pi_use_labs_flag = 1 AND [Item Type] = 'L'))
    ORDER BY create_timestamp DESC;
END
GO

-- Pending items of a provider whose name or patient matches the search text.
CREATE PROCEDURE ng_search_provider_approval_queue_mobile
    @pi_searchtext varchar(100),
    @pi_searchType varchar(10),
    @pi_enterprise_id char(5),
    @pi_practice_id char(4),
    @pi_provider_id uniqueidentifier,
    @pi_provider_type char(1),
    @pi_all_practices_flag bit = 0,
    @pi_current_user_id int = 0
AS
BEGIN
    SELECT * FROM paq_queue_items
    WHERE enterprise_id = @pi_enterprise_id
      AND (@pi_all_practices_flag = 1 OR practice_id = @pi_practice_id)
      AND paq_provider_id = @pi_provider_id
      AND status = 'P'
      AND (CHARINDEX(@pi_searchtext, [Item Name]) > 0 OR CHARINDEX(@pi_searchtext, last_name) > 0 OR CHARINDEX(@pi_searchtext, first_name) > 0)
    ORDER BY create_timestamp DESC;
END
GO

-- A new appointment with the resources it books (the ids listed in @pi_resources_id).
CREATE PROCEDURE ng_add_appointment
    @po_result_code smallint OUTPUT,
    @po_result_message varchar(255) OUTPUT,
    @pi_user_id int,
    @pi_insert_resources_ind char(1),
    @pi_resources_id nvarchar(4000),
    @pi_practice_id char(4),
    @pi_appt_date char(8),
    @pi_begintime char(4),
    @pi_endtime char(4),
    @pi_event_id uniqueidentifier,
    @pi_duration int,
    @pi_appt_type char(1),
    @pio_appt_id uniqueidentifier OUTPUT,
    @pi_location_id uniqueidentifier,
    @pi_call_ng_update_slot_from_appt int = 0,
    @pi_rendering_provider_id uniqueidentifier = NULL,
    @pi_workflow_status varchar(30) = NULL,
    @pi_details varchar(255) = NULL,
    @pi_person_id uniqueidentifier = NULL
AS
BEGIN
    SET @pio_appt_id = ISNULL(@pio_appt_id, NEWID());
    INSERT INTO appointments (appt_id, practice_id, appt_date, begintime, endtime, event_id, duration, appt_type, location_id,
        rendering_provider_id, workflow_status, details, person_id, cancel_ind, delete_ind, created_by, create_timestamp, modified_by, modify_timestamp)
    VALUES (@pio_appt_id, @pi_practice_id, @pi_appt_date, @pi_begintime, @pi_endtime, @pi_event_id, @pi_duration, @pi_appt_type, @pi_location_id,
        @pi_rendering_provider_id, @pi_workflow_status, @pi_details, @pi_person_id, 'N', 'N', @pi_user_id, GETDATE(), @pi_user_id, GETDATE());
    INSERT INTO appointment_members (appt_id, appt_date, practice_id, resource_id, delete_ind)
        SELECT @pio_appt_id, @pi_appt_date, @pi_practice_id, r.resource_id, 'N'
        FROM resources r
        WHERE @pi_insert_resources_ind = 'Y' AND r.practice_id = @pi_practice_id
          AND CHARINDEX(CONVERT(varchar(36), r.resource_id), @pi_resources_id) > 0;
    INSERT INTO appointment_slot (appt_id, practice_id, slot_status)
        SELECT @pio_appt_id, @pi_practice_id, 'BOOKED' WHERE @pi_call_ng_update_slot_from_appt = 1;
    SET @po_result_code = 0;
    SET @po_result_message = '';
END
GO

-- The state of the schedule slot each appointment holds (BOOKED when added, FREE when released).
CREATE TABLE appointment_slot (
    appt_id uniqueidentifier NOT NULL,
    practice_id char(4) NULL,
    slot_status varchar(10) NULL
);
GO

CREATE PROCEDURE ng_update_slot_from_appt
    @pi_practice_id char(4),
    @pi_appt_id uniqueidentifier,
    @pi_action varchar(10)
AS
BEGIN
    DELETE FROM appointment_slot WHERE appt_id = @pi_appt_id;
    INSERT INTO appointment_slot (appt_id, practice_id, slot_status) VALUES (@pi_appt_id, @pi_practice_id, @pi_action);
END
GO

-- Master data of the allergy, diagnosis, procedure and modifier pick lists.
CREATE TABLE allergy_base_ingredient (
    allergy_id varchar(255) NULL,
    allergy_type_id int NULL,
    base_allergy_id varchar(255) NULL,
    base_allergy_type_id int NULL
);

CREATE TABLE diagnosis_category_mstr (
    category_id uniqueidentifier NULL,
    provider_id uniqueidentifier NULL,
    description varchar(255) NULL
);

CREATE TABLE diagnosis_category_members (
    category_id uniqueidentifier NULL,
    diagnosis_code_id varchar(255) NULL
);

CREATE TABLE service_category_mstr (
    category_id uniqueidentifier NULL,
    provider_id uniqueidentifier NULL,
    description varchar(255) NULL,
    delete_ind char(1) NULL
);

CREATE TABLE service_item_mstr (
    service_item_lib_id uniqueidentifier NULL,
    service_item_id varchar(255) NULL,
    description varchar(255) NULL,
    cpt4_code_id varchar(255) NULL,
    def_quantity decimal(10,2) NULL,
    price decimal(10,2) NULL,
    place_of_service varchar(255) NULL,
    modifier_id_1 varchar(255) NULL,
    modifier_id_2 varchar(255) NULL,
    delete_ind char(1) NULL
);

CREATE TABLE service_item_group_members (
    service_item_id varchar(255) NULL,
    member_service_item_id varchar(255) NULL
);

CREATE TABLE modifier_mstr (
    modifier_id varchar(255) NULL,
    description varchar(255) NULL,
    delete_ind char(1) NULL
);
GO

CREATE TABLE active_modules (
    create_timestamp datetime NULL,
    person_id uniqueidentifier NULL,
    session_id varchar(255) NULL,
    source_application varchar(255) NULL
);

CREATE TABLE patient_reports (
    enc_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL
);

-- The patients a user is shown or kept from when patients are shared (appointment lists).
CREATE TABLE user_person_filter (
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    user_id int NULL,
    incl_ind char(1) NULL,
    excl_ind char(1) NULL
);

-- A person's profile photo as the client sends it (the ECL engine's profile photo).
CREATE TABLE person_photo (
    person_id uniqueidentifier NULL,
    photo text NULL,
    modified_by int NULL,
    modify_timestamp datetime NULL
);

-- The SNOMED problem list's concepts, their ICD mapping, notes and the problems users track.
CREATE TABLE snomed_concept_mstr (
    concept_id varchar(20) NULL,
    description varchar(255) NULL
);

CREATE TABLE snomed_icd_map (
    concept_id varchar(20) NULL,
    icd_code varchar(20) NULL,
    description varchar(255) NULL,
    effective_date varchar(8) NULL,
    end_date varchar(8) NULL
);

CREATE TABLE patient_problem_notes (
    note_id uniqueidentifier NULL,
    problem_id uniqueidentifier NULL,
    note varchar(2000) NULL,
    created_by int NULL,
    create_timestamp datetime NULL
);

CREATE TABLE user_tracked_problems (
    user_id int NULL,
    problem_id uniqueidentifier NULL
);
GO

-- The medication catalogue the medication searches read, and the providers' favourite orders.
CREATE TABLE fdb_medication (
    ndc_id varchar(255) NULL,
    medid varchar(255) NULL,
    medid_desc varchar(255) NULL,
    med_name varchar(255) NULL,
    brand_name varchar(255) NULL,
    generic_name varchar(255) NULL,
    generic_indicator char(1) NULL,
    dose varchar(255) NULL,
    gcn_seqno int NULL,
    hicl_seqno int NULL,
    dea_class_code varchar(255) NULL,
    route_desc varchar(255) NULL,
    dosage_form_desc varchar(255) NULL,
    strength varchar(255) NULL,
    strength_uom varchar(255) NULL,
    hic3 varchar(255) NULL,
    hic3_desc varchar(255) NULL,
    erx_excluded_ind char(1) NULL
);

CREATE TABLE provider_order_group (
    order_group_id uniqueidentifier NULL,
    provider_id uniqueidentifier NULL,
    private_group_ind char(1) NULL,
    group_name varchar(255) NULL,
    seq_num int NULL,
    default_ind char(1) NULL
);

CREATE TABLE provider_order_favorite (
    order_group_id uniqueidentifier NULL,
    provider_order_id uniqueidentifier NULL,
    ndc_id varchar(255) NULL,
    sig_desc varchar(255) NULL,
    units varchar(255) NULL
);

-- The medication master's dosage orders (one a POEOStrId), usual daily doses by age, the
-- providers' saved orders and custom dosage orders. interval_type and interval_unit hold the
-- Interval and CustomDosageOrderIntervalUnit members by number.
CREATE TABLE fdb_med_name_search_mstr (
    medid int NULL,
    medid_desc varchar(255) NULL
);

CREATE TABLE med_rx_notes (
    note_id uniqueidentifier NULL,
    note_type int NULL,
    note varchar(255) NULL,
    medication_id uniqueidentifier NULL,
    created_by int NULL,
    modified_by int NULL,
    create_timestamp datetime NULL,
    modify_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    modify_timestamp_tz int NULL
);

CREATE TABLE prescription_audit (
    uniq_id uniqueidentifier NULL,
    medication_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    operation_type char(1) NULL,
    destination varchar(255) NULL,
    destination_id uniqueidentifier NULL,
    message_id varchar(255) NULL,
    create_timestamp datetime NULL
);

CREATE TABLE fdb_dosage_order (
    poeostrid int NULL,
    gcn_seqno int NULL,
    default_ind char(1) NULL,
    sig_desc varchar(255) NULL,
    dosage_low varchar(255) NULL,
    dosage_unit_low varchar(255) NULL,
    quantity varchar(255) NULL,
    interval_type int NULL,
    interval_value varchar(255) NULL,
    interval_unit int NULL,
    duration varchar(255) NULL,
    duration_unit varchar(255) NULL
);

CREATE TABLE fdb_dose_range (
    gcn_seqno int NULL,
    min_age_days int NULL,
    max_age_days int NULL,
    dose_low float NULL,
    dose_high float NULL,
    dose_unit varchar(255) NULL,
    per_kg_ind char(1) NULL
);

CREATE TABLE provider_order (
    provider_order_id uniqueidentifier NULL,
    dosage_low varchar(255) NULL,
    dosage_unit_low varchar(255) NULL
);

CREATE TABLE custom_dosage_order (
    uniq_id uniqueidentifier NULL,
    provider_id uniqueidentifier NULL,
    location_id uniqueidentifier NULL,
    gcn_seqno varchar(255) NULL,
    dosage float NULL,
    dosage_unit varchar(255) NULL,
    quantity varchar(255) NULL,
    interval_type int NULL,
    interval_value varchar(255) NULL,
    interval_unit int NULL,
    duration varchar(255) NULL,
    duration_unit varchar(255) NULL
);
GO

-- The drug knowledge base the drug utilization review reads, and its override reasons.
CREATE TABLE fdb_gcn (
    gcn_seqno int NULL,
    hicl_seqno int NULL
);

CREATE TABLE fdb_drug_allergy (
    hicl_seqno int NULL,
    hic_seqn int NULL,
    hic_root int NULL,
    dam_agcsp int NULL,
    dam_agccs int NULL,
    description varchar(255) NULL
);

CREATE TABLE fdb_drug_interaction (
    gcn_seqno_1 int NULL,
    gcn_seqno_2 int NULL,
    di_code int NULL,
    di_desc varchar(255) NULL,
    sig_lvl int NULL,
    mono_id int NULL,
    clinical_effect varchar(10) NULL
);

CREATE TABLE fdb_hicl_hic (
    hicl_seqno int NULL,
    hic_seqn int NULL
);

CREATE TABLE fdb_hic (
    hic_seqn int NULL,
    hic_root int NULL
);

CREATE TABLE fdb_clinical_effect (
    clinical_effect_code varchar(10) NULL,
    description varchar(255) NULL
);

CREATE TABLE fdb_drug_disease (
    gcn_seqno int NULL,
    ddxcn int NULL,
    dxid int NULL,
    ddxcn_sl int NULL,
    fml_nav_code int NULL,
    dxid_desc56 varchar(56) NULL,
    search_icd varchar(20) NULL
);

CREATE TABLE fdb_pediatric (
    gcn_seqno int NULL,
    pedi_code int NULL,
    pedi_desc varchar(255) NULL,
    pedi_sl int NULL,
    pedi_minag int NULL,
    pedi_maxag int NULL,
    pedi_prctn varchar(255) NULL
);

CREATE TABLE fdb_geriatric (
    gcn_seqno int NULL,
    geri_code int NULL,
    geri_desc varchar(255) NULL,
    geri_sl int NULL,
    geri_rnl bit NULL,
    geri_hep bit NULL,
    geri_card bit NULL,
    geri_pulm bit NULL,
    geri_neur bit NULL,
    geri_end bit NULL,
    geri_cmnt varchar(255) NULL
);

CREATE TABLE dur_override_reason (
    provider_id uniqueidentifier NULL,
    reason varchar(255) NULL,
    sort_order int NULL
);
GO

-- The appointments by provider, as the provider views of the schedule read them.
CREATE TABLE pat_apt_hist (
    pat_apt_hist_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    provider_id uniqueidentifier NULL,
    person_id uniqueidentifier NULL,
    location_id uniqueidentifier NULL,
    appointment_date datetime NULL,
    date_cancelled datetime NULL,
    reason varchar(255) NULL,
    appt_subject varchar(255) NULL,
    room varchar(255) NULL,
    status varchar(255) NULL,
    delete_ind char(1) NULL
);

CREATE TABLE vital_signs_ (
    body_surface_area float NULL,
    bmi float NULL,
    create_timestamp datetime NULL,
    enc_id uniqueidentifier NULL,
    enterprise_id varchar(255) NULL,
    height_cm float NULL,
    height_ft float NULL,
    height_in float NULL,
    hip_circumference_cm float NULL,
    hip_circumference_in float NULL,
    measure_date datetime NULL,
    measured_by varchar(255) NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(255) NULL,
    seq_no uniqueidentifier NULL,
    waist_circumference_cm float NULL,
    waist_circumference_in float NULL,
    waist_hip_ratio float NULL,
    weight_kg float NULL,
    weight_lb float NULL
);

CREATE TABLE ob_data_ (
    enc_id uniqueidentifier NULL,
    gestational_weeks int NULL,
    lmp varchar(20) NULL,
    menopausal_stage varchar(255) NULL,
    person_id uniqueidentifier NULL
);

CREATE TABLE social_hx_ (
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    modified_by int NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    enc_id uniqueidentifier NULL,
    language_at_home varchar(255) NULL,
    birthplace varchar(255) NULL,
    opt_right_left_hnd varchar(255) NULL,
    education_level varchar(255) NULL,
    txt_bh_degree varchar(255) NULL,
    txt_bh_degree_country varchar(255) NULL,
    hazard1 varchar(255) NULL,
    hazard2 varchar(255) NULL,
    opt_military_experience varchar(255) NULL,
    txt_military_type varchar(255) NULL,
    txt_military_branch varchar(255) NULL,
    txt_military_years_served varchar(255) NULL,
    txt_military_discharge_type varchar(255) NULL,
    opt_military_stat_overseas varchar(255) NULL,
    txt_military_overseas_where varchar(255) NULL,
    opt_military_noise_exp varchar(255) NULL,
    opt_military_biohazard_exp varchar(255) NULL,
    previous_widowed varchar(255) NULL,
    prev_widow_times varchar(255) NULL,
    previous_divorce varchar(255) NULL,
    prev_divorce_times varchar(255) NULL,
    children varchar(255) NULL,
    number_sons varchar(255) NULL,
    number_daughter varchar(255) NULL,
    txt_support_netwk_comments varchar(255) NULL,
    txt_suuport_network varchar(255) NULL,
    txt_primary_res_comments varchar(255) NULL,
    tobacco_yes varchar(255) NULL,
    tobacco_type varchar(255) NULL,
    pack_per_day varchar(255) NULL,
    txt_unit varchar(255) NULL,
    Yrs_Smoked varchar(255) NULL,
    packyears varchar(255) NULL,
    opt_current_past varchar(255) NULL,
    tobaccoQuit varchar(255) NULL,
    tobacco_date_stop varchar(255) NULL,
    txt_prd_tobac_free varchar(255) NULL,
    txt_reason_relapse varchar(255) NULL,
    passiveSmoke varchar(255) NULL,
    txt_concat varchar(255) NULL,
    alcohol_yes varchar(255) NULL,
    caffeine_yes varchar(255) NULL,
    caffeine_type varchar(255) NULL,
    caffeine_type2 varchar(255) NULL,
    caffeine_per_day varchar(255) NULL,
    activity_level varchar(255) NULL,
    helath_club_mbr varchar(255) NULL,
    exercise_freq varchar(255) NULL,
    exerciseHrsWk varchar(255) NULL,
    exercise_type varchar(255) NULL,
    exerciseType2 varchar(255) NULL,
    exerciseType3 varchar(255) NULL,
    hobby1 varchar(255) NULL,
    hobby2 varchar(255) NULL,
    hobby3 varchar(255) NULL,
    diet_hx1 varchar(255) NULL,
    diet_hx2 varchar(255) NULL,
    diet_hx3 varchar(255) NULL,
    diet_hx4 varchar(255) NULL,
    diet_hx5 varchar(255) NULL,
    animals varchar(255) NULL,
    birds varchar(255) NULL,
    dogs varchar(255) NULL,
    rodents varchar(255) NULL,
    reptiles varchar(255) NULL,
    other varchar(255) NULL,
    txt_pets_doc_txt varchar(255) NULL,
    animals_clean varchar(255) NULL,
    opt_sleep varchar(255) NULL,
    opt_religious_affillation varchar(255) NULL,
    opt_practice_religion varchar(255) NULL,
    opt_spiritual_beliefs varchar(255) NULL,
    opt_importance_spirituality varchar(255) NULL,
    smoke_detectors varchar(255) NULL,
    co_detectors varchar(255) NULL,
    radon varchar(255) NULL,
    homeHeating varchar(255) NULL,
    seat_belts varchar(255) NULL,
    firearms_yes varchar(255) NULL,
    transfusion_yes varchar(255) NULL,
    travelState varchar(255) NULL,
    txt_travel_out_state varchar(255) NULL,
    travelCountry varchar(255) NULL,
    txt_travel_out_counrty varchar(255) NULL,
    txt_travel_rgn varchar(255) NULL,
    chk_travelexposure varchar(255) NULL,
    txt_travel_exposure varchar(255) NULL,
    dt_directives_reviewed varchar(255) NULL,
    ADR_none varchar(255) NULL,
    ADR_refused varchar(255) NULL,
    ADR_DNR varchar(255) NULL,
    ADR_livingwill varchar(255) NULL,
    ADR_life_support varchar(255) NULL,
    ADR_Attorney varchar(255) NULL,
    ADR_hcproxy varchar(255) NULL,
    proxy_name varchar(255) NULL,
    ADR_incremented varchar(255) NULL,
    ADR_sum_discussed varchar(255) NULL,
    comments varchar(255) NULL,
    etoh_date_stopped varchar(255) NULL,
    alcoholType varchar(255) NULL,
    etohfrequency varchar(255) NULL,
    last_alcoholic_bev varchar(255) NULL,
    amount_per_day varchar(255) NULL
);

CREATE TABLE social_hx_peds_ (
    create_timestamp datetime NULL,
    create_timestamp_tz int NULL,
    created_by int NULL,
    modify_timestamp datetime NULL,
    modify_timestamp_tz int NULL,
    modified_by int NULL,
    enterprise_id varchar(255) NULL,
    practice_id varchar(255) NULL,
    person_id uniqueidentifier NULL,
    enc_id uniqueidentifier NULL,
    primary_residence varchar(255) NULL,
    secondary_res varchar(255) NULL,
    care_parent varchar(255) NULL,
    weeklyMother varchar(255) NULL,
    careFather varchar(255) NULL,
    weeklyFather varchar(255) NULL,
    care_grandparent varchar(255) NULL,
    weeklyGrandparents varchar(255) NULL,
    care_sibling varchar(255) NULL,
    weeklySibling varchar(255) NULL,
    care_nanny varchar(255) NULL,
    weeklyNanny varchar(255) NULL,
    care_daycare varchar(255) NULL,
    weeklyDaycare varchar(255) NULL,
    care_sitter varchar(255) NULL,
    weeklySitter varchar(255) NULL,
    daycareName varchar(255) NULL,
    passiveSmokeDetail varchar(255) NULL,
    parentOccupation1 varchar(255) NULL,
    txt_prnt_guardian_1 varchar(255) NULL,
    parentOccupation2 varchar(255) NULL,
    txt_prnt_guardian_2 varchar(255) NULL,
    parentRelationship varchar(255) NULL,
    relationFamilyFri varchar(255) NULL,
    relationTeacher varchar(255) NULL,
    relationFriend varchar(255) NULL,
    relationSexes varchar(255) NULL,
    relationsGeneral varchar(255) NULL,
    relationsConcerns varchar(255) NULL,
    relationSiblings varchar(255) NULL,
    home_neighborhood varchar(255) NULL,
    home_type varchar(255) NULL,
    home_age varchar(255) NULL,
    home_privacy varchar(255) NULL,
    home_safe varchar(255) NULL,
    water_well varchar(255) NULL,
    water_city varchar(255) NULL,
    water_chlorine varchar(255) NULL,
    fluoridated varchar(255) NULL,
    home_lead varchar(255) NULL,
    helmet varchar(255) NULL,
    schoolName varchar(255) NULL,
    schoolLevel varchar(255) NULL,
    gradesEarned varchar(255) NULL,
    learningDisab varchar(255) NULL,
    learnDisability varchar(255) NULL,
    specialNeeds varchar(255) NULL,
    specialNeedsType varchar(255) NULL,
    giftProgram varchar(255) NULL,
    school_grade_level varchar(255) NULL,
    opt_repeated_grades varchar(255) NULL,
    txt_repeated_grade varchar(255) NULL,
    txt_repeated_grade_detail varchar(255) NULL,
    opt_suspended varchar(255) NULL,
    txt_suspended_detail varchar(255) NULL,
    opt_like_school varchar(255) NULL,
    opt_truancy varchar(255) NULL,
    sleep_naps varchar(255) NULL,
    sleep_parents varchar(255) NULL,
    sleepQuality varchar(255) NULL,
    sleep_adequate varchar(255) NULL,
    sleepNightmares varchar(255) NULL,
    exerciseHrsDay varchar(255) NULL,
    tvPerDay varchar(255) NULL
);

CREATE TABLE symptom_master2_ (
    animals_at_home varchar(255) NULL,
    enc_id uniqueidentifier NULL
);

CREATE TABLE ros_allergic_ (
    animals_home1 varchar(255) NULL,
    animals_home2 varchar(255) NULL,
    enc_id uniqueidentifier NULL
);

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

-- The patient portal's own tables (GalraNo.GaldaRel): the practices enrolled in the portal,
-- secure messages with their recipients and attachments, prescription renewal requests with
-- their medications and notes, the users' routing rules, groups, online profiles and default
-- responses. Times are UTC.
CREATE TABLE nx_practice (
    nx_practice_id varchar(36) NOT NULL,
    practice_id varchar(4) NOT NULL,
    enterprise_id varchar(5) NULL
);

CREATE TABLE nx_communications (
    comm_id varchar(36) NOT NULL,
    practice_id varchar(4) NULL,
    nx_practice_id varchar(36) NULL,
    sender_id varchar(36) NULL,
    sender_type varchar(20) NULL,
    sender_name varchar(255) NULL,
    subject varchar(255) NULL,
    body text NULL,
    high_priority_ind char(1) NULL,
    read_receipt_ind char(1) NULL,
    unread_notify_ind char(1) NULL,
    unread_notify_interval int NULL,
    delivery_date datetime NULL,
    sent_when datetime NULL,
    enc_id varchar(36) NULL,
    parent_comm_id varchar(36) NULL,
    delete_ind char(1) NULL,
    modified_by varchar(36) NULL,
    modify_timestamp datetime NULL
);

CREATE TABLE nx_comm_recipients (
    recipient_id varchar(36) NOT NULL,
    comm_id varchar(36) NOT NULL,
    address_id varchar(36) NULL,
    address_type varchar(20) NULL,
    name varchar(255) NULL,
    received_when datetime NULL,
    read_when datetime NULL,
    delete_ind char(1) NULL
);

CREATE TABLE nx_comm_attachments (
    attachment_row_id varchar(36) NOT NULL,
    comm_id varchar(36) NOT NULL,
    attachment_type int NULL,
    attachment_id varchar(36) NULL,
    attachment_name varchar(255) NULL,
    provider_id varchar(36) NULL,
    location_id varchar(36) NULL,
    delete_ind char(1) NULL
);

CREATE TABLE nx_med_renewal (
    trans_id varchar(36) NOT NULL,
    nx_practice_id varchar(36) NULL,
    person_id varchar(36) NULL,
    patient_first_name varchar(60) NULL,
    patient_last_name varchar(60) NULL,
    patient_dob datetime NULL,
    rr_category_name varchar(255) NULL,
    sub_category_name varchar(255) NULL,
    recipient_name varchar(255) NULL,
    assigned_to varchar(36) NULL,
    assigned_to_type varchar(20) NULL,
    pharmacy_id varchar(36) NULL,
    alt_pharmacy_id varchar(36) NULL,
    request_reason text NULL,
    request_date datetime NULL,
    response_date datetime NULL,
    renewal_response text NULL,
    handled_when datetime NULL,
    read_when datetime NULL,
    exported_when datetime NULL,
    delete_ind char(1) NOT NULL DEFAULT 'N',
    modified_by varchar(36) NULL,
    modify_timestamp datetime NULL
);

CREATE TABLE nx_med_renewal_items (
    item_id varchar(36) NOT NULL,
    trans_id varchar(36) NOT NULL,
    medication_id varchar(36) NULL,
    provider_first_name varchar(60) NULL,
    provider_last_name varchar(60) NULL,
    status int NULL,
    delete_ind char(1) NULL
);

CREATE TABLE nx_object_notes (
    note_id varchar(36) NOT NULL,
    object_id varchar(36) NOT NULL,
    note_type int NULL,
    note_text text NULL,
    created_by_first_name varchar(60) NULL,
    created_by_last_name varchar(60) NULL,
    create_timestamp datetime NULL
);

CREATE TABLE nx_user_routing_rules (
    nx_practice_id varchar(36) NOT NULL,
    user_id varchar(36) NOT NULL,
    category int NOT NULL,
    rr_category_name varchar(255) NOT NULL
);

CREATE TABLE nx_user_groups (
    group_id varchar(36) NOT NULL,
    practice_id varchar(4) NOT NULL,
    group_name varchar(255) NULL,
    group_type char(1) NOT NULL,
    delete_ind char(1) NULL
);

CREATE TABLE nx_online_profiles (
    profile_id varchar(36) NOT NULL,
    nx_practice_id varchar(36) NOT NULL,
    user_id varchar(36) NOT NULL,
    name varchar(255) NULL
);

CREATE TABLE nx_default_responses (
    response_id varchar(36) NOT NULL,
    nx_practice_id varchar(36) NOT NULL,
    user_id varchar(36) NULL,
    name varchar(255) NULL,
    response_text text NULL
);

-- A patient's alternate pharmacies, and the education material given to a patient.
CREATE TABLE patient_alternate_pharmacy (
    alt_pharmacy_id varchar(36) NOT NULL,
    person_id uniqueidentifier NULL,
    name varchar(255) NULL,
    address_line_1 varchar(255) NULL,
    city varchar(60) NULL,
    state varchar(2) NULL,
    zip varchar(10) NULL,
    phone varchar(20) NULL,
    alt_phone varchar(20) NULL
);

CREATE TABLE patient_education (
    education_id uniqueidentifier NOT NULL,
    person_id uniqueidentifier NULL,
    practice_id varchar(4) NULL,
    enc_id uniqueidentifier NULL,
    description varchar(255) NULL
);
