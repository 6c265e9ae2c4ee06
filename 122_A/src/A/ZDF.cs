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
    internal class ZDF
    {
        public const int A = 1, B = 50;
    }
}
