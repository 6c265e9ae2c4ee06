/*
 * Reads and writes one document's image data and annotation data over a SQL connection the caller
 * has already opened. Command texts, parameter names, SQL types, sizes and mode switches all come
 * from the provider settings. Each data method creates a command on the shared connection and
 * binds the document identifier, converted by VCF.F to match the configured SqlDbType. It then
 * runs either a reader (E, G) or a non-query (F, I). Annotation data lives either in a database
 * column or in a file under the provider's image directory, in which case the column holds the
 * relative path. G can also place the bytes in the ASP.NET cache, keyed by document identifier.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using ImageGear.Web.DataProviders;
using ADF = ImageGear.Web.Services.TraceEx;

namespace A
{
    /// <summary>
    /// Represents the implementation details of the image data connection when using the SqlImageDataProvider provider.
    /// </summary>
    internal class TCF 
    {
        #region data
        /// <summary>
        /// Passed on to the file writer in file mode; J and K set it back to false, and nothing in
        /// this class sets it to true after construction.
        /// </summary>
        private bool readOnly;
        private string documentIdentifier;
        /// <summary>
        /// Opened by the caller and shared by every command this class creates; no method here
        /// opens, closes or disposes it.
        /// </summary>
        private SqlConnection connection;
        /// <summary>
        /// Source of every command text, parameter name, SQL type and size, and of the switches the
        /// methods read: stored procedure or text, database or file storage, and caching.
        /// </summary>
        private ImageGear.Web.DataProviders.SqlImageDataProvider provider;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the TCF class.
        /// </summary>
        /// <param name="documentIdentifier">document-level identifier.</param>
        /// <param name="readOnly">indicates whether opened read-only.</param>
        /// <param name="provider">our standard provider object.</param>
        /// <param name="connection">the previously opened SQL connection.</param>
        internal TCF(string documentIdentifier, bool readOnly, ImageGear.Web.DataProviders.SqlImageDataProvider provider, SqlConnection connection)
        {
            // No argument is checked here; a null identifier fails only later, inside the data
            // methods, when its Length is read within their error handling.
            this.readOnly = readOnly;
            this.documentIdentifier = documentIdentifier;
            this.connection = connection;
            this.provider = provider;
        }

        #endregion

        #region methods

        #region image data

        /// <summary>
        /// Sequential read on the binary object image data, returns novel Stream object.
        /// </summary>
        /// <returns>Read-only image data stream object, or null</returns>
        internal Stream E()
        {
            // A null connection yields null rather than an exception, so callers of E must handle
            // a null stream as well as an empty one.
            if (connection == null)
            {
                return null;
            }

            MemoryStream ms = null;

            if (connection != null)
            {
                // create a SqlCommand for retrieving the data
                try
                {

                    SqlCommand command = connection.CreateCommand();
                    // A setting of 2 selects stored-procedure execution; any other value, such as
                    // 0 or 1, runs CommandText as SQL text.
                    if (provider.CatalogImageColumnType == 2)

                    {
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                    }

                    else
                    {
                        command.CommandType = System.Data.CommandType.Text;
                    }

                    command.CommandText = provider.BucketColumnName;
                    int docIdSize = documentIdentifier.Length;

                    try
                    {
                        // With a constrained size the parameter is declared with BucketSize,
                        // otherwise with type only. Either way its value is the identifier
                        // converted by VCF.F, so "42" with an Int type becomes the int 42.
                        if (provider.IsBucketConstrained)
                        {
                            System.Data.SqlClient.SqlParameter parm = command.Parameters.Add(provider.BucketName,
                                provider.BucketType, provider.BucketSize);

                            command.Parameters[provider.BucketName].SqlValue = new VCF(provider.BucketType, documentIdentifier).F();
                        }
                        else
                        {
                            System.Data.SqlClient.SqlParameter parm = command.Parameters.Add(provider.BucketName,
                                 provider.BucketType);

                            command.Parameters[provider.BucketName].SqlValue = new VCF(provider.BucketType, documentIdentifier).F();
                        }

                    }
                    catch (Exception e)
                    {
                        // A failed declaration or conversion, such as a non-numeric identifier
                        // with an Int type, becomes InvalidDataException. The handler at the end
                        // of E then rethrows it as InvalidOperationException.
                        string message = string.Format(CultureInfo.InvariantCulture, "The DocumentIdentifierParameterName '" + provider.BucketName + "' was not declared with a valid type; please correct your configuration" + e.Message);
                        throw new InvalidDataException(message);
                    }


                    // The reader is closed on every path, so the shared connection takes the
                    // next command.
                    SqlDataReader reader = command.ExecuteReader();
                    string imageOut = string.Empty;
                    // The stream is created before rows are checked, so a missing row or a NULL
                    // value gives an empty stream at position zero; null comes back only when the
                    // connection is null.
                    ms = new System.IO.MemoryStream();

                    using (reader)
                    if (reader.HasRows)
                    {

                        // Only the first row is read; any further rows are ignored.
                        reader.Read();
                        // A database NULL in the PrimaryKeyColumn leads to the empty-stream
                        // branch; otherwise the value in column 0 is converted to text.
                        imageOut = reader.IsDBNull(reader.GetOrdinal(provider.PrimaryKeyColumn)) ? null : reader[0].ToString();
                        if (imageOut != null)
                        {
                            // The value is stored as its UTF-8 bytes, so the text "abc" becomes
                            // the three bytes 0x61 0x62 0x63 and the caller reads back the string
                            // form.
                            byte[] bytes = Encoding.UTF8.GetBytes(imageOut);
                            ms.Write(bytes, 0, bytes.Length);

                            // get the stream back to position 0
                            var position = ms.Seek(0, SeekOrigin.Begin);
                            reader.Close();
                            return ms;

                        }
                        else
                        {
                            ms.Write(new byte[] { }, 0, 0);
                            ms.Flush();
                            var position = ms.Seek(0, SeekOrigin.Begin);

                            return ms;
                        }
                    }
                    else
                    {
                        // An identifier with no row is not an error here: the caller gets a stream
                        // of length 0.
                        ms.Write(new byte[] { }, 0, 0);

                        // get the stream back to position 0
                        ms.Flush();
                        var position = ms.Seek(0, SeekOrigin.Begin);
                        return ms;
                    }
                }
                catch (Exception e)
                {

                    // Every failure, including the parameter error above and SQL errors from
                    // ExecuteReader, leaves E as InvalidOperationException whose message names the
                    // BucketName parameter.
                    string message = string.Format(CultureInfo.InvariantCulture, "Error occurred opening file data output stream for column: '" + provider.BucketName + "'." + " error:" + e.Message);
                    throw new InvalidOperationException(message);
                }

            }
            else
            {
                return ms;
            }
        }

        /// <summary>
        /// Writes the image data held by the stream to the store as a string.
        /// </summary>
        /// <param name="stream">The stream holding the image data.</param>
        internal void F(Stream stream)
        {
            // As in E, a null connection makes this a silent no-op, and the stream is not read.
            if (connection == null)
            {
                return;
            }
            try
            {
                SqlCommand command = connection.CreateCommand();

                // Unlike E, F uses CatalogBucketType to choose between stored procedure (2) and
                // text (any other value).
                if (provider.CatalogBucketType == 2)
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                }
                else
                {
                    command.CommandType = System.Data.CommandType.Text;
                }
                // The statement receives two parameters: the identifier, and the image text under
                // the name given by InsertCatalogCommandName.
                command.CommandText = provider.DeleteCatalogCmdText;
                int docIdSize = documentIdentifier.Length;
                // The stream is rewound and decoded as text; ReadStreamAsString disposes its
                // reader, which closes the caller's stream, so the stream cannot be used after
                // this call.
                string imageIn = ReadStreamAsString(stream);
                if (string.IsNullOrEmpty(imageIn))
                {
                    imageIn = string.Empty;
                }

                SqlParameter paramDocId = null;
                try
                {
                    SqlParameter imgData;
                    // With a constrained size the identifier is typed and converted through VCF.
                    // Otherwise the SqlParameter(name, value) constructor infers the SQL type from
                    // the raw identifier string.
                    if (provider.IsBucketConstrained)
                    {
                        paramDocId = new SqlParameter(provider.BucketName, provider.BucketType, provider.BucketSize);
                        command.Parameters.Add(paramDocId);
                        command.Parameters[provider.BucketName].SqlValue = new VCF(provider.BucketType, documentIdentifier).F();

                    }
                    else
                    {
                        paramDocId = new SqlParameter(provider.BucketName, documentIdentifier);
                        command.Parameters.Add(paramDocId);
                    }
                    // attach the image data param
                    imgData = new SqlParameter(provider.InsertCatalogCommandName, imageIn);
                    command.Parameters.Add(imgData);
                }
                catch (Exception e)
                {
                    string message = string.Format(CultureInfo.InvariantCulture, "The File parameter name '" + provider.BucketName + "' was not declared with a valid type; please correct your configuration; error:" + e.Message);
                    throw new InvalidDataException(message);

                }

                int rowsAffected = command.ExecuteNonQuery();

            }
            catch (Exception e)
            {

                // Parameter errors and execution errors both leave F as InvalidDataException, with
                // a parameter error's message nested inside this one.
                string message = string.Format(CultureInfo.InvariantCulture, "Error occurred writing binary object as string for column: '" + provider.BucketName + "'." + " error: " + e.Message);
                throw new InvalidDataException(message);
            }
        }

        #endregion

        #region document data

        /// <summary>
        /// Returns a C# Stream for reading. 
        /// Obtains the docData entry for the file. If not found, it means no annotations defined, and just returns a null Stream. 
        /// </summary>
        /// <returns>The novel Stream object or null.</returns>
        internal Stream G()
        {
            // Null is also the result when no row matches or when any error occurs, because the
            // handler at the end of G does not rethrow.
            if (connection == null)
            {
                return null;
            }

            MemoryStream ms = null;

            if (connection != null)
            {
                // create a SqlCommand for retrieving the data

                try
                {

                    SqlCommand command = connection.CreateCommand();
                    // A SelectType of 2 runs the command as a stored procedure; any other value
                    // runs it as text.
                    if (provider.SelectType == 2)
                    {
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                    }
                    else
                    {
                        command.CommandType = System.Data.CommandType.Text;
                    }
                    command.CommandText = provider.SelectCommandText; //Setup so this just gets the annotations

                    int docIdSize = documentIdentifier.Length;
                    // Same binding as in E, but here a conversion error is caught by the final
                    // handler of G and produces a null result instead of a thrown exception.
                    try
                    {
                        if (provider.IsBucketConstrained)
                        {
                            System.Data.SqlClient.SqlParameter parm = command.Parameters.Add(provider.BucketName,
                                provider.BucketType, provider.BucketSize);
                            command.Parameters[provider.BucketName].SqlValue = new VCF(provider.BucketType, documentIdentifier).F();

                        }
                        else
                        {
                            System.Data.SqlClient.SqlParameter parm = command.Parameters.Add(provider.BucketName,
                                provider.BucketType);
                            command.Parameters[provider.BucketName].SqlValue = new VCF(provider.BucketType, documentIdentifier).F();

                        }

                    }
                    catch (Exception e)
                    {
                        string message = string.Format(CultureInfo.InvariantCulture, "The DocumentIdentifierParameterName '" + provider.BucketName + "' was not declared with a valid type; please correct your configuration" + e.Message);
                        throw new InvalidDataException(message);
                    }


                    SqlDataReader reader = command.ExecuteReader();
                    string imageOut = string.Empty;

                    using (reader)
                    if (reader.HasRows)
                    {
                        // The cache object receives the bytes that are inserted into the ASP.NET
                        // cache under documentIdentifier.
                        JCF cache = new JCF();

                        // HasRows was already checked, so this Read positions on an existing first
                        // row.
                        bool readFromDatabase = reader.Read();

                        // In database mode the bytes of ImageColumnName are returned directly; in
                        // file mode the column is treated as a relative path and the file is read
                        // from ImageDirectory.
                        if (provider.IsImageStoredInDatabase)
                        {
                            // The "as" cast yields null for a NULL or non-binary value, and new
                            // MemoryStream(null) then throws, which the final handler turns into a
                            // null result.
                            cache.B = reader.GetValue(reader.GetOrdinal(provider.ImageColumnName)) as byte[];
                            ms = new MemoryStream(cache.B);
                            // Caching happens only inside a web request with caching enabled.
                            if (HttpContext.Current != null && provider.IsCachingEnabled)
                            {
                                // With SQL auto-update active, the entry depends on a
                                // SqlCacheDependency built on this command, so a change to the
                                // queried data evicts it. Only arrays no longer than
                                // CatalogBucketMaxSize are cached; with a maximum of 1048576, a 2
                                // MB array is returned but not cached.
                                if (provider.IsSqlAutoUpdateActive)
                                {
                                    if (HttpContext.Current != null)
                                    {
                                        if (cache.B.LongLength <= provider.CatalogBucketMaxSize)
                                        {
                                            SqlCacheDependency dependency = new SqlCacheDependency(command);
                                            // Sliding expiration of CatalogCacheTime minutes: a
                                            // value of 20 evicts the entry after 20 minutes
                                            // without access, and NoAbsoluteExpiration sets no
                                            // fixed deadline.
                                            HttpContext.Current.Cache.Insert(
                                              documentIdentifier,
                                              cache,
                                              dependency,
                                              System.Web.Caching.Cache.NoAbsoluteExpiration,
                                              TimeSpan.FromMinutes(provider.CatalogCacheTime));
                                        }
                                    }
                                }
                                else
                                {
                                    // Without auto-update the entry has no dependency and no size
                                    // limit, so arrays of any length are cached.
                                    HttpContext.Current.Cache.Insert(
                                         documentIdentifier,
                                         cache,
                                         null,
                                         System.Web.Caching.Cache.NoAbsoluteExpiration,
                                         TimeSpan.FromMinutes(provider.CatalogCacheTime));
                                }
                            }

                        }
                        else
                        {
                            Stream s = null;
                            string path = string.Empty;
                            imageOut = reader.IsDBNull(reader.GetOrdinal(provider.ImageColumnName)) ? null : reader[0].ToString();
                            // Formatting with "{0}" turns null into an empty string, so a NULL
                            // column reaches the empty-path branch below.
                            path = string.Format(CultureInfo.InvariantCulture, "{0}",
                                          imageOut); // just concatenate the path needed for the file
                            if (!string.IsNullOrEmpty(path))
                            {
                                // The file is opened relative to ImageDirectory, with this
                                // instance's readOnly flag.
                                FileArtDocumentWriter filedata = new FileArtDocumentWriter(path, this.readOnly, provider.ImageDirectory, null);
                                s = filedata.ReadStream();
                                if (HttpContext.Current != null && provider.IsCachingEnabled)
                                {
                                    // Only files no longer than CatalogBucketMaxSize are copied
                                    // into the cache, and the copy is followed by a rewind so the
                                    // caller still reads from the start.
                                    if (s.Length <= provider.CatalogBucketMaxSize)
                                    {
                                        cache.B = new byte[s.Length];
                                        s.Read(cache.B, 0, Convert.ToInt32(s.Length));
                                        s.Seek(0L, SeekOrigin.Begin);
                                        HttpContext.Current.Cache.Insert(
                                         documentIdentifier,
                                         cache,
                                         null,
                                         System.Web.Caching.Cache.NoAbsoluteExpiration,
                                         TimeSpan.FromMinutes(provider.CatalogCacheTime));
                                    }
                                }
                            }
                            else
                            {
                                // With an empty path, s stays null and the error code and
                                // EmptyImagePath text are passed to ADF.D().F.
                                int simpleException = (int)Evaluate.SimpleException;
                                string EmitErrorLog = string.Format(CultureInfo.InvariantCulture, Strings.EmptyImagePath);
                                ADF.D().F(simpleException, EmitErrorLog);
                            }

                            // File mode returns here with the file stream or null; database mode
                            // instead leaves the using block and returns ms at the end.
                            return s;
                        }

                    }
                    else
                    {
                        // A missing identifier raises no exception: the Information code and the
                        // identifier text go to ADF.D().F, and G returns null.
                        int index = (int)Evaluate.Information;
                        string EmitInformation = string.Format(CultureInfo.InvariantCulture, Strings.DocumentIDNotFound + documentIdentifier);
                        ADF.D().F(index, EmitInformation);
                    }

                }
                catch (Exception e)
                {
                    // Each exception inside G ends here and is not rethrown, so G returns ms: null
                    // unless the database branch had already built it.
                    string ex = e.Message;
                    int simpleException = (int)Evaluate.Information;
                    string EmitErrorLog = string.Format(CultureInfo.InvariantCulture, Strings.SqlImageDataProviderOperation + ex);
                    ADF.D().F(simpleException, EmitErrorLog);
                }

            }

            return ms;
        }


        /// <summary>
        /// Writes the annotations document data to the store..
        /// </summary>
        /// <param name="stream">The file stream.</param>
        internal void I(Stream stream)
        {
            // As in the other data methods, a null connection makes this a no-op, and the stream
            // is left untouched.
            if (connection == null)
            {
                return;
            }
            try
            {
                SqlCommand command = connection.CreateCommand();

                if (provider.SelectType == 2)
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                }
                else
                {
                    command.CommandType = System.Data.CommandType.Text;
                }
                // The data parameter bound below holds bytes in database mode and the identifier
                // itself, as a path, in file mode.
                command.CommandText = provider.InsertCatalogCommandText; //Setup so this just gets the annotations
                int docIdSize = documentIdentifier.Length;
                try
                {
                    if (provider.IsBucketConstrained)
                    {
                        SqlParameter paramDocIdAn = new SqlParameter(provider.BucketName, provider.BucketType, provider.BucketSize);
                        command.Parameters.Add(paramDocIdAn);
                        command.Parameters[provider.BucketName].SqlValue = new VCF(provider.BucketType, documentIdentifier).F();

                    }
                    else
                    {
                        SqlParameter paramDocIdAn = new SqlParameter(provider.BucketName, documentIdentifier);
                        command.Parameters.Add(paramDocIdAn);
                    }

                    // attach the AN data param
                    if (provider.IsImageStoredInDatabase)
                    {


                        // The whole stream is rewound and copied into an array; ReadStreamAsBytes
                        // disposes its reader, which closes the caller's stream.
                        byte[] an = ReadStreamAsBytes(stream);

                        SqlParameter imgData = new SqlParameter(provider.InsertCatalogCommandName,
                            an); //image is Name of Column created from a Command
                        command.Parameters.Add(imgData);
                    }
                    else
                    {
                        // create the corresponding file
                        if (!IsContainedRelativePath(documentIdentifier))
                        {
                            // Identifiers that are empty, rooted or contain a ".." segment are
                            // rejected before any file is written: "docs/a.xml" passes, while
                            // "../a.xml" throws. The handler below rewraps this exception.
                            throw new InvalidDataException("The document identifier does not denote a file inside the annotations folder.");
                        }
                        // The file is saved before the row is inserted, so it already exists on
                        // disk if ExecuteNonQuery then fails.
                        FileArtDocumentWriter file = new FileArtDocumentWriter(documentIdentifier, this.readOnly, provider.ImageDirectory, null);
                        file.SaveStream(stream);
                        // In file mode the column stores the identifier itself as the path, which
                        // the read later passes back to the file writer.
                        SqlParameter imgData = new SqlParameter(provider.InsertCatalogCommandName,
                             documentIdentifier); //image is Name of Column created from a Command
                        command.Parameters.Add(imgData);

                    }

                }
                catch (Exception e)
                {
                    string message = string.Format(CultureInfo.InvariantCulture, "The AN parameter name '" + provider.BucketName + "' was not declared with a valid type; please correct your configuration; error:" + e.Message);
                    throw new InvalidDataException(message);

                }
                // Runs only after both parameters are bound; the affected-row count is not used
                // afterwards.
                int rowsAffected = command.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error occurred writing annotations file as binary for column: '" + provider.BucketName + "'." + " error: " + e.Message);
                throw new InvalidDataException(message);
            }

        }

        #endregion

        #region dispose


        /// <summary>
        /// Control call on the object when disposed; resets the read-only flag.
        /// </summary>
        internal void J()
        {
            // Clears only the read-only flag; the connection stays open for its owner.
            this.readOnly = false;
        }

        /// <summary>
        /// Called when the data connection is closed; resets the read-only flag.
        /// </summary>
        internal void K()
        {
            // Same effect as J, so calling either one after the other changes nothing.
            this.readOnly = false;
        }


        #endregion

        #region private methods

        /// <summary>
        /// Determines whether a path is relative and does not climb above the folder it is resolved against.
        /// </summary>
        /// <param name="relativePath">The path to examine.</param>
        /// <returns>true if the path stays below its base folder; otherwise false.</returns>
        private static bool IsContainedRelativePath(string relativePath)
        {
            // Null, empty and rooted paths such as "/a" or "C:\a" are rejected at once.
            if (string.IsNullOrEmpty(relativePath) || Path.IsPathRooted(relativePath))
            {
                return false;
            }
            // Splitting on both separators catches "a/../b" and "a\..\b", and Trim makes " .. "
            // count too. "x/y.xml" yields the segments x and y.xml, neither of them "..", so it
            // returns true.
            return !relativePath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                .Any(segment => segment.Trim() == "..");
        }

        /// <summary>
        /// Captures the data associated with an annotations document, as a string.
        /// </summary>
        /// <param name="stream">The stream object.</param>
        /// <returns>The annotations document data.</returns>
        private string ReadStreamAsString(Stream stream)
        {
            string imageIn = string.Empty;
            // The stream must be seekable; rewinding means earlier reads by the caller do not cut
            // off the start of the text.
            stream.Seek(0, SeekOrigin.Begin);
            StreamReader reader = new StreamReader(stream);
            // Disposing the reader also closes the stream that was passed in.
            using (reader)
            {
                imageIn = reader.ReadToEnd();
            }
            return imageIn;
        }

        /// <summary>
        /// Captures the data associated with a document annotations, as a byte array.
        /// </summary>
        /// <param name="stream">The stream reference.</param>
        /// <returns>The byte array of the document's annotations.</returns>
        private byte[] ReadStreamAsBytes(Stream stream)
        {
            byte[] imageIn = null;
            stream.Seek(0, SeekOrigin.Begin);
            BinaryReader br = new BinaryReader(stream);

            using (br)
            {
                // Reads Length bytes from position zero, so a 10-byte stream gives a 10-byte
                // array; disposing the reader closes the caller's stream.
                imageIn = br.ReadBytes((int)stream.Length);
            }
            return imageIn;
        }
        #endregion

        #endregion
    }
}
