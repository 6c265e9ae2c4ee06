/*
 * Holds a signature string with an index and a settable match flag; the second constructor joins
 * two names with an RDF.B separator between them and leaves the index at 0.
 */
using ImageGear.Web;


namespace A
{
    /// <summary>
    /// Represents a thread item. The reference to its processing object.
    /// </summary>
    internal class MemberSignature
    {
        private string m_sName;
        private int m_iIndex;
        private bool m_bFlag;
        
        internal MemberSignature(int index, string name)
        {
            m_sName = name;
            m_iIndex = index;
        }

        internal MemberSignature(string first, string second)
        {
            m_sName = first + RDF.B(14459) + second;
        }

        internal bool Matched
        {
            get { return m_bFlag; }
            set { m_bFlag = value; }
        }
        internal string Signature
        {
            get { return m_sName; }
        }
    }
    }
