using System;

using ImageGear.Core;

namespace ImageGear.ART
{
    /// <summary>
    /// Defines access rights for an ART Mark
    /// </summary>
    public class ImGearARTAccessRights
    {
        /// <summary>
        /// Initializes a new instance of the ImGearARTAccessRights class.
        /// </summary>
        public ImGearARTAccessRights()
        {
            // Zero means no rights are set.
            privateValue = 0;
        }

        /// <summary>
        /// Initializes a new instance of the ImGearARTAccessRights class.
        /// </summary>
        /// <param name="rights">The access rights.</param>
        public ImGearARTAccessRights(long rights)
        {
            privateValue = rights;
        }


        // Static access right constructs
        static readonly ImGearARTAccessRights privateViewAccess = new ImGearARTAccessRights(0x1);
        /// <summary>
        /// Each right uses its own bit so rights can be combined with the bitwise operators, for
        /// example View | Edit gives 0x9.
        /// </summary>
        static readonly ImGearARTAccessRights privateCreateAccess = new ImGearARTAccessRights(0x2);
        static readonly ImGearARTAccessRights privateDeleteAccess = new ImGearARTAccessRights(0x4);
        static readonly ImGearARTAccessRights privateEditAccess = new ImGearARTAccessRights(0x8);
        static readonly ImGearARTAccessRights privateResizeAccess = new ImGearARTAccessRights(0x10);
        static readonly ImGearARTAccessRights privateMoveAccess = new ImGearARTAccessRights(0x20);
        static readonly ImGearARTAccessRights privateExportAccess = new ImGearARTAccessRights(0x40);

        /// <summary>
        /// Overloaded bitwise or operator.
        /// </summary>
        public static ImGearARTAccessRights operator |(ImGearARTAccessRights left, ImGearARTAccessRights right)
        {
            // A null operand gives a null result rather than throwing.
            if (left == null || right == null) return null;
            return new ImGearARTAccessRights(left.Value | right.Value);
        }

        /// <summary>
        /// Overloaded bitwise and operator.
        /// </summary>
        public static ImGearARTAccessRights operator &(ImGearARTAccessRights left, ImGearARTAccessRights right)
        {
            if (left == null || right == null) return null;
            return new ImGearARTAccessRights(left.Value & right.Value);
        }

        /// <summary>
        /// Overloaded bitwise exclusive or operator.
        /// </summary>
        public static ImGearARTAccessRights operator ^(ImGearARTAccessRights left, ImGearARTAccessRights right)
        {
            if (left == null || right == null) return null;
            return new ImGearARTAccessRights(left.Value ^ right.Value);
        }

        public static bool operator ==(ImGearARTAccessRights left, ImGearARTAccessRights right)
        {
            // Cast to object so the null tests below use reference comparison instead of calling
            // this operator again.
            object leftNull = left; object rightNull = right;

            if (leftNull == null)
            {
                if (rightNull == null) return true;
            }
            // Reached when exactly one side is null, or both are non-null, in which case the
            // values are compared.
            if (leftNull == null || rightNull == null) return false;

            return left.Value == right.Value;
        }

        public static bool operator !=(ImGearARTAccessRights left, ImGearARTAccessRights right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Gets the view ImGearARTAccessRights for ART Mark
        /// </summary>
        public static ImGearARTAccessRights View { get { return privateViewAccess; } }

        /// <summary>
        /// Gets the create ImGearARTAccessRights for ART Mark
        /// </summary>
        public static ImGearARTAccessRights Create { get { return privateCreateAccess; } }

        /// <summary>
        /// Gets the delete ImGearARTAccessRights for ART Mark
        /// </summary>
        public static ImGearARTAccessRights Delete { get { return privateDeleteAccess; } }

        /// <summary>
        /// Gets the edit ImGearARTAccessRights for ART Mark
        /// </summary>
        public static ImGearARTAccessRights Edit { get { return privateEditAccess; } }

        /// <summary>
        /// Gets the resize ImGearARTAccessRights for ART Mark
        /// </summary>
        public static ImGearARTAccessRights Resize { get { return privateResizeAccess; } }

        /// <summary>
        /// Gets the move ImGearARTAccessRights for ART Mark
        /// </summary>
        public static ImGearARTAccessRights Move { get { return privateMoveAccess; } }

        /// <summary>
        /// Gets the export ImGearARTAccessRights for ART Mark
        /// </summary>
        public static ImGearARTAccessRights Export { get { return privateExportAccess; } }

        /// <summary>
        /// General override of equals func for ImGearARTAccessRights object compare
        /// </summary>
        public override bool Equals(object obj)
        {
            ImGearARTAccessRights tmpmask = obj as ImGearARTAccessRights;

            if (tmpmask != null)
            {
                return tmpmask.Value == Value;
            }
            // Any other type falls back to reference equality, so it is never equal to a rights
            // object.
            return base.Equals(obj);
        }

        /// <summary>
        /// General override of GetHashCode function
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the bit value so that equal rights give equal hash codes, matching Equals.
            return Value.GetHashCode();
        }
        /// <summary>
        /// Gets the ART Mark access value.
        /// </summary>
        public long Value { get { return privateValue; } }

        long privateValue = 0;
    }
}
