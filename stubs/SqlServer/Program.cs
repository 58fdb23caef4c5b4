// Stand-in for SQL Server: not part of the library. A small TDS 7.4 server on 127.0.0.1 that
// hands every statement of the library's SqlClient to SQLite, so that the FTP jobs run here.
// Usage: SqlServer <port> <SQLite database file> <schema file (T-SQL, batches split by GO)>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace IxraTor.Bottom.Stubs
{
	class Program
	{
		static void Main(string[] args)
		{
			bool isNew = !File.Exists(args[1]);
			SqliteConnection db = new SqliteConnection("Data Source=" + args[1]);
			db.Open();

			Dictionary<string,string> procs = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
			foreach(string batch in Regex.Split(File.ReadAllText(args[2]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
			{
				Match proc = Regex.Match(batch, @"\bCREATE\s+PROC(?:EDURE)?\s+\[?(\w+)\]?.*?\bAS\b(.*)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
				if(proc.Success)
					procs[proc.Groups[1].Value] = proc.Groups[2].Value;
				else if(isNew && batch.Trim().Length > 0)
					new SqliteCommand(batch, db).ExecuteNonQuery();
			}

			TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
			listener.Start();
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
			while(true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => new TdsSession(client.GetStream(), db, procs).Run()) { IsBackground = true }.Start();
			}
		}
	}
}
