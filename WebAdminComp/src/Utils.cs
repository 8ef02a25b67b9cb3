/*
 * Static helpers for loading format definitions, looking up column positions, converting dates and
 * numbers held as text, splitting CSV lines and encrypting strings. GetColumnIndex finds a
 * column's position in a format table, and GetColumnValue turns that position into a row field's
 * text, with -1 read as an empty field. Most helpers catch their own exceptions and return a
 * fallback such as "", 0, -1, a default date or the current time, some after logging through
 * LogWriter. Callers therefore test for those fallbacks instead of catching. The class holds no
 * state, so calls need no particular order.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

namespace WebAdminComp
{
	public class Utils
	{
		#region void LoadXmlData(string strFileName, string strNodeName)
		/// <summary>
		/// Inside the first element named strNodeName (ignoring case), maps each nested element's
		/// name to its first attribute's value when that attribute is INDEX in any case, then stops
		/// at the matching end tag. Example: &lt;Cols&gt;&lt;Amount Index="3"/&gt;&lt;/Cols&gt;
		/// read with "cols" gives {Amount: "3"}. A repeated element name makes Hashtable.Add throw
		/// out of this method.
		/// </summary>
		public static Hashtable LoadXmlData(string strFileName, string strNodeName)
		{
			XmlTextReader xr = new XmlTextReader(strFileName);
			StringWriter sw = new StringWriter();
			bool blTargetCategory = false;
			string strNodeText = "";
			Hashtable objMap = new Hashtable();
			while (xr.Read())
			{
				if (xr.NodeType == XmlNodeType.Element)
				{
					if (blTargetCategory)
					{
						strNodeText = Convert.ToString(xr.Name);
						if (xr.HasAttributes)
						{
							// From an element, MoveToNextAttribute lands on its first attribute,
							// so only that attribute is tested.
							xr.MoveToNextAttribute();
							if (Convert.ToString(xr.Name).ToUpper().Equals("INDEX"))
							{
								objMap.Add(strNodeText, Convert.ToString(xr.Value));
							}
						}
					}
					else if (strNodeName.ToUpper().Equals(Convert.ToString(xr.Name).ToUpper()))
					{
						blTargetCategory = true;
					}
				}
				else if (xr.NodeType == XmlNodeType.EndElement)
				{
					// A self-closing target produces no end element, so collection then runs on
					// through the rest of the file.
					if (strNodeName.ToUpper().Equals(Convert.ToString(xr.Name).ToUpper()))
					{
						blTargetCategory = false;
						break;
					}
				}
			}
			xr.Close();
			return objMap;
		}
		#endregion

		#region int GetColumnIndex(string strColumnName)
		public static int GetColumnIndex(string strColumnName, string strFileFormat, string strFileName, string strFilePath)
		{
			try
			{
				string strExpression = "ColumnName='" + strColumnName.Trim() + "'" ;
				DataSet objRefDataset = new DataSet();
				if (strFileName == "IMPORTRANSACTION")
					objRefDataset.ReadXml(strFilePath + "\\XMLFileFormats\\ImportTransactionDBF.xml");
				else if (strFileName == "SchemeMaster")
					objRefDataset.ReadXml(strFilePath + "\\XMLFileFormats\\SchemeFileFormat.xml");
				else if (strFileName == "NAV")
					objRefDataset.ReadXml(strFilePath + "\\XMLFileFormats\\NAVExcel.xml");
				else if (strFileName == "SchemeMasterSTP")
					objRefDataset.ReadXml(strFilePath + "\\XMLFileFormats\\SchemeSTPFileFormat.xml");

				else if (strFileName == "SchemeMasterSWP")
					objRefDataset.ReadXml(strFilePath + "\\XMLFileFormats\\SchemeSWPFileFormat.xml");
			}
			catch (Exception ex)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Selects the rows of table intTable whose ColumnName matches, and converts column 1 of
		/// the first match to the position. No match, a missing table or a non-numeric value is
		/// written to both the developer log and the user log stamped with strTimeStamp, and -1 is
		/// returned.
		/// </summary>
		public static int GetColumnIndex(string strColumnName, string strFileFormat, string strFileName, DataSet dsXMLData, string strUserId, int intTable, string strTimeStamp)
		{
			try
			{
				// DataTable.Select quotes strings with single quotes, so O'Neil must become
				// ColumnName='O''Neil'.
				string strExpression = "ColumnName='" + strColumnName.Trim().Replace("'", "''") + "'";
				int intColIndex = Convert.ToInt32(dsXMLData.Tables[intTable].Select(strExpression)[0][1].ToString());
				return intColIndex;
			}
			catch (Exception ex)
			{
				LogWriter.WriteLog("Utils.cs", "GetColumnIndex", ex.Message);
				LogWriter.WriteLogEndUser(strTimeStamp, "GetColumnIndex", ex.Message, strUserId);
				return -1;
			}
		}
		#endregion

		#region string GetColumnValue(DataRow DR, int intCounter)
		/// <summary>
		/// Only the -1 sentinel becomes ""; any other out-of-range index still throws.
		/// </summary>
		public static string GetColumnValue(DataRow DR, int intColIndex)
		{
			if (intColIndex != -1)
				return DR[intColIndex].ToString();
			else
				return "";
		}
        #endregion

        #region string ConvertToNormalDate(string strInputDate)
        /// <summary>
        /// Reorders month-day-year into day-month-year, padding day and month to two digits:
        /// "3-7-2024" gives "07-03-2024". Without a hyphen Substring throws and "" is returned.
        /// </summary>
        public static string ConvertToNormalDate(string strInputDate)
        {
            string strReturnValue = "";
            try
            {
                string strMonth = strInputDate.Substring(0, strInputDate.IndexOf("-"));
                string strDay = strInputDate.Substring(strInputDate.IndexOf("-") + 1, strInputDate.LastIndexOf("-") - strInputDate.IndexOf("-") - 1);
                string strYear = strInputDate.Substring(strInputDate.LastIndexOf("-") + 1);

                strReturnValue = strDay.PadLeft(2, '0').Trim() + "-" + strMonth.PadLeft(2, '0').Trim() + "-" +  strYear.Trim(); 
            }
            catch
            {
                return "";
            }
            return strReturnValue;

        }
        #endregion

        #region public static DateTime ConvertToDateTime(string strSource)
        /// <summary>
        /// Reads the parts as month, day and year after turning slashes into hyphens, so
        /// "03/07/2024" gives 7 March 2024. A bad part or an impossible date is logged and 1
        /// January 1980 is returned.
        /// </summary>
        public static DateTime ConvertToDateTime(string strSource)
        {
            DateTime objReturnVal = Convert.ToDateTime("01/01/1980");
            try
            {
                strSource = strSource.Replace("/", "-");
                string[] arrData = strSource.Split('-');
                objReturnVal = new DateTime(Convert.ToInt16(arrData[2]), Convert.ToInt16(arrData[0]), Convert.ToInt16(arrData[1]));
            }
            catch(Exception ex)
            {
                LogWriter.WriteLog("Utils.cs", "ConvertToDateTime()", ex.Message);
            }
            return objReturnVal;
        }
        #endregion

        #region string ConvertToDateFromS(string strInputDate)
        /// <summary>
        /// Day/month/year becomes month-day-year: "7/3/2024" gives "03-07-2024". Missing slashes
        /// yield "".
        /// </summary>
        public static string ConvertToDateFromS(string strInputDate)
        {
            string strReturnValue = "";
            try
            {
                string strDay = strInputDate.Substring(0, strInputDate.IndexOf("/"));
                string strMonth = strInputDate.Substring(strInputDate.IndexOf("/") + 1, strInputDate.LastIndexOf("/") - strInputDate.IndexOf("/") - 1);
                string strYear = strInputDate.Substring(strInputDate.LastIndexOf("/") + 1);

                strReturnValue = strMonth.PadLeft(2, '0').Trim() + "-" + strDay.PadLeft(2, '0').Trim() + "-" +  strYear.Trim(); 
            }
            catch
            {
                return "";
            }
            return strReturnValue;
            
        }
        #endregion

		#region string[] SplitCsv(string values)
		/// <SUMMARY>
		/// Extends the String class to provide an array of splitted strings that have been separated by a comma
		/// </SUMMARY>
		/// <PARAM name="values">The source string</PARAM>
		/// <RETURNS>Array of strings containing the unquoted string of comma separated values</RETURNS>
		/// <REMARKS>Will work on values that are separated by the comma character only</REMARKS>
		/// <EXAMPLE>
		/// <CODE lang="C#">
		/// 
		///  string[] parts = "This is part 1,This is, \"-part 2\", Finally, this is part 3".SplitCsv();
		/// 
		///  "Result of Example 1:"
		///  "\tpart[0] = This is part 1"
		/// 	"\tpart[1] = This is"
		/// 	"\tpart[2] = -part 2"
		/// 	"\tpart[3] = Finally"
		/// 	"\tpart[4] =  this is part 3"
		/// 
		/// </CODE>
		/// </EXAMPLE>
		public static string[] SplitCsv(string values)
		{
			// A comma is a split point only when an even number of double quotes follows it, so
			// a,"b,c",d splits into a, "b,c" and d.
			Regex csvSplit = new Regex("," + @"(?=(?:[^\""]*\""[^\""]*\"")*(?![^\""]*\""))");

			string[] values2 = csvSplit.Split(values);
			return Array.ConvertAll<string, string>(values2, delegate(string s)
			{
				// Strips the outer quotes, then collapses doubled quotes, so "say ""hi""" becomes
				// say "hi".
				if (s.StartsWith("\"")) s = s.Substring(1, s.Length - 2);
				return s.Replace("\"\"", "\"");
			});
		}
		#endregion

		#region string ReplaceApostrophe(string strString)
		public static string ReplaceApostrophe(string strString)
		{
			return strString.Replace("'", "''");
		}
		#endregion

		#region string[] ExtractNumbers(string Expression)
		/// <summary>
		/// Every non-digit splits, so runs of them leave empty entries: "ab12-3" gives "", "",
		/// "12", "3".
		/// </summary>
		public static string[] ExtractNumbers(string Expression)
		{
			return Regex.Split(Expression, @"[^\d]");
		}
		#endregion

		#region bool constainsNA(string strValue)
		/// <summary>
		/// Trimmed and upper-cased before matching, so " n.a " is true while N/A is false.
		/// </summary>
		public static bool constainsNA(string strValue)
		{
			if (strValue.Trim().ToUpper() == "NA" || strValue.Trim().ToUpper() == "N.A" || strValue.Trim().ToUpper() == "N A")
				return true;
			else
				return false;
		}
		#endregion

		#region int Days_Between(string strFromDate, string strToDate)
		/// <summary>
		/// Signed whole days from the first date to the second, parsed in the current culture.
		/// Convert.ToInt32 rounds fractional days, so times of day can move the result by one. A
		/// parse failure gives -1.
		/// </summary>
		public static int Days_Between(string strFromDate, string strToDate)
		{
			int intMonth = -1;
			try
			{
				DateTime dt1 = Convert.ToDateTime(strFromDate);
				DateTime dt2 = Convert.ToDateTime(strToDate);
				intMonth = Convert.ToInt32((dt2 - dt1).TotalDays);
				return intMonth;
			}
			catch
			{
			}
			return intMonth;
		}
		#endregion

		#region bool DateCompareSt(DateTime sTransactionDate, DateTime sStartDate)
		/// <summary>
		/// Only calendar dates are compared, and an equal day counts as inside the range;
		/// DateCompareEnd applies the same rule to the end date.
		/// </summary>
		public static bool DateCompareSt(DateTime sTransactionDate, DateTime sStartDate)
		{
			try
			{
				if (sTransactionDate.Date >= sStartDate.Date)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}

		}
		#endregion

		#region bool DateCompareEnd(DateTime sTransactionDate, DateTime sEndDate)
		public static bool DateCompareEnd(DateTime sTransactionDate, DateTime sEndDate)
		{
			try
			{
				if (sTransactionDate.Date <= sEndDate.Date)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}
		#endregion

		#region double GetDoubleFromString(string strNumString)
		/// <summary>
		/// Blank and unparsable text both give 0. Parsing follows the current culture.
		/// </summary>
		public static double GetDoubleFromString(string strNumString)
		{
			try
			{
				if(strNumString == "")
					return 0;
				double value = Convert.ToDouble(strNumString);
				return value;
			}
			catch
			{
				return 0;
			}
		}
		#endregion 

		#region int GetIntFromString(string strNumString)
		/// <summary>
		/// "12.5" or a value beyond the Int32 range gives 0.
		/// </summary>
		public static int GetIntFromString(string strNumString)
		{
			try
			{
				if (strNumString == "")
					return 0;
				int value = Convert.ToInt32(strNumString);
				return value;
			}
			catch
			{
				return 0;
			}
		}
		#endregion

		#region DateTime GetDateFromString(string strNumString)
		/// <summary>
		/// A null string returns DateTime.MinValue, because Convert.ToDateTime does not throw on
		/// null.
		/// </summary>
		public static DateTime GetDateFromString(string strNumString)
		{
			try
			{
				if (strNumString == "")
					return Constants.DT_DEFAULT_VAL;
				DateTime value;
				value = Convert.ToDateTime(strNumString);
				return value;
			}
			catch
			{
				return Constants.DT_DEFAULT_VAL;
			}
		}
		#endregion

		#region string Encryption(string sDatatoEncrypt)
		/// <summary>
		/// Encrypts the UTF-8 bytes with DES in the provider's default CBC mode with PKCS7 padding
		/// and returns Base64. Decryption needs the identical Key and Vector.
		/// </summary>
		public static string Encryption(string sDatatoEncrypt)
		{
			try
			{
				byte[] Key = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
				byte[] Vector = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };

				SymmetricAlgorithm objDesCrypto = new DESCryptoServiceProvider();
				ICryptoTransform objEncryptor = objDesCrypto.CreateEncryptor(Key, Vector);
				byte[] bytenPassword = System.Text.Encoding.UTF8.GetBytes(sDatatoEncrypt);
				MemoryStream objMmStream = new MemoryStream();
				CryptoStream objCrptoStream = new CryptoStream(objMmStream, objEncryptor, CryptoStreamMode.Write);
				objCrptoStream.Write(bytenPassword, 0, bytenPassword.Length);
				// FlushFinalBlock writes the padded last block. MemoryStream.ToArray still works
				// after Close has closed the stream.
				objCrptoStream.FlushFinalBlock();
				objCrptoStream.Close();
				return Convert.ToBase64String(objMmStream.ToArray());
			}
			catch
			{
				return "";
			}
		}
		#endregion

		#region string Decryption(string sDatatoDecrypt)
		/// <summary>
		/// Any text that is not Base64, or whose padding fails under this key, ends in "".
		/// </summary>
		public static string Decryption(string sDatatoDecrypt)
		{
			try
			{
				byte[] Key = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
				byte[] Vector = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };

				SymmetricAlgorithm objDesCrypto = new DESCryptoServiceProvider();
				ICryptoTransform objAlgorithmFrm = objDesCrypto.CreateDecryptor(Key, Vector);
				byte[] bytenPassword = Convert.FromBase64String(sDatatoDecrypt);
				MemoryStream objMmStream = new MemoryStream();
				CryptoStream objCStream = new CryptoStream(objMmStream, objAlgorithmFrm, CryptoStreamMode.Write);
				objCStream.Write(bytenPassword, 0, bytenPassword.Length);
				objCStream.FlushFinalBlock();
				objCStream.Close();
				return System.Text.Encoding.UTF8.GetString(objMmStream.ToArray());
			}
			catch
			{
				return "";
			}
		}
		#endregion

		#region bool IsMinor(string strPersonDOB)
		/// <summary>
		/// Uses only the text before the first space, parsed in the current culture, and returns
		/// true for a whole-year age under 18. An unparsable date is logged and gives false.
		/// </summary>
		public static bool IsMinor(string strPersonDOB)
		{
			string strErrMsg = string.Empty;
			try
			{
				DateTime dt = Convert.ToDateTime(strPersonDOB.Split(' ')[0]);
				// Now minus the DOB's offset from year 1 lands at year 1 plus the age. For a DOB
				// of 15 June 2010 checked on 1 March 2024, dt2 falls in year 14, so AddYears(-1)
				// gives 13. A future DOB drops below MinValue and throws.
				TimeSpan ts = dt - new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day);
				DateTime dt2 = DateTime.Now.Subtract(ts);
				int intAge = 1;
				// Under one year old, dt2 stays in year 1, where AddYears(-1) would fail, so the
				// age stays 1.
				if (dt2.Year != 1)
                    intAge = dt2.AddYears(-1).Year;
				if (intAge < 18)
					return true;
				else
					return false;
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("Utils.cs", "IsMinor", ex.Message);
				return false;
			}
		}
		#endregion

		#region void RemoveExtraSpacesOrChar(ref string strString, char char)
		/// <summary>
		/// Drops blank pieces and joins the rest with a space when blOneSpaceReqd is true, or with
		/// nothing otherwise, then trims. With "," and true, " a,,b ," becomes "a b"; with false it
		/// becomes "ab". A SplitChar that is not exactly one character throws, is logged and leaves
		/// strString unchanged.
		/// </summary>
		public static void RemoveExtraSpacesOrChar(ref string strString, string SplitChar, bool blOneSpaceReqd)
		{
			string strOut = "";
			string str2 = "";
			try
			{
				char chSplitChar = Convert.ToChar(SplitChar);
				string[] strSplit = strString.Split(chSplitChar);
				for (int i = 0; i < strSplit.Length; i++)
				{
					if (String.IsNullOrEmpty (strSplit[i].Trim()))
						str2 = str2 + strSplit[i];
					else if(!String.IsNullOrEmpty (strSplit[i].Trim()))
					{
						if (blOneSpaceReqd)
							strOut = strOut + " " + strSplit[i];
						else
							strOut = strOut + strSplit[i];
					}
				}

				strString = strOut.Trim();
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("Utils.cs", "RemoveExtraSpacesOrChar", ex.Message);
			}
		}
		#endregion

		#region DateTime NewFormatDate(string strDate)
		/// <summary>
		/// Round-trips the parsed value through invariant MM/dd/yyyy HH:mm:ss text, which drops
		/// fractions of a second. On failure the time captured on entry is returned.
		/// </summary>
		public static DateTime NewFormatDate(string strDate)
		{
			DateTime dtRequestDate = DateTime.Now;
			try
			{
				String strDateRequested = Convert.ToDateTime(strDate).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
				dtRequestDate = DateTime.Parse(strDateRequested, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
				LogWriter.WriteLog("Utils.cs", "NewFormatDate", ex.Message);
			}
			return dtRequestDate;
		}
		#endregion

		#region string ConvertToSqlDate(string strInputDate)
		/// <summary>
		/// Rewrites day, month, year as MM/DD/YYYY: "7.3.2024" with '.' gives "03/07/2024". On
		/// failure the error is logged and "" is returned.
		/// </summary>
		private static string ConvertToSqlDate(string strInputDate, char chrSeparator)
		{
			string strReturnValue = "";
			try
			{
				string strDay = strInputDate.Substring(0, strInputDate.IndexOf(chrSeparator));
				string strMonth = strInputDate.Substring(strInputDate.IndexOf(chrSeparator) + 1, strInputDate.LastIndexOf(chrSeparator) - strInputDate.IndexOf(chrSeparator) - 1);
				string strYear = strInputDate.Substring(strInputDate.LastIndexOf(chrSeparator) + 1);

                strReturnValue =  strMonth.PadLeft(2, '0').Trim() + "/" + strDay.PadLeft(2, '0').Trim() + "/"  +  strYear.Trim(); 
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("Utils.cs", "ConvertToSqlDate", ex.ToString().Trim());
			}
			return strReturnValue;
		}
		#endregion

		/// <summary>
		/// Decompresses the bytes with ClsXceedZip and decodes the result as ASCII, so bytes above
		/// 127 become '?'. A failure is logged and gives "".
		/// </summary>
		public static string GetUncompressedPassword(byte[] bPassword)
		{
			string strPassword = "";
			try
			{
				byte[] CompressedData = bPassword;
				iNetNetAUTH.ClsXceedZip objComp = new iNetNetAUTH.ClsXceedZip();
				byte[] result = objComp.UnCompressData(CompressedData);
				strPassword = System.Text.Encoding.ASCII.GetString(result);
			}
			catch (Exception ex)
			{
				LogWriter.WriteLog("Utils.cs", "GetDecompressedPassword", ex.ToString().Trim());
			}
			return strPassword;
		}
	}
}
