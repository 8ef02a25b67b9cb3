/*
 * Imports a scheme master file into the database in one pass. The file is parsed into a DataTable:
 * "RTA" files are comma-separated lines with a header line, and other types are '|'-separated
 * records wrapped in <row> and </row>. Each row is tagged with a fresh batch id and a running ID.
 * Each cell is then checked against per-column length limits, and one column is also checked for
 * alphanumeric content. Failing rows are dropped from a copy while a per-scheme error report is
 * built. The remaining rows are bulk copied into a staging table, a stored procedure is run on
 * that batch, and its counts are combined with the local rejects. Four helpers at the end flatten
 * one code column of a DataTable into a string list.
 */
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace LORVETRO.MutualFundBL
{
    public partial class SchemeMaster
    {
        /// <summary>
        /// strFileType chooses the layout: "RTA" is read as CSV with a header line, and any other
        /// value as pipe-separated &lt;row&gt; records. dsUploadColumns.Tables[0] supplies the
        /// column limits. strAllowedAMCXML and strFileType are passed on to the stored procedure.
        /// strMFConnectionString serves the batch id lookup, the bulk copy and the procedure call.
        /// Exceptions raised inside the try are logged and rethrown, so a response is returned only
        /// when the whole import completes.
        /// </summary>
        public static GenericResponse ProcessSchemeMasterImport(string strFileType, string strFilePath, string strAllowedAMCXML, DataSet dsUploadColumns, string strMFConnectionString)
        {
            GenericResponse genericResponse = new GenericResponse();
            // One batch id is fetched before parsing and becomes the ImportBatchId default, so
            // every staged row of this run carries it, and the procedure receives the same id. The
            // call sits outside the try, so its failures are not logged here.
            string strBatchId = MFManager.GetUniqueBatchId("Imports", "ImportId", strMFConnectionString);

            try
            {
                //Convert csv File to datatable
                int totalInvalidCount = 0;
                // Holds the rejection report: one banner per invalid row followed by that row's
                // messages. It becomes ResponseString when any row fails.
                StringBuilder strSchemeName = new StringBuilder();
                StreamReader reader = new StreamReader(strFilePath);
                DataRow row = null;
                string strLine = "";
                string[] strcells = null;
                DataTable dtUploadFile = new DataTable("Details");
                bool isfirst = true;
                // Ordinal of the ImportBatchId column, set when the first line builds the columns.
                // The bulk copy maps this ordinal to the staging column of the same name.
                int additionalColumn = 0;
                if (strFileType == "RTA")
                {
                    //read the csv file line by line
                    while ((strLine = reader.ReadLine()) != null)
                    {
                        // Lines of length zero are skipped in this layout. A line of only spaces
                        // is not empty and is parsed as a row.
                        if (strLine.Length > 0)
                        {
                            strcells = strLine.Split(',');

                            // This SplitCsv result replaces the plain comma split above, so the
                            // cell layout comes from MFCommonMethods.SplitCsv.
                            strcells = MFCommonMethods.SplitCsv(strLine);

                            // In the RTA layout the first non-empty line only defines columns and
                            // is never added as a data row.
                            if (isfirst)
                            {
                                //first line contains the column count and headers
                                dtUploadFile.Columns.Add(new DataColumn("Scheme_Code", typeof(string)));
                                //add columns to the datatable
                                for (int i = 1; i <= strcells.Length; i++)
                                {
                                    // Header cells become columns named "1" to N after
                                    // Scheme_Code, so the header text itself is not kept. With 130
                                    // header cells, Scheme_Code sits at ordinal 0 and "1".."130"
                                    // at ordinals 1..130.
                                    dtUploadFile.Columns.Add(new DataColumn(i.ToString(), typeof(string)));
                                }

                                DataColumn batchId = new DataColumn("ImportBatchId", System.Type.GetType("System.String"));
                                // As a DefaultValue, the batch id fills each row created by NewRow
                                // without being written per row.
                                batchId.DefaultValue = strBatchId;
                                dtUploadFile.Columns.Add(batchId);

                                //Add Autoincrement column
                                DataColumn IdColumn = new DataColumn("ID", System.Type.GetType("System.Int32"));
                                // ID is Int32, so it can number at most 2147483647 rows. Validation
                                // uses it to find a rejected row in the copied table.
                                IdColumn.AutoIncrement = true;//Set Autoincrement true
                                IdColumn.AutoIncrementSeed = 1;//Set Begining value
                                dtUploadFile.Columns.Add(IdColumn);

                                // Scheme_Code takes ordinal 0 and the header cells take 1..N, so
                                // ImportBatchId lands at N+1. With 130 header cells that is 131.
                                additionalColumn = strcells.Length + 1;

                                isfirst = false;
                            }
                            else
                            {
                                /////Fill the values of the csv file into the datatable
                                row = dtUploadFile.NewRow();
                                for (int i = 0; i < strcells.Length; i++)
                                {
                                    // Cells are shifted by one, so Scheme_Code stays empty in
                                    // every RTA row and cell i lands in column "i+1". A line with
                                    // one or two cells more than the header writes into
                                    // ImportBatchId and then ID. A line with three or more extra
                                    // cells runs past the last column and throws.
                                    row[i + 1] = strcells[i];

                                }

                                dtUploadFile.Rows.Add(row);
                            }

                        }


                    }
                }
                else
                {
                    //read the txt file line by line
                    while ((strLine = reader.ReadLine()) != null)
                    {
                        if (strLine.Length > 0)
                        {
                            
                            // A record may span several physical lines, so this loop keeps
                            // appending the next line until the text ends with "</row>". Lines are
                            // joined with no separator, so a line break inside a field simply
                            // disappears.
                            bool isCompleteString = true;
                            while (isCompleteString)
                            {
                                if (!(strLine.EndsWith("</row>")))
                                {
                                    string strcodeLine = reader.ReadLine();
                                    if (strcodeLine == null)
                                    {
                                        // At end of file the null read ends the loop.
                                        // Concatenating null appends nothing, so the partial
                                        // record is still parsed as a row.
                                        isCompleteString = false;
                                    }
                                    strLine = strLine + strcodeLine;
                                }
                                else
                                {
                                    isCompleteString = false;
                                }
                            }

                            // A record "<row>A|B|C</row>" splits into "<row>A", "B" and "C</row>".
                            // The tags are stripped per cell below.
                            strcells = strLine.Split('|');

                            // Unlike the RTA layout, the first record here is both the column
                            // template and a data row, because there is no else branch after this
                            // block.
                            if (isfirst)
                            {
                                //add columns to the datatable
                                for (int i = 0; i < strcells.Length; i++)
                                {
                                    // Columns are named "0" to N-1, so cell i of a record goes to
                                    // column i without shifting.
                                    dtUploadFile.Columns.Add(new DataColumn(i.ToString(), typeof(string)));
                                }
                                // sURL follows the data cells and is never filled from the file.
                                // With 131 cells per record it sits at ordinal 131, which no bulk
                                // copy mapping uses.
                                dtUploadFile.Columns.Add(new DataColumn("sURL", typeof(string)));
                                DataColumn batchId = new DataColumn("ImportBatchId", System.Type.GetType("System.String"));
                                batchId.DefaultValue = strBatchId;
                                dtUploadFile.Columns.Add(batchId);

                                //Add Autoincrement column
                                DataColumn IdColumn = new DataColumn("ID", System.Type.GetType("System.Int32"));
                                IdColumn.AutoIncrement = true;//Set Autoincrement true
                                IdColumn.AutoIncrementSeed = 1;//Set Begining value
                                dtUploadFile.Columns.Add(IdColumn);

                                // Data cells take ordinals 0..N-1 and sURL takes N, so
                                // ImportBatchId is again at N+1. A 131-cell record puts it at 132.
                                additionalColumn = strcells.Length + 1;

                                isfirst = false;
                            }

                            row = dtUploadFile.NewRow();
                            // A record with more cells than the first spills into sURL,
                            // ImportBatchId and ID in turn, and one with four or more extra cells
                            // throws. Shorter records leave their trailing columns empty.
                            for (int i = 0; i < strcells.Length; i++)
                            { 
                                if (strcells[i].Contains("<row>"))
                                {
                                   // Replace removes every "<row>" in the cell. Because of the
                                   // else-if, a cell holding both tags, as in a one-field record,
                                   // keeps its "</row>".
                                   row[i] = strcells[i].Replace("<row>","");
                                }
                                else if (strcells[i].Contains("</row>"))
                                {
                                    row[i] = strcells[i].Replace("</row>", "");
                                }
                                else
                                {
                                    row[i] = strcells[i];
                                }    
                            }

                            dtUploadFile.Rows.Add(row);
                        }
                    }
                }



                ////Close the reader
                reader.Close();
                // The whole file is now held in dtUploadFile, so the reader is no longer needed
                // before validation.
                reader.Dispose();

                #region Validation
                //Validate physical file data
                Dictionary<int, MFManager.UploadRowTemplate> dicUpload = MFManager.GetUploadColumns(dsUploadColumns.Tables[0], 01, 10);
                // Rejected rows are removed from this copy rather than from dtUploadFile, so the
                // loop can index dtUploadFile by position without rows shifting under it. Copy
                // keeps the ID values, which is how a rejected row is matched in the copy.
                DataTable dtUploadedTemp = dtUploadFile.Copy();
                bool hasInvalidRow = false;
                StringBuilder strInvalidRow = new StringBuilder();
                for (int rowCount = 0; rowCount < dtUploadFile.Rows.Count; rowCount++) //For rows
                {
                    hasInvalidRow = false;
                    strInvalidRow.Clear();
                    // The loop stops at Columns.Count - 3, leaving out the last two columns,
                    // ImportBatchId and ID. With 133 columns it checks ordinals 0..130. Every
                    // checked ordinal needs a dictionary entry, or the lookup throws into the
                    // catch.
                    for (int colCount = 0; colCount <= dtUploadFile.Columns.Count - 3; colCount++) //For columns
                    {
                        // Length is measured after trimming, but the untrimmed value is what gets
                        // bulk copied. A DBNull cell, such as the RTA Scheme_Code, reads as empty
                        // and passes. With MaxLength 10, " ABCDEFGHIJK " trims to 11 characters
                        // and fails.
                        if (dtUploadFile.Rows[rowCount][colCount].ToString().Trim().Length > dicUpload[colCount + 1].MaxLength)
                        {
                            hasInvalidRow = true;
                            // Every failing column of a row is reported, not only the first, each
                            // on its own line ending with " | ".
                            strInvalidRow.Append("\r\n" + dicUpload[(colCount) + 1].DisplayName + " should not be more than " + dicUpload[(colCount) + 1].MaxLength + " characters  | ");

                        }

                        // Ordinal 130 is the cell the bulk copy sends to ISINCode, and an empty
                        // value there is accepted. In the RTA layout this ordinal holds the 130th
                        // cell of the line; in the text layout it holds the 131st cell of the
                        // record.
                        if(colCount == 130)
                        {
                            string ISINCode = dtUploadFile.Rows[rowCount][colCount].ToString().Trim();
                            if (ISINCode.Length > 0 && !MFCommonMethods.IsAlphaNumeric(ISINCode))
                            {
                                hasInvalidRow = true;
                                // The message text is looked up by its code through MsgManager.
                                strInvalidRow.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF516") + " | ");

                            }

                        }
                    }

                    if (hasInvalidRow)
                    {
                        // The banner names the row by a layout-specific cell: ordinal 0 for
                        // "TPIL", and ordinal 2 for every other type. In the RTA layout, ordinal 2
                        // holds the second cell of the line.
                        if (strFileType == "TPIL")
                        {
                            strSchemeName.Append("\r\n====== FOR Scheme Code : " + dtUploadFile.Rows[rowCount][0].ToString() + " ========");
                        }
                        else
                        {
                            strSchemeName.Append("\r\n====== FOR AMC Scheme Code : " + dtUploadFile.Rows[rowCount][2].ToString() + " ========");
                        }
                        strSchemeName.Append(strInvalidRow.ToString());
                        // This counts rejected rows, not messages, so a row failing three columns
                        // counts once.
                        totalInvalidCount++;
                        strSchemeName.Append("\r\n");
                        string select = "ID=" + dtUploadFile.Rows[rowCount]["ID"].ToString() ?? "";

                        // The filter matches the copied row by its ID value, and the first match
                        // is the one removed.
                        DataRow[] rowDelete = dtUploadedTemp.Select(select);
                        dtUploadedTemp.Rows.Remove(rowDelete[0]);

                    }

                }


                #endregion Validation

                // If every row was rejected, or the file had no data rows, nothing is staged and
                // the procedure is not called. In that case only the local rejects shape the
                // response.
                if (dtUploadedTemp.Rows.Count > 0)
                {
                    //Insert the record into the temparory table
                    SqlBulkCopy copy = new SqlBulkCopy(strMFConnectionString)
                    {
                        DestinationTableName = "dbo.tbl_MFtmpMasterScheme",
                        ColumnMappings = { new SqlBulkCopyColumnMapping(0, "Scheme_Code"),
                                                   new SqlBulkCopyColumnMapping(1, "AMC_Code"),
                                                   new SqlBulkCopyColumnMapping(2, "AMC_Scheme_Code"),
                                                   new SqlBulkCopyColumnMapping(3, "AMFI_Code"),
                                                   new SqlBulkCopyColumnMapping(4, "Scheme_Name"),
                                                   new SqlBulkCopyColumnMapping(5, "UnitFace_Value"),
                                                   new SqlBulkCopyColumnMapping(6, "Business_Day"),
                                                   new SqlBulkCopyColumnMapping(7, "PlanCode"),
                                                   new SqlBulkCopyColumnMapping(8, "OptionCode"),
                                                   new SqlBulkCopyColumnMapping(9, "Dividend_DeclareDate"),
                                                   new SqlBulkCopyColumnMapping(10, "NFO_Flag"),
                                                   new SqlBulkCopyColumnMapping(11, "Start_Date"),
                                                   new SqlBulkCopyColumnMapping(12, "Start_Time"),
                                                   new SqlBulkCopyColumnMapping(13, "End_Date"),
                                                   new SqlBulkCopyColumnMapping(14, "End_Time"),
                                                   new SqlBulkCopyColumnMapping(15, "NFO_Execution_Date"),
                                                   new SqlBulkCopyColumnMapping(16, "NFO_Execution_Time"),
                                                   new SqlBulkCopyColumnMapping(17, "MinPurchaseAmt_ForNewInv"),
                                                  new SqlBulkCopyColumnMapping(18, "MultiplesPurchaseAmt_ForNewInv"),
                                                  new SqlBulkCopyColumnMapping(19, "AddInInvAmtFor_ExistingInv"),
                                                  new SqlBulkCopyColumnMapping(20, "AddAllInv_Multiples_For_ExistingInv"),
                                                   new SqlBulkCopyColumnMapping(21, "EntryLoad_Percent"),
                                                   new SqlBulkCopyColumnMapping(22, "EntryLoad_Remark"),
                                                   new SqlBulkCopyColumnMapping(23, "ExitLoad_Percent"),
                                                   new SqlBulkCopyColumnMapping(24, "ExitLoad_Remark"),
                                                   new SqlBulkCopyColumnMapping(25, "Min_Redemption_Amount"),
                                                   new SqlBulkCopyColumnMapping(26, "Redemption_Multiples_Amount"),
                                                   new SqlBulkCopyColumnMapping(27, "Min_Balance_Amount"),
                                                   new SqlBulkCopyColumnMapping(28, "Min_Redemption_Units"),
                                                   new SqlBulkCopyColumnMapping(29, "Redemption_Multiples_Units"),
                                                   new SqlBulkCopyColumnMapping(30, "Min_Balance_Units"),
                                                   new SqlBulkCopyColumnMapping(31, "sCutoffTimePurchase"),
                                                   new SqlBulkCopyColumnMapping(32, "sCutoffTimeRedemption"),
                                                   new SqlBulkCopyColumnMapping(33, "MinRedemptionPayoutDays"),
                                                   new SqlBulkCopyColumnMapping(34, "PurchaseFlag"),
                                                   new SqlBulkCopyColumnMapping(35, "RedemptionFlag"),
                                                   new SqlBulkCopyColumnMapping(36, "Switch_Flag"),
                                                   new SqlBulkCopyColumnMapping(37, "SwitchSettlementDays"),
                                                   new SqlBulkCopyColumnMapping(38, "SwitchInflag"),
                                                   new SqlBulkCopyColumnMapping(39, "SwitchOutFlag"),
                                                   new SqlBulkCopyColumnMapping(40, "SwitchCutoffTime"),
                                                   new SqlBulkCopyColumnMapping(41, "SIP_Flag"),
                                                   new SqlBulkCopyColumnMapping(42, "SIP_Frequency"),
                                                   new SqlBulkCopyColumnMapping(43, "SIP_Avaliable_Dt_Daily"),
                                                   new SqlBulkCopyColumnMapping(44, "SIP_Avaliable_Dt_Weekly"),
                                                   new SqlBulkCopyColumnMapping(45, "SIP_Avaliable_Dt_Fortnightly"),
                                                   new SqlBulkCopyColumnMapping(46, "SIP_Avaliable_Dt_Monthly"),
                                                   new SqlBulkCopyColumnMapping(47, "SIP_Avaliable_Dt_Quarterly"),
                                                   new SqlBulkCopyColumnMapping(48, "SIP_Avaliable_Dt_HalfYearly"),
                                                   new SqlBulkCopyColumnMapping(49, "SIP_Min_Eligible_Amt"),
                                                   new SqlBulkCopyColumnMapping(50, "SIP_MinAmt_Daily"),
                                                   new SqlBulkCopyColumnMapping(51, "SIP_MinAmt_Weekly"),
                                                   new SqlBulkCopyColumnMapping(52, "SIP_MinAmt_Fortnightly"),
                                                   new SqlBulkCopyColumnMapping(53, "SIP_MinAmt_Monthly"),
                                                   new SqlBulkCopyColumnMapping(54, "SIP_MinAmt_Quarterly"),
                                                   new SqlBulkCopyColumnMapping(55, "SIP_MinAmt_HalfYearly"),
                                                   new SqlBulkCopyColumnMapping(56, "SIP_Min_Inst_Daily"),
                                                   new SqlBulkCopyColumnMapping(57, "SIP_Min_Inst_Weekly"),
                                                   new SqlBulkCopyColumnMapping(58, "SIP_Min_Inst_Fortnightly"),
                                                   new SqlBulkCopyColumnMapping(59, "SIP_Min_Inst_Monthly"),
                                                   new SqlBulkCopyColumnMapping(60, "SIP_Min_Inst_Quarterly"),
                                                   new SqlBulkCopyColumnMapping(61, "SIP_Min_Inst_HalfYearly"),
                                                   new SqlBulkCopyColumnMapping(62, "STP_Flag"),
                                                   new SqlBulkCopyColumnMapping(63, "STP_Out_Fixed_Available"),
                                                   new SqlBulkCopyColumnMapping(64, "STP_Out_Cap_App_Available"),
                                                   new SqlBulkCopyColumnMapping(65, "STP_In_Available"),
                                                   new SqlBulkCopyColumnMapping(66, "STP_Frequency"),
                                                   new SqlBulkCopyColumnMapping(67, "STP_Avaliable_Dt_Daily"),
                                                   new SqlBulkCopyColumnMapping(68, "STP_Avaliable_Dt_Weekly"),
                                                   new SqlBulkCopyColumnMapping(69, "STP_Avaliable_Dt_Fortnightly"),
                                                   new SqlBulkCopyColumnMapping(70, "STP_Avaliable_Dt_Monthly"),
                                                   new SqlBulkCopyColumnMapping(71, "STP_Avaliable_Dt_Quarterly"),
                                                   new SqlBulkCopyColumnMapping(72, "STP_Avaliable_Dt_HalfYearly"),
                                                   new SqlBulkCopyColumnMapping(73, "STP_Amt_Daily"),
                                                   new SqlBulkCopyColumnMapping(74, "STP_Amt_Weekly"),
                                                   new SqlBulkCopyColumnMapping(75, "STP_Amt_Fortnightly"),
                                                   new SqlBulkCopyColumnMapping(76, "STP_Amt_Monthly"),
                                                   new SqlBulkCopyColumnMapping(77, "STP_Amt_Quarterly"),
                                                   new SqlBulkCopyColumnMapping(78, "STP_Amt_HalfYearly"),
                                                   new SqlBulkCopyColumnMapping(79, "STP_Min_Inst_Daily"),
                                                   new SqlBulkCopyColumnMapping(80, "STP_Min_Inst_Weekly"),
                                                   new SqlBulkCopyColumnMapping(81, "STP_Min_Inst_Fortnightly"),
                                                   new SqlBulkCopyColumnMapping(82, "STP_Min_Inst_Monthly"),
                                                   new SqlBulkCopyColumnMapping(83, "STP_Min_Inst_Quarterly"),
                                                   new SqlBulkCopyColumnMapping(84, "STP_Min_Inst_HalfYearly"),
                                                   new SqlBulkCopyColumnMapping(85, "STP_Min_Balance_Amount"),
                                                   new SqlBulkCopyColumnMapping(86, "SWP_Flag"),
                                                   new SqlBulkCopyColumnMapping(87, "SWP_Fixed_Available"),
                                                   new SqlBulkCopyColumnMapping(88, "SWPCap_App_Available"),
                                                   new SqlBulkCopyColumnMapping(89, "SWP_Frequency"),
                                                   new SqlBulkCopyColumnMapping(90, "SWP_Avaliable_Dt_Daily"),
                                                   new SqlBulkCopyColumnMapping(91, "SWP_Avaliable_Dt_Weekly"),
                                                   new SqlBulkCopyColumnMapping(92, "SWP_Avaliable_Dt_Fortnightly"),
                                                   new SqlBulkCopyColumnMapping(93, "SWP_Avaliable_Dt_Monthly"),
                                                   new SqlBulkCopyColumnMapping(94, "SWP_Avaliable_Dt_Quarterly"),
                                                   new SqlBulkCopyColumnMapping(95, "SWP_Avaliable_Dt_HalfYearly"),
                                                   new SqlBulkCopyColumnMapping(96, "SWP_MinAmt_Daily"),
                                                   new SqlBulkCopyColumnMapping(97, "SWP_MinAmt_Weekly"),
                                                   new SqlBulkCopyColumnMapping(98, "SWP_MinAmt_Fortnightly"),
                                                   new SqlBulkCopyColumnMapping(99, "SWP_MinAmt_Monthly"),
                                                   new SqlBulkCopyColumnMapping(100, "SWP_MinAmt_Quarterly"),
                                                   new SqlBulkCopyColumnMapping(101, "SWP_MinAmt_HalfYearly"),
                                                   new SqlBulkCopyColumnMapping(102, "SWP_Min_Inst_Daily"),
                                                   new SqlBulkCopyColumnMapping(103, "SWP_Min_Inst_Weekly"),
                                                   new SqlBulkCopyColumnMapping(104, "SWP_Min_Inst_Fortnightly"),
                                                   new SqlBulkCopyColumnMapping(105, "SWP_Min_Inst_Monthly"),
                                                   new SqlBulkCopyColumnMapping(106, "SWP_Min_Inst_Quarterly"),
                                                   new SqlBulkCopyColumnMapping(107, "SWP_Min_Inst_HalfYearly"),
                                                   new SqlBulkCopyColumnMapping(108, "SWP_Min_Balance_Amount"),
                                                   new SqlBulkCopyColumnMapping(109, "Holding_Mode"),
                                                   new SqlBulkCopyColumnMapping(110, "Remarks"),
                                                   new SqlBulkCopyColumnMapping(111, "Status"),
                                                   new SqlBulkCopyColumnMapping(112, "LockInPeriod"),
                                                   new SqlBulkCopyColumnMapping(113, "Expenses"),
                                                   new SqlBulkCopyColumnMapping(114, "DividendPolicy"),
                                                   new SqlBulkCopyColumnMapping(115, "FundManager"),
                                                   new SqlBulkCopyColumnMapping(116, "BenchMarkIndex"),
                                                   new SqlBulkCopyColumnMapping(117, "AssetAllocationDetails"),
                                                   new SqlBulkCopyColumnMapping(118, "sRTASchemeCode"),
                                                   new SqlBulkCopyColumnMapping(119, "dtProcessDate"),
                                                   new SqlBulkCopyColumnMapping(120, "TaxsavingFlag"),
                                                   new SqlBulkCopyColumnMapping(121, "RatingAgency"),
                                                   new SqlBulkCopyColumnMapping(122, "Rating"),
                                                   new SqlBulkCopyColumnMapping(123, "FMPMaturityDays"),
                                                   new SqlBulkCopyColumnMapping(124, "TransferINFlag"),
                                                   new SqlBulkCopyColumnMapping(125, "NRIFlag"),
                                                   new SqlBulkCopyColumnMapping(126, "BSEUniqueNumber"),
                                                   new SqlBulkCopyColumnMapping(127, "NSETokenNumber"),
                                                   new SqlBulkCopyColumnMapping(128, "SchemeType"),
                                                   new SqlBulkCopyColumnMapping(129, "SchemeURL"),
                                                   new SqlBulkCopyColumnMapping(130, "ISINCode"),
                                                   new SqlBulkCopyColumnMapping(additionalColumn, "ImportBatchId"),
                                                },
                        BulkCopyTimeout = 0,
                        BatchSize = 5000
                    };
                    // Mappings use source ordinals: 0..130 go to the named staging columns and
                    // additionalColumn goes to ImportBatchId, while ID is not sent. In the RTA
                    // layout ordinal 0 is the empty Scheme_Code and AMC_Code receives the first
                    // cell. BulkCopyTimeout 0 removes the time limit, and rows are sent in batches
                    // of 5000.
                    copy.WriteToServer(dtUploadedTemp);
                    // Close releases the connection the bulk copy opened from the connection
                    // string.
                    copy.Close();

                    // The procedure runs only after WriteToServer has returned, so the rows of
                    // this batch have already been written to the staging table.
                    Database database = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
                    //Update the master table with new and update record
                    DbCommand command = database.GetStoredProcCommand("stp_MFTPILImportSchemeDetails", strAllowedAMCXML, strBatchId, strFileType);
                    // The three values are passed positionally, so their order must match the
                    // procedure's parameters. A timeout of 0 lets the call run without a limit.
                    command.CommandTimeout = 0;
                    DataSet ds = database.ExecuteDataSet(command);
                    // The full result set is handed back as ResponseDataset, whether or not any
                    // counts are read from it.
                    genericResponse.ResponseDataset = ds;

                    //Get the Count details
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        DataTable dtCount = ds.Tables[0];
                        // The counts come from the first row of the first table. If that table has
                        // no rows, Rows[0] throws and the import fails through the catch.
                        genericResponse.TotalRecords = Convert.ToInt32(dtCount.Rows[0]["ReceivedCount"]);
                        genericResponse.FailedRecords = Convert.ToInt32(dtCount.Rows[0]["BadCount"]);
                        genericResponse.SucessRecords = Convert.ToInt32(dtCount.Rows[0]["ProcessedCount"]);
                        // Success requires every received row to be processed. For example, 10
                        // received and 9 processed sets ResponseStatus to false.
                        if (genericResponse.SucessRecords != genericResponse.TotalRecords)
                        {
                            genericResponse.ResponseStatus = false;
                        }
                        else
                        {
                            genericResponse.ResponseStatus = true;
                        }

                    }
                }

                //Update the error count
                if (totalInvalidCount > 0)
                {
                    // A local rejection overrides a true status from the procedure, so any
                    // rejected row makes the whole response false.
                    genericResponse.ResponseString = strSchemeName.ToString();
                    genericResponse.ResponseStatus = false;
                }

                // Local rejects never reach the database, so they are added to its counts. With
                // ReceivedCount 8, BadCount 1, ProcessedCount 7 and 2 local rejects, the response
                // reads 10 total, 3 failed and 7 successful.
                genericResponse.TotalRecords = genericResponse.TotalRecords + totalInvalidCount;
                genericResponse.FailedRecords = genericResponse.FailedRecords + totalInvalidCount;



            }
            catch (Exception ex)
            {
                genericResponse.ResponseStatus = false;
                // The GenericConfigManager flag is passed to the logger along with the exception.
                ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSEAllotment", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // Using throw; keeps the original stack trace, so the caller receives the
                // exception after it has been logged.
                throw;
            }

            return genericResponse;
        }

        /// <summary>
        /// Builds a list of the sAMCCode values of dtAMC in row order. A null or empty table gives
        /// an empty list, duplicates are kept, DBNull values become empty strings, and a table
        /// without that column makes the indexer throw.
        /// </summary>
        private List<string> GetAMCMaster(DataTable dtAMC)
        {
            List<string> listAMCMaster = new List<string>();
            if (dtAMC != null && dtAMC.Rows.Count > 0)
            {
                foreach (DataRow dr in dtAMC.Rows)
                {
                    listAMCMaster.Add(dr["sAMCCode"].ToString());
                }
            }
            return listAMCMaster;
        }

        /// <summary>
        /// Same pattern over the sPlanCode column: null or empty input gives an empty list, and
        /// values keep their row order and duplicates.
        /// </summary>
        private List<string> GetPlanMaster(DataTable dtPlan)
        {
            List<string> listPlanMaster = new List<string>();
            if (dtPlan != null && dtPlan.Rows.Count > 0)
            {
                foreach (DataRow dr in dtPlan.Rows)
                {
                    listPlanMaster.Add(dr["sPlanCode"].ToString());
                }
            }
            return listPlanMaster;
        }

        /// <summary>
        /// Same pattern over the sOptionCode column: each row contributes its value as a string,
        /// with DBNull becoming an empty string.
        /// </summary>
        private List<string> GetOptionMaster(DataTable dtOption)
        {
            List<string> listOptionMaster = new List<string>();
            if (dtOption != null && dtOption.Rows.Count > 0)
            {
                foreach (DataRow dr in dtOption.Rows)
                {
                    listOptionMaster.Add(dr["sOptionCode"].ToString());
                }
            }
            return listOptionMaster;
        }

        /// <summary>
        /// Same pattern over the sSubOptionCode column: null or empty input gives an empty list
        /// rather than null.
        /// </summary>
        private List<string> GetSubOptionMaster(DataTable dtSubOption)
        {
            List<string> listSubOptionMaster = new List<string>();
            if (dtSubOption != null && dtSubOption.Rows.Count > 0)
            {
                foreach (DataRow dr in dtSubOption.Rows)
                {
                    listSubOptionMaster.Add(dr["sSubOptionCode"].ToString());
                }
            }
            return listSubOptionMaster;
        }
    }
}
