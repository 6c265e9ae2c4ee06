namespace ImageGear.Web.DataProviders
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.IO;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Configuration;
    using A;

    /// <summary>
    /// Implements a provider class that retrieves images stored as VarBinary data in MS SQL Server database.
    /// This encapsulates all the specifics of Microsoft SQL data access within provider class.
    /// The database should already exist on the server. Although no specific requirements are placed
    /// on the schema of the database, it is recommended that you use the sample ImageDB.mdf MSSQL Server
    /// database that ships with ImageGear Professional.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SqlImageDataProvider : ImageDataProvider
    {
        #region Member variables

        private int size;

        private bool isSizeConstrained;

        private int writeSize;

        private bool isWriteSizeConstrained;

        private bool isDataVarBinaryCached;

        private bool isCatalogUpdated;

        private bool isSqlAutoUpdateActive;

        private bool isCachingEnabled;

        /// <summary>
        /// This matches the default provider name in ImageDataProviderConfiguration.
        /// </summary>
        private string name = "SqlImageProvider";

        private int catalogViewNameColumnType = 1;

        private string constraint = string.Empty;

        /// <summary>
        /// Udt serves only as the "not set" marker. The lookup in Initialize replaces it when a
        /// type name matches.
        /// </summary>
        private SqlDbType dataVarBinarySqlDbType = SqlDbType.Udt;

        private string connectionName = string.Empty;

        private string primaryKeyName = string.Empty;

        private string primaryKeyNameColumn = string.Empty;

        private string primaryKeyColumn = string.Empty;

        private string catalogViewNameColumn = string.Empty;

        private string catalogViewName = string.Empty;

        private string selectCommandText = string.Empty;

        private int selectCommandType = 1;

        private string catalogConnectionName = string.Empty;

        private string catalogConnectionString = string.Empty;

        private string catalogPrimaryKeyColumn = string.Empty;

        private int catalogPrimaryKeyColumnType = 1;

        private string insertCatalogCmdName = string.Empty;

        private SqlDbType dataVarBinaryWriteSqlDbType = SqlDbType.Udt;

        private string insertCatalogCmdText = string.Empty;

        private string catalogPrimaryKeyType = string.Empty;

        private int catalogPrimaryKeyTypeId = 1;

        private string deleteCatalogCmdText = string.Empty;

        /// <summary>
        /// This is in bytes, 512 KB, and Initialize always overwrites it.
        /// </summary>
        private long maxCachedImageSize = 524288L;

        /// <summary>
        /// This is in minutes, used as a sliding expiration for cache entries.
        /// </summary>
        private int cacheTime = 5;

        private ImagingLog logger = ImagingLog.GetInstance();

        private bool isImageStoredInDatabase = true;

        private string imageDirectory = string.Empty;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlImageDataProvider"/> class.
        /// Default constructor.
        /// </summary>
        public SqlImageDataProvider()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the provider.
        /// </summary>
        /// <returns>a string that represents the name of the provider</returns>
        public override string Name
        {
            get
            {
              return name;
            }
        }
        /// <summary>
        /// Gets the description of the provider.
        /// </summary>
        /// <returns>A string that represents the description of the provider</returns>
        public override string Description
        {
            get
            {
                return "This ImageDataProvider stores image data inside a Microsoft SQL Server database server database.";
            }
        }

        /// <summary>
        /// Gets the name of the image column.
        /// </summary>
        /// <value>
        /// The name of the image column.
        /// </value>
        internal string ImageColumnName
        {
            get
            {
                return catalogViewName;
            }
        }

        /// <summary>
        /// Gets the name of the bucket column.
        /// </summary>
        /// <value>
        /// The name of the bucket column.
        /// </value>
        internal string BucketColumnName
        {
            get
            {
                return selectCommandText;
            }
        }

        /// <summary>
        /// Gets the name of the bucket.
        /// </summary>
        /// <value>
        /// The name of the bucket.
        /// </value>
        internal string BucketName
        {
            get
            {
                return this.constraint;
            }
        }

        /// <summary>
        /// Gets the size of the bucket.
        /// </summary>
        /// <value>
        /// The size of the bucket.
        /// </value>
        internal int BucketSize
        {
            get
            {
                return this.size;
            }
        }

        /// <summary>
        /// Gets the type of the bucket.
        /// </summary>
        /// <value>
        /// The type of the bucket.
        /// </value>
        internal SqlDbType BucketType
        {
            get
            {
                return this.dataVarBinarySqlDbType;
            }
        }

        /// <summary>
        /// Gets the name of the connection.
        /// </summary>
        /// <value>
        /// The name of the connection.
        /// </value>
        internal string ConnectionName
        {
            get
            {
                return connectionName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is bucket constrained.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is bucket constrained; otherwise, <c>false</c>.
        /// </value>
        internal bool IsBucketConstrained
        {
            get
            {
                return isSizeConstrained;
            }
        }

        /// <summary>
        /// Gets the name of the select command.
        /// </summary>
        /// <value>
        /// The name of the select command.
        /// </value>
        internal string SelectCommandName
        {
            get
            {
                return connectionName;
            }
        }

        /// <summary>
        /// Gets the select command text.
        /// </summary>
        /// <value>
        /// The select command text.
        /// </value>
        internal string SelectCommandText
        {
            get
            {
                return primaryKeyName;
            }
        }

        /// <summary>
        /// Gets the name of the primary key name column.
        /// </summary>
        /// <value>
        /// The name of the primary key name column.
        /// </value>
        internal string PrimaryKeyNameColumn
        {
            get
            {
                return this.primaryKeyNameColumn;
            }
        }

        /// <summary>
        /// Gets the type of the select.
        /// </summary>
        /// <value>
        /// The type of the select.
        /// </value>
        internal int SelectType
        {
            get
            {
                return this.selectCommandType;
            }
        }

        /// <summary>
        /// Gets the name of the primary key column.
        /// </summary>
        /// <value>
        /// The name of the primary key column.
        /// </value>
        internal string PrimaryKeyColumn
        {
            get
            {
                return this.primaryKeyColumn;
            }
        }

        /// <summary>
        /// Gets the catalog name of the image column.
        /// </summary>
        /// <value>
        /// The catalog name of the image column.
        /// </value>
        internal string CatalogImageColumnName
        {
            get
            {
                return this.catalogViewNameColumn;
            }
        }

        /// <summary>
        /// Gets the type of the catalog image column.
        /// </summary>
        /// <value>
        /// The type of the catalog image column.
        /// </value>
        internal int CatalogImageColumnType
        {
            get
            {
                return this.catalogViewNameColumnType;
            }
        }

        /// <summary>
        /// Gets the catalog connection.
        /// </summary>
        /// <value>
        /// The catalog connection.
        /// </value>
        internal string CatalogConnection
        {
            get
            {
                return this.catalogConnectionName;
            }
        }

        /// <summary>
        /// Gets the catalog connection string.
        /// </summary>
        /// <value>
        /// The catalog connection string.
        /// </value>
        internal string CatalogConnectionString
        {
            get
            {
                return this.catalogConnectionString;
            }
        }

        /// <summary>
        /// Gets the catalog bucket name.
        /// </summary>
        /// <value>
        /// The catalog bucket name.
        /// </value>
        internal string CatalogBucketColumnName
        {
            get
            {
                return this.catalogPrimaryKeyColumn;
            }
        }

        /// <summary>
        /// Gets the catalog bucket identifier.
        /// </summary>
        /// <value>
        /// The catalog bucket identifier.
        /// </value>
        internal int CatalogBucketType
        {
            get
            {
                return this.catalogPrimaryKeyColumnType;
            }
        }

        /// <summary>
        /// Gets the name of the insert catalog command.
        /// </summary>
        /// <value>
        /// The name of the insert catalog command.
        /// </value>
        internal string InsertCatalogCommandName
        {
            get
            {
                return insertCatalogCmdName;
            }
        }

        /// <summary>
        /// Gets the delete catalog cmd text.
        /// </summary>
        /// <value>
        /// The delete catalog cmd text.
        /// </value>
        internal string DeleteCatalogCmdText
        {
            get
            {
                return deleteCatalogCmdText;
            }
        }

        /// <summary>
        /// Gets the type of the bucket used when writing.
        /// </summary>
        /// <value>
        /// The type of the bucket used when writing.
        /// </value>
        internal SqlDbType WriteBucketType
        {
            get
            {
                return this.dataVarBinaryWriteSqlDbType;
            }
        }

        /// <summary>
        /// Gets the insert catalog command text.
        /// </summary>
        /// <value>
        /// The insert catalog command text.
        /// </value>
        internal string InsertCatalogCommandText
        {
            get
            {
                return insertCatalogCmdText;
            }
        }

        /// <summary>
        /// Gets the catalog primary key type.
        /// </summary>
        /// <value>
        /// The catalog primary key type.
        /// </value>
        internal string CatalogPrimaryKeyType
        {
            get
            {
                return this.catalogPrimaryKeyType;
            }
        }

        /// <summary>
        /// Gets the catalog primary key type identifier.
        /// </summary>
        /// <value>
        /// The catalog primary key type identifier.
        /// </value>
        internal int CatalogPrimaryKeyTypeId
        {
            get
            {
                return this.catalogPrimaryKeyTypeId;
            }
        }

        /// <summary>
        /// Gets a value indicating whether writes are bucket constrained.
        /// </summary>
        /// <value>
        /// <c>true</c> if writes are bucket constrained; otherwise, <c>false</c>.
        /// </value>
        internal bool IsWriteBucketConstrained
        {
            get
            {
                return this.isWriteSizeConstrained;
            }
        }

        /// <summary>
        /// Gets the size of the bucket used when writing.
        /// </summary>
        /// <value>
        /// The size of the bucket used when writing.
        /// </value>
        internal int WriteBucketSize
        {
            get
            {
                return this.writeSize;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is data var binary cached.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is data var binary cached; otherwise, <c>false</c>.
        /// </value>
        internal bool IsDataVarBinaryCached
        {
            get
            {
                return this.isDataVarBinaryCached;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [catalog updated].
        /// </summary>
        /// <value>
        /// <c>true</c> if [catalog updated]; otherwise, <c>false</c>.
        /// </value>
        internal bool CatalogUpdated
        {
            get
            {
                return isCatalogUpdated;
            }
        }

        /// <summary>
        /// Gets a value indicating whether SQL change notifications are active.
        /// </summary>
        /// <value>
        /// <c>true</c> if SQL change notifications are active; otherwise, <c>false</c>.
        /// </value>
        internal bool IsSqlAutoUpdateActive
        {
            get
            {
                return isSqlAutoUpdateActive;
            }
        }

        /// <summary>
        /// Gets the maximum size of the catalog bucket.
        /// </summary>
        /// <value>
        /// The maximum size of the catalog bucket.
        /// </value>
        internal long CatalogBucketMaxSize
        {
            get
            {
                return maxCachedImageSize;
            }
        }

        /// <summary>
        /// Gets the catalog cache time.
        /// </summary>
        /// <value>
        /// The catalog cache time.
        /// </value>
        internal int CatalogCacheTime
        {
            get
            {
                return cacheTime;
            }
        }

        /// <summary>
        /// Gets a value indicating whether caching is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if caching is enabled; otherwise, <c>false</c>.
        /// </value>
        internal bool IsCachingEnabled
        {
            get
            {
                return isCachingEnabled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the image data is stored in the database.
        /// </summary>
        /// <value>
        /// <c>true</c> if the image data is stored in the database; otherwise, <c>false</c>.
        /// </value>
        internal bool IsImageStoredInDatabase
        {
            get
            {
                return isImageStoredInDatabase;
            }
        }

        /// <summary>
        /// Gets the directory that holds the image files.
        /// </summary>
        /// <value>
        /// The directory that holds the image files.
        /// </value>
        internal string ImageDirectory
        {
            get
            {
                return imageDirectory;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initializes the provider.
        /// </summary>
        /// <param name="name">The friendly name of the provider.</param>
        /// <param name="config">A collection of the name/value pairs representing the provider-specific attributes specified in the configuration for this provider.</param>
        /// <exception cref="T:System.ArgumentNullException">
        ///   The name of the provider is null.
        /// </exception>
        /// <exception cref="T:System.ArgumentException">
        ///   The name of the provider has a length of zero.
        /// </exception>
        /// <exception cref="T:System.InvalidOperationException">
        ///   An attempt is made to call
        ///   <see cref="M:System.Configuration.Provider.ProviderBase.Initialize(System.String,System.Collections.Specialized.NameValueCollection)"/> 
        ///   on a provider after the provider has already been initialized.
        /// </exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Initialize(string name, NameValueCollection config)
        {
            // call base class initalize
            base.Initialize(name, config);

            // image data provider
            // default connection name to create connections for reading
            this.connectionName = config["connectionName"];
            // A connection name is required for reads, and it is also the fallback for the write
            // connection.
            if (string.IsNullOrEmpty(this.connectionName))
            {
                var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] connectionName not specified.");
                this.logger.LogError(2, msg);
                throw new ConfigurationErrorsException(msg);
            }

            // select command used when reading
            this.primaryKeyName = config["primaryKeyName"];
            if (string.IsNullOrEmpty(this.primaryKeyName))
            {
                string msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] primaryKeyName not specified.");
                this.logger.LogError(-2, msg);
                throw new ConfigurationErrorsException(msg);
            }

            // optional primary key column
            this.primaryKeyColumn = config["catalogViewQueryTimeout"];
            // This is optional. When absent, only a message is logged, and the check below uses
            // emptiness to decide whether catalogViewNameColumn must be given.
            if (string.IsNullOrEmpty(this.primaryKeyColumn))
            {
                var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] size not specified or zero. Using query timeout of 30 seconds.");
                this.logger.LogError(9, msg);
            }

            // parameter name for the document identifier
            this.constraint = config["constraint"];
            // This is the name of the SQL parameter that carries the document identifier. Without
            // it no query can be bound, so it is required.
            if (string.IsNullOrEmpty(this.constraint))
            {
                string msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] constraint not specified.");
                this.logger.LogError(2, msg);
                throw new ConfigurationErrorsException(msg);
            }

            // primary key name column, defaults to ImageName
            this.primaryKeyNameColumn = config["primaryKeyNameColumn"];
            if (string.IsNullOrEmpty(this.primaryKeyNameColumn))
            {
                var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] primaryKeyNameColumn not specified. Assuming primary key column name of ImageName.");
                this.logger.LogError(8, msg);
                this.primaryKeyNameColumn = "ImageName";
            }

            // catalog view name column, defaults to ImageName
            this.catalogViewNameColumn = config["catalogViewNameColumn"];
            if (string.IsNullOrEmpty(this.catalogViewNameColumn))
            {
                var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] catalogViewNameColumn not specified. Assuming primary key column name of ImageBytes.");
                this.logger.LogError(8, msg);
                this.catalogViewNameColumn = "ImageName";
            }

            // resolve the column types
            if (this.primaryKeyNameColumn.Trim().Equals("ImageName"))
            {
                this.selectCommandType = 1;
            }
            else if (this.primaryKeyNameColumn.Trim().Equals("ImageBytes"))
            {
                this.selectCommandType = 2;
            }
            else
            {
                // An unknown column name is not an error: it falls back to "ImageName" and
                // plain-text selects.
                var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] Invalid primaryKeyNameColumn specified=" + "ImageName" + " . Assuming primary key column name of ImageName.");
                this.logger.LogError(8, msg);
                this.selectCommandType = 1;
                this.primaryKeyNameColumn = "ImageName";
            }

            if (this.catalogViewNameColumn.Trim().Equals("ImageName"))
            {
                this.catalogViewNameColumnType = 1;
            }
            else if (this.catalogViewNameColumn.Trim().Equals("ImageBytes"))
            {
                this.catalogViewNameColumnType = 2;
            }
            else
            {
                // An unknown catalog column name falls back to "ImageName" with type 1.
                var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] Invalid catalogViewNameColumn specified=" + "ImageBytes" + " . Assuming primary key column name of ImageName.");
                this.logger.LogError(8, msg);
                this.catalogViewNameColumnType = 1;
                this.catalogViewNameColumn = "ImageName";
            }

            // catalog view name
            this.catalogViewName = config["catalogViewName"];
            // This value is the name of the column read from the result row, so it is required.
            if (string.IsNullOrEmpty(this.catalogViewName))
            {
                string msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] catalogViewName not specified.");
                this.logger.LogError(2, msg);
                throw new ConfigurationErrorsException(msg);
            }

            // shared select command text
            this.selectCommandText = config["catalogViewNameColumn"];
            if (string.IsNullOrEmpty(this.selectCommandText))
            {
                var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] catalogViewNameColumn not specified.");
                this.logger.LogError(9, msg);
                // The same key is read for catalogViewNameColumn above. Empty here means the key
                // is absent, even though that field has already been given a default.
                if (!string.IsNullOrEmpty(this.primaryKeyColumn))
                {
                    throw new ConfigurationErrorsException("catalogViewNameColumn is required if primaryKeyColumn attribute is used");
                }
            }

            // optional size constraint for the document identifier
            if (!string.IsNullOrEmpty(config["connectionCacheTime"]))
            {
                // A value that is not a number throws FormatException here, uncaught, so
                // Initialize fails.
                this.size = System.Convert.ToInt32(
                    config["connectionCacheTime"], CultureInfo.InvariantCulture);
                this.isSizeConstrained = true;
            }

            // optional type specifier for document identifiers
            if (this.isSizeConstrained)
            {
                // optional data type can be specified
                if (!string.IsNullOrEmpty(config["databaseQueryTimeout"]))
                {
                    var typerep = config["databaseQueryTimeout"];
                    var typeSet = false;
                    var sqlDbType = SqlDbType.Udt;
                    // A name matches only if it is a substring of an enum name and then equal to
                    // it with case counted. For example, "VarBinary" matches, while "varbinary" is
                    // rejected and the exception below stops initialization.
                    foreach (SqlDbType tType in Enum.GetValues(typeof(SqlDbType)))
                    {
                        if (tType.ToString().IndexOf(typerep, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            var typeStr = tType.ToString();
                            if (typeStr.Equals(typerep))
                            {
                                sqlDbType = tType;
                                typeSet = true;
                                break;
                            }
                        }
                    }

                    if (typeSet)
                    {
                        this.dataVarBinarySqlDbType = sqlDbType;
                    }
                    else
                    {
                        // The flag is cleared before throwing, but the throw still aborts
                        // initialization.
                        this.isSizeConstrained = false;
                        var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] unknown data type specified - assuming string");
                        this.logger.LogError(8, msg);
                        throw new ConfigurationErrorsException(msg);
                    }
                }
                else
                {
                    // A size with no type name turns the constraint off, and reads then pass the
                    // identifier with an inferred type.
                    this.isSizeConstrained = false;
                }
            }

            // caching settings
            var temp = config["queryTimeout"];
            // A missing value or one that is not a boolean leaves caching off, and no error is
            // raised.
            if (string.IsNullOrEmpty(temp))
            {
                this.isCachingEnabled = false;
            }
            else
            {
                try
                {
                    this.isCachingEnabled = System.Convert.ToBoolean(temp, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    this.isCachingEnabled = false;
                }
            }

            // Binary caching also needs a true boolean here. A bad value is treated as false.
            var tempUseCachingInd = config["connectionTimeout"];
            if (string.IsNullOrEmpty(tempUseCachingInd))
            {
                this.isDataVarBinaryCached = false;
            }
            else
            {
                try
                {
                    this.isDataVarBinaryCached = Convert.ToBoolean(tempUseCachingInd, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    this.isDataVarBinaryCached = false;
                }
            }

            // Auto update settings
            var tempAutoUpdateIndicator = config["catalogConnectionTimeout"];
            // An empty value clears isDataVarBinaryCached rather than isCatalogUpdated. This key
            // must therefore be set for binary caching to stay on at all.
            if (string.IsNullOrEmpty(tempAutoUpdateIndicator))
            {
                this.isDataVarBinaryCached = false;
            }
            else
            {
                try
                {
                    this.isCatalogUpdated = Convert.ToBoolean(tempAutoUpdateIndicator, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    this.isCatalogUpdated = false;
                }
            }

            // Start up caching for SQL tracking if requested
            if (this.isCachingEnabled && this.isDataVarBinaryCached && this.isCatalogUpdated)
            {
                try
                {
                    if (!string.IsNullOrEmpty(this.connectionName))
                    {
                        SqlDependency.Start(WebConfigurationManager.ConnectionStrings[this.connectionName].ConnectionString);
                        this.isSqlAutoUpdateActive = true;
                    }
                    else
                    {
                        this.isDataVarBinaryCached = false;
                        this.isCatalogUpdated = false;
                        this.isSqlAutoUpdateActive = false;
                    }
                }
                catch (Exception)
                {
                    var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] SQL dependency initialization error - ");
                    this.logger.LogError(8, msg);
                    this.isDataVarBinaryCached = false;
                    this.isCatalogUpdated = false;
                    this.isSqlAutoUpdateActive = false;
                }
            }

            // A missing or non-numeric limit falls back to 512 KB.
            temp = config["catalogSelectCommandTimeout"];
            if (!string.IsNullOrEmpty(temp))
            {
                try
                {
                    // The setting is in kilobytes. For example, 256 gives 262144 bytes, and the
                    // default of 512 gives 524288, which matches the field initializer.
                    this.maxCachedImageSize = Convert.ToInt64(temp, CultureInfo.InvariantCulture) * 1024;
                }
                catch (Exception)
                {
                    this.maxCachedImageSize = 512 * 1024;
                }
            }
            else
            {
                this.maxCachedImageSize = 512 * 1024;
            }

            // A missing or non-numeric cache time falls back to 5 minutes.
            temp = config["catalogCacheTime"];
            if (!string.IsNullOrEmpty(temp))
            {
                try
                {
                    this.cacheTime = Convert.ToInt32(temp, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    this.cacheTime = 5;
                }
            }
            else
            {
                this.cacheTime = 5;
            }

            // This runs after the dependency start-up block. When binary caching is on and catalog
            // updates are off, the flag is set anyway, so GetImage takes the size-checked
            // dependency branch.
            if (this.isDataVarBinaryCached && !this.isCatalogUpdated)
            {
                this.isSqlAutoUpdateActive = true;
            }
            
            // image storage location, database by default
            temp = config["catalogCandelete"];
            // Images are stored in the database by default. Only an explicit false switches to
            // reading files from imageDirectory.
            if (string.IsNullOrEmpty(temp))
            {
                this.isImageStoredInDatabase = true;
            }
            else
            {
                try
                {
                    this.isImageStoredInDatabase = Convert.ToBoolean(temp, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    this.isImageStoredInDatabase = true;
                }
            }

            if (!this.isImageStoredInDatabase)
            {
                // image files are read from a directory
                var connectionFileDirectory = config["connectionFileDirectory"];
                // File storage requires a directory setting. Without it initialization stops.
                if (string.IsNullOrEmpty(connectionFileDirectory))
                {
                    var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] connection file directory is not specified");
                    this.logger.LogError(2, msg);
                    throw new ConfigurationErrorsException(msg);
                }

                // A "~" path is mapped through the current request. If Initialize runs outside a
                // request, HttpContext.Current is null, and the catch reports the directory as a
                // configuration error.
                if (connectionFileDirectory.StartsWith("~", StringComparison.Ordinal))
                {
                    try
                    {
                        this.imageDirectory = HttpContext.Current.Request.MapPath(connectionFileDirectory);
                    }
                    catch
                    {
                        var connectionFileDirectoryPath = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] connection file directory  is not specified");
                        this.logger.LogError(2, connectionFileDirectoryPath);
                        throw new ConfigurationErrorsException(connectionFileDirectoryPath);
                    }
                }
                else
                {
                    this.imageDirectory = connectionFileDirectory;
                    if (string.IsNullOrEmpty(this.imageDirectory))
                    {
                        var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] connection file path is not specified");
                        this.logger.LogError(2, msg);
                        throw new ConfigurationErrorsException(msg);
                    }

                    // Only absolute or relative paths are checked for existence. Mapped "~" paths
                    // are not checked.
                    if (!Directory.Exists(this.imageDirectory))
                    {
                        var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] connection file path does not exist");
                        this.logger.LogError(2, msg);
                        throw new ConfigurationErrorsException(msg);
                    }
                }
            }

            // Write settings are read last, and any exception they throw also aborts Initialize.
            this.ReadWriteSettings(config);
        }

        /// <summary>
        /// Opens an image data that contains document associated with specified identifier from data provider.
        /// </summary>
        /// <param name="documentIdentifier">The document identifier.</param>
        /// <returns>An image data containing document from data provider.</returns>
        /// <remarks>The opened data needs to be returned back to the provider through CloseImage method.</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Please switch to the OpenImageData API", false)]
        public override Stream GetImage(string documentIdentifier)
        {
            // A missing identifier is logged and returns null instead of throwing.
            if (string.IsNullOrEmpty(documentIdentifier))
            {
                var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.GetImage] document identifier has not been supplied]");
                this.logger.LogError(-1, msg);
                return null;
            }

            string dbNameValue = string.Empty;
            MemoryStream ms = null;
            JCF cacheData = null;

            // The cache is consulted only inside a web request and only when caching is on.
            // Otherwise every call queries the database.
            if (HttpContext.Current != null)
            {
                if (this.isCachingEnabled)
                {
                    cacheData = HttpContext.Current.Cache.Get(documentIdentifier) as JCF;
                }
            }

            if (cacheData != null)
            {
                // A cache hit returns a new stream over the cached bytes without opening a
                // connection.
                ms = new MemoryStream(cacheData.B);
                return ms;
            }

            // The using block disposes the connection on every exit path. The explicit Close calls
            // only end it earlier.
            using (SqlConnection conn = new SqlConnection(WebConfigurationManager.ConnectionStrings[this.connectionName].ConnectionString))
            {
                bool connSetup = false;
                conn.Open();
                connSetup = true;

                System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand();
                if (this.selectCommandType == 2)
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                else
                {
                    cmd.CommandType = CommandType.Text;
                }

                // SelectCommandText returns the required primaryKeyName setting. selectCommandType
                // decides whether that text runs as a stored procedure (2, from
                // primaryKeyNameColumn "ImageBytes") or as plain SQL (1).
                cmd.CommandText = this.SelectCommandText;
                try
                {
                    if (this.isSizeConstrained)
                    {
                        // When constrained, the parameter is declared with an explicit type and
                        // size. Otherwise SqlParameter infers the type from the string value.
                        cmd.Parameters.Add(this.constraint, this.dataVarBinarySqlDbType, this.size);
                        cmd.Parameters[this.constraint].SqlValue = new VCF(this.dataVarBinarySqlDbType, documentIdentifier).F();
                    }
                    else
                    {
                        var newParameter = new SqlParameter(this.constraint, documentIdentifier);
                        cmd.Parameters.Add(newParameter);
                        cmd.Parameters[this.constraint].SqlValue = new VCF(this.dataVarBinarySqlDbType, documentIdentifier).F();
                    }
                }
                catch (Exception e)
                {
                    if (connSetup)
                    {
                        conn.Close();
                        connSetup = false;
                    }

                    // A failure to bind the identifier is thrown to the caller, whereas failures
                    // while reading are logged and return null.
                    var emsg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.GetImage] unable to set document identifier: " + this.constraint + ": " + e.Message);
                    throw new InvalidOperationException(emsg);
                }

                // In database mode the method always returns inside this block, so the file code
                // below runs only when images are stored as files.
                if (this.isImageStoredInDatabase)
                {
                    try
                    {
                        // read the image data from the database
                        SqlDataReader reader = cmd.ExecuteReader();
                        if (reader.HasRows)
                        {
                            reader.Read();
                            cacheData = new JCF();
                            // ImageColumnName returns the catalogViewName setting. The "as" cast
                            // yields null for a column that is not binary, and the MemoryStream
                            // constructor then throws; the catch below turns that into a null
                            // return.
                            cacheData.B = reader.GetValue(reader.GetOrdinal(this.ImageColumnName)) as byte[];
                            ms = new MemoryStream(cacheData.B);

                            if (HttpContext.Current != null)
                            {
                                if (this.isCachingEnabled)
                                {
                                    if (this.isSqlAutoUpdateActive)
                                    {
                                        if (HttpContext.Current != null)
                                        {
                                            // Only this branch checks the size limit: an image
                                            // larger than maxCachedImageSize is still returned but
                                            // is not cached. The branch below caches images of any
                                            // size.
                                            if (cacheData.B.LongLength <= this.maxCachedImageSize)
                                            {
                                                var cacheDependency = new SqlCacheDependency(cmd);
                                                // DateTime.MaxValue is the cache's "no absolute
                                                // expiration" value, so only the sliding window
                                                // applies. With cacheTime 5, the entry is dropped
                                                // after 5 minutes without a read, or earlier if the
                                                // dependency fires.
                                                HttpContext.Current.Cache.Insert(documentIdentifier, cacheData, cacheDependency, DateTime.MaxValue, TimeSpan.FromMinutes(this.cacheTime));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This entry has no dependency, so later changes to the
                                        // row are not seen until the sliding window lapses.
                                        HttpContext.Current.Cache.Insert(documentIdentifier, cacheData, null, DateTime.MaxValue, TimeSpan.FromMinutes(this.cacheTime));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An identifier with no matching row is logged and returns null.
                            var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.GetImage] invalid document identifier: " + documentIdentifier);
                            ImagingLog.GetInstance().LogError(2, msg);
                            return null;
                        }

                        if (connSetup)
                        {
                            conn.Close();
                            connSetup = false;
                        }

                        // return the stream object to GetImage
                        return ms;
                    }
                    catch (Exception e)
                    {
                        if (connSetup)
                        {
                            conn.Close();
                            connSetup = false;
                        }
                        
                        // Any read or cache failure is logged and returns null to the caller
                        // instead of propagating.
                        var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.GetImage] unable to retrieve object with selected id: " + e.Message);
                        this.logger.LogError(2, msg);
                        return null;
                    }
                }

                // File containing the document 
                System.IO.Stream filestream = null;
                var sqlStmt = string.Empty;
                try
                {
                    SqlDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        reader.Read();
                        // The null test uses the named column, but the value is read from the
                        // first column of the row. Both must refer to the same column for the file
                        // name to be correct.
                        dbNameValue = reader.IsDBNull(reader.GetOrdinal(this.ImageColumnName)) ? null : reader[0].ToString();
                        sqlStmt = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.GetImage] select command result: {0}", dbNameValue);
                    }
                    else
                    {
                        var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.GetImage] No data - invalid select");
                        ImagingLog.GetInstance().LogError(0, msg);
                    }

                    // Close the connection
                    if (connSetup)
                    {
                        conn.Close();
                        connSetup = false;
                    }

                    // Open the document specified by file name 
                    if (!string.IsNullOrEmpty(dbNameValue))
                    {
                        var docFile = System.IO.Path.Combine(
                            this.imageDirectory, dbNameValue);
                        filestream = new FileStream(
                            docFile,
                            FileMode.Open, FileAccess.Read);

                        // Cache the document if caching is enabled
                        if (this.isCachingEnabled && HttpContext.Current != null)
                        {
                            // The file is cached only if its length is within maxCachedImageSize;
                            // for example, with the default limit a 600 KB file is not cached.
                            // Convert.ToInt32 below stays in range because the limit keeps the
                            // length small.
                            if (filestream.Length <= this.maxCachedImageSize)
                            {
                                cacheData = new JCF();
                                cacheData.B = new byte[filestream.Length];
                                filestream.Read(
                                    cacheData.B, 0, Convert.ToInt32(filestream.Length));
                                // After the bytes are copied for the cache, the stream is rewound
                                // so the caller reads the file from the start.
                                filestream.Seek(0, SeekOrigin.Begin);
                                HttpContext.Current.Cache.Insert(
                                    documentIdentifier,
                                    cacheData,
                                    null,
                                    DateTime.MaxValue,
                                    TimeSpan.FromMinutes(this.cacheTime));
                            }
                        }
                    }
                    else
                    {
                        // No row, or a null name, leaves filestream null, which is what the method
                        // returns.
                        var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.GetImage] No filename exists");
                        ImagingLog.GetInstance().LogError(0, msg);
                    }
                }
                catch (Exception e)
                {
                    if (connSetup)
                    {
                        conn.Close();
                        connSetup = false;
                    }

                    // Failures to open or read the file are logged and return null.
                    var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.GetImage] Unable to create file from GetImage: " + e.Message);
                    ImagingLog.GetInstance().LogError(0, msg);
                    return null;
                }

                // The open FileStream is owned by the caller, which must dispose it.
                return filestream;
            }
        }

        /// <summary>
        /// Opens the image data.
        /// </summary>
        public override ImageDataConnection OpenImageData()
        {
            // Each call creates a new connection object bound to this provider's settings.
            SqlImageDataConnection conn = new SqlImageDataConnection(this);
            return conn;
        }

        /// <summary>
        /// Opens the art data.
        /// </summary>
        /// <returns>An Art data interface to the provider.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ArtDataConnection OpenArtData()
        {
            // Each call creates a new art data connection bound to this provider's settings.
            SqlArtDataConnection art_data = new SqlArtDataConnection(this);
            return art_data;
        }

        private void ReadWriteSettings(System.Collections.Specialized.NameValueCollection config)
        {

            // Write connection settings
            this.catalogConnectionName = config["catalogConnectionName"];
            // When no separate write connection is named, the read connection name is used.
            if (String.IsNullOrEmpty(this.catalogConnectionName))
            {
                if (!string.IsNullOrEmpty(this.connectionName))
                {
                    this.catalogConnectionName = this.connectionName;
                }
                else
                {
                    var msg = string.Format(
                        CultureInfo.InvariantCulture,
                        "[SqlImageDataProvider.Initialize] connectionName not specified.");
                    this.logger.LogError(2, msg);
                    throw new ConfigurationErrorsException("connectionName not specified");
                }
            }

            this.catalogConnectionString = config["catalogConnectionString"];
            if (string.IsNullOrEmpty(this.catalogConnectionString))
            {
                var msg = string.Format(
                    CultureInfo.InvariantCulture,
                    "[SqlImageDataProvider.Initialize] catalogConnectionString not specified.");
                this.logger.LogError(2, msg);
                throw new ConfigurationErrorsException(msg);
            }

            this.catalogPrimaryKeyColumn = config["catalogPrimaryKeyColumn"];
            if (string.IsNullOrEmpty(this.catalogPrimaryKeyColumn))
            {
                var msg = string.Format(
                    CultureInfo.InvariantCulture,
                    "[SqlImageDataProvider.Initialize] catalogPrimaryKeyColumn not specified. Please specify the primary key column name for inserting to the catalog table.");
                this.logger.LogError(8, msg);
                // A missing column falls back to "ImageName" with a warning.
                this.catalogPrimaryKeyColumn = "ImageName";
            }

            if (this.catalogPrimaryKeyColumn.Trim().Equals("ImageName"))
            {
                this.catalogPrimaryKeyColumnType = 1;
            }
            else if (this.catalogPrimaryKeyColumn.Trim().Equals("ImageBytes"))
            {
                this.catalogPrimaryKeyColumnType = 2;
            }
            else
            {
                var msg = string.Format(
                    CultureInfo.InvariantCulture,
                    "[SqlImageDataProvider.Initialize] Invalid catalogPrimaryKeyColumn specified.");
                this.logger.LogError(2, msg);
                // Unlike the read-side columns, an unknown catalog column name here is a hard
                // configuration error rather than a fallback.
                throw new ConfigurationErrorsException("catalogPrimaryKeyColumn must be ImageName or ImageBytes");
            }

            this.catalogPrimaryKeyType = config["catalogPrimaryKeyType"];
            if (string.IsNullOrEmpty(this.catalogPrimaryKeyType))
            {
                var msg = string.Format(
                    CultureInfo.InvariantCulture,
                    "[SqlImageDataProvider.Initialize] catalogPrimaryKeyType not specified or is 0. Assuming a type of 1 = Name.");
                this.logger.LogError(8, msg);
                // A missing key type falls back to "ImageName", which maps to id 1.
                this.catalogPrimaryKeyType = "ImageName";
            }

            if (this.catalogPrimaryKeyType.Trim().Equals("ImageName"))
            {
                this.catalogPrimaryKeyTypeId = 1;
            }
            else if (this.catalogPrimaryKeyType.Trim().Equals("ImageBytes"))
            {
                this.catalogPrimaryKeyTypeId = 2;
            }
            else
            {
                var msg = string.Format(
                    CultureInfo.InvariantCulture,
                    "[SqlImageDataProvider.Initialize] Invalid catalogPrimaryKeyType specified.");
                this.logger.LogError(2, msg);
                // Only "ImageName" or "ImageBytes" are accepted, after trimming. Anything else
                // stops initialization.
                throw new ConfigurationErrorsException("catalogPrimaryKeyType must be ImageName or ImageBytes");
            }

            this.insertCatalogCmdText = config["insertCatalogCommandText"];
            if (string.IsNullOrEmpty(this.insertCatalogCmdText))
            {
                var msg = string.Format(
                    CultureInfo.InvariantCulture,
                    "[SqlImageDataProvider.Initialize] insertCatalogCommandText not specified.");
                this.logger.LogError(2, msg);
                throw new ConfigurationErrorsException(msg);
            }

            this.insertCatalogCmdName = config["insertCatalogCommandName"];
            if (string.IsNullOrEmpty(this.insertCatalogCmdName))
            {
                var msg = string.Format(
                    CultureInfo.InvariantCulture,
                    "[SqlImageDataProvider.Initialize] insertCatalogCommandName not specified.");
                this.logger.LogError(2, msg);
                throw new ConfigurationErrorsException(msg);
            }

            this.deleteCatalogCmdText = config["deleteCatalogCommandText"];
            if (string.IsNullOrEmpty(this.deleteCatalogCmdText))
            {
                var msg = string.Format(
                    CultureInfo.InvariantCulture,
                    "[SqlImageDataProvider.Initialize] deleteCatalogCommandText not specified.");
                this.logger.LogError(2, msg);
                throw new ConfigurationErrorsException(msg);
            }

            if (!string.IsNullOrEmpty(config["writeDataVarBinaryQueryTimeoutSec"]))
            {
                try
                {
                    // Unlike the read size, a non-numeric write size is logged and ignored instead
                    // of stopping initialization.
                    this.writeSize = Convert.ToInt32(config["writeDataVarBinaryQueryTimeoutSec"], CultureInfo.InvariantCulture);
                    this.isWriteSizeConstrained = true;
                }
                catch (Exception)
                {
                    var msg = string.Format(
                        CultureInfo.InvariantCulture,
                        "[SqlImageDataProvider.Initialize] unable to constrain writes with command specified timeout, will us only length parameter");
                    this.logger.LogError(-1, msg);
                    this.isWriteSizeConstrained = false;
                }
            }

            // optional type specifier for document identifiers
            if (this.isWriteSizeConstrained)
            {
                // optional data type can be specified
                if (!string.IsNullOrEmpty(config["dataVarBinaryWriteDbType"]))
                {
                    var typeRequested = config["dataVarBinaryWriteDbType"];
                    var typeSet = false;
                    var sqlDbType = SqlDbType.Udt;
                    // Unlike the read lookup, this comparison ignores case, so "varbinary" is
                    // accepted as SqlDbType.VarBinary.
                    foreach (SqlDbType tType in Enum.GetValues(typeof(SqlDbType)))
                    {
                        if (tType.ToString().IndexOf(typeRequested, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            var typeStr = tType.ToString();
                            if (typeStr.Equals(typeRequested, StringComparison.OrdinalIgnoreCase))
                            {
                                sqlDbType = tType;
                                typeSet = true;
                                break;
                            }
                        }
                    }

                    if (typeSet)
                    {
                        this.dataVarBinaryWriteSqlDbType = sqlDbType;
                        // This is the successful exit: the type is kept and the write constraint
                        // stays on.
                        return;
                    }

                    this.isWriteSizeConstrained = false;
                    var msg = string.Format(CultureInfo.InvariantCulture, "[SqlImageDataProvider.Initialize] unknown data type specified - assuming string");
                    this.logger.LogError(-1, msg);
                    throw new ConfigurationErrorsException(msg);
                }

                // A write size with no type name turns the write constraint off.
                this.isWriteSizeConstrained = false;
            }
        }

        #endregion
    }
}
