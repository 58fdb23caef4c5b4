/*
 * Edits existing FTP user rows in the UserAccount table using the public fields the caller sets.
 * Each method targets the row whose name equals accountName and returns true on success or false
 * on any exception. doFtpModify rewrites the whole row through a DataSet, while the other two run
 * one UPDATE each.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using IxraTor.Bottom.Util;


namespace IxraTor.Bottom.Ftp
{
	public class FtpControl
	{
		/// <summary>
		/// Root folder of the hosted sites, read from the vhDir app setting; it prefixes the access
		/// path that doFtpModify writes.
		/// </summary>
		private string vhDir;

		public string accountName;
		/// <summary>
		/// Written over accountName in the matched row, so it must be set even when the name stays
		/// the same.
		/// </summary>
		public string accountNameNew;
		public string accountPW;
		public string homeDir;
		public string groups;
		public string notes;
		public bool changePW;
		public bool hideHidden;
		public bool QuotaEnable;
		public bool expirationType;
		public bool disable;
		public int maxUsers;
		public int maxSpeedUp;
		public int maxSpeedDown;
		public int maxIp;
		public int IdleTimeOut;
		public int SessionTimeOut;
		public long quotaMax;
		public DateTime expiration;


		
		public FtpControl()
		{
			vhDir = ConfigurationSettings.AppSettings["vhDir"];
		}

		public bool doFtpModify()
		{
			try
			{
				DBUtility db = new DBUtility("SELECT TOP 1 * FROM UserAccount WHERE accountName=@accountName","UserAccount",new SqlParameter("@accountName",accountName ?? ""));
					
				// Rows[0] throws when no account matches, and the catch turns that into false.
				DataRow ftpRow = db.ds.Tables["UserAccount"].Rows[0];
				ftpRow["accountName"] = accountNameNew;
				ftpRow["homeDir"] = homeDir;
				ftpRow["groups"] = groups;
				ftpRow["notes"] = notes;
				ftpRow["quotaMax"] = quotaMax;
				ftpRow["expiration"] = expiration;
				// Example: vhDir D:\Host and homeDir abc give D:\Host\abc\www|RWAMLCDP, the same
				// value FtpCreate writes.
				ftpRow["access"] = vhDir+"\\"+homeDir+"\\www|RWAMLCDP";
				ftpRow["changePW"] = changePW;
				ftpRow["hideHidden"] = hideHidden;
				
				ftpRow["expirationType"] = expirationType;
				ftpRow["QuotaEnable"] = QuotaEnable;
				ftpRow["maxUsers"] = maxUsers;
				ftpRow["maxSpeedUp"] = maxSpeedUp;
				ftpRow["maxSpeedDown"] = maxSpeedDown;
				ftpRow["maxIp"] = maxIp;
				ftpRow["IdleTimeOut"] = IdleTimeOut;
				ftpRow["SessionTimeOut"] = SessionTimeOut;

				db.da.Update(db.ds,"UserAccount");	
				db.closeDBs();

				return true;
			}
			catch
			{
				return false;
			}

		}


		public bool doFtpChangePW()
		{
			try
			{
				DBUtility db = new DBUtility();

				string sql = "UPDATE UserAccount SET AccountPW=@accountPW WHERE accountName=@accountName";
				int rows;
				// executeNonQuery returns the affected-row count as text, or an exception message
				// that fails TryParse, so success needs a parsed count above zero.
				bool done = int.TryParse(db.executeNonQuery(sql,new SqlParameter("@accountPW",makePW()),new SqlParameter("@accountName",accountName ?? "")),out rows) && rows>0;

				db.closeDB();
				return done;
			}
			catch
			{
				return false;
			}

		}


		public bool doFtpPause()
		{
			try
			{
				DBUtility db = new DBUtility();

				string sql = "UPDATE UserAccount SET Disable=@disable WHERE accountName=@accountName";
				int rows;
				bool done = int.TryParse(db.executeNonQuery(sql,new SqlParameter("@disable",disable),new SqlParameter("@accountName",accountName ?? "")),out rows) && rows>0;

				db.closeDB();
				return done;
			}
			catch
			{
				return false;
			}

		}


		public string makePW()
		{ 
			// Two random letters act as a salt: the stored value is those letters followed by the
			// 32-character uppercase hex MD5 of salt plus plain password.
			string mtPw = CCTools.ramAbc(2);
			mtPw = mtPw+CCTools.wordMD5(mtPw+accountPW);
			return mtPw;
		}

	}
}
