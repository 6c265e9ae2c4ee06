namespace ImageGear.Web
{
  using System;
  using System.IO;
  using System.ServiceModel;
  using System.ServiceModel.Web;

  using ImageGear.Web;

  /// <summary>
  /// Defines the required member variables and methods for the ImGearService.
  /// </summary>
  /// <remarks>
  /// This interface is the only way to access data or methods in the
  /// ImageGear Web Services. Data or methods may not be accessed
  /// directly. 
  /// </remarks>
  [ServiceContract]
  public interface IImGearService
  {
    /// <summary>
    /// Returns an image file by page.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page number
    /// </param>
    /// <returns>
    /// Image file full size
    /// </returns>
    [OperationContract]
    [WebGet(
            RequestFormat = WebMessageFormat.Xml,
            BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}",
            ResponseFormat = WebMessageFormat.Xml)]
    Stream IgDocumentFullPage(string encodedDocumentIdentifier, string pageNumber);

    /// <summary>
    /// Returns thumbnail image file by page.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page number.
    /// </param>
    /// <param name="width">
    /// Thumbnail width
    /// </param>
    /// <param name="height">
    /// Thumbnail height
    /// </param>
    /// <returns>
    /// Image file
    /// </returns>
    [OperationContract]
    [WebGet(
            RequestFormat = WebMessageFormat.Xml,
            BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Thumbnail/{width}/{height}",
            ResponseFormat = WebMessageFormat.Xml)]
    Stream IgDocumentThumbnailPage(string encodedDocumentIdentifier, string pageNumber, string width, string height);

    /// <summary>
    /// Returns an image file by page
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page number
    /// </param>
    /// <param name="x">
    /// The horizontal starting point of the crop area.
    /// </param>
    /// <param name="y">
    /// The vertecial starting point of the crop area.
    /// </param>
    /// <param name="width">
    /// The horizontal width of the crop area.
    /// </param>
    /// <param name="height">
    /// The vertical height of the crop area.
    /// </param>
    /// <returns>
    /// Image file
    /// </returns>
    [OperationContract]
    [WebGet(
            RequestFormat = WebMessageFormat.Xml,
            BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Tile/{x}/{y}/{width}/{height}",
            ResponseFormat = WebMessageFormat.Xml)]
    Stream IgDocumentScaleCropPage(string encodedDocumentIdentifier, string pageNumber, string x, string y, string width, string height);

    /// <summary>
    /// Gets the JSON data set.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Requested page.
    /// </param>
    /// <returns>
    /// JSON data set.
    /// </returns>
    [OperationContract]
    [WebGet(
        RequestFormat = WebMessageFormat.Xml,
        BodyStyle = WebMessageBodyStyle.Bare,
        UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Attributes",
        ResponseFormat = WebMessageFormat.Json)]
    ImageAttributes GetDocumentPageAttributes(string encodedDocumentIdentifier, string pageNumber);

    /// <summary>
    /// Returns a document page file full size.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page number
    /// </param>
    /// <param name="quality">
    /// The level of quality used to generate the image.
    /// </param>
    /// <returns>
    /// Image file full size
    /// </returns>
    [OperationContract]
    [WebGet(
          RequestFormat = WebMessageFormat.Xml,
          BodyStyle = WebMessageBodyStyle.Bare,
          UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Image/Quality/{quality}",
          ResponseFormat = WebMessageFormat.Xml)]
    Stream GetDocumentFullPage(string encodedDocumentIdentifier, string pageNumber, string quality);

    /// <summary>
    /// Returns a document page file scaled.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page number
    /// </param>
    /// <param name="scale">
    /// Scale factor as a floating pointing ratio. Anything greater than 1 is enlarging, less than 1 is shrinking.
    /// </param>
    /// <param name="quality">
    /// The level of quality used to generate the image.
    /// </param>
    /// <returns>
    /// Image file
    /// </returns>
    [OperationContract]
    [WebGet(
    RequestFormat = WebMessageFormat.Xml,
    BodyStyle = WebMessageBodyStyle.Bare,
    UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Image/Scale/{scale}/Quality/{quality}",
    ResponseFormat = WebMessageFormat.Xml)]
    Stream GetDocumentScalePage(string encodedDocumentIdentifier, string pageNumber, string scale, string quality);

    /// <summary>
    /// Returns thumbnail image file by page
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page number.
    /// </param>
    /// <param name="width">
    /// Thumbnail width
    /// </param>
    /// <param name="height">
    /// Thumbnail height
    /// </param>
    /// <param name="quality">
    /// The level of quality used to generate the image.
    /// </param>
    /// <returns>
    /// Image file
    /// </returns>
    [OperationContract]
    [WebGet(
            RequestFormat = WebMessageFormat.Xml,
            BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Thumbnail/{width}/{height}/Quality/{quality}",
            ResponseFormat = WebMessageFormat.Xml)]
    Stream GetDocumentThumbnailPage(string encodedDocumentIdentifier, string pageNumber, string width, string height, string quality);

    /// <summary>
    /// Returns an image file scaled and cropped.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page number
    /// </param>
    /// <param name="scale">
    /// The scale factor where "0" is no scaling, "1" scales the first crop down to one block and so on.
    /// </param>
    /// <param name="x">
    /// The horizontal starting point of the crop area.
    /// </param>
    /// <param name="y">
    /// The vertecial starting point of the crop area.
    /// </param>
    /// <param name="width">
    /// The horizontal width of the crop area.
    /// </param>
    /// <param name="height">
    /// The vertical height of the crop area.
    /// </param>
    /// <param name="quality">
    /// The level of quality used to generate the image.
    /// </param>
    /// <returns>
    /// Image file
    /// </returns>
    [OperationContract]
    [WebGet(
        RequestFormat = WebMessageFormat.Xml,
        BodyStyle = WebMessageBodyStyle.Bare,
        UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Tile/{scale}/{x}/{y}/{width}/{height}/Quality/{quality}",
        ResponseFormat = WebMessageFormat.Xml)]
    Stream GetDocumentScaleCropPage(string encodedDocumentIdentifier, string pageNumber, string scale, string x, string y, string width, string height, string quality);

    /// <summary>
    /// Uploads the binary data to the server.
    /// </summary>
    /// <param name="dataStream">
    /// The stream of data being uploaded.
    /// </param>
    /// <returns>
    /// An encoded document identifier.
    /// </returns>
    [OperationContract]
    [WebInvoke(
    RequestFormat = WebMessageFormat.Json,
    BodyStyle = WebMessageBodyStyle.Bare,
    UriTemplate = "/Document",
    Method = "POST",
    ResponseFormat = WebMessageFormat.Json)]
    Stream UploadData(Stream dataStream);

    /// <summary>
    /// Retrieves the JSON data for an annotation art page.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Requested page.
    /// </param>
    /// <returns>
    /// JSON data set.
    /// </returns>
    [OperationContract]
    [WebGet(
    RequestFormat = WebMessageFormat.Xml,
    BodyStyle = WebMessageBodyStyle.Bare,
    UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Art",
    ResponseFormat = WebMessageFormat.Json)]
    AnnotationArtPage GetDocumentPageAnnotations(string encodedDocumentIdentifier, string pageNumber);

    /// <summary>
    /// Saves the annotation art set on a page.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page where art is to be replaced.
    /// </param>
    /// <param name="art">
    /// A <see cref="AnnotationArtPage"/> containing art and marks.
    /// </param>
    /// <returns>
    /// Error code.
    /// </returns>
    [OperationContract]
    [WebInvoke(
    RequestFormat = WebMessageFormat.Json,
    BodyStyle = WebMessageBodyStyle.Bare,
    UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Art",
    Method = "POST",
    ResponseFormat = WebMessageFormat.Json)]
    int NewDocumentPageArtJson(string encodedDocumentIdentifier, string pageNumber, AnnotationArtPage art);

    /// <summary>
    /// Updates the annotation art set on a page.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page where art is to be replaced.
    /// </param>
    /// <param name="art">
    /// A <see cref="AnnotationArtEdits"/> containing edits.
    /// </param>
    /// <returns>
    /// Error code.
    /// </returns>
    [OperationContract]
    [WebInvoke(
    RequestFormat = WebMessageFormat.Json,
    BodyStyle = WebMessageBodyStyle.Bare,
    UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Art",
    Method = "PUT",
    ResponseFormat = WebMessageFormat.Json)]
    int SetDocumentPageArtJson(string encodedDocumentIdentifier, string pageNumber, AnnotationArtEdits art);

    /// <summary>
    /// Updates one annotation art mark.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page number.
    /// </param>
    /// <param name="identity">
    /// The identity of the annotation mark to update.
    /// </param>
    /// <param name="art">
    /// The properties of the mark.
    /// </param>
    /// <returns>
    /// Error code.
    /// </returns>
    [OperationContract]
    [WebInvoke(
    RequestFormat = WebMessageFormat.Json,
    BodyStyle = WebMessageBodyStyle.Bare,
    UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Art/{identity}",
    Method = "PUT",
    ResponseFormat = WebMessageFormat.Json)]
    int UpdateDocumentPageArtJson(string encodedDocumentIdentifier, string pageNumber, string identity, SingleAnnotationMark art);

    /// <summary>
    /// Deletes all annotation art marks of a particular identity.
    /// </summary>
    /// <param name="encodedDocumentIdentifier">
    /// Encoded document identifier.
    /// </param>
    /// <param name="pageNumber">
    /// Page number.
    /// </param>
    /// <param name="identity">
    /// <see cref="Guid"/> encoded as string.
    /// </param>
    /// <returns>
    /// Error code.
    /// </returns>
    [OperationContract]
    [WebInvoke(
    RequestFormat = WebMessageFormat.Json,
    BodyStyle = WebMessageBodyStyle.Bare,
    UriTemplate = "/Page/{encodedDocumentIdentifier}/{pageNumber}/Art/{identity}",
    Method = "DELETE",
    ResponseFormat = WebMessageFormat.Json)]
    int DeleteDocumentPageArtJson(string encodedDocumentIdentifier, string pageNumber, string identity);

    /// <summary>
    /// Returns a set of service specific resources encoded as a JSON string.
    /// </summary>
    /// <param name="serviceInformation">
    /// The information to return. "Extension" parameters must be encoded to
    /// strip out forward slashes and such.
    /// </param>
    /// <returns>
    /// A JSON string of the requested resources.
    /// </returns>
    /// <remarks>
    /// Supported options for <paramref name="serviceInformation"/> are:
    /// <list type="bullet">
    /// <item>InsertTypes</item>
    /// <item>RemoveTypes</item>
    /// <item>Markings</item>
    /// <item>Extensions</item>
    /// <item>MarkingInformation</item>
    /// </list>
    /// MarkingsInformation has one optional parameter that must be supplied
    /// by adding a forward slash and the parameter after
    /// <paramref name="serviceInformation"/>. So the extended request
    /// would look like this:
    /// <example>
    /// MarkingInformation/BaseDirectoryName
    /// </example>
    /// </remarks>
    [OperationContract]
    [WebGet(
    RequestFormat = WebMessageFormat.Json,
    BodyStyle = WebMessageBodyStyle.Bare,
    UriTemplate = "/ServiceQuery/{serviceInformation}",
    ResponseFormat = WebMessageFormat.Json)]
    Stream ServiceQuery(string serviceInformation);
  }
}
