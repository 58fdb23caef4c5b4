/*
 * Provisions a new hosting account. It first builds the site's folder tree on disk and seeds its
 * www folder from a template, then inserts the FTP account through the CreatUser stored procedure.
 * Callers set the public fields and call doFtpCreate, which returns true only when the procedure
 * reports exactly five affected rows; on an exception, the message is left in mes. Because the
 * disk work runs before the database call, folders made by an unsuccessful run stay in place.
 * Passwords are salted and hashed by makePW, the same scheme FtpControl uses.
 */
namespace IxraTor.Bottom.Ftp
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using IxraTor.Bottom.Util;

    internal class FtpCreate
    {
        /// <summary>
        /// Hosting root from the vhDir app setting; every path built here starts with it.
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
        /// Message of the exception caught by the last doFtpCreate; a false result from the
        /// row-count check leaves it unchanged.
        /// </summary>
        public string mes;

        public FtpCreate()
        {
            this.vhDir = ConfigurationSettings.AppSettings.Get("vhDir");
        }

        public bool doFtpCreate()
        {
            SqlConnection connection = null;
            try
            {
                // Creates the home folder, then its www, LogFiles, DataBaseFiles and Others
                // subfolders. CreateDirectory does nothing for a folder that already exists, so
                // rerunning for the same homeDir does not fail here.
                System.IO.Directory.CreateDirectory(vhDir + @"\" + homeDir);
                System.IO.Directory.CreateDirectory(vhDir + @"\" + homeDir + @"\www");
                System.IO.Directory.CreateDirectory(vhDir + @"\" + homeDir + @"\LogFiles");
                System.IO.Directory.CreateDirectory(vhDir + @"\" + homeDir + @"\DataBaseFiles");
                System.IO.Directory.CreateDirectory(vhDir + @"\" + homeDir + @"\Others");
                // Copies the tempsite template under the hosting root into the new www folder,
                // overwriting files of the same name.
                this.copyDir(vhDir + @"\tempsite", vhDir + @"\" + homeDir + @"\www");
                string connectionString = ConfigurationSettings.AppSettings.Get("CCweb");
                connection = new SqlConnection(connectionString);
                connection.Open();
                // The connection is held locally so the finally block can close it on every return
                // path.
                SqlCommand command = new SqlCommand("CreatUser", connection);
                command.Connection = connection;
                command.CommandType = CommandType.StoredProcedure;
                // Each parameter is declared with its SQL type before values are set; the names
                // must match those of the CreatUser procedure.
                command.Parameters.Add("@AccountName", SqlDbType.VarChar);
                command.Parameters.Add("@accountPW", SqlDbType.VarChar);
                command.Parameters.Add("@homeDir", SqlDbType.VarChar);
                command.Parameters.Add("@groups", SqlDbType.VarChar);
                command.Parameters.Add("@notes", SqlDbType.VarChar);
                command.Parameters.Add("@quotaMax", SqlDbType.BigInt);
                command.Parameters.Add("@expiration", SqlDbType.SmallDateTime);
                command.Parameters.Add("@access", SqlDbType.VarChar);
                command.Parameters.Add("@changePW", SqlDbType.Bit);
                command.Parameters.Add("@hideHidden", SqlDbType.Bit);
                command.Parameters.Add("@expirationType", SqlDbType.Bit);
                command.Parameters.Add("@QuotaEnable", SqlDbType.Bit);
                command.Parameters.Add("@maxUsers", SqlDbType.Int);
                command.Parameters.Add("@maxSpeedUp", SqlDbType.Int);
                command.Parameters.Add("@maxSpeedDown", SqlDbType.Int);
                command.Parameters.Add("@maxIp", SqlDbType.Int);
                command.Parameters.Add("@IdleTimeOut", SqlDbType.Int);
                command.Parameters.Add("@SessionTimeOut", SqlDbType.Int);
                command.Parameters["@AccountName"].Value = accountName;
                // Stores the salted hash from makePW, not the plain password.
                command.Parameters["@accountPW"].Value = this.makePW();
                command.Parameters["@homeDir"].Value = homeDir;
                command.Parameters["@groups"].Value = groups;
                command.Parameters["@notes"].Value = notes;
                command.Parameters["@quotaMax"].Value = quotaMax;
                command.Parameters["@expiration"].Value = expiration;
                // Same access string format that FtpControl.doFtpModify writes.
                command.Parameters["@access"].Value = vhDir + @"\" + homeDir + @"\www|RWAMLCDP";
                command.Parameters["@changePW"].Value = changePW;
                command.Parameters["@hideHidden"].Value = hideHidden;
                command.Parameters["@expirationType"].Value = expirationType;
                command.Parameters["@QuotaEnable"].Value = QuotaEnable;
                command.Parameters["@maxUsers"].Value = maxUsers;
                command.Parameters["@maxSpeedUp"].Value = maxSpeedUp;
                command.Parameters["@maxSpeedDown"].Value = maxSpeedDown;
                command.Parameters["@maxIp"].Value = maxIp;
                command.Parameters["@IdleTimeOut"].Value = IdleTimeOut;
                command.Parameters["@SessionTimeOut"].Value = SessionTimeOut;
                // ExecuteNonQuery gives the total number of rows the procedure's statements
                // affect; any total other than 5, such as 0 when nothing is inserted, counts as
                // failure.
                if (command.ExecuteNonQuery() != 5)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exception)
            {
                this.mes = exception.Message;
                return false;
            }
            finally
            {
                // connection is still null when the failure comes before it is built, for example
                // while creating folders.
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Same scheme as FtpControl.makePW: two random letters, followed by the MD5 of those
        /// letters plus accountPW.
        /// </summary>
        public string makePW()
        {
            string mtPw = CCTools.ramAbc(2);
            return mtPw + CCTools.wordMD5(mtPw + this.accountPW);
        }

        /// <summary>
        /// Recursive copy. It makes sure aimPath ends with a separator and creates it if missing,
        /// then copies each file with overwrite and recurses into each subfolder. An empty aimPath
        /// throws at the index check.
        /// </summary>
        public void copyDir(string srcPath, string aimPath)
        {
            if (aimPath[aimPath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                aimPath = aimPath + System.IO.Path.DirectorySeparatorChar;
            }
            if (!System.IO.Directory.Exists(aimPath))
            {
                System.IO.Directory.CreateDirectory(aimPath);
            }
            // The entries include both files and folders; Directory.Exists tells them apart.
            string[] fileSystemEntries = System.IO.Directory.GetFileSystemEntries(srcPath);
            foreach (string file in fileSystemEntries)
            {
                if (System.IO.Directory.Exists(file))
                {
                    this.copyDir(file, aimPath + System.IO.Path.GetFileName(file));
                }
                else
                {
                    System.IO.File.Copy(file, aimPath + System.IO.Path.GetFileName(file), true);
                }
            }
        }
    }
}
