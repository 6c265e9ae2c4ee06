using System.IO;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;

namespace A
{
	/// <summary>
	/// Writes a converted drawing as indented XAML, without an XML declaration.
	/// </summary>
	internal sealed class GUD
	{
		private RJE settings;

		public GUD(RJE settings)
		{
			this.settings = settings;
		}

		public void L(Drawing drawing, Stream stream)
		{
			using (XmlWriter writer = XmlWriter.Create(stream, Settings()))
			{
				XamlWriter.Save(drawing, writer);
			}
		}

		public void L(Drawing drawing, TextWriter textWriter)
		{
			using (XmlWriter writer = XmlWriter.Create(textWriter, Settings()))
			{
				XamlWriter.Save(drawing, writer);
			}
		}

		private static XmlWriterSettings Settings()
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;
			return settings;
		}
	}
}
