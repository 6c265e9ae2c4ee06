/*
 * Two small generic holders: AGD is a mutable pair and BGD a mutable triple of values of any
 * types. The properties store exactly what is assigned, so a reference-type value is shared with
 * any other holder of it.
 */
namespace A
{
    internal class CGD
    {
        internal class AGD<T0, T1>
        {
            public AGD()
            {
                this.First = default(T0);
                this.Second = default(T1);
            }

            public AGD(T0 first, T1 second)
            {
                this.First = first;
                this.Second = second;
            }

            public T0 First { get; set; }

            public T1 Second { get; set; }

            /// <summary>
            /// Resets the pair to the state the parameterless constructor gives it: default(T0) and
            /// default(T1), which is null for reference types and zero for numeric types.
            /// </summary>
            public void C()
            {
                this.First = default(T0);
                this.Second = default(T1);
            }
        }

        internal class BGD<T0, D, E>
        {
            public BGD()
            {
                this.First = default(T0);
                this.Second = default(D);
                this.Third = default(E);
            }

            public BGD(T0 first, D second, E third)
            {
                this.First = first;
                this.Second = second;
                this.Third = third;
            }

            public T0 First { get; set; }

            public D Second { get; set; }

            public E Third { get; set; }
        }
    }
}
