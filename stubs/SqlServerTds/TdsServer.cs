// Stand-in for SQL Server's network front end: the TDS protocol (7.x) over TCP, as
// System.Data.SqlClient speaks it. A login opens the named database of the SQL Server stand-in;
// SQL batches and sp_executesql calls run on it, and rows, row counts and errors come back as SQL
// Server sends them. Logins are not checked (the stand-in has no logins) and result columns are
// sent as nvarchar.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerTds
{
	public class TdsServer
	{
		private const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
		private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

		private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		private readonly TcpListener m_Listener;
		private readonly Func<string, DbConnection> m_OpenDatabase;

		/// <summary>
		/// openDatabase returns an open connection to the named database, or null when there is none.
		/// </summary>
		public TdsServer(int port, Func<string, DbConnection> openDatabase)
		{
			m_Listener = new TcpListener(IPAddress.Loopback, port);
			m_OpenDatabase = openDatabase;
		}

		public void Start()
		{
			m_Listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					var client = m_Listener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
		}

		private void Serve(TcpClient client)
		{
			DbConnection db = null;
			var version = 0x71000001u;
			try
			{
				using (client)
				using (var stream = client.GetStream())
				{
					byte type;
					byte[] message;
					while ((message = ReadMessage(stream, out type)) != null)
					{
						var reply = new MemoryStream();
						var w = new BinaryWriter(reply, Encoding.Unicode);
						switch (type)
						{
							case PreLogin:
								// VERSION and ENCRYPTION (not supported) options
								w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 10, 0, 0, 0, 0, 0, 2 });
								break;
							case Login7:
								version = BitConverter.ToUInt32(message, 4);
								db = Login(message, version, w);
								break;
							case SqlBatch:
								Execute(db, Encoding.Unicode.GetString(message, Headers(message, version), message.Length - Headers(message, version)), new Dictionary<string, object>(), version, w);
								break;
							case Rpc:
								ExecuteRpc(db, message, version, w);
								break;
							case Attention:
								WriteDone(w, DoneAttention, 0, version);
								break;
						}
						WriteMessage(stream, reply.ToArray());
						if (type == Login7 && db == null) break;
					}
				}
			}
			catch (IOException)
			{
			}
			finally
			{
				db?.Dispose();
			}
		}

		private DbConnection Login(byte[] m, uint version, BinaryWriter w)
		{
			var user = LoginString(m, 40);
			var database = LoginString(m, 68);
			DbConnection db = null;
			try
			{
				db = m_OpenDatabase(database);
			}
			catch (Exception e)
			{
				WriteError(w, 50000, e.Message, version);
			}
			if (db == null)
			{
				WriteError(w, 4060, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", database), version);
				WriteError(w, 18456, string.Format("Login failed for user '{0}'.", user), version);
				WriteDone(w, DoneError, 0, version);
				return null;
			}

			w.Write((byte) 0xE3);
			w.Write((ushort) (3 + 2 * database.Length));
			w.Write((byte) 1);
			WriteBString(w, database);
			WriteBString(w, "");
			// the database's collation (Latin1_General, code page 1252), which strings are sent in
			w.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
			w.Write(Collation);
			w.Write((byte) 0);

			const string name = "Microsoft SQL Server";
			w.Write((byte) 0xAD);
			w.Write((ushort) (10 + 2 * name.Length));
			w.Write((byte) 1);
			var v = BitConverter.GetBytes(version);
			Array.Reverse(v);
			w.Write(v);
			WriteBString(w, name);
			w.Write(new byte[] { 10, 0, 0, 0 });
			WriteDone(w, 0, 0, version);
			return db;
		}

		private static string LoginString(byte[] m, int at)
		{
			return Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), 2 * BitConverter.ToUInt16(m, at + 2));
		}

		/// <summary>
		/// TDS 7.2 and later put ALL_HEADERS before a batch or RPC; returns its length.
		/// </summary>
		private static int Headers(byte[] m, uint version)
		{
			return Wide(version) ? BitConverter.ToInt32(m, 0) : 0;
		}

		private void ExecuteRpc(DbConnection db, byte[] m, uint version, BinaryWriter w)
		{
			var r = new BinaryReader(new MemoryStream(m), Encoding.Unicode);
			r.BaseStream.Position = Headers(m, version);
			var length = r.ReadUInt16();
			var procedure = length == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "") : new string(r.ReadChars(length));
			r.ReadUInt16();

			var values = new List<KeyValuePair<string, object>>();
			while (r.BaseStream.Position < m.Length)
			{
				var name = new string(r.ReadChars(r.ReadByte()));
				r.ReadByte();
				values.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
			}

			if (!string.Equals(procedure, "sp_executesql", StringComparison.OrdinalIgnoreCase))
			{
				WriteError(w, 2812, string.Format("Could not find stored procedure '{0}'.", procedure), version);
				WriteDone(w, DoneError, 0, version);
				return;
			}
			var parameters = new Dictionary<string, object>();
			for (var i = 2; i < values.Count; i++)
			{
				parameters[values[i].Key] = values[i].Value;
			}
			Execute(db, (string) values[0].Value, parameters, version, w, true);
		}

		private static object ReadValue(BinaryReader r)
		{
			var type = r.ReadByte();
			switch (type)
			{
				case 0xE7: case 0xEF: case 0xA7: case 0xAF:
				{
					r.ReadUInt16();
					r.ReadBytes(5);
					var length = r.ReadUInt16();
					if (length == 0xFFFF) return null;
					var bytes = r.ReadBytes(length);
					return type >= 0xE7 ? Encoding.Unicode.GetString(bytes) : Encoding.Default.GetString(bytes);
				}
				case 0x63: case 0x23:
				{
					r.ReadInt32();
					r.ReadBytes(5);
					var length = r.ReadInt32();
					if (length < 0) return null;
					var bytes = r.ReadBytes(length);
					return type == 0x63 ? Encoding.Unicode.GetString(bytes) : Encoding.Default.GetString(bytes);
				}
				case 0x26: case 0x68: case 0x6D: case 0x6F:
				{
					r.ReadByte();
					var length = r.ReadByte();
					if (length == 0) return null;
					var bytes = r.ReadBytes(length);
					switch (type)
					{
						case 0x26: return length == 8 ? BitConverter.ToInt64(bytes, 0) : length == 4 ? BitConverter.ToInt32(bytes, 0) : length == 2 ? BitConverter.ToInt16(bytes, 0) : (object) bytes[0];
						case 0x68: return bytes[0] != 0;
						case 0x6D: return length == 8 ? BitConverter.ToDouble(bytes, 0) : BitConverter.ToSingle(bytes, 0);
						default:
							return length == 8
								? new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes, 0)).AddMilliseconds(BitConverter.ToUInt32(bytes, 4) * 10 / 3.0)
								: new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(bytes, 0)).AddMinutes(BitConverter.ToUInt16(bytes, 2));
					}
				}
				default:
					throw new NotSupportedException(string.Format("TDS parameter type 0x{0:X2}", type));
			}
		}

		/// <summary>
		/// Statements run inside a procedure (rpc) end with DONEINPROC, and the call with its return
		/// status and DONEPROC.
		/// </summary>
		private static void Execute(DbConnection db, string sql, IDictionary<string, object> parameters, uint version, BinaryWriter w, bool rpc = false)
		{
			var done = rpc ? (byte) 0xFF : (byte) 0xFD;
			var status = (ushort) 0;
			try
			{
				using (var command = db.CreateCommand())
				{
					command.CommandText = sql;
					foreach (var p in parameters)
					{
						var parameter = command.CreateParameter();
						parameter.ParameterName = p.Key;
						parameter.Value = p.Value ?? DBNull.Value;
						command.Parameters.Add(parameter);
					}
					using (var reader = command.ExecuteReader())
					{
						var sets = new List<List<string[]>>();
						var names = new List<string[]>();
						do
						{
							if (reader.FieldCount == 0) continue;
							var columns = new string[reader.FieldCount];
							for (var i = 0; i < columns.Length; i++) columns[i] = reader.GetName(i);
							var rows = new List<string[]>();
							while (reader.Read())
							{
								var row = new string[columns.Length];
								for (var i = 0; i < row.Length; i++) row[i] = reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
								rows.Add(row);
							}
							names.Add(columns);
							sets.Add(rows);
						} while (reader.NextResult());

						for (var s = 0; s < sets.Count; s++)
						{
							WriteRows(w, names[s], sets[s], version);
							WriteDone(w, (ushort) (DoneCount | (rpc || s < sets.Count - 1 ? DoneMore : 0)), sets[s].Count, version, done, 0xC1);
						}
						if (sets.Count == 0) WriteDone(w, (ushort) (DoneCount | (rpc ? DoneMore : 0)), Math.Max(reader.RecordsAffected, 0), version, done);
					}
				}
			}
			catch (Exception e)
			{
				WriteError(w, 50000, e.Message, version);
				status = DoneError;
				WriteDone(w, (ushort) (DoneError | (rpc ? DoneMore : 0)), 0, version, done);
			}
			if (rpc)
			{
				w.Write((byte) 0x79);
				w.Write(status == 0 ? 0 : 1);
				WriteDone(w, status, 0, version, 0xFE);
			}
		}

		private static void WriteRows(BinaryWriter w, string[] columns, List<string[]> rows, uint version)
		{
			w.Write((byte) 0x81);
			w.Write((ushort) columns.Length);
			foreach (var column in columns)
			{
				if (Wide(version)) w.Write(0); else w.Write((ushort) 0);
				w.Write((ushort) 1);
				w.Write((byte) 0xE7);
				w.Write((ushort) 8000);
				w.Write(Collation);
				WriteBString(w, column);
			}
			foreach (var row in rows)
			{
				w.Write((byte) 0xD1);
				foreach (var value in row)
				{
					if (value == null)
					{
						w.Write((ushort) 0xFFFF);
						continue;
					}
					w.Write((ushort) (2 * value.Length));
					w.Write(Encoding.Unicode.GetBytes(value));
				}
			}
		}

		private static void WriteError(BinaryWriter w, int number, string message, uint version)
		{
			var wide = Wide(version);
			w.Write((byte) 0xAA);
			w.Write((ushort) (4 + 1 + 1 + 2 + 2 * message.Length + 1 + 1 + (wide ? 4 : 2)));
			w.Write(number);
			w.Write((byte) 1);
			w.Write((byte) 16);
			w.Write((ushort) message.Length);
			w.Write(Encoding.Unicode.GetBytes(message));
			WriteBString(w, "");
			WriteBString(w, "");
			if (wide) w.Write(1); else w.Write((ushort) 1);
		}

		private static void WriteDone(BinaryWriter w, ushort status, int count, uint version, byte token = 0xFD, ushort command = 0)
		{
			w.Write(token);
			w.Write(status);
			w.Write(command);
			if (Wide(version)) w.Write((long) count); else w.Write(count);
		}

		/// <summary>
		/// TDS 7.2 and later widen row counts, line numbers and user types.
		/// </summary>
		private static bool Wide(uint version)
		{
			return version >> 24 >= 0x72;
		}

		private static void WriteBString(BinaryWriter w, string value)
		{
			w.Write((byte) value.Length);
			w.Write(Encoding.Unicode.GetBytes(value));
		}

		private static byte[] ReadMessage(Stream stream, out byte type)
		{
			var message = new MemoryStream();
			var header = new byte[8];
			type = 0;
			while (true)
			{
				if (!ReadFully(stream, header, 8)) return null;
				type = header[0];
				var body = new byte[(header[2] << 8 | header[3]) - 8];
				if (!ReadFully(stream, body, body.Length)) return null;
				message.Write(body, 0, body.Length);
				if ((header[1] & 0x01) != 0) return message.ToArray();
			}
		}

		private static bool ReadFully(Stream stream, byte[] buffer, int count)
		{
			for (var read = 0; read < count;)
			{
				var n = stream.Read(buffer, read, count - read);
				if (n == 0) return false;
				read += n;
			}
			return true;
		}

		private static void WriteMessage(Stream stream, byte[] body)
		{
			const int size = 4096 - 8;
			for (var at = 0; at == 0 || at < body.Length; at += size)
			{
				var length = Math.Min(size, body.Length - at);
				var last = at + length >= body.Length;
				stream.Write(new byte[] { Reply, (byte) (last ? 1 : 0), (byte) ((length + 8) >> 8), (byte) (length + 8), 0, 0, 1, 0 }, 0, 8);
				stream.Write(body, at, length);
			}
		}
	}
}
