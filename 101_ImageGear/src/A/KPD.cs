/*
 * Holds one string, which MPD.ReadToken creates for a name token that starts with a slash.
 */
namespace A
{
    class KPD
    {
        internal string Value;

        internal KPD(string value)
        {
            this.Value = value;
        }
    }
}
