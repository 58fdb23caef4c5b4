/*
 * Wraps one SQL Server connection, built from the CCweb connection string, in one of two modes
 * picked by the constructor. The parameterless constructor opens the connection at once for direct
 * commands through executeNonQuery and executeSQL. The two constructors that take SQL instead fill
 * ds through da and attach a SqlCommandBuilder, so that da.Update can save edits. Command methods
 * report errors by returning the exception message in place of a result, so callers must tell a
 * row count or "Done" apart from error text.
 */
namespace IxraTor.Bottom.Util
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;

    internal class DBUtility
    {
        private string ConnString = ConfigurationSettings.AppSettings.Get("CCweb");
        private SqlConnection Conn;
        private SqlCommand Comm;
        public SqlDataReader rs;
        public SqlDataAdapter da;
        public DataSet ds;
        /// <summary>
        /// Keeps the builder attached to da; it supplies the insert, update and delete commands
        /// that da.Update needs.
        /// </summary>
        private SqlCommandBuilder dd;

        /// <summary>
        /// Command mode: Comm exists only after this constructor, so executeNonQuery and executeSQL
        /// need an instance built this way.
        /// </summary>
        public DBUtility()
        {
            this.Conn = new SqlConnection(this.ConnString);
            this.Comm = new SqlCommand();
            this.Comm.Connection = this.Conn;
            this.Comm.Connection.Open();
        }

        /// <summary>
        /// Adapter mode: Fill opens the closed connection and closes it again itself, so Conn is
        /// closed when the constructor returns.
        /// </summary>
        public DBUtility(string sql, string table)
        {
            this.ds = new DataSet();
            this.Conn = new SqlConnection(this.ConnString);
            this.da = new SqlDataAdapter(sql, this.Conn);
            this.dd = new SqlCommandBuilder(this.da);
            this.da.Fill(this.ds, table);
        }

        public DBUtility(string sql, string table, params SqlParameter[] parameters)
        {
            this.ds = new DataSet();
            this.Conn = new SqlConnection(this.ConnString);
            this.da = new SqlDataAdapter(sql, this.Conn);
            // Parameters go on the select command before Fill so the query can use them.
            this.da.SelectCommand.Parameters.AddRange(parameters);
            this.dd = new SqlCommandBuilder(this.da);
            this.da.Fill(this.ds, table);
        }

        /// <summary>
        /// Closes the reader if executeSQL made one, then the connection; returns "Done" or the
        /// exception message.
        /// </summary>
        public string closeDB()
        {
            try
            {
                if (this.rs != null)
                {
                    this.rs.Close();
                }
                this.Conn.Close();
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
            return "Done";
        }

        /// <summary>
        /// Adapter-mode close: besides the connection, it also disposes da.
        /// </summary>
        public string closeDBs()
        {
            try
            {
                this.Conn.Close();
                this.da.Dispose();
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
            return "closeDBsSuc";
        }

        /// <summary>
        /// With no reader, Close throws, and the exception text is returned.
        /// </summary>
        public string closeRS()
        {
            try
            {
                this.rs.Close();
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
            return "Done";
        }

        /// <summary>
        /// Replaces ds with a fresh DataSet filled by a new select; it needs da, so it works only
        /// on an instance built in adapter mode.
        /// </summary>
        public void newTable(string sql, string table)
        {
            this.ds = new DataSet();
            this.da.SelectCommand = new SqlCommand(sql, this.Conn);
            this.da.Fill(this.ds, table);
        }

        public string executeNonQuery(string sql)
        {
            this.Comm.CommandText = sql;
            try
            {
                return this.Comm.ExecuteNonQuery().ToString();
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        /// <summary>
        /// Clears parameters left from an earlier call before adding these, so one instance can run
        /// several parameterised statements in turn.
        /// </summary>
        public string executeNonQuery(string sql, params SqlParameter[] parameters)
        {
            this.Comm.CommandText = sql;
            this.Comm.Parameters.Clear();
            this.Comm.Parameters.AddRange(parameters);
            try
            {
                // Row count as text, such as "1"; callers parse it with int.TryParse.
                return this.Comm.ExecuteNonQuery().ToString();
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        public string executeSQL(string sql)
        {
            try
            {
                this.Comm.CommandText = sql;
                // The reader stays open in rs until closeRS or closeDB is called.
                this.rs = this.Comm.ExecuteReader();
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
            return "Done";
        }
    }
}
