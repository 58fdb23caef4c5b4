/*
 * Provisions a new hosted account. It builds the account's folder tree under vhDir, copies the
 * tempsite template into its www folder, then calls the CreatUser stored procedure with the public
 * fields and a salted password. The folders are made before the database call, so they already
 * exist when that call fails. doFtpCreate returns true only on full success; an exception's
 * message is kept in mes, and the connection is closed on every path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Configuration;
using System.Web;
using IxraTor.Bottom.Util;

namespace IxraTor.Bottom.Ftp
{
	public class FtpCreate
	{
		/// <summary>
		/// Read from the vhDir app setting; if the setting is missing, Path.Combine throws and the
		/// message ends up in mes.
		/// </summary>
		private string vhDir;

		
		public string accountName;
		public string accountPW;
		public string homeDir;
		public string groups;
		public string notes;
		public bool changePW;
		public bool hideHidden;
		public bool QuotaEnable;
		public bool expirationType;
		public int maxUsers;
		public int maxSpeedUp;
		public int maxSpeedDown;
		public int maxIp;
		public int IdleTimeOut;
		public int SessionTimeOut;
		public long quotaMax;
		public DateTime expiration;

		/// <summary>
		/// Holds the exception message from the last failed doFtpCreate; it is left unchanged when
		/// the procedure runs but reports the wrong row count.
		/// </summary>
		public string mes;		

		public FtpCreate()
		{
			vhDir = ConfigurationSettings.AppSettings["vhDir"];
		}

		
		public bool doFtpCreate()
		{
			SqlConnection g_oConn = null;
			try
			{
				Directory.CreateDirectory(Path.Combine(vhDir,homeDir));
				Directory.CreateDirectory(Path.Combine(vhDir,homeDir,"www"));
				Directory.CreateDirectory(Path.Combine(vhDir,homeDir,"LogFiles"));
				Directory.CreateDirectory(Path.Combine(vhDir,homeDir,"DataBaseFiles"));
				Directory.CreateDirectory(Path.Combine(vhDir,homeDir,"Others"));

				// Everything under tempsite, subfolders included, is copied into the new www
				// folder, overwriting files of the same name.
				copyDir(Path.Combine(vhDir,"tempsite"),Path.Combine(vhDir,homeDir,"www"));

				string sConnString = ConfigurationSettings.AppSettings["CCweb"];
				g_oConn = new SqlConnection(sConnString);
				g_oConn.Open();


				SqlCommand cmd = new SqlCommand("CreatUser",g_oConn);
				cmd.Connection = g_oConn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add("@AccountName", SqlDbType.NVarChar);
				cmd.Parameters.Add("@accountPW", SqlDbType.NVarChar);
				cmd.Parameters.Add("@homeDir", SqlDbType.NVarChar);
				cmd.Parameters.Add("@groups", SqlDbType.NVarChar);
				cmd.Parameters.Add("@notes", SqlDbType.NVarChar);
				cmd.Parameters.Add("@quotaMax", SqlDbType.BigInt);
				cmd.Parameters.Add("@expiration", SqlDbType.DateTime);
				cmd.Parameters.Add("@access", SqlDbType.NVarChar);
				cmd.Parameters.Add("@changePW", SqlDbType.Bit);
				cmd.Parameters.Add("@hideHidden", SqlDbType.Bit);
				cmd.Parameters.Add("@expirationType", SqlDbType.Bit);
				cmd.Parameters.Add("@QuotaEnable", SqlDbType.Bit);
				cmd.Parameters.Add("@maxUsers", SqlDbType.Int);
				cmd.Parameters.Add("@maxSpeedUp", SqlDbType.Int);
				cmd.Parameters.Add("@maxSpeedDown", SqlDbType.Int);
				cmd.Parameters.Add("@maxIp", SqlDbType.Int);
				cmd.Parameters.Add("@IdleTimeOut", SqlDbType.Int);
				cmd.Parameters.Add("@SessionTimeOut", SqlDbType.Int);

				cmd.Parameters["@AccountName"].Value = accountName;
				// The procedure receives the salted hash from makePW, not the plain accountPW.
				cmd.Parameters["@accountPW"].Value = makePW();
				cmd.Parameters["@homeDir"].Value = homeDir;
				cmd.Parameters["@groups"].Value = groups;
				cmd.Parameters["@notes"].Value = notes;
				cmd.Parameters["@quotaMax"].Value = quotaMax;
				cmd.Parameters["@expiration"].Value = expiration;
				// Example: vhDir D:\Host and homeDir abc give D:\Host\abc\www|RWAMLCDP, matching
				// what FtpControl writes on modify.
				cmd.Parameters["@access"].Value = vhDir+"\\"+homeDir+"\\www|RWAMLCDP";
				cmd.Parameters["@changePW"].Value = changePW;
				cmd.Parameters["@hideHidden"].Value = hideHidden;
				
				cmd.Parameters["@expirationType"].Value = expirationType;
				cmd.Parameters["@QuotaEnable"].Value = QuotaEnable;
				cmd.Parameters["@maxUsers"].Value = maxUsers;
				cmd.Parameters["@maxSpeedUp"].Value = maxSpeedUp;
				cmd.Parameters["@maxSpeedDown"].Value = maxSpeedDown;
				cmd.Parameters["@maxIp"].Value = maxIp;
				cmd.Parameters["@IdleTimeOut"].Value = IdleTimeOut;
				cmd.Parameters["@SessionTimeOut"].Value = SessionTimeOut;

				// Success needs the procedure to report exactly five affected rows; any other
				// count returns false without setting mes.
				if(cmd.ExecuteNonQuery()!=5)
				{
					return false;
				}

	
				return true;
			}
			catch(Exception err)
			{
				mes = err.Message;
				return false;
			}
			finally
			{
				if(g_oConn!=null)
					g_oConn.Close();
			}
		}


		public string makePW()
		{ 
			// The result is two random letters followed by the uppercase hex MD5 of those letters
			// plus accountPW, 34 characters in all.
			string mtPw = CCTools.ramAbc(2);
			mtPw = mtPw+CCTools.wordMD5(mtPw+accountPW);
			return mtPw;
		}




        /*
		 文件夹拷贝
		 */
		public void copyDir(string srcPath,string aimPath)
		{
			// Adds a trailing separator so that file names can be appended directly; an empty
			// aimPath throws here because index -1 is read.
			if(aimPath[aimPath.Length-1]!=Path.DirectorySeparatorChar)
				aimPath = aimPath + Path.DirectorySeparatorChar;
			if(!Directory.Exists(aimPath))
				Directory.CreateDirectory(aimPath);

			string[] fileList = Directory.GetFileSystemEntries(srcPath);

			foreach(string file in fileList)
			{
				// Subfolders are copied by recursion, and files are copied with overwrite turned
				// on.
				if(Directory.Exists(file))
					copyDir(file,aimPath+Path.GetFileName(file));
				else
					File.Copy(file,aimPath+Path.GetFileName(file),true);

			}//foreach
		}
		


	}
}
