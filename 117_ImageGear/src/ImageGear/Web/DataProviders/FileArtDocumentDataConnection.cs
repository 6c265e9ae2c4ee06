/*
 * Reads and writes one annotation document through its parent FileArtDataConnection, which does
 * the stream work keyed by the document identifier. Closing needs no extra cleanup here.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;

namespace ImageGear.Web.DataProviders
{
	internal class FileArtDocumentDataConnection : ArtDocumentDataConnection
	{
	    public FileArtDocumentDataConnection(FileArtDataConnection artDataConnection, string documentIdentifier)
			: base(artDataConnection, documentIdentifier)
		{
		}

		public override System.IO.Stream Read()
		{
			// The as-cast finds a FileArtDataConnection here, since the constructor accepts only
			// that type and the base field is never reassigned.
			return (base.ArtDataConnection as FileArtDataConnection).OpenStream(base.DocumentIdentifier);
		}

		public override void Write(System.IO.Stream stream)
		{
			(base.ArtDataConnection as FileArtDataConnection).SaveStream(base.DocumentIdentifier, stream);
		}

		protected override void Closed()
		{
		}
	}
}
