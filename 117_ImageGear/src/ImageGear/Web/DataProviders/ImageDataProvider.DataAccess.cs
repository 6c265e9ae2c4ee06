#pragma warning disable 1591

using System;
using System.Configuration.Provider;
using System.Data.Common;
using System.IO;

namespace ImageGear.Web.DataProviders
{
	///<summary>
	///Base class for image data provider implementations. Every implementation provides connection class of type ImageDataConnection.
	///</summary> 
	public abstract partial class ImageDataProvider : ProviderBase
	{
		#region data access

		/// <summary>
        /// Opens the connection to the art data.
        /// </summary>
        /// <returns>ArtDataConnection object.</returns>
		public abstract ArtDataConnection OpenArtData();

		/// <summary>
		/// Opens the connection to the image data.
		/// </summary>
		/// <returns>ImageDataConnection object.</returns>
		public abstract ImageDataConnection OpenImageData();

        
		/// <summary>
        /// Obtains the System.IO.Stream object of the image data of the document identified by documentIdentifier.
        /// </summary>
        /// <param name="documentIdentifier">Identifier of the document.</param>
        /// <returns>the image data stream.</returns>
		[ObsoleteAttribute("Please switch to the OpenImageData API", false)]
		public virtual Stream GetImage(string documentIdentifier)
		{
            // Uses the globally configured provider, not this instance, so an override on another
            // provider object still reads through the default one.
            Stream stm = null;
			ImageDataConnection conn = ImageDataProviderManager.Provider.OpenImageData();
			// The document connection and the data connection are not closed here; the caller owns
			// only the returned stream.
			ImageDocumentDataConnection doc = conn.OpenDocument(documentIdentifier, null);
			stm = doc.Read();
			
			return stm;
			
		}
		#endregion
	}
}
#pragma warning restore
