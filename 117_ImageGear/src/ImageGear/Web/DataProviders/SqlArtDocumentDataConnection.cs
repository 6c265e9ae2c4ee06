/*
 * Reads and writes one annotation document through its parent SqlArtDataConnection, which fetches
 * and stores the data for the document identifier. Closing needs no extra cleanup here.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Transactions;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.IO;

namespace ImageGear.Web.DataProviders
{
	internal class SqlArtDocumentDataConnection : ArtDocumentDataConnection
	{
	    /// <summary>
	    /// The constructor accepts only a SqlArtDataConnection, so the as-casts in Read and Write
	    /// find that type.
	    /// </summary>
	    public SqlArtDocumentDataConnection(SqlArtDataConnection artDataConnection, string documentIdentifier)
			: base(artDataConnection, documentIdentifier)
		{
		}

		public override System.IO.Stream Read()
		{
			return (base.ArtDataConnection as SqlArtDataConnection).GetDocumentData(base.DocumentIdentifier);
		}

		public override void Write(System.IO.Stream stream)
		{
		    (base.ArtDataConnection as SqlArtDataConnection).PutDocumentData(base.DocumentIdentifier, stream);
		}

		protected override void Closed()
		{
		}
	}
}
