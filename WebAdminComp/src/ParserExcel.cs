/*
 * Loads one sheet of an Excel workbook into a DataSet through the Jet OLE DB provider and keeps
 * only the rows that have data. ParseFile opens the workbook, reads every row of the named sheet
 * and passes the table to DeleteBlankRows. It stores the filtered copy in dsExcelData and returns
 * whether that copy exists. The counter and timestamp properties are plain fields with public
 * setters.
 */
using System;
using System.Data;
using System.Data.OleDb;

/*
 System.Data.OleDb - identifies a distinct type of connection to an excel file. 
 */

namespace WebAdminComp
{
	/// <summary>
	/// Parser For Excel File
	/// </summary>
	public class ParserExcel
	{		
		/// <summary>
		/// Holds the filtered result of the last ParseFile call that reached DeleteBlankRows; it is
		/// null if that step failed.
		/// </summary>
		public DataSet		dsExcelData	=	null;

		private int			intTotalRecords		=	0;
		private int			intSucessRecords	=	0;
		private int			intFailedRecords	=	0;
		private string      strTimeStamp		=	"";
		private string      strFileName         =   string.Empty;
        private string      strNodeName         =   string.Empty;
        private string strImportAllocationTransaction = string.Empty;
		
		#region Property Definitions
		public int TotalRecords
		{
			get
			{
				return intTotalRecords;
			}
			set
			{
				intTotalRecords = value;
			}
		}

		public int SucessRecords
		{
			get 
			{
				return intSucessRecords;
			}
			set
			{
				intSucessRecords	=	value;
			}
		}

		public int FailedRecords
		{
			get
			{
				return intFailedRecords;
			}
			set
			{
				intFailedRecords	=	value;
			}
		}

		public string TimeStamp
		{
			get
			{
				return strTimeStamp;
			}
			set
			{
				strTimeStamp = value;
			}
		}
		public string FileName
		{
			get
			{
				return strFileName;
			}
			set
			{
				strFileName=value;
			}
		}
		public string NodeName
		{
			set
			{
				strNodeName=value;
			}
		}

        public string ImportAllocationTransaction 
        {
            set
            {
                strImportAllocationTransaction = value;
            }
        }

        #endregion Property Definitions

		
		#region Constructor
		
      
        #endregion Constructor
        #region Methods
        /// <summary>
        /// This function is used to parse the Excel Data
        /// </summary>
        /// <param name="strFilepath">To Get the File Path</param>
        /// <param name="strSheetName">To Get the Sheet Name in an excel Sheet</param>
        /// <param name="strFileFormat">TO get the File Format</param>
        /// <param name="strFileName">TO Get the File Name</param>
        /// <returns>True/False</returns>
        public bool ParseFile(string strFilepath, string strSheetName, string strFileFormat, string strFileName)
        {
            OleDbConnection objConnection = new OleDbConnection();
            OleDbCommand objCommand = new OleDbCommand();
            // HDR=YES makes the provider treat the first sheet row as column names, so the header
            // row is not a data row.
            string strProvider = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFilepath + ";Extended Properties=\"Excel 8.0;HDR=YES;\"";
            objConnection.ConnectionString = strProvider;
            // Excel sheets are addressed as the sheet name plus "$" inside brackets; for example
            // Trades becomes [Trades$].
            string strName = "SELECT * FROM [" + strSheetName + "$]";
            try
            {
                objConnection.Open();
                // A "]" in the name would end the bracketed identifier early. The exception thrown
                // here is caught below, so the caller gets false.
                if (strSheetName != null && strSheetName.IndexOf(']') >= 0)
                {
                    throw new ArgumentException("Invalid sheet name.", "strSheetName");
                }
                objCommand.CommandText = strName;
                objCommand.Connection = objConnection;
                OleDbDataAdapter objAdapter = new OleDbDataAdapter(objCommand);
                DataSet objDataset1 = new DataSet();
                objAdapter.Fill(objDataset1);
                dsExcelData = DeleteBlankRows(objDataset1, strFileFormat, strFileName);
                // False means DeleteBlankRows failed and returned null.
                return dsExcelData != null;
            }
            catch (Exception objException)
            {
                // The provider's message "Too many fields defined." is reported as a corrupted
                // file; any other error logs its stack trace.
                if (objException.Message == "Too many fields defined.")
                {
                    LogWriter.WriteLog("ParserCSV.cs", "ParseFile : Unable to Load Excel file in DataSet:Main Function", "The excel file '" + strFileName + ".xls' is corrupted.");
                    LogWriter.WriteLogEndUser(DateTime.Now.ToString(), "ParseFile", "Unable to Load Excel file because the excel file '" + strFileName + ".xls' is corrupted.", "");
                }
                else
                {
                    LogWriter.WriteLog("ParserCSV.cs", "ParseFile : Unable to Load Excel file in DataSet:Main Function", objException.StackTrace.ToString());
                    // For End User's File Download Status Report
                    LogWriter.WriteLogEndUser(DateTime.Now.ToString(), "ParseFile", "Unable to Load Excel file", "");
                }                
                return false;
            }
            finally
            {
                // Runs on success and on failure, so the workbook connection is released in both
                // cases.
                objCommand.Dispose();
                objConnection.Close();
            }
        }
        /// <summary>
        ///  TO DELETE BLANK ROWS FROM DATASET  AFTER READING FROM EXCEL
        /// </summary>
        /// <param name="dsExcelData"></param> TO GET THE LOADED DATASET WITH BLANK ROWS <param name="dsExcelData"></param>
        /// <param name="strFileFormat"></param> TO GET THE FILE FORAMAT WHETHER IT IS TRADE,KYC...... <param name="strFileFormat"></param>
        /// <returns></returns>
        private DataSet DeleteBlankRows(DataSet dsExcelData, string strFileFormat, string strFileName)
        {            
            try
            {
               

                DataSet dsResult = dsExcelData.Clone();
                foreach (DataRow dataRow in dsExcelData.Tables[0].Rows)
                {
                    if (dataRow[0].ToString().Trim() != "" || dataRow[1].ToString().Trim() != "" || dataRow[2].ToString().Trim() != "" || dataRow[3].ToString().Trim() != "" || dataRow[4].ToString().Trim() != "" || dataRow[5].ToString().Trim() != "")
                    {
                        DataRow objResult = dsResult.Tables[0].NewRow();
                        // Copies cell by cell into the new row, so the result holds copies of the
                        // values, not the original rows.
                        for (int i = 0; i < dataRow.ItemArray.Length; i++)
                        {

                            objResult[i] = dataRow[i];
                        }
                        dsResult.Tables[0].Rows.Add(objResult);
                    }

                }
                return dsResult;
            }
            catch (Exception ex)
            {              
                LogWriter.WriteLog("ParserCSV.cs", "DeleteBlankRows:", ex.StackTrace.ToString());
                return null;
            }
        }
        #endregion Methods
    }
}
