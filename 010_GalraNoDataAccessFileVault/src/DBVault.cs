/*
 * Stores and retrieves file contents as binary rows in database tables, with one table per
 * document repository. Store decodes the request's base-64 file text, builds a parameterised
 * INSERT into binarydataimg and reports whether a row was written; IDEN is the only repository it
 * writes. Retrieve maps the repository to its table and copies the matching row's binarydata into
 * a new file under a TempFiles folder beside the application. It then returns an open read stream
 * on that file. Inside a WCF operation the stream is closed and the temp file deleted once the
 * operation completes, so the file lasts only as long as the reply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Security;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.Contract.Vault;
using GalraNo.Contract.ECL;
using GalraNo.DataAccess.FileVault;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Core;

namespace GalraNo.DataAccess.FileVault
{
	/// <summary>
	/// IVault implementation backed by database tables; it keeps no fields, so each call is
	/// independent and opens its own connection.
	/// </summary>
	[InProcServiceBehavior]
	public class DBVault : InProcServiceBase, IVault
	{
	    [OperationBehavior(TransactionScopeRequired = false)]
		public bool Store(StoreImageRequest request)
		{
			string tableName;
			var saved = false;

			// Only IDEN has a target table here; any other repository leaves saved false, so the
			// call returns false without touching the database.
			switch(request.repository)
			{
                case DocumentRepository.IDEN:
                    tableName = "binarydataimg";
        		    saved = EHRDBStore(tableName, request);					
                    break;
			}

			return saved;
		}

	    [OperationBehavior(TransactionScopeRequired = false)]
		public NGFileInfo Retrieve(FileRequest request)
		{
			string tableName;
            string tableIdColumn;
            NGFileInfo fileInfo = null;

            // Every listed repository looks up the binaryid column of its own table, keyed by
            // EntityId as a string. A repository not listed leaves fileInfo null, and null is
            // returned. FileName is copied from the request because EHRDBRetrieve leaves it unset.
            switch(request.Repository)
			{
                case DocumentRepository.GDOC:
                    tableName = "binarydatadoc";
                    tableIdColumn = "binaryid";
                    fileInfo = EHRDBRetrieve(tableName, tableIdColumn, request.EntityId.ToString(), request.Dsn);
                    fileInfo.FileName = request.FileName;
                    break;

                case DocumentRepository.IDEN:
                    tableName = "binarydataimg";
                    tableIdColumn = "binaryid";
                    fileInfo = EHRDBRetrieve(tableName, tableIdColumn, request.EntityId.ToString(), request.Dsn);
                    fileInfo.FileName = request.FileName;
                    break;

                case DocumentRepository.AUDIO:
                    tableName = "binarydataaudio";
                    tableIdColumn = "binaryid";
                    fileInfo = EHRDBRetrieve(tableName, tableIdColumn, request.EntityId.ToString(), request.Dsn);
                    fileInfo.FileName = request.FileName;
                    break;

                case DocumentRepository.NOTE:
                    tableName = "binarydatanote";
                    tableIdColumn = "binaryid";
                    fileInfo = EHRDBRetrieve(tableName, tableIdColumn, request.EntityId.ToString(), request.Dsn);
                    fileInfo.FileName = request.FileName;
                    break;

                case DocumentRepository.EMAIL:
                    tableName = "binarydataemail";
                    tableIdColumn = "binaryid";
                    fileInfo = EHRDBRetrieve(tableName, tableIdColumn, request.EntityId.ToString(), request.Dsn);
                    fileInfo.FileName = request.FileName;
                    break;

                case DocumentRepository.OBSR:
                    tableName = "binarydataequip";
                    tableIdColumn = "binaryid";
                    fileInfo = EHRDBRetrieve(tableName, tableIdColumn, request.EntityId.ToString(), request.Dsn);
                    fileInfo.FileName = request.FileName;
                    break;
			}

            return fileInfo;
		}

	    /// <summary>
	    /// Inserts one row holding the enterprise and practice IDs, the file key as binaryid, the
	    /// binary type, a fixed description, the current user and local time as both creator and
	    /// modifier, and the decoded bytes. Returns true when at least one row is affected.
	    /// Decoding or GUID-parsing failures throw before any connection is opened.
	    /// </summary>
	    private bool EHRDBStore(string tableName, StoreImageRequest request)
		{
			var saved = false;

			// Build column and parameter lists;
			var columnList = new string[] { "enterprise_id", "practice_id", "binaryid", "binarytype", "binarydescription", "create_timestamp", "created_by", "modify_timestamp", "modified_by", "binarydata" };

			var columnStr = string.Empty;
			var parameterStr = string.Empty;
			// Each column adds ", col " so the loop needs no first-item check, and the leading two
			// characters are cut below; with columns a and b, columnStr becomes ", a , b " and
			// then "a , b ".
			for(var i = 0; i < columnList.Length; i++)
			{
                columnStr += string.Format(", {0} ", columnList[i]);
                // Placeholders follow the param_<column>_param pattern, the same string
                // CreateSmartParam builds for the matching parameter, so each placeholder pairs
                // with its value by name.
                parameterStr += string.Format(", {0} ", ObfuscateParameter(columnList[i]));
			}

			columnStr = columnStr.Substring(2);
			parameterStr = parameterStr.Substring(2);

			// tableName is formatted into the SQL text rather than bound, so it is one of the
			// fixed names chosen in Store.
			var sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", tableName, columnStr, parameterStr);

			var param = new List<SmartParam>();
            param.Add(this.CreateSmartParam("enterprise_id", request.EnterpriseId, DBCommand.DbDataTypes.Char));
            param.Add(this.CreateSmartParam("practice_id", request.PracticeId, DBCommand.DbDataTypes.Char));
            // If FileKey arrives as a string, CreateSmartParam parses it into a Guid because of
            // the UniqueIdentifier type; a malformed key throws FormatException, and an empty one
            // becomes DBNull.
            param.Add(this.CreateSmartParam("binaryid", request.FileKey, DBCommand.DbDataTypes.UniqueIdentifier));
            param.Add(this.CreateSmartParam("binarytype", request.BinaryType, DBCommand.DbDataTypes.Char));
            param.Add(this.CreateSmartParam("binarydescription", "None", DBCommand.DbDataTypes.Char));
            param.Add(this.CreateSmartParam("create_timestamp", DateTime.Now, DBCommand.DbDataTypes.DateTime));
            param.Add(this.CreateSmartParam("created_by", this.Session.UserId, DBCommand.DbDataTypes.VarChar));
            param.Add(this.CreateSmartParam("modify_timestamp", DateTime.Now, DBCommand.DbDataTypes.DateTime));
            param.Add(this.CreateSmartParam("modified_by", this.Session.UserId, DBCommand.DbDataTypes.VarChar));
            param.Add(this.CreateSmartParam("binarydata", DecodeBytes(request), DBCommand.DbDataTypes.Image));

			// The connection uses the main database settings and is disposed at the end of the
			// block whether or not the insert throws.
			using(var dbc = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
			{
				var rows = dbc.ExecuteNonQuery(sql, param.ToArray());

				// Zero affected rows maps to false; exceptions from ExecuteNonQuery propagate
				// instead of returning false.
				if(rows < 1)
				{
					saved = false;
				}

				else
				{
					saved = true;
				}
			}

			return saved;
		}

		/// <summary>
		/// Copies one row's binarydata into a uniquely named temp file and returns an NGFileInfo
		/// with an open read stream and the byte length. Throws IOException if the TempFiles folder
		/// cannot be created, and ApplicationException if the connection fails, the read fails, or
		/// no row or no bytes are found. tableName and tableIdColumn go into the SQL text, so they
		/// come from the fixed values in Retrieve.
		/// </summary>
		private NGFileInfo EHRDBRetrieve(string tableName, string tableIdColumn, string fileId, string dsn)
		{
		    NGFileInfo dbFileInfo = null;
		    DatabaseClient dbc = null;
		    var tempFile = "";

		    //Prepare the TempFiles folder
		    var filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFiles");
		    // CreateDirectory failures are rewrapped as IOException, with the original kept as the
		    // inner exception.
		    try
		    {
		       if (!Directory.Exists(filepath)) {
                   Directory.CreateDirectory(filepath);
               }	
		    }
		    catch(Exception ex)
		    {
                throw new IOException(ex.Message, ex);
            }		    
		    
			var tableUid = string.Empty;
			var tablePwd = string.Empty;
		    // With a DSN, only the user name and password are taken from the main connection
		    // string and paired with that DSN; without one, the main driver and connection string
		    // are used as they are.
		    if (!string.IsNullOrEmpty(dsn)) {
		        var ir = new SqlConnectionStringBuilder(Settings.MainDbConnectionString);
		        tableUid = ir.UserID;
		        tablePwd = ir.Password;                    
		    }          

		    try
		    {
		        if (string.IsNullOrEmpty(dsn)) {
		            dbc = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
		        } else {
		            dbc = new DatabaseClient(InstanceMgr.ProcessInstance, dsn, tableUid, tablePwd);
		        }		      
		    }
			catch(Exception ex)
			{
		        throw new ApplicationException("Unable to open connection to Vault DB. System message: " + ex.Message, ex);
			}

		    long totalLength = 0;

			try
			{
				// Wrapping the already-created client in using disposes the connection when
				// reading ends or throws.
				using(dbc)
				{
					var sql = string.Empty;

					sql = string.Format("SELECT binarydata, binarydescription from {0} where {1} = param_file_id", tableName, tableIdColumn);

					var param = new List<SmartParam>();
					// The parameter name is given exactly as it appears in the SQL text, without
					// the param_..._param wrapping that CreateSmartParam adds.
					param.Add(new SmartParam("param_file_id", fileId));

					using(var dbCommand = dbc.CreateDBCommand(sql, param.ToArray()))
					{
					    // SequentialAccess lets GetBytes stream the blob in pieces instead of
					    // buffering the whole row; binarydata is column 0, so it is read first, as
					    // this mode requires.
					    using (var dataReader = dbCommand.ExecuteReader(CommandBehavior.SequentialAccess))
					    {
					        // Only the first matching row is used; with no row, tempFile stays
					        // empty and the check after the try throws the not-present error.
					        if (dataReader.Read())
					        {
					            long startIndex = 0;
	                            int chunkSize = 4096;
	                            var chunk = new byte[chunkSize];

	                            // A new GUID file name keeps concurrent retrievals from sharing a
	                            // temp file.
	                            tempFile = Path.Combine(filepath, Guid.NewGuid().ToString());

	                            //Prepare the output stream to the temo file
		                        using (var filestream = new FileStream(tempFile, FileMode.Create))
		                        {
		                        long readSize = chunkSize;
			                   
		                        // Loops while each read fills a whole chunk. A 10000-byte blob
		                        // reads 4096, 4096 and then 1808 bytes, and the short read ends
		                        // the loop with totalLength 10000. For exactly 8192 bytes, a third
		                        // read returns 0, which writes nothing and ends the loop.
		                        while (readSize == chunkSize)
		                        {
		                            readSize = dataReader.GetBytes(0, startIndex, chunk, 0, chunkSize);
		                            totalLength = totalLength + readSize;
		                            //Write data to the file
		                            filestream.Write(chunk, 0, (int) readSize);
		                            // Advancing by chunkSize matches the bytes read, because every
		                            // read except the last returned a full chunk.
		                            startIndex += chunkSize;
		                        }
	                            filestream.Close();
		                        }
	                        }
					    }
	                }
				}

			}
			catch(Exception ex)
			{
                // On failure the partial temp file is removed on a best-effort basis, and the
                // error is rethrown as ApplicationException wrapping its message.
                if (tempFile != "" && File.Exists(tempFile))
                {
                    try { File.Delete(tempFile); } catch { }
                }
                throw new ApplicationException("Unable to read data from DB. System message: " + ex.Message);
			}

            // An empty tempFile means no row was found, and a zero length means the row's data was
            // empty; both cases are reported as missing data.
            if (tempFile != "" && totalLength > 0)
            {
                dbFileInfo = new NGFileInfo();
                dbFileInfo.FileByteStream = new FileStream(tempFile, FileMode.Open, FileAccess.Read);
                dbFileInfo.Length = totalLength;
            }
            else
            {
                throw new ApplicationException("File data for ID: " + fileId + " not present in database table: " + tableName);
            }

            // Under WCF, the stream is closed and the temp file deleted only after the operation
            // completes, since the reply reads the stream after this method returns. Outside an
            // operation context neither step runs here, so the caller owns the open stream and the
            // temp file.
            if (System.ServiceModel.OperationContext.Current != null)
            {
                var context = System.ServiceModel.OperationContext.Current;

                context.OperationCompleted += new EventHandler((param0, param1) =>
                {
                    if (dbFileInfo != null && dbFileInfo.FileByteStream != null)
                    {
                        dbFileInfo.FileByteStream.Close();
                        dbFileInfo.FileByteStream.Dispose();
                    }
                    if (File.Exists(tempFile))
                    {
                        try
                        {
                            File.Delete(tempFile);
                        }
                        catch
                        {

                        }
                    }
                });
            }

            if (dbFileInfo == null)
            {
                throw new ApplicationException("Error retriving file ID: " + fileId + " from database table: " + tableName);
            }

            return dbFileInfo;
		}

		/// <summary>
		/// Wraps a column name as param_&lt;name&gt;_param, e.g. binaryid gives
		/// param_binaryid_param; CreateSmartParam builds the same string, and the two must stay
		/// identical.
		/// </summary>
		private string ObfuscateParameter(string param)
		{
			// 'param_' <----> '_param'
			return string.Format("param_{0}_param", param);
		}

		/// <summary>
		/// Builds an input parameter named param_&lt;name&gt;_param and normalises its value. Null,
		/// empty strings, Guid.Empty and DateTime.MinValue all become DBNull. A non-empty string
		/// marked UniqueIdentifier is parsed into a Guid, throwing FormatException if it is not
		/// one. Other values pass through unchanged.
		/// </summary>
		private SmartParam CreateSmartParam(string name, object value, GalraNo.Data.DBCommand.DbDataTypes type)
		{
            //Convert DBNull
            if (value == null)
            {
                value = DBNull.Value;
            }

            // After the null swap the value is DBNull, which matches no branch below, so GetType
            // is never called on null.
            var fieldType = value.GetType();
            if (fieldType == typeof(string))
            {
                var l_value = (string)value;
                if (string.IsNullOrEmpty(l_value))
                {
                    value = DBNull.Value;
                }
                else if (type == GalraNo.Data.DBCommand.DbDataTypes.UniqueIdentifier)
                {
                    value = new Guid(l_value);
                }
            }
            else if (fieldType == typeof(Guid))
            {
                var l_value = (Guid)value;
                if (l_value == Guid.Empty)
                {
                    value = DBNull.Value;
                }
            }
            else if (fieldType == typeof(DateTime))
            {
                var l_value = (DateTime)value;
                if (l_value == DateTime.MinValue)
                {
                    value = DBNull.Value;
                }
            }

			var paramName = string.Format("param_{0}_param", name);

            var smartParam = new SmartParam(paramName, value, type, ParameterDirection.Input);
		    return smartParam;
		}

		/// <summary>
		/// Turns FileBytes text into bytes. For each listed BinaryType, it first removes that
		/// type's data:image/...;base64, prefix wherever it occurs, then decodes the rest. JPG
		/// expects the jpeg spelling and TIF expects the tiff spelling. Text carrying any other
		/// prefix reaches Convert.FromBase64String intact, which throws FormatException.
		/// </summary>
		private byte[] DecodeBytes(StoreImageRequest storeImageRequest)
		{          
            try
            {
                if (storeImageRequest.BinaryType == FileFormat.DOC)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/doc;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.DOCX)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/docx;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.RTF)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/rtf;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.JP2)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/jp2;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.HED)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/hed;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.PDF)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/pdf;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.PCX)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/pcx;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.JPG)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/jpeg;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.TIF)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/tiff;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.GIF)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/gif;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.BMP)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/bmp;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.PNG)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/png;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.ASC)
                 {
                     var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/asc;base64,", "");
                     return Convert.FromBase64String(withoutPrefix);
                }
       
                // Types not listed above must send bare base-64 text with no prefix.
                return Convert.FromBase64String(storeImageRequest.FileBytes);
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}
	}
}
