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
    /// <summary>
    /// The accessor of this assembly's string table. The table is encrypted and its resource is not part
    /// of this build, so an entry is known only by its number, which is what B returns; the decoder XEF
    /// is not built.
    /// </summary>
    internal class YEF
    {
        public YEF()
        {
        }

        internal static string B(int offset)
        {
            return offset.ToString(CultureInfo.InvariantCulture);
        }
    }
}
