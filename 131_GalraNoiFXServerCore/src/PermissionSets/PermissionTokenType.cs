namespace GalraNo.iFX.PermissionSets
{
    public enum PermissionTokenType
    {
        NA,
        Enterprise,
        UiToken,
        Normal,
        SiteUse,
        Default,
        Context,
        Position,
        Module,
        Unknown,
        Token,
        BaseSecurity,
        Top,
        Report,
        BusinesRuler,
        FEATURE
    }
}
