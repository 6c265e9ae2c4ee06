using System;
using System.IO;

namespace ImageGear.Web
{
	public class PegasusComponentData
	{
		private Uri _uriImageRequest;
		private Uri _uriImageProcessed;
		private Stream _streamSource;
		private Stream _streamDestination;
		private int _nThreadRef;
		private int _nThreadIdentity;
		private string _strImageDirectory;
		private string _strImageTempDirectory;
		private string _strHttpContentType;

		/// <summary>
		/// HttpContentType of generated image (e.g. "image/jpeg").
		/// </summary>
		public string HttpContentType
		{
			get { return _strHttpContentType; }
			set { _strHttpContentType = value; }
		}

		/// <summary>
		/// Directory where images are located.
		/// </summary>
		public string DirectoryImage
		{
			get { return _strImageDirectory; }
			set { _strImageDirectory = value; }
		}

		/// <summary>
		/// Directory where images and temporary images are stored for processing.
		/// </summary>
		public string DirectoryTemp
		{
			get { return _strImageTempDirectory; }
			set { _strImageTempDirectory = value; }
		}

		/// <summary>
		/// ImageComponent thread reference.
		/// </summary>
		public int ThreadRef
		{
			get { return _nThreadRef; }
			set { _nThreadRef = value; }
		}

		/// <summary>
		/// ImageComponent thread identity.
		/// </summary>
		public int ThreadIdentity
		{
			get { return _nThreadIdentity; }
			set { _nThreadIdentity = value; }
		}

		/// <summary>
		/// Destination stream.
		/// </summary>
		public Stream ImageDestinationStream
		{
			get { return _streamDestination; }
			set { _streamDestination = value; }
		}
		/// <summary>
		/// Source image stream.
		/// </summary>
		public Stream ImageSourceStream
		{
			get { return _streamSource; }
			set { _streamSource = value; }
		}

		/// <summary>
		/// URL requesting image that may or may not contain attribute or action instructions on processing image.
		/// </summary>
		public Uri ImageRequestUrl
		{
			get { return _uriImageRequest; }
			set { _uriImageRequest = value; }
		}

		/// <summary>
		/// URL specifying the image that holds the bounds of where the image is processed. Note that there are cases that this might be
		/// the same as requested URL if only an attribute operation takes place.
		/// </summary>
		public Uri ImageProcessedUrl
		{
			get { return _uriImageProcessed; }
			set { _uriImageProcessed = value; }
		}
	}
}
