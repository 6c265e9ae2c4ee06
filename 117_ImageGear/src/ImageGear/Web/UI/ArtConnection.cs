using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Resources;
using System.Runtime.Serialization.Json;
using System.Transactions;
using System.Xml.Schema;
using System.Xml.Serialization;

using ImageGear.ART;
using ImageGear.ART.XML;
using ImageGear.Web.DataProviders;

using A;

namespace ImageGear.Web.UI
{
    /// <summary>
    /// A CRUD class for reading and writing ART data to a data provider.
    /// </summary>
    public class ArtConnection : IDisposable
    {
        /// <summary>
        /// The types of error codes that can occur for a WriteMarks function call.
        /// They indicate which failure and in which mark.
        /// </summary>
        public enum ArtWriteErrorCodes
        {
            /// <summary>
            /// The call was made successfully.
            /// </summary>
            Success = 0,

            /// <summary>
            /// The array of individual marks to be deleted from the current page mark array contained a mark not found in the
            ///     current page array.
            /// </summary>
            ImproperDelete = -1,

            /// <summary>
            /// The array of individual marks to be edited into the current page mark array contained a mark not found in the
            ///     current page array.
            /// </summary>
            ImproperEdit = -2,

            /// <summary>
            /// The array of individual marks to be added to the current page mark array contained a mark that was already found in the
            ///   current page array.
            /// </summary>
            ImproperAdd = -3,

            /// <summary>
            /// The source of the a auxillary dependancy has been corrupted or has encountered an error.
            /// </summary>
            SourceFailure = -4,
        }



        #region Fields

        /// <summary>
        /// Opened in the constructor and set to null by Dispose, so methods fail once the instance
        /// is closed.
        /// </summary>
        private ArtDataConnection _artDataConnection;

        #endregion          
         
      #region Construction & Destruction

        /// <summary>
        /// Initializes a new instance of the ArtConnection class.
        /// </summary>
        public ArtConnection()
        {
            // This overload calls the connection to the image data provider and grants access to the the reading/writing functions of 
            // ART files.
            _artDataConnection = ImageDataProviderManager.Provider.OpenArtData();
        }
        /// <summary>
        /// Initializes a new instance of the ArtConnection class.
        /// </summary>
        public ArtConnection(string provider)
        {
            // This overload calls the connection to the image data provider and grants access to the the reading/writing functions of 
            // ART files. This overload allows you to specify a custom provider.
            if (!string.IsNullOrEmpty(provider))
                _artDataConnection = ImageDataProviderManager.Providers[provider].OpenArtData();
            else
                _artDataConnection = ImageDataProviderManager.Provider.OpenArtData();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Reads the ART annotation of a specified page from an ART stream as a json string array.
        /// </summary>
        /// <param name="documentIdentifier">The value of the document identifier parameter passed to the class.</param>
        /// <param name="pageNumber">The page number.</param>
        public string Read(string documentIdentifier, int pageNumber)
        {
            // Reads one page's marks and returns them as JSON. The document connection is disposed
            // on return.
            string outJson = string.Empty;
            using (ArtDocumentDataConnection artDocumentDataConnection = _artDataConnection.OpenDocument(documentIdentifier))
            {
                System.IO.Stream artStream = artDocumentDataConnection.Read();

                List<AnnotationMark> annotationMarkList = ArtMarkConverter.ReadPage(artStream, pageNumber);

                outJson = ArtMarkConverter.ToJson(annotationMarkList);
                return outJson;
            }
        }

        /// <summary>
        /// Reads the ART annotations of specified pages from an ART stream as a read only collection of json strings.
        /// </summary>
        /// <param name="documentIdentifier">The value of the document identifier parameter passed to the class.</param>
        /// <param name="firstPageNumber">The first page number.</param>
        /// <param name="countOfPages">Count of pages to be read.</param>
        public ReadOnlyCollection<ArtPageJsonPair> Read(string documentIdentifier, int firstPageNumber, int countOfPages)
        {
            // Pages firstPageNumber through firstPageNumber + countOfPages - 1 are read. For
            // example, 3 and 2 read pages 3 and 4. A count of zero or less returns an empty
            // collection.
            ReadOnlyCollection<ArtPageJsonPair> artPageJsonPairReadOnly = null;
            List<ArtPageJsonPair> artPageJsonPairList = new List<ArtPageJsonPair>();

            using (ArtDocumentDataConnection artDocumentDataConnection = _artDataConnection.OpenDocument(documentIdentifier))
            {
                System.IO.Stream artStream = artDocumentDataConnection.Read();
                for (int i = 0; i < countOfPages; i++)
                {
                    int artPageNumber = i + firstPageNumber;
                    // Each page read consumes the stream, so it must be rewound before the next
                    // page is read.
                    long position = artStream.Seek(0, System.IO.SeekOrigin.Begin);
                    List<AnnotationMark> annotationMarkList = ArtMarkConverter.ReadPage(artStream, artPageNumber);

                    string outJson = ArtMarkConverter.ToJson(annotationMarkList);

                    artPageJsonPairList.Add(new ArtPageJsonPair(artPageNumber, outJson));
                }
                artStream.Close();
            }

           artPageJsonPairReadOnly = new ReadOnlyCollection<ArtPageJsonPair>(artPageJsonPairList);
            return artPageJsonPairReadOnly;
        }


        /// <summary>
        /// Writes ART annotation to an ART stream.
        /// </summary>
        /// <param name="documentIdentifier">The value of the document identifier parameter passed to the class.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="artPageJson">Art page json data array.</param>
        public void Write(string documentIdentifier, int pageNumber, string artPageJson)
        {
            using (ArtDocumentDataConnection artDocumentDataConnection = _artDataConnection.OpenDocument(documentIdentifier))
            {
                // Read, modify and write happen in one ambient transaction. If Complete is not
                // reached, the write is not committed.
                using (TransactionScope artTransactionScope = new TransactionScope(TransactionScopeOption.Required))
                {
                    System.IO.Stream artStream = artDocumentDataConnection.Read();

                    // Parsing the whole document consumes the stream, so it is rewound before the
                    // page is rewritten into it.
                    ImGearARTDocumentXML artDocumentXML = ArtMarkConverter.ReadDocument(artStream);
                    long position = artStream.Seek(0, System.IO.SeekOrigin.Begin);

                    List<AnnotationMark> annotationMarkList = AnnotationMark.LoadListOfMarksFromResponseString(artPageJson);

                    ArtMarkConverter.WritePage(annotationMarkList, artStream, pageNumber, artDocumentXML);

                    // Complete must come after Write, so that a failed write leaves the
                    // transaction uncommitted.
                    artDocumentDataConnection.Write(artStream);

                    artTransactionScope.Complete();
                }
            }
        }

        /// <summary>
        /// Writes ART annotation to an ART stream.
        /// </summary>
        /// <param name="documentIdentifier">The value of the document identifier parameter passed to the class.</param>        
        /// <param name="pagesToWrite">The list of pages to write.</param>
        public void Write(string documentIdentifier, IEnumerable<ArtPageJsonPair> pagesToWrite)
        {
            // The highest page number is found first, so every page written can size the document
            // to hold all of them. An empty sequence leaves it at 0 and writes nothing but the
            // unchanged stream.
            int maxPageNumber = 0;
            // The sequence is enumerated twice, here and in the loop below, so it must yield the
            // same items both times.
            foreach (ArtPageJsonPair artPageJsonPair in pagesToWrite)
            {
                if (artPageJsonPair.PageNumber > maxPageNumber)
                    maxPageNumber = artPageJsonPair.PageNumber;
            }
            using (ArtDocumentDataConnection artDocumentDataConnection = _artDataConnection.OpenDocument(documentIdentifier))
            {
                using (TransactionScope artTransactionScope = new TransactionScope(TransactionScopeOption.Required))
                {
                    System.IO.Stream artStream = artDocumentDataConnection.Read();
                    ImGearARTDocumentXML artDocumentXML = ArtMarkConverter.ReadDocument(artStream);
                    foreach (ArtPageJsonPair pageToWrite in pagesToWrite)
                    {
                        int pageNumber = pageToWrite.PageNumber;
                        string artPageJson = pageToWrite.ArtMarks;
                        // Each page write starts from the beginning of the same stream, so earlier
                        // pages in the batch are kept.
                        long position = artStream.Seek(0, System.IO.SeekOrigin.Begin);

                        List<AnnotationMark> annotationMarkList = AnnotationMark.LoadListOfMarksFromResponseString(artPageJson);
                        ArtMarkConverter.WritePage(annotationMarkList, artStream, pageNumber, maxPageNumber, artDocumentXML);
                    }
                    // All pages are saved in a single write and a single commit: either the whole
                    // batch commits or none of it does.
                    artDocumentDataConnection.Write(artStream);
                    artTransactionScope.Complete();
                }
            }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            // Same as Dispose. A second call does nothing because the connection is already null.
            this.Dispose();
        }

        /// <summary>
        /// Allows the server component to release resources when garbage collected.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Returns null, not an empty list, when there is no annotation data or it is empty.
        /// </summary>
        internal List<AnnotationMark> ReadMarks(string virtualPath, int pageNumber)
        {
            string outJson = string.Empty;

            List<AnnotationMark> annotationMarkList = null;
            using (ArtDocumentDataConnection artDocumentDataConnection = _artDataConnection.OpenDocument(virtualPath))
            {
                System.IO.Stream artStream = artDocumentDataConnection.Read();
                if (artStream == null || artStream.Length < 1)
                    return annotationMarkList;

                annotationMarkList = ArtMarkConverter.ReadPage(artStream, pageNumber);

                artStream.Close();
            }
            return annotationMarkList;
        }
        /// <summary>
        /// Passes the stream straight to GetMarkCount, without the empty-stream check that
        /// ReadMarks makes.
        /// </summary>
        internal int ReadPageCount(string virtualPath, int pageNumber)
        {
            int artPage = 0;
            using (ArtDocumentDataConnection artDocumentDataConnection = _artDataConnection.OpenDocument(virtualPath))
            {
                System.IO.Stream artStream = artDocumentDataConnection.Read();
                artPage = AnnotationMark.GetMarkCount(artStream, pageNumber, virtualPath);
            }
            return artPage;
        }
        /// <summary>
        /// Applies deletes, then edits, then adds to one page. Each step runs only if the previous
        /// one succeeded, and the page is written only if all of them succeed.
        /// </summary>
        internal ArtWriteErrorCodes WriteMarks(string virtualPath, int pageNumber, List<AnnotationMark> addAnnotationMarkList, List<AnnotationMark> editAnnotationMarkList, List<int> deleteAnnotationMarkList)
        {
            bool succeeded = false;

            // Stays SourceFailure when every list is null or empty. The unchanged page is still
            // written and committed in that case.
            ArtWriteErrorCodes retVal = ArtWriteErrorCodes.SourceFailure;


            ImGearARTPageXML artPageXML = null;

            using (ArtDocumentDataConnection artDocumentDataConnection = _artDataConnection.OpenDocument(virtualPath))
            {
                using (TransactionScope artTransactionScope = new TransactionScope(TransactionScopeOption.Required))
                {
                    System.IO.Stream artStream = artDocumentDataConnection.Read();

                    ImGearARTDocumentXML artDocumentXML = ArtMarkConverter.ReadDocument(artStream);
                    long position = artStream.Seek(0, System.IO.SeekOrigin.Begin);

                    // A page index beyond the document leaves artPageXML null, so it is treated as
                    // a page with no marks.
                    if (artDocumentXML.ARTPage.Length > pageNumber)
                        artPageXML = artDocumentXML.ARTPage[pageNumber];


                    List<ImGearARTMarkObjectXML> oldAnnotationMarkList = ArtMarkConverter.GetMarks(artPageXML);
                    // The count is taken before deletes and edits, and AddMarks receives this
                    // original count.
                    int oldCount = ArtMarkConverter.GetMarkCount(oldAnnotationMarkList);

                    // Assumed true so an absent delete list lets edits and adds proceed.
                    succeeded = true;

                    if (deleteAnnotationMarkList != null)
                        if (deleteAnnotationMarkList.Count > 0)
                        {
                            succeeded = ArtMarkConverter.DeleteMarks(oldAnnotationMarkList, deleteAnnotationMarkList);
                            retVal = succeeded ? ArtWriteErrorCodes.Success : ArtWriteErrorCodes.ImproperDelete;
                        }

                    if (succeeded)
                        if (editAnnotationMarkList != null)
                            if (editAnnotationMarkList.Count > 0)
                            {
                                succeeded = ArtMarkConverter.EditMarks(oldAnnotationMarkList, editAnnotationMarkList);
                                retVal = succeeded ? ArtWriteErrorCodes.Success : ArtWriteErrorCodes.ImproperEdit;
                            }

                    if (succeeded)
                        if (addAnnotationMarkList != null)
                            if (addAnnotationMarkList.Count > 0)
                            {
                                // AddMarks signals failure with a negative result and may replace
                                // the list through ref.
                                succeeded = ArtMarkConverter.AddMarks(ref oldAnnotationMarkList, addAnnotationMarkList, oldCount) >= 0;
                                retVal = succeeded ? ArtWriteErrorCodes.Success : ArtWriteErrorCodes.ImproperAdd;
                            }

                    if (succeeded)
                    {
                        ArtMarkConverter.WritePage(oldAnnotationMarkList, artStream, pageNumber, artDocumentXML);

                        artDocumentDataConnection.Write(artStream);

                        artTransactionScope.Complete();
                    }
                    // On failure the scope is disposed without Complete, so nothing is committed
                    // and the error code is returned.
                    return retVal;
                }
            }
        }
        /// <summary>
        /// Replaces the page with the given marks, without any add, edit or delete checks.
        /// </summary>
        internal ArtWriteErrorCodes WriteMarks(string virtualPath, int pageNumber, List<AnnotationMark> addAnnotationMarkList)
        {
            using (ArtDocumentDataConnection artDocumentDataConnection = _artDataConnection.OpenDocument(virtualPath))
            {
                using (TransactionScope artTransactionScope = new TransactionScope(TransactionScopeOption.Required))
                {
                    System.IO.Stream artStream = artDocumentDataConnection.Read();

                    ImGearARTDocumentXML artDocumentXML = ArtMarkConverter.ReadDocument(artStream);
                    long position = artStream.Seek(0, System.IO.SeekOrigin.Begin);

                    ArtMarkConverter.WritePage(addAnnotationMarkList, artStream, pageNumber, artDocumentXML);

                    artDocumentDataConnection.Write(artStream);

                    artTransactionScope.Complete();

                    return ArtWriteErrorCodes.Success;
                }
            }
        }
        #endregion  Methods
        #region Non-Public Methods

        /// <summary>
        /// Only the connection is released, so calling this more than once is harmless.
        /// </summary>
        internal virtual void Dispose(bool disposing)
        {
            if (_artDataConnection != null)
            {
                _artDataConnection.Close();
                _artDataConnection = null;
            }
        }

        #endregion  Non-Public Methods


    }   // End of ArtConnection  class

}   // End of ImageGear.Web.UI  namespace
