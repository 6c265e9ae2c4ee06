/*
 * Holds two optional flags and merges a base pair with an override pair, where an override equal
 * to the base flips it.
 */
namespace A
{
    using System;

    internal class TogglePair
    {
        private Boolean? first;

        private Boolean? second;

        public TogglePair()
        {
        }

        /// <summary>
        /// For each flag, when both pairs have a value the result is the negation of the base: an
        /// equal override flips it, and a different override already equals that negation. So true
        /// over true gives false, and false over true also gives false. Otherwise the override wins
        /// if set, else the base, which may be null.
        /// </summary>
        public static TogglePair Combine(TogglePair baseValues, TogglePair overrides)
        {
            TogglePair result = new TogglePair();
            Boolean? value = overrides.First;
            if (value.HasValue && baseValues.First.HasValue)
            {
                result.First = (overrides.First.Value == baseValues.First.Value) ? new Boolean?(!baseValues.First.Value) : overrides.First;
            }
            else
            {
                result.First = (overrides.First.HasValue ? new Boolean?(overrides.First.Value) : baseValues.First);
            }
            value = overrides.Second;
            if (value.HasValue && baseValues.Second.HasValue)
            {
                result.Second = (overrides.Second.Value == baseValues.Second.Value) ? new Boolean?(!baseValues.Second.Value) : overrides.Second;
            }
            else
            {
                result.Second = (overrides.Second.HasValue ? new Boolean?(overrides.Second.Value) : baseValues.Second);
            }
            return result;
        }

        public Boolean? First
        {
            get => this.first;
            set => this.first = value;
        }

        public Boolean? Second
        {
            get => second;
            set => second = value;
        }
    }
}
