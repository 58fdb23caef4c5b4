// Stand-in for SQL Server: one client connection, spoken to in TDS 7.4 (see Program.cs).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace IxraTor.Bottom.Stubs
{
	class TdsSession
	{
		static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

		private Stream net;
		private SqliteConnection db;
		private Dictionary<string,string> procs;
		private MemoryStream reply = new MemoryStream();
		private BinaryWriter w;

		public TdsSession(Stream net, SqliteConnection db, Dictionary<string,string> procs)
		{
			this.net = net;
			this.db = db;
			this.procs = procs;
			w = new BinaryWriter(reply, Encoding.Unicode);
		}

		public void Run()
		{
			try
			{
				byte type;
				byte[] message;
				while((message = ReadMessage(out type)) != null)
				{
					lock(db)
					{
						if(type == 0x12)
							PreLogin();
						else if(type == 0x10)
							Login();
						else if(type == 0x01)
							Execute(Encoding.Unicode.GetString(message, BitConverter.ToInt32(message, 0), message.Length - BitConverter.ToInt32(message, 0)), new List<SqliteParameter>(), 0xFD);
						else if(type == 0x03)
							Rpc(new BinaryReader(new MemoryStream(message), Encoding.Unicode));
					}
					Send();
				}
			}
			catch(IOException)
			{
			}
			net.Close();
		}

		private byte[] ReadMessage(out byte type)
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			do
			{
				if(!ReadFull(header))
				{
					type = 0;
					return null;
				}
				byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
				ReadFull(body);
				message.Write(body, 0, body.Length);
			} while((header[1] & 0x01) == 0);
			type = header[0];
			return message.ToArray();
		}

		private bool ReadFull(byte[] buffer)
		{
			for(int read = 0, n; read < buffer.Length; read += n)
				if((n = net.Read(buffer, read, buffer.Length - read)) == 0)
					return false;
			return true;
		}

		private void Send()
		{
			byte[] data = reply.ToArray();
			byte packetId = 1;
			for(int at = 0; at == 0 || at < data.Length; at += 4088)
			{
				int n = Math.Min(4088, data.Length - at);
				byte[] header = { 0x04, (byte)(at + n == data.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, packetId++, 0 };
				net.Write(header, 0, 8);
				net.Write(data, at, n);
			}
			reply.SetLength(0);
		}

		private void PreLogin()
		{
			// VERSION at 11, 6 bytes; ENCRYPTION at 17: not supported
			w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 11, 0, 0, 0, 0, 0, 0x02 });
		}

		private void Login()
		{
			Token(0xE3, () => { w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0); });
			Token(0xAD, () => { w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar("SQL Server stand-in"); w.Write(new byte[] { 11, 0, 0, 0 }); });
			Done(0xFD, 0, 0, 0);
		}

		private void Rpc(BinaryReader r)
		{
			r.ReadBytes(r.ReadInt32() - 4);
			ushort nameLength = r.ReadUInt16();
			// Of the procedure ids that TDS defines, only sp_executesql (id 10) is recognised
			// here. Any other id becomes an empty name and ends in the not-found error below,
			// which SQL Server would not give.
			string name = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "") : new string(r.ReadChars(nameLength));
			r.ReadUInt16();

			List<SqliteParameter> parameters = new List<SqliteParameter>();
			List<object> unnamed = new List<object>();
			while(r.BaseStream.Position < r.BaseStream.Length)
			{
				string parameterName = new string(r.ReadChars(r.ReadByte()));
				r.ReadByte();
				object value = ReadValue(r);
				if(parameterName.Length == 0)
					unnamed.Add(value);
				else
					parameters.Add(new SqliteParameter(parameterName, value));
			}

			name = name.Substring(name.LastIndexOf('.') + 1).Trim('[', ']');
			if(name == "sp_executesql")
				Execute((string)unnamed[0], parameters, 0xFE);
			else if(procs.ContainsKey(name))
				Execute(procs[name], parameters, 0xFE);
			else
			{
				Error("Could not find stored procedure '" + name + "'.");
				Done(0xFE, 0x02, 0, 0);
			}
		}

		private object ReadValue(BinaryReader r)
		{
			byte type = r.ReadByte();
			if(type == 0xE7)
			{
				r.ReadBytes(7);
				ushort length = r.ReadUInt16();
				return length == 0xFFFF ? (object)DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length));
			}
			r.ReadByte();
			byte[] data = r.ReadBytes(r.ReadByte());
			if(data.Length == 0)
				return DBNull.Value;
			if(type == 0x68)
				return data[0] != 0;
			if(type == 0x6F)
				return BaseDate.AddDays(BitConverter.ToInt32(data, 0)).AddTicks(BitConverter.ToUInt32(data, 4) * TimeSpan.TicksPerSecond / 300);
			return data.Length == 8 ? BitConverter.ToInt64(data, 0) : BitConverter.ToInt32(data, 0);
		}

		private void Execute(string sql, List<SqliteParameter> parameters, byte done)
		{
			// SET options written with ON or OFF are removed from the text and never take effect
			// here, whereas SQL Server applies them to the session. SELECT TOP n is rewritten into
			// SQLite's trailing LIMIT n.
			sql = Regex.Replace(sql, @"\bSET\s+\w+\s+(ON|OFF)\b\s*;?", "", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\bSELECT\s+TOP\s+(\d+)\s+([^;]*)", "SELECT $2 LIMIT $1", RegexOptions.IgnoreCase);
			if(sql.Trim().Length == 0)
			{
				Done(done, 0, 0, 0);
				return;
			}
			try
			{
				SqliteCommand command = new SqliteCommand(sql, db);
				command.Parameters.AddRange(parameters);
				using(SqliteDataReader r = command.ExecuteReader())
				{
					do
					{
						if(r.FieldCount > 0)
							Results(r, done == 0xFE ? (byte)0xFF : (byte)0xFD);
					} while(r.NextResult());
					Done(done, (ushort)(r.RecordsAffected >= 0 ? 0x10 : 0), 0, Math.Max(r.RecordsAffected, 0));
				}
			}
			catch(Exception e)
			{
				// Every failure is reported with the one error number, state and severity written
				// by Error, together with the SQLite message text. SQL Server instead reports the
				// number that belongs to each error.
				Error(e.Message);
				Done(done, 0x02, 0, 0);
			}
		}

		private void Results(SqliteDataReader r, byte done)
		{
			DataTable schema = r.GetSchemaTable();
			List<string> tables = new List<string>();
			char[] kinds = new char[r.FieldCount];

			w.Write((byte)0x81);
			w.Write((ushort)r.FieldCount);
			for(int i = 0; i < r.FieldCount; i++)
			{
				string declared = r.GetDataTypeName(i).ToUpperInvariant();
				kinds[i] = declared.Contains("CHAR") || declared.Contains("TEXT") ? 'S' : declared == "BIGINT" || declared == "INTEGER" ? 'L'
					: declared.Contains("INT") ? 'I' : declared == "BIT" ? 'B' : declared.Contains("DATE") ? 'D' : 'S';
				w.Write(0);
				w.Write((ushort)0x09);
				if(kinds[i] == 'S')
				{
					w.Write((byte)0xE7);
					w.Write((ushort)8000);
					w.Write(Collation);
				}
				else
				{
					w.Write(kinds[i] == 'B' ? (byte)0x68 : kinds[i] == 'D' ? (byte)0x6F : (byte)0x26);
					w.Write(kinds[i] == 'B' ? (byte)1 : kinds[i] == 'I' ? (byte)4 : (byte)8);
				}
				BVarChar(r.GetName(i));
				string table = schema.Rows[i]["BaseTableName"] as string;
				if(!string.IsNullOrEmpty(table) && !tables.Contains(table))
					tables.Add(table);
			}

			Token(0xA4, () => { foreach(string table in tables) { w.Write((byte)1); w.Write((ushort)table.Length); w.Write(table.ToCharArray()); } });
			Token(0xA5, () =>
			{
				for(int i = 0; i < r.FieldCount; i++)
				{
					int table = tables.IndexOf(schema.Rows[i]["BaseTableName"] as string) + 1;
					w.Write((byte)(i + 1));
					w.Write((byte)table);
					w.Write((byte)(table == 0 ? 0x04 : true.Equals(schema.Rows[i]["IsKey"]) ? 0x08 : 0));
				}
			});

			long rows = 0;
			for(; r.Read(); rows++)
			{
				w.Write((byte)0xD1);
				for(int i = 0; i < r.FieldCount; i++)
				{
					if(r.IsDBNull(i))
						w.Write(kinds[i] == 'S' ? new byte[] { 0xFF, 0xFF } : new byte[] { 0 });
					else if(kinds[i] == 'S')
					{
						string value = Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture);
						w.Write((ushort)(value.Length * 2));
						w.Write(value.ToCharArray());
					}
					else if(kinds[i] == 'D')
					{
						DateTime value = r.GetDateTime(i);
						w.Write((byte)8);
						w.Write((value.Date - BaseDate).Days);
						w.Write((uint)Math.Round(value.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
					}
					else if(kinds[i] == 'B')
					{
						w.Write((byte)1);
						w.Write(r.GetBoolean(i));
					}
					else if(kinds[i] == 'I')
					{
						w.Write((byte)4);
						w.Write(r.GetInt32(i));
					}
					else
					{
						w.Write((byte)8);
						w.Write(r.GetInt64(i));
					}
				}
			}
			Done(done, 0x11, 0xC1, rows);
		}

		private void Error(string message)
		{
			Token(0xAA, () => { w.Write(50000); w.Write((byte)1); w.Write((byte)16); w.Write((ushort)message.Length); w.Write(message.ToCharArray()); BVarChar("SQL Server stand-in"); BVarChar(""); w.Write(1); });
		}

		private void Done(byte token, ushort status, ushort command, long rows)
		{
			w.Write(token);
			w.Write(status);
			w.Write(command);
			w.Write(rows);
		}

		private void Token(byte token, Action body)
		{
			w.Write(token);
			long at = reply.Position;
			w.Write((ushort)0);
			body();
			long end = reply.Position;
			reply.Position = at;
			w.Write((ushort)(end - at - 2));
			reply.Position = end;
		}

		private void BVarChar(string text)
		{
			w.Write((byte)text.Length);
			w.Write(text.ToCharArray());
		}
	}
}
