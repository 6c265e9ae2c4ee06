/*
 * Wraps a MemoryStream in a serializable value type that carries a type converter attribute; the
 * constructor and setter store the reference as given and never copy or dispose it.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace SharpVectors.Runtime
{
    [Serializable]
    [TypeConverter(typeof(global::A.WHE))]
    internal struct EmbeddedBitmapData
    {
        private MemoryStream _stream;

        public EmbeddedBitmapData(MemoryStream stream)
        {
            _stream = stream;
        }

        public MemoryStream Stream
        {
            get
            {
                return _stream;
            }
            set
            {
                _stream = value;
            }
        }
    }
}
