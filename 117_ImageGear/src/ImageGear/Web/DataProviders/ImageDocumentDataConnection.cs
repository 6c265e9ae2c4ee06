/*
 * Abstract base for a stream-backed document attached to an ImageDataConnection, with Read, Write,
 * Create and Closed supplied by subclasses. Construction registers the instance with its
 * connection. Close and Dispose both run D, which unregisters it and then calls Closed.
 */
using System;
using System.IO;

namespace ImageGear.Web.DataProviders
{
  public abstract class ImageDocumentDataConnection : IDisposable
  {
    private string documentIdentifier;
    private ImageDataConnection imageDataConnection;
    private string contextData;

    public abstract Stream Read();

    public abstract void Write(Stream imageDStream);

    public abstract void Create(Stream imageCStream);

    protected abstract void Closed();

    protected ImageDocumentDataConnection(ImageDataConnection imageDataConnection, string documentIdentifier, string contextData)
    {
      this.imageDataConnection = imageDataConnection;
      this.documentIdentifier = documentIdentifier;
      this.contextData = contextData;
      // This runs before any subclass constructor body, so the connection holds the document
      // before subclass fields are set; a null connection throws here.
      this.imageDataConnection.AddImageDocument(this);
    }

    public string DocumentIdentifier
    {
      get { return documentIdentifier; }
    }

    public ImageDataConnection ImageDataConnection
    {
      get { return imageDataConnection; }
    }

    public string ContextData
    {
      get { return contextData; }
    }

    public void Close()
    {
      Dispose();
    }

    public void Dispose()
    {
      D(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Unregistering happens before Closed; disposing is not read.
    /// </summary>
    internal virtual void D(bool disposing)
    {
      imageDataConnection.RemoveImageDocument(this);
      Closed();
    }
  }
}
