using System;
using System.Data;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace GenericDBManipulation
{
    /// <summary>
    /// Runs the SQL text it is given on MariaDB (the stand-in for SQL Server); a T-SQL procedure call
    /// "Exec stp_X 'a', 1" runs as "CALL stp_X('a', 1)". A failure's number and message come back
    /// through the by-reference arguments, 0 and "" on success. The connection opens on the first call
    /// and stays open until CloseConnection.
    /// </summary>
    public class DataFetcher
    {
        private readonly MySqlConnection objConnection;

        public DataFetcher(string strConnectionString)
        {
            objConnection = new MySqlConnection(strConnectionString);
        }

        public bool IsConnected
        {
            get { return objConnection.State == ConnectionState.Open; }
        }

        public void CloseConnection()
        {
            objConnection.Close();
        }

        public DataTable ExecuteTable(string strQuery, ref int intErrNo, ref string strErrMsg, int intTimeOut = 30)
        {
            return Execute(strQuery, ref intErrNo, ref strErrMsg, intTimeOut, cmd => { DataTable dt = new DataTable(); new MySqlDataAdapter(cmd).Fill(dt); return dt; });
        }

        public DataSet ExecuteDataSet(string strQuery, ref int intErrNo, ref string strErrMsg, int intTimeOut = 30)
        {
            return Execute(strQuery, ref intErrNo, ref strErrMsg, intTimeOut, cmd => { DataSet ds = new DataSet(); new MySqlDataAdapter(cmd).Fill(ds); return ds; });
        }

        /// <summary>Returns the number of rows affected.</summary>
        public int ExecuteQuery(string strQuery, ref int intErrNo, ref string strErrMsg, int intTimeOut = 30)
        {
            return Execute(strQuery, ref intErrNo, ref strErrMsg, intTimeOut, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>Returns the first column of the first row, null if there is none.</summary>
        public object ExecuteScalar(string strQuery, ref int intErrNo, ref string strErrMsg, int intTimeOut = 30)
        {
            return Execute(strQuery, ref intErrNo, ref strErrMsg, intTimeOut, cmd => cmd.ExecuteScalar());
        }

        private T Execute<T>(string strQuery, ref int intErrNo, ref string strErrMsg, int intTimeOut, Func<MySqlCommand, T> fnRun)
        {
            intErrNo = 0;
            strErrMsg = "";
            try
            {
                if (!IsConnected) objConnection.Open();
                using (MySqlCommand cmd = new MySqlCommand(ToMariaDB(strQuery), objConnection))
                {
                    cmd.CommandTimeout = intTimeOut;
                    return fnRun(cmd);
                }
            }
            catch (Exception ex)
            {
                MySqlException objDBEx = ex as MySqlException;
                intErrNo = objDBEx != null && objDBEx.Number != 0 ? objDBEx.Number : -1;
                strErrMsg = ex.Message;
                return default(T);
            }
        }

        private static string ToMariaDB(string strQuery)
        {
            Match m = Regex.Match(strQuery, @"^\s*exec\s+(\w+)\s*(.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return m.Success ? "CALL " + m.Groups[1].Value + "(" + m.Groups[2].Value + ")" : strQuery;
        }
    }
}
