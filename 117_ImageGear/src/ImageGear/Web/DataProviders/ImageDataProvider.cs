/*
 * Holds named image data providers and defines the base for per-document annotation connections.
 * An ArtDocumentDataConnection registers itself with its parent ArtDataConnection when
 * constructed. When closed or disposed, it unregisters and then calls the subclass's Closed hook;
 * subclasses supply Read and Write.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;

namespace ImageGear.Web.DataProviders
{
	public class ImageDataProviderCollection : Dictionary<string, object>
	{
		public ImageDataProviderCollection()
		{
		}

		/// <summary>
		/// This indexer hides the base one only when the collection is used through this type. A
		/// missing name throws KeyNotFoundException, and a stored value that is not an
		/// ImageDataProvider throws InvalidCastException.
		/// </summary>
		public new ImageDataProvider this[string name]
		{
			get
			{
				return (ImageDataProvider)base[name];
			}
		}
	}

	public abstract class ArtDocumentDataConnection : IDisposable
	{
		private string _documentIdentifier;
		private ArtDataConnection _artDataConnection;
		public abstract System.IO.Stream Read();
		public abstract void Write(System.IO.Stream artDStream);
		protected abstract void Closed();
		protected ArtDocumentDataConnection(ArtDataConnection artDataConnection, string documentIdentifier)
		{
			_artDataConnection = artDataConnection;
			_documentIdentifier = documentIdentifier;
			_artDataConnection.AddArtDocument(this);
		}

		public string DocumentIdentifier
		{
			get
			{
				return _documentIdentifier;
			}
		}

		public ArtDataConnection ArtDataConnection
		{
			get
			{
				return _artDataConnection;
			}
		}

		public void Close()
		{
			Dispose();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// This runs the same way whether disposing is true or false: the document is removed from
		/// its parent before the subclass's Closed hook runs.
		/// </summary>
		internal virtual void Dispose(bool disposing)
		{
			_artDataConnection.RemoveArtDocument(this);
			Closed();
		}
	}
}
