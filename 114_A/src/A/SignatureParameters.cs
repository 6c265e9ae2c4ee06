using System;

namespace A
{
    // parameters and values array of the signatures 
    internal struct SignatureParameters
    {
        /// <summary>
        /// Values holds untyped objects, so each reader must cast them to the expected type.
        /// </summary>
        public int MaxTime; // max time 
        public int StaticTime; // static time 
        public Object[] Values; // object[] 
    }
}
