using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ImageGear.Core;
using ImageGear.WPF;
namespace A
{
    internal class AEF
    {
        internal ImGearColorSpaceIDs A;
        internal int B;
        internal int C;

        internal AEF(ImGearColorSpaceIDs A, int B, int C)
        {
            this.A = A;
            this.B = B;
            this.C = C;
        }

        /// <summary>
        /// Value equality on colour space, B and C. Two nulls are equal, and one null is never
        /// equal to a non-null value.
        /// </summary>
        [SpecialName]
        public static bool D(AEF left, AEF right)
        {
            if (((object)left == null) || ((object)right == null))
            {
                if ((object)left == (object)right) return true;
                return false;
            }
            if (left.A == right.A)
                if (left.B == right.B)
                    return left.C == right.C;
            return false;
        }

        [SpecialName]
        public static bool E(AEF left, AEF right)
        {
            return !D(left, right);
        }

        /// <summary>
        /// Multiplying by 397 mixes the fields, so equal values share a hash, as Equals requires.
        /// </summary>
        public override int GetHashCode()
        {
            int result = default(int);
            {
                result = (((int)A * 397) ^ B) * 397 ^ C;
            }
            return result;
        }

        public override bool Equals(object o)
        {
            bool result = default(bool);
            {
                result = D(this, o as AEF);
            }
            return result;
        }
    }
}
