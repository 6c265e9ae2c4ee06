using System;
using System.IO;
using System.Xml;

namespace A
{
	/// <summary>
	/// The window the SVG to WPF converters read a document into: AB loads it (from a path, a URI,
	/// a stream, a text reader or an XML reader) as an SVG document of the engine, reading with the
	/// settings Z when they are set, and makes it the window's document (J).
	/// </summary>
	internal sealed class UGE : TGE
	{
		public UGE(double innerWidth, double innerHeight, ZRD renderer) : base(innerWidth, innerHeight, renderer)
		{
		}

		public XmlReaderSettings Z { get; set; }

		public void AB(string path)
		{
			using (XmlReader reader = XmlReader.Create(path, this.Z))
			{
				this.AB(reader);
			}
		}

		public void AB(Uri uri)
		{
			this.AB(uri.AbsoluteUri);
		}

		public void AB(Stream stream)
		{
			using (XmlReader reader = XmlReader.Create(stream, this.Z))
			{
				this.AB(reader);
			}
		}

		public void AB(TextReader textReader)
		{
			using (XmlReader reader = XmlReader.Create(textReader, this.Z))
			{
				this.AB(reader);
			}
		}

		public void AB(XmlReader reader)
		{
			YEE svg = new YEE();
			svg.QK = this;
			svg.Load(reader);
			this.document = svg;
		}
	}
}
