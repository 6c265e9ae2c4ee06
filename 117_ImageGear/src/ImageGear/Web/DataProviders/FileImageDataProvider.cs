/*
 * Supplies image and annotation data from directories on local disk. Initialize reads the
 * directory, caching and naming settings from the provider configuration. It maps values that
 * start with the RDF.B(21365) prefix through the current HTTP request, and falls back to field
 * defaults for most missing or unreadable values. OpenImageData and OpenArtData each build a new
 * connection from those fields. GetImage resolves a document name inside the image directory,
 * confines it there, and reads it through an image connection. Initialize has to run first for
 * configured values to take effect.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Web;
using A;
using ADF = ImageGear.Web.Services.TraceEx;

namespace ImageGear.Web.DataProviders
{
  public class FileImageDataProvider : ImageDataProvider
  {
    public FileImageDataProvider()
    {
    }

    public override string Name
    {
      get { return this.backingFieldForNameProperty; }
    }

    public override string Description
    {
      get { return "A derived ImageDataProvider that reads files from local storage."; }
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public override void Initialize(string name, NameValueCollection config)
    {
      base.Initialize(name, config);

      // A missing image directory setting is not fatal. The default is used and is also copied
      // into configValue, so the prefix test below applies to it.
      string configValue = config[RDF.B(21114)];

      if (string.IsNullOrEmpty(configValue))
      {
        logging.F(2, "The image directory could not be determined from the web.config.  Using a default value!");
        this.imageDataLocation = RDF.B(29697);
        configValue = imageDataLocation;
      }

      // Request.MapPath needs a current HTTP request. Outside one, or when mapping fails, the
      // error becomes a ConfigurationErrorsException because no fallback is left.
      if (configValue.StartsWith(RDF.B(21365), StringComparison.Ordinal))
      {
        try
        {
          this.imageDataLocation = HttpContext.Current.Request.MapPath(configValue);
        }
        catch (Exception)
        {
          string message = "The image rooted path could not be determined from the web.config.  No Default value exists.  Unable to continue.!";
          logging.F(2, message);
          throw new System.Configuration.ConfigurationErrorsException(message);
        }
      }
      else
        this.imageDataLocation = configValue;

      if (string.IsNullOrEmpty(this.imageDataLocation))
        throw new System.Configuration.ConfigurationErrorsException(RDF.B(29948));

      string caching = config[RDF.B(20999)];

      if (!string.IsNullOrEmpty(caching))
      {
        try
        {
          // The setting is in kilobytes, so "2048" gives 2,097,152 bytes. A value Convert cannot
          // read falls back to 512 KB, the same as a missing one.
          this.maxImageSizeToCache = Convert.ToInt64(caching, System.Globalization.CultureInfo.InvariantCulture) * 1024;
        }
        catch (System.Exception)
        {
          this.maxImageSizeToCache = 512 * 1024;
        }
      }
      else
        this.maxImageSizeToCache = 512 * 1024;

      string timetoLive = config[RDF.B(21038)];

      if (!string.IsNullOrEmpty(timetoLive))
      {
        try
        {
          // Unreadable or missing values give 5; the value is passed unchanged to each image
          // connection.
          this.timeToCache = Convert.ToInt32(timetoLive, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (System.Exception)
        {
          this.timeToCache = 5;
        }
      }
      else
        this.timeToCache = 5;

      string cachingFlag = config[RDF.B(20732)];

      if (string.IsNullOrEmpty(cachingFlag))
        this.isCacheableImageDocument = false;
      else
      {
        try
        {
          // Convert.ToBoolean accepts "true" or "false" in any letter case; anything else turns
          // caching off.
          this.isCacheableImageDocument = Convert.ToBoolean(cachingFlag, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (System.Exception)
        {
          this.isCacheableImageDocument = false;
        }
      }

      // The annotation directory falls back to the image directory when the setting is missing,
      // cannot be mapped, or maps to an empty string.
      configValue = config[RDF.B(30092)];

      if (string.IsNullOrEmpty(configValue))
        this.artDataLocation = this.imageDataLocation;
      else
      {
        if (configValue.StartsWith(RDF.B(21365), StringComparison.Ordinal))
        {
          try
          {
            this.artDataLocation = HttpContext.Current.Request.MapPath(configValue);
          }
          catch (Exception)
          {
            this.artDataLocation = this.imageDataLocation;
          }
        }
        else
          this.artDataLocation = configValue;

        if (string.IsNullOrEmpty(this.artDataLocation))
          this.artDataLocation = this.imageDataLocation;
      }

      configValue = config[RDF.B(30129)];

      if (string.IsNullOrEmpty(configValue))
        this.artDataNaming = RDF.B(30172);
      else
        this.artDataNaming = configValue;
    }

    [System.Obsolete("Please switch to the OpenImageData API", false)]
    public override Stream GetImage(string documentIdentifier)
    {
      if (string.IsNullOrEmpty(documentIdentifier))
      {
        logging.F(2, "The supplied documentIdentifier is null so there is no image to open.");
        return null;
      }

      Stream imageData = null;

      // Path.Combine returns documentIdentifier alone if it is rooted and keeps any ".." segments.
      // The containment check below is what keeps the result inside the image directory.
      string path = Path.Combine(this.imageDataLocation, documentIdentifier);

      if (!this.IsWithinImageDataLocation(path))
      {
        logging.F(2, RDF.B(30292) + documentIdentifier);
        return null;
      }

      // Both this failure and the containment failure log the same message and return null rather
      // than throw.
      if (!File.Exists(path))
      {
        logging.F(2, RDF.B(30292) + documentIdentifier);
        return null;
      }

      try
      {
        if ((logging != null) && logging.K(System.Diagnostics.SourceLevels.Information))
        {
          string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, RDF.B(30440), new object[] { path });
          logging.I(message);
        }

        ImageDataConnection connection = this.OpenImageData();
        // The connection is opened with the full combined path, not the bare identifier.
        ImageDocumentDataConnection documentConnection = connection.OpenDocument(path, null);
        imageData = documentConnection.Read();

        if (imageData == null)
        {
          string message = RDF.B(30483) + documentIdentifier;
          logging.F(2, message);
          return imageData;
        }
        else if ((logging != null) && logging.K(System.Diagnostics.SourceLevels.Information))
        {
          string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, RDF.B(30596), new object[] { path });
          logging.I(message);
        }
      }
      catch (Exception e)
      {
        // Any failure while opening or reading is rethrown as an InvalidOperationException
        // carrying the identifier and the original message.
        string noDataMessage = RDF.B(30483) + documentIdentifier + RDF.B(15080) + e.Message;
        throw new System.InvalidOperationException(noDataMessage);
      }

      return imageData;
    }

    /// <summary>
    /// Compares fully resolved paths. A trailing separator is added to the root so that, with root
    /// C:\img, C:\img2\a.tif does not match. C:\img\..\x.tif resolves to C:\x.tif and is rejected.
    /// Letter case is ignored, and a path GetFullPath cannot resolve counts as outside.
    /// </summary>
    private bool IsWithinImageDataLocation(string path)
    {
      try
      {
        string root = Path.GetFullPath(this.imageDataLocation);
        string separator = Path.DirectorySeparatorChar.ToString();

        if (!root.EndsWith(separator, StringComparison.Ordinal))
          root += separator;

        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Each call returns a new connection holding a snapshot of the current settings.
    /// </summary>
    public override ImageDataConnection OpenImageData()
    {
      FileImageDataConnection connection = new FileImageDataConnection();

      connection.ImageDocumentsRootPath = this.imageDataLocation;
      connection.ImageDocumentIsCached = this.isCacheableImageDocument;
      connection.TimeToCache = this.timeToCache;
      connection.MaxImageSizeToCache = this.maxImageSizeToCache;

      return connection;
    }

    public override ArtDataConnection OpenArtData()
    {
      FileArtDataConnection connection = new FileArtDataConnection();

      connection.ArtDocumentsRootPath = this.artDataLocation;
      connection.ArtDocumentNameFormat = this.artDataNaming;

      return connection;
    }

    private bool isCacheableImageDocument;
    private string imageDataLocation = RDF.B(29697);
    /// <summary>
    /// Name returns this fixed value, not the name given to Initialize.
    /// </summary>
    private string backingFieldForNameProperty = RDF.B(30661);
    private long maxImageSizeToCache = 512 * 1024;
    private int timeToCache = 5;
    private string artDataLocation = RDF.B(29697);
    private string artDataNaming = RDF.B(30172);
    private ADF logging = ADF.D();
  }
}
