namespace GalraNo.iFX.PermissionSets
{
    /// <summary>
    /// Security positions checked by name (the value is the position's id).
    /// </summary>
    public enum PermPos
    {
        ActiveDiagnosis,
        ChartPatientMedications,
        Diagnoses,
        EnableAccessToOrdersTab,
        EnableImageViewer,
        IDDMR_QuickLinks_GeneralPunchlist_LabOrders,
        IDDMR_QuickLinks_GeneralPunchlist_RadiologyImages,
        ImageBrowser,
        Medication,
        PaqAcceptHealthRecordDocs,
        PaqAcceptICSImages,
        PaqAcceptOrders,
        PaqAcceptOutsidePatientDocs,
        PaqAcceptPatientAttestations,
        PaqAcceptPatientImages,
        PaqReassignHealthRecordDocs,
        PaqReassignICSImages,
        PaqReassignOrders,
        PaqReassignOutsidePatientDocs,
        PaqReassignPatientAttestations,
        PaqReassignPatientImages,
        PaqRejectHealthRecordDocs,
        PaqRejectICSImages,
        PaqRejectOutsidePatientDocs,
        PaqRejectPatientAttestations,
        PaqRejectPatientImages,
        PersonLookup_Add_Select_to_Inclusion_List,
        PersonLookup_Secure_Lookup_Permissions,
        Procedures,
        ProceduresDesktop,
        ProviderApprovalQueue,
        ScheduleModule,
        ViewAllergies,
        ViewAppointments,
        ViewOrdersAndLab
    }
}
