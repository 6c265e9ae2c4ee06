using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace GalraNo.iFX.Core
{
    /// <summary>
    /// Visual Basic's text matching for C# callers.
    /// </summary>
    public static class VBHelpers
    {
        /// <summary>
        /// True when the pattern occurs anywhere in the text, ignoring case. The pattern takes
        /// the wildcards of Visual Basic's Like (* ? # [list]); an empty pattern matches any text.
        /// </summary>
        public static bool Match(string text, string pattern)
        {
            return LikeOperator.LikeString(text ?? String.Empty, "*" + (pattern ?? String.Empty) + "*", CompareMethod.Text);
        }
    }
}
