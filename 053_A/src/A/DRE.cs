/*
 * An immutable pair of values, X and Y, compared by value: two pairs are equal only when both are
 * of the same generic type and each element matches under its type's default equality comparer,
 * and the hash code combines both element hashes.
 */
using System.Diagnostics;
using System;

namespace A
{
    sealed class DRE<T0, T1>
    { 
        /// <summary>
        /// The fields are hidden in the debugger, which still shows them through X and Y.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly T0 first;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly T1 second;
           
         [DebuggerHidden]
        public DRE(T0 first, T1 second)
        {
            this.first = first;
            this.second = second;
        }

        public T0 X
        {
            get { return this.first; }
        }

        public T1 Y
        {
            get { return this.second; }
        }
 
         [DebuggerHidden]
        public override string ToString()
        { 
            // Formats as <first, second>; a null element appends nothing.
            return new System.Text.StringBuilder().Append("<").Append(this.first).Append(", ").Append(this.second).Append(">").ToString();
        }

         [DebuggerHidden]
        public override bool Equals(object value)
        {
            DRE<T0, T1> tuple = value as DRE<T0, T1>;
            if(tuple != null) 
            { 
                if(System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.first, tuple.first))
                    return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.second, tuple.second);
            }
            return false;
        }

         [DebuggerHidden]
        public override int GetHashCode()
        {
            // Arithmetic wraps on overflow; since the first element's hash is multiplied again,
            // swapping the elements usually changes the result.
            int num = -1047578147;

            num = -1521134295 * num + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.first);
            num = -1521134295 * num + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.second);
            
            return num;
        }
    }
}
