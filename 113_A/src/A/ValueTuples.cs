namespace A
{
    /// <summary>
    /// Plain mutable holders; unlike System tuples, their members can be reassigned after
    /// construction.
    /// </summary>
    internal class ValueTuples
    {
        /// <summary>
        /// Represents a pair of values.
        /// </summary>
        /// <typeparam name="T0">First type parameter</typeparam>
        /// <typeparam name="T1">Second type parameter</typeparam>
        internal class Pair<T0, T1>
        {
            private T0 first;

            private T1 second;

            /// <summary>
            /// Values are stored as given; for reference types the pair shares the object with the
            /// caller.
            /// </summary>
            public Pair(T0 first, T1 second)
            {
                this.First  = first;
                this.Second = second;
            }

            public T0 First
            {
                get { return this.first; }
                set { this.first = value; }
            }

            public T1 Second
            {
                get { return this.second; }
                set { this.second = value; }
            }
        }

        /// <summary>
        /// Represents paired values.
        /// </summary>
        /// <typeparam name="T0">First type parameter</typeparam>
        /// <typeparam name="T1">Second type parameter</typeparam>
        /// <typeparam name="T2">Third type parameter</typeparam>
        internal class Triple<T0, T1, T2>
        {
            private T0 first;

            private T1 second;

            private T2 third;

            /// <summary>
            /// Each member starts at its type's default, null for reference types and zero for
            /// numeric ones, so readers must allow for an unset value.
            /// </summary>
            public Triple()
            {
                this.First  = default(T0);
                this.Second = default(T1);
                this.Third  = default(T2);
            }

            /// <summary>
            /// Initializes a new instance of the Triple class, with the specified values.
            /// </summary>
            public Triple(T0 first, T1 second, T2 third)
            {
                this.First  = first;
                this.Second = second;
                this.Third  = third;
            }

            /// <summary>
            /// Gets or sets the first value.
            /// </summary>
            public T0 First
            {
                set { this.first = value; }
                get { return this.first; }
            }

            /// <summary>
            /// Gets or sets the second value.
            /// </summary>
            public T1 Second
            {
                set { this.second = value; }
                get { return this.second; }
            }

            /// <summary>
            /// Gets or sets the third value.
            /// </summary>
            public T2 Third
            {
                set { this.third = value; }
                get { return this.third; }
            }
        }
    }
}
