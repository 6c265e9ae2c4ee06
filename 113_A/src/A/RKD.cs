/*
 * Holds two integers, Index and IndexRoot, each 0 until set; the class has no other state or
 * behaviour.
 */
using System;

namespace A
{
    internal class RKD
    {
        public RKD()
        {
        }

        #region Member variables
        Int32 A = 0;
        Int32 B = 0;
        #endregion

        #region Properties
        public Int32 Index
        {
            get { return A; }
            set { A = value; }
        }

        public Int32 IndexRoot
        {
            get { return B; }
            set { B = value; }
        }
        #endregion
    }
}
