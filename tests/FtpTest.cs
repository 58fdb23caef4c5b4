using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using IxraTor.Bottom.Ftp;
using IxraTor.Bottom.Util;
using Xunit;

namespace IxraTor.Bottom.Tests
{
	[Collection("SqlServer")]
	public class FtpTest
	{
		/// <summary>
		/// Fills every field of a create job, with the home folder named after the account.
		/// </summary>
		private static FtpCreate NewAccount(string name)
		{
			FtpCreate ftp = new FtpCreate();
			ftp.accountName = name;
			ftp.accountPW = "secret";
			ftp.homeDir = name;
			ftp.groups = "web";
			ftp.notes = "new";
			ftp.quotaMax = 5000000000L;
			ftp.expiration = new DateTime(2027, 12, 31, 12, 30, 0);
			ftp.changePW = true;
			ftp.QuotaEnable = true;
			ftp.maxUsers = 3;
			ftp.maxSpeedUp = 100;
			ftp.maxSpeedDown = 200;
			ftp.maxIp = 2;
			ftp.IdleTimeOut = 60;
			ftp.SessionTimeOut = 600;
			return ftp;
		}

		/// <summary>
		/// Returns the requested columns in select order, or null when no row matches; the column
		/// list is pasted into the SQL and only the name is a parameter.
		/// </summary>
		private static object[] ReadAccount(string name, string columns)
		{
			using(SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["CCweb"]))
			{
				conn.Open();
				SqlCommand cmd = new SqlCommand("SELECT " + columns + " FROM UserAccount WHERE accountName=@name", conn);
				cmd.Parameters.AddWithValue("@name", name);
				using(SqlDataReader rs = cmd.ExecuteReader())
				{
					if(!rs.Read())
						return null;
					object[] row = new object[rs.FieldCount];
					rs.GetValues(row);
					return row;
				}
			}
		}

		[Fact]
		public void CreateMakesTheFoldersAndTheAccount()
		{
			FtpCreate ftp = NewAccount("create1");
			Assert.True(ftp.doFtpCreate(), ftp.mes);
			// A successful create leaves mes null.
			Assert.Null(ftp.mes);

			foreach(string dir in new string[] { "www", "LogFiles", "DataBaseFiles", "Others" })
				Assert.True(Directory.Exists(Path.Combine("vh", "create1", dir)), dir);
			Assert.Equal("<html>tempsite</html>", File.ReadAllText(Path.Combine("vh", "create1", "www", "index.htm")));

			object[] row = ReadAccount("create1", "homeDir, groups, notes, quotaMax, expiration, access, changePW, hideHidden, maxUsers, SessionTimeOut, Disable");
			// The expected access is the home's www path under vh, then a bar and the rights
			// letters.
			Assert.Equal(new object[] { "create1", "web", "new", 5000000000L, new DateTime(2027, 12, 31, 12, 30, 0), "vh\\create1\\www|RWAMLCDP", true, false, 3, 600, false }, row);
		}

		[Fact]
		public void CreateOfAnAccountThatExistsFailsWithTheServersMessage()
		{
			Assert.True(NewAccount("create2").doFtpCreate());
			FtpCreate again = NewAccount("create2");
			Assert.False(again.doFtpCreate());
			// The second create must fail, and its message must mention the UserAccount table.
			Assert.Contains("UserAccount", again.mes);
		}

		[Fact]
		public void ModifyWritesTheNewValuesUnderTheNewName()
		{
			Assert.True(NewAccount("modify1").doFtpCreate());
			FtpControl ftp = new FtpControl();
			ftp.accountName = "modify1";
			ftp.accountNameNew = "modify2";
			ftp.homeDir = "modify2";
			ftp.groups = "mail";
			ftp.notes = "changed";
			ftp.quotaMax = 7;
			ftp.expiration = new DateTime(2028, 1, 1);
			ftp.hideHidden = true;
			ftp.maxUsers = 9;
			Assert.True(ftp.doFtpModify());

			Assert.Null(ReadAccount("modify1", "accountName"));
			// changePW false and SessionTimeOut 0 match the fields left unset on the control job,
			// so the true and 600 set at create time are expected to be gone.
			Assert.Equal(new object[] { "modify2", "mail", "changed", 7L, new DateTime(2028, 1, 1), "vh\\modify2\\www|RWAMLCDP", false, true, 9, 0 },
				ReadAccount("modify2", "homeDir, groups, notes, quotaMax, expiration, access, changePW, hideHidden, maxUsers, SessionTimeOut"));
		}

		[Fact]
		public void ModifyOfAnUnknownAccountFails()
		{
			FtpControl ftp = new FtpControl();
			ftp.accountName = "nobody";
			ftp.accountNameNew = "nobody";
			Assert.False(ftp.doFtpModify());
		}

		[Fact]
		public void ChangePWStoresASaltedMD5()
		{
			Assert.True(NewAccount("password1").doFtpCreate());
			FtpControl ftp = new FtpControl();
			ftp.accountName = "password1";
			ftp.accountPW = "other";
			Assert.True(ftp.doFtpChangePW());

			string stored = (string)ReadAccount("password1", "AccountPW")[0];
			string salt = stored.Substring(0, 2);
			Assert.Matches("^[a-zA-Z]{2}$", salt);
			// The stored text is the two-letter salt followed by the upper-case MD5 of the salt
			// joined to the password.
			Assert.Equal(salt + CCTools.wordMD5(salt + "other"), stored);

			ftp.accountName = "nobody";
			Assert.False(ftp.doFtpChangePW());
		}

		[Fact]
		public void PauseAndResumeSetDisable()
		{
			Assert.True(NewAccount("pause1").doFtpCreate());
			FtpControl ftp = new FtpControl();
			ftp.accountName = "pause1";
			ftp.disable = true;
			Assert.True(ftp.doFtpPause());
			Assert.Equal(true, ReadAccount("pause1", "Disable")[0]);

			ftp.disable = false;
			Assert.True(ftp.doFtpPause());
			Assert.Equal(false, ReadAccount("pause1", "Disable")[0]);

			// An unknown name makes pause return false.
			ftp.accountName = "nobody";
			Assert.False(ftp.doFtpPause());
		}
	}
}
