namespace A
{
    /// <summary>
    /// How an explicit VR element stores its value length (see ValueRepresentationInfos): A and B a
    /// 16-bit length (text and fixed-size binary VRs), D a reserved word and a 32-bit length that may be
    /// undefined (sequences), E a reserved word and a 32-bit length (OB, OW, OF, UN, UT).
    /// </summary>
    internal enum TEC
    {
        A = 0,
        B = 1,
        D = 3,
        E = 4
    }
}
