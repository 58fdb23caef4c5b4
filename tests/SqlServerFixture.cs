using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace IxraTor.Bottom.Tests
{
	/// <summary>
	/// starts the SQL Server stand-in (stubs/SqlServer) on the port of App.config's CCweb, on a new database,
	/// and makes App.config's vhDir with a tempsite
	/// </summary>
	public class SqlServerFixture : IDisposable
	{
		private Process server;

		public SqlServerFixture()
		{
			string bin = AppDomain.CurrentDomain.BaseDirectory;
			// bin ends in the configuration folder then net10.0, so its parent names the
			// configuration, such as Debug, and four levels up holds stubs and Bottom.
			string root = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", ".."));
			string configuration = new DirectoryInfo(Path.Combine(bin, "..")).Name;

			if(Directory.Exists("vh"))
				Directory.Delete("vh", true);
			Directory.CreateDirectory(Path.Combine("vh", "tempsite"));
			File.WriteAllText(Path.Combine("vh", "tempsite", "index.htm"), "<html>tempsite</html>");
			File.Delete("CCweb.db");

			string standIn = Path.Combine(root, "stubs", "SqlServer", "bin", configuration, "net10.0", "SqlServer.dll");
			server = Process.Start(new ProcessStartInfo("dotnet", "\"" + standIn + "\" 14331 CCweb.db \"" + Path.Combine(root, "Bottom", "CCweb.sql") + "\"")
				{ UseShellExecute = false, RedirectStandardOutput = true });
			// Waits for the listening line, so no test connects before the port is open.
			server.StandardOutput.ReadLine();
		}

		public void Dispose()
		{
			server.Kill();
			server.WaitForExit();
		}
	}

	[CollectionDefinition("SqlServer")]
	public class SqlServerCollection : ICollectionFixture<SqlServerFixture>
	{
	}
}
