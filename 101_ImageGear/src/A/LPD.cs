/*
 * Holds one string, which MPD.ReadToken creates for any bare word that is not a number, string or
 * bracketed token.
 */
namespace A
{
    class LPD
    {

        internal string Value;

        internal LPD(string value)
        {
            this.Value = value;
        }
    }
}
