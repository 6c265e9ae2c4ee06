namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// Writes a new-prescription request as XML into Xml: the 4.20 writer, which names version
    /// 8.1E and writes the message id as text when handed the 8.1E request's header.
    /// </summary>
    public class NewRxRequestWriter : _4_20.NewRxRequestWriter
    {
        public NewRxRequestWriter()
        { }

        public NewRxRequestWriter(Contract.Erx.enumEnrollmentType ERxProvider)
            : base(ERxProvider)
        { }
    }
}
