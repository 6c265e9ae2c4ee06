using System;
using System.Collections.Specialized;
using System.Data.Common;
using System.IO;
using System.Text;
using GalraNo.Stubs.SqlServer;
using ImageGear.Web.DataProviders;
using SqlServerTds;
using Xunit;

namespace ImageGear.Web.Tests
{
    /// <summary>
    /// The SQL provider on the SQL Server stand-in (over TDS, at the App.config connection string),
    /// with the schema shipped beside the service and the commands its configuration names; the
    /// images lie in its image folder, the database holding their paths.
    /// </summary>
    public class SqlDataProviderTests
    {
        [Fact]
        public void DocumentAndAnnotationsStoredThroughTheDatabaseLoadBack()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "igsql-" + Guid.NewGuid().ToString("N"))).FullName;
            using (DbConnection db = SqlServerFactory.Instance.CreateConnection())
            {
                db.ConnectionString = "Data Source=" + Path.Combine(folder, "ImageGear.db") + ";Schema=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", "imagegear.sql");
                db.Open();
            }
            new TdsServer(14331, name => Databases.Open(folder, name)).Start();
            SqlImageDataProvider provider = new SqlImageDataProvider();
            provider.Initialize("sql", new NameValueCollection {
                { "connectionName", "ImageGearDb" }, { "catalogConnectionString", "ImageGearDb" },
                { "constraint", "@name" }, { "connectionCacheTime", "260" }, { "queryTimeout", "true" }, { "databaseQueryTimeout", "NVarChar" },
                { "catalogCandelete", "false" }, { "connectionFileDirectory", folder },
                { "primaryKeyName", "SELECT ImagePath FROM ImageGearImages WHERE ImageName = @name" }, { "catalogViewName", "ImagePath" },
                { "insertCatalogCommandText", "DELETE FROM ImageGearImages WHERE ImageName = @name; INSERT INTO ImageGearImages (ImageName, ImagePath) VALUES (@name, @data)" },
                { "insertCatalogCommandName", "@data" },
                { "catalogViewNameColumn", "SELECT ArtXml FROM ImageGearArt WHERE ImageName = @name" }, { "catalogViewQueryTimeout", "ArtXml" },
                { "deleteCatalogCommandText", "DELETE FROM ImageGearArt WHERE ImageName = @name; INSERT INTO ImageGearArt (ImageName, ArtXml) VALUES (@name, @data)" },
            });

            // Each is read before it is stored, on the same connection: not there yet.
            byte[] image = { 0x49, 0x49, 0x2A, 0x00, 1, 2, 3 };
            using (ImageDocumentDataConnection document = provider.OpenImageData().OpenDocument("page.tif", null))
            {
                Assert.Null(document.Read());
                document.Create(new MemoryStream(image));
            }
            byte[] art = Encoding.UTF8.GetBytes("<ArtDocument><ArtPage /></ArtDocument>");
            using (ArtDocumentDataConnection document = provider.OpenArtData().OpenDocument("page.tif"))
            {
                Assert.Equal(0, document.Read().Length);
                document.Write(new MemoryStream(art));
            }

            using (ImageDocumentDataConnection document = provider.OpenImageData().OpenDocument("page.tif", null))
            {
                Assert.Equal(image, ((MemoryStream)document.Read()).ToArray());
            }
            using (Stream file = provider.GetImage("page.tif"))
            {
                MemoryStream read = new MemoryStream();
                file.CopyTo(read);
                Assert.Equal(image, read.ToArray());
            }
            using (ArtDocumentDataConnection document = provider.OpenArtData().OpenDocument("page.tif"))
            {
                Assert.Equal(art, ((MemoryStream)document.Read()).ToArray());
            }
        }
    }
}
