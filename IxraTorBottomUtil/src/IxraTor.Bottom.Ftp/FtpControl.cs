/*
 * Changes an existing FTP account row in the UserAccount table: its password, its settings, or its
 * disabled flag. Callers fill the public fields first, then call one of the three do methods. Each
 * method opens its own DBUtility, closes it, and reports success as a bool, turning any exception
 * into false. doFtpChangePW and doFtpPause each run one parameterised UPDATE keyed on accountName,
 * while doFtpModify loads the row into a DataSet, rewrites it and saves it back through the
 * adapter. The password it stores is built by makePW rather than taken from accountPW as given.
 */
namespace IxraTor.Bottom.Ftp
{
    using IxraTor.Bottom.Util;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;

    internal class FtpControl
    {
        /// <summary>
        /// Hosting root folder, read from the vhDir app setting when the object is built;
        /// doFtpModify uses it to rebuild the access path.
        /// </summary>
        private string vhDir = ConfigurationSettings.AppSettings.Get("vhDir");
        public string accountName;
        /// <summary>
        /// Name the account gets in doFtpModify; set it equal to accountName to keep the current
        /// name.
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
        /// <summary>
        /// Written only by doFtpPause, into the Disable column.
        /// </summary>
        public bool disable;
        public int maxUsers;
        public int maxSpeedUp;
        public int maxSpeedDown;
        public int maxIp;
        public int IdleTimeOut;
        public int SessionTimeOut;
        public long quotaMax;
        public DateTime expiration;

        public bool doFtpChangePW()
        {
            try
            {
                string sql = "UPDATE UserAccount SET AccountPW=@accountPW WHERE accountName=@accountName";
                DBUtility utility = new DBUtility();
                int rows;
                // executeNonQuery returns either the affected row count or an exception message as
                // a string, so TryParse tells the two apart. A count of 0 means no account matched
                // accountName, and that also yields false.
                bool done = int.TryParse(utility.executeNonQuery(sql, new SqlParameter("@accountPW", this.makePW()), new SqlParameter("@accountName", this.accountName)), out rows) && rows > 0;
                utility.closeDB();
                return done;
            }
            catch
            {
                return false;
            }
        }

        public bool doFtpModify()
        {
            try
            {
                // Loads the row for the current accountName; the SqlCommandBuilder inside
                // DBUtility derives the UPDATE used below from this SELECT. If no row matches,
                // Rows[0] throws and the method returns false.
                DBUtility utility = new DBUtility("SELECT TOP 1 * FROM UserAccount WHERE accountName=@accountName", "UserAccount", new SqlParameter("@accountName", this.accountName));
                DataRow row = utility.ds.Tables["UserAccount"].Rows[0];
                // Renames the account; on save, the command builder still locates the row by its
                // original values.
                row["accountName"] = this.accountNameNew;
                row["homeDir"] = this.homeDir;
                row["groups"] = this.groups;
                row["notes"] = this.notes;
                row["quotaMax"] = this.quotaMax;
                row["expiration"] = this.expiration;
                // Access entry: the site's www folder, then a rights string after the bar. For
                // example, vhDir D:\Sites and homeDir alice give D:\Sites\alice\www|RWAMLCDP, the
                // same format FtpCreate writes.
                row["access"] = this.vhDir + @"\" + this.homeDir + @"\www|RWAMLCDP";
                row["changePW"] = this.changePW;
                row["hideHidden"] = this.hideHidden;
                row["expirationType"] = this.expirationType;
                row["QuotaEnable"] = this.QuotaEnable;
                row["maxUsers"] = this.maxUsers;
                row["maxSpeedUp"] = this.maxSpeedUp;
                row["maxSpeedDown"] = this.maxSpeedDown;
                row["maxIp"] = this.maxIp;
                row["IdleTimeOut"] = this.IdleTimeOut;
                row["SessionTimeOut"] = this.SessionTimeOut;
                // Writes the edited row back; the password and Disable columns are left as they
                // were.
                utility.da.Update(utility.ds, "UserAccount");
                // closeDBs is the adapter-mode close; besides the connection, it also disposes the
                // adapter.
                utility.closeDBs();
                return true;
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
                string sql = "UPDATE UserAccount SET Disable=@disable WHERE accountName=@accountName";
                DBUtility utility = new DBUtility();
                int rows;
                // Same row-count check as doFtpChangePW; only the Disable column changes.
                bool done = int.TryParse(utility.executeNonQuery(sql, new SqlParameter("@disable", this.disable), new SqlParameter("@accountName", this.accountName)), out rows) && rows > 0;
                utility.closeDB();
                return done;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Salts and hashes accountPW. Two random letters are placed in front of the result and are
        /// also hashed together with the password. For example, prefix kQ and password abc give kQ
        /// followed by the MD5 hex of kQabc, 34 characters in all. Each call picks a new prefix.
        /// </summary>
        public string makePW()
        {
            string mtPw = CCTools.ramAbc(2);
            return mtPw + CCTools.wordMD5(mtPw + this.accountPW);
        }
    }
}
