using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace IxraTor.Bottom.Util
{
	/// <summary>
	/// Thin wrapper over one SqlConnection per instance. Callers close it through closeDB or
	/// closeDBs.
	/// </summary>
	class DBUtility
	{
		/// <summary>
		/// Connection string comes from the appSettings key "CCweb", read for each instance.
		/// </summary>
		private string ConnString = ConfigurationSettings.AppSettings["CCweb"];

		private SqlConnection Conn;
		private SqlCommand Comm;
		public SqlDataReader rs;
		public SqlDataAdapter da;
		public DataSet ds;
		private SqlCommandBuilder dd;


		/// <summary>
		/// initialize
		/// </summary>
		public DBUtility()
		{
			Conn = new SqlConnection(ConnString);
			Comm = new SqlCommand();
			Comm.Connection = Conn;
			// This constructor opens the connection at once. The DataSet constructors leave it
			// closed, because Fill opens and closes it itself.
			Comm.Connection.Open();
		}

	
		/// <summary>
		///initialize DataSet
		/// </summary>
		/// <param name="sql">sql</param>
		/// <param name="table">table</param>
		public DBUtility(string sql,string table)
		{
			ds = new DataSet();
			Conn = new SqlConnection(ConnString);
			da = new SqlDataAdapter(sql, Conn);
			// The builder generates the INSERT, UPDATE and DELETE commands that da.Update uses.
			// The select must return the table's primary key for updates to work.
			dd = new SqlCommandBuilder(da);
			da.Fill(ds,table);
		}

		/// <summary>
		///initialize DataSet with sql parameters
		/// </summary>
		/// <param name="sql">sql</param>
		/// <param name="table">table</param>
		/// <param name="parameters">sql parameters</param>
		public DBUtility(string sql,string table,params SqlParameter[] parameters)
		{
			ds = new DataSet();
			Conn = new SqlConnection(ConnString);
			da = new SqlDataAdapter(sql, Conn);
			// Parameters go on the select command before Fill, so the filter applies to the load.
			da.SelectCommand.Parameters.AddRange(parameters);
			dd = new SqlCommandBuilder(da);
			da.Fill(ds,table);
		}

		/// <summary>
		/// initialize DataSet again
		/// </summary>
		/// <param name="sql">sql</param>
		/// <param name="table">table</param>
		public void newTable(string sql,string table)
		{
			ds = new DataSet();
			// Replaces the DataSet. Edits not yet sent with da.Update are lost.
			da.SelectCommand = new SqlCommand(sql, Conn);
			da.Fill(ds,table);
		}

		/// <summary>
		/// close datasets
		/// </summary>
		/// <returns> is closes</returns>
		public string closeDBs()
		{
			try
			{
				Conn.Close();
				da.Dispose();
			}
			catch(Exception exp)
			{
				return exp.Message;
			}

			return "closeDBsSuc";
		}



		/// <summary>
		/// execute sql
		/// </summary>
		/// <param name="sql">sql</param>
		/// <returns> message</returns>
		public string executeSQL(string sql)
		{
			try
			{
				Comm.CommandText = sql;
				// The reader stays open in rs and must be closed through closeRS or closeDB before
				// this connection runs another command.
				rs = Comm.ExecuteReader();
			}
			catch(Exception exp)
			{
				return exp.Message;
			}

			return "Done";
		}

		/// <summary>
		/// execute sql
		/// </summary>
		/// <param name="sql">sql</param>
		/// <returns> message</returns>
		public string executeNonQuery(string sql)
		{
			Comm.CommandText = sql;
			try
			{
				// Success gives the affected row count as a string, failure gives the exception
				// message. Callers tell them apart by parsing.
				return Comm.ExecuteNonQuery().ToString();
			}
			catch(Exception exp)
			{
				return exp.Message;
			}
	
		}

		/// <summary>
		/// execute sql with sql parameters
		/// </summary>
		/// <param name="sql">sql</param>
		/// <param name="parameters">sql parameters</param>
		/// <returns> message</returns>
		public string executeNonQuery(string sql,params SqlParameter[] parameters)
		{
			// Clearing first keeps parameters from an earlier call off this command.
			Comm.Parameters.Clear();
			Comm.Parameters.AddRange(parameters);
			return executeNonQuery(sql);
		}


		/// <summary>
		/// close the datareader
		/// </summary>
		/// <returns> message</returns>
		public string closeRS()
		{
			try
			{
				rs.Close();
			}
			catch(Exception exp)
			{
				return exp.Message;
			}

			return "Done";
		}


		/// <summary>
		/// close the database
		/// </summary>
		/// <returns> message</returns>
		public string closeDB()
		{

			try
			{
				// rs is set only by executeSQL, so it may be null here.
				if(rs!=null)
					rs.Close();
				Conn.Close();
			}
			catch(Exception exp)
			{
				return exp.Message;
			}
			return "Done";
		}
		   

	}
}
