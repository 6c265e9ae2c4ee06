using System;

using A;

namespace SharpVectors.Dom.Svg
{
    /// <summary>
    /// Thrown when an SVG document or one of its values cannot be used; Code tells which kind.
    /// </summary>
    [Serializable]
    internal class SvgException : Exception
    {
        private WIE _code;

        public SvgException(WIE code, string message)
            : base(message)
        {
            _code = code;
        }

        public WIE Code
        {
            get { return _code; }
        }
    }
}
