using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace GenericDBManipulation
{
    /// <summary>
    /// Runs the SQL text it is given on MariaDB (the stand-in for SQL Server); a T-SQL procedure call
    /// "Exec stp_X 'a', 1" runs as "CALL stp_X('a', 1)": a named value "@p='a'" takes the place of the
    /// procedure's parameter p, "@v output" passes the session variable @v, and the values a call leaves
    /// off are NULL. In a batch, "Declare @v type" starts @v as NULL and "Select @v" stays as it is.
    /// A failure's number and message come back
    /// through the by-reference arguments, 0 and "" on success. The connection opens on the first call
    /// and stays open until CloseConnection.
    /// </summary>
    public class DataFetcher
    {
        private static readonly ConcurrentDictionary<string, string[]> dictParameters = new ConcurrentDictionary<string, string[]>();
        private static readonly Regex rxStatement = new Regex(@"\G(?<![\w@])(declare|exec|execute|select)\s", RegexOptions.IgnoreCase);
        private static readonly Regex rxComma = new Regex(@"\G,");
        private readonly MySqlConnection objConnection;

        public DataFetcher(string strConnectionString)
        {
            objConnection = new MySqlConnection(new MySqlConnectionStringBuilder(strConnectionString) { AllowUserVariables = true }.ConnectionString);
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

        private string ToMariaDB(string strQuery)
        {
            if (!Regex.IsMatch(strQuery, @"^\s*(declare|exec)\s", RegexOptions.IgnoreCase)) return strQuery;
            return string.Join("; ", SplitOutsideQuotes(strQuery, rxStatement, false).Where(s => s.Trim() != "").Select(ToStatement));
        }

        private string ToStatement(string strStatement)
        {
            Match m = Regex.Match(strStatement, @"^\s*declare\s+(@\w+)", RegexOptions.IgnoreCase);
            if (m.Success) return "SET " + m.Groups[1].Value + " = NULL";
            m = Regex.Match(strStatement, @"^\s*exec(ute)?\s+(\w+)\s*(.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success) return strStatement.Trim();
            string[] arrNames = ParameterNames(m.Groups[2].Value);
            List<string> lstValues = m.Groups[3].Value.Trim() == "" ? new List<string>() : SplitOutsideQuotes(m.Groups[3].Value, rxComma, true);
            string[] arrCall = new string[Math.Max(arrNames.Length, lstValues.Count)];
            for (int i = 0; i < lstValues.Count; i++)
            {
                string strValue = Regex.Replace(lstValues[i].Trim(), @"\s+out(put)?$", "", RegexOptions.IgnoreCase);
                Match mNamed = Regex.Match(strValue, @"^@(\w+)\s*=\s*(.*)$", RegexOptions.Singleline);
                if (!mNamed.Success) arrCall[i] = strValue;
                else arrCall[Array.FindIndex(arrNames, n => n.Equals(mNamed.Groups[1].Value, StringComparison.OrdinalIgnoreCase))] = mNamed.Groups[2].Value;
            }
            return "CALL " + m.Groups[2].Value + "(" + string.Join(", ", arrCall.Select(v => v ?? "NULL")) + ")";
        }

        /// <summary>The procedure's parameter names in order, read once per database and procedure.</summary>
        private string[] ParameterNames(string strProcedure)
        {
            return dictParameters.GetOrAdd(objConnection.Database + "." + strProcedure.ToLowerInvariant(), strKey =>
            {
                using (MySqlCommand cmd = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @name AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ORDINAL_POSITION", objConnection))
                using (MySqlDataAdapter da = new MySqlDataAdapter(cmd))
                {
                    cmd.Parameters.AddWithValue("@name", strProcedure);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
                }
            });
        }

        /// <summary>Splits the text where rxAt matches outside quoted literals; with blnDrop the match itself is left out.</summary>
        private static List<string> SplitOutsideQuotes(string strText, Regex rxAt, bool blnDrop)
        {
            List<string> lstParts = new List<string>();
            bool blnQuoted = false;
            int intStart = 0;
            for (int i = 0; i < strText.Length; i++)
            {
                if (strText[i] == '\'') blnQuoted = !blnQuoted;
                if (blnQuoted || i == intStart) continue;
                Match m = rxAt.Match(strText, i);
                if (!m.Success) continue;
                lstParts.Add(strText.Substring(intStart, i - intStart));
                intStart = blnDrop ? i + m.Length : i;
            }
            lstParts.Add(strText.Substring(intStart));
            return lstParts;
        }
    }
}
