/*
 * Static data-access helpers for trigger orders, index feed lookups, order and SIP reports, scheme
 * and NFO searches, payment gateway merchant and brokerage settings, and queueing of raw requests.
 * Nearly every method has the same shape: get a Database for a connection name, run one stored
 * procedure with positional arguments, and wrap the result in a GenericResponse. ResponseStatus
 * then reflects either whether a DataSet came back or how many rows changed. The methods share no
 * fields and each call opens its own Database, so any order between calls is left to callers. Most
 * methods let database exceptions propagate; only WriteRequestToQueue, GetProducts and
 * CheckGatewayStatus catch and log them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MSMQHandler;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    public partial class MFManager
    {
        /// <summary>
        /// Returns the redeem trigger schemes for a user and login group, with strSelGroupId passed
        /// as a separate filter; bAdminUser reaches the procedure as 1 or 0 through
        /// Convert.ToInt16, so an admin call sends 1 in the last slot.
        /// </summary>
        public static GenericResponse GetRedeemTrigScheme(string strUserId, string strGroupId, string strSelGroupId, string strMFConnection, bool bAdminUser)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // Enterprise Library matches the object array to the procedure's parameters by
            // position, so these four values must stay in this order.
            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFGetTriggerRedeemSchemes", new Object[] { strUserId, strGroupId, strSelGroupId, Convert.ToInt16(bAdminUser) });

            // ResponseStatus only tells whether a DataSet object came back; a DataSet with no rows
            // still gives true, so callers must check row counts themselves.
            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Lists indexes for one exchange code, using the connection passed as strOFConnection
        /// rather than the MF connection the trigger methods take.
        /// </summary>
        public static GenericResponse GetODINIndexList(string strExchCode, string strOFConnection)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strOFConnection, true);

            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFGetODINIndexList", new Object[] { strExchCode });

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Looks up one index value by exchange code and token. The token is a string here, while
        /// InsertTriggerOrder and FillIndexToTemptbl take it as an int, so an int token has to be
        /// formatted before this call.
        /// </summary>
        public static GenericResponse GetODINIndexValue(string strExchCode, string strOFConnection, string strToken)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();
            Database objDatabase = DatabaseFactory.CreateDatabase(strOFConnection, true);

            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFGetODINIndexValue", new Object[] { strExchCode, strToken });

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Stores one trigger order through stp_MFAddTriggerOrders and returns whatever DataSet the
        /// procedure produces. Both dblAmount and dblRedeemUnits are always sent; nothing here
        /// checks which one fits the transaction type, so that choice rests with the caller and the
        /// procedure.
        /// </summary>
        public static GenericResponse InsertTriggerOrder(string strMFConnection, string strLoginGroupId, string strLoginUserId, string strSchemeCode,
     string strTransactionType, int intExchangeMode, string strTransactionMode, string strfolio, string strPurchaseType,
     string strTriggerType, double dblTriggerVal, string strCloseAccount, double dblAmount, double dblRedeemUnits, int intToken, int intMarketSegmentId,
     string strCreatedBy, string sRemarks, string strUpdateFlag, string strTriggerID, int nAutoFundAllocation)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // There are twenty positional parameters, and their order must match
            // stp_MFAddTriggerOrders.
            // strUpdateFlag and strTriggerID go with the insert, so the same procedure can also
            // update an existing trigger.
            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFAddTriggerOrders", new Object[] { strLoginGroupId, strLoginUserId, strSchemeCode, strTransactionType,
                intExchangeMode, strTransactionMode, strfolio, strPurchaseType, strTriggerType, dblTriggerVal, strCloseAccount, dblAmount, dblRedeemUnits,
                intToken, intMarketSegmentId, strCreatedBy, sRemarks, strUpdateFlag, strTriggerID, nAutoFundAllocation });

            // A DataSet holding an error row from the procedure still sets ResponseStatus to true,
            // so callers must inspect its content to know whether the trigger was saved.
            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }

            return objresponse;
        }

        /// <summary>
        /// Fetches the trigger book filtered by status, transaction type, scheme name, exchange,
        /// trigger type and AMC code; the filters pass through unchanged, so any meaning of an
        /// empty string or a zero status is decided by stp_MFFetchTriggerOrder.
        /// </summary>
        public static GenericResponse GetTriggerOrders(string strMFConnection, string strUserId, string strGroupId, int nstatus, string sTransactionType,
                                                                            string sSchemeName, int nExchangeCode, string sTriggerType, string sAmcCode, bool bAdminUser)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();


            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // There are nine positional values here, and Convert.ToInt16 turns bAdminUser into 1
            // or 0 in the last slot.
            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFFetchTriggerOrder", new Object[] { strUserId, strGroupId, nstatus, sTransactionType,
                                                                      sSchemeName,nExchangeCode,sTriggerType,sAmcCode, Convert.ToInt16(bAdminUser)});

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Cancels one trigger by its int id for a user and group. The procedure receives the
        /// trigger id first, then user, then group, which is a different order from the method's
        /// own parameters.
        /// </summary>
        public static GenericResponse CancelTriggerOrder(bool strAdminId, string strMFConnection, string strUserId, string strGroupId, int intTriggerId)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();
            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);

            // Success is judged from the affected-row count. 0 gives false; any other value gives
            // true, including -1, which ADO.NET returns when the procedure suppresses row counts.
            if (objDatabase.ExecuteNonQuery("stp_MFCancelTriggerOrder", new Object[] { intTriggerId, strUserId, strGroupId}) == 0)
            {
                objresponse.ResponseStatus = false;
            }
            else
            {
                objresponse.ResponseStatus = true;
            }
            return objresponse;
        }

        /// <summary>
        /// Reads index information from the feed connection with an empty argument array, so the
        /// result covers every index the procedure chooses to return.
        /// </summary>
        public static GenericResponse FetchIndexInfo(string strOdinFeedConnection)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strOdinFeedConnection, true);
            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFFetchIndexInfo", new Object[] {});            

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }

            return objresponse;
        }
        /// <summary>
        /// Writes one index snapshot row. Token and market segment identify the index. The current
        /// value, point change and percentage change are ints while high and low are decimals, so
        /// any fraction in the first three has to be dropped by the caller before this call.
        /// </summary>
        public static GenericResponse FillIndexToTemptbl(string strMFConnection, int nToken, int nMarketSegmentId, int nCurrentIndexValue, int nPointsChange, int nPercentageChange, decimal nHigh, decimal nLow)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();
            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);

            // Zero affected rows gives false, and one or more gives true.
            if (objDatabase.ExecuteNonQuery("stp_MFFillIndexToTempTbl", new Object[] { nToken, nMarketSegmentId, nCurrentIndexValue, nPointsChange, nPercentageChange, nHigh, nLow }) == 0)
            {
                objresponse.ResponseStatus = false;
            }
            else
            {
                objresponse.ResponseStatus = true;
            }
            return objresponse;
        }

        /// <summary>
        /// Runs stp_MFTruncateTable with no arguments, so the table it empties is fixed inside the
        /// procedure and not chosen here.
        /// </summary>
        public static GenericResponse TruncateTable(string strMFConnection)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();
            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);

            // The status follows only the count the procedure reports; a reported count of 0 gives
            // false even if rows were removed.
            if (objDatabase.ExecuteNonQuery("stp_MFTruncateTable", new Object[] { }) == 0)
            {
                objresponse.ResponseStatus = false;
            }
            else
            {
                objresponse.ResponseStatus = true;
            }
            return objresponse;
        }

        /// <summary>
        /// Takes no argument, so all matching happens inside stp_MFNAVTriggerMatching against data
        /// already in the database; any DataSet, even an empty one, gives true.
        /// </summary>
        public static GenericResponse GetTriggerMatchingOrders(string strMFConnection)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);

            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFNAVTriggerMatching", new Object[] { });
            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Records the outcome of processing one trigger: a remark, a status flag and a processed
        /// value, all strings, sent after the id in this order. Zero changed rows gives false.
        /// </summary>
        public static GenericResponse UpdateTriggerStatus(string strMFConnection, int intTriggerId, string strRemarks, string strStatusFlag, string strProcessedval)
        {
            GenericResponse objresponse1 = new GenericResponse();
            objresponse1.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            if (objDatabase.ExecuteNonQuery("stp_MFUpdateTriggerStatus", new Object[] { intTriggerId, strRemarks, strStatusFlag, strProcessedval }) == 0)
            {
                objresponse1.ResponseStatus = false;
            }
            else
            {
                objresponse1.ResponseStatus = true;
            }
            return objresponse1;
        }

        /// <summary>
        /// Stores intTransactionID against trigger intTriggerId. Both are ints, so swapping them
        /// would still compile but would update the wrong row.
        /// </summary>
        public static GenericResponse UpdateTransactionID(string strMFConnection, int intTransactionID, int intTriggerId)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();
            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);

            if (objDatabase.ExecuteNonQuery("stp_MFUpdateTransactionID", new Object[] { intTransactionID, intTriggerId }) == 0)
            {
                objresponse.ResponseStatus = false;
            }
            else
            {
                objresponse.ResponseStatus = true;
            }
            return objresponse;
        }
        /// <summary>
        /// Returns the history rows for a single trigger id; the usual rule applies, where a
        /// DataSet of any size gives true.
        /// </summary>
        public static GenericResponse GetTriggerBookHistory(string strMFConnection, int nTriggerid)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();


            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFTriggerBookHistory", new Object[] { nTriggerid});

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Reads the schedule time set for a named operation. strOperationName must match a name
        /// the procedure knows, and because any DataSet gives true, an unknown name shows only as
        /// missing rows.
        /// </summary>
        public static GenericResponse GetTriggerScheduleTime(string strMFConnection, string strOperationName)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();


            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);

            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFGetScheduleTriggerTime", new Object[] { strOperationName });

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Checks the user and group through stp_MFChkODINUser. Unlike the methods above, it does
        /// not create Messages and sets ResponseStatus only when the DataSet is null, so on success
        /// the status keeps GenericResponse's starting value and the DataSet itself carries the
        /// answer.
        /// </summary>
        public static GenericResponse CheckODINUser(string strUserId, string strGroupId,string strMFConnectionString)
        {
            GenericResponse objresponse = new GenericResponse();
            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objresponse.ResponseDataset = oDatabase.ExecuteDataSet("stp_MFChkODINUser", new Object[] { strUserId, strGroupId });
            if (objresponse.ResponseDataset == null)
            {
                objresponse.ResponseStatus = false;
            }

            return objresponse;
        }

        /// <summary>
        /// This method and the single-key lookups after it share one pattern: they run one
        /// procedure, leave Messages uncreated, and set ResponseStatus only to false when the
        /// DataSet is null. This one returns placed-order details for a transaction id.
        /// </summary>
        public static GenericResponse GetProcessedOrderDetail(string strMFConnectionString,int intTransID)
        {
            GenericResponse objresponse = new GenericResponse();
            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objresponse.ResponseDataset = oDatabase.ExecuteDataSet("stp_MFGetPlacedOrderDetails", new Object[] { intTransID });
            if (objresponse.ResponseDataset == null)
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Takes the same transaction id as GetProcessedOrderDetail but returns the switch target
        /// scheme for it from a separate procedure.
        /// </summary>
        public static GenericResponse GetSwitchTargetSchemeName(string strMFConnectionString, int intTransID)
        {
            GenericResponse objresponse = new GenericResponse();
            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objresponse.ResponseDataset = oDatabase.ExecuteDataSet("stp_MFSwitchTargetScheme", new Object[] { intTransID });
            if (objresponse.ResponseDataset == null)
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }

        /// <summary>
        /// Looks up by form number rather than by transaction id.
        /// </summary>
        public static GenericResponse FetchPlacedTI(string strMFConnectionString, int intFormNo) 
        {
            GenericResponse objresponse = new GenericResponse();
            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objresponse.ResponseDataset = oDatabase.ExecuteDataSet("stp_MFFetchPlacedTI", new Object[] { intFormNo });
            if (objresponse.ResponseDataset == null)
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }

        /// <summary>
        /// Uses the same form number as FetchPlacedTI but calls stp_MFTIDetail, so the placed and
        /// rejected views come from different procedures.
        /// </summary>
        public static GenericResponse FetchRejectedTI(string strMFConnectionString, int intFormNo)
        {
            GenericResponse objresponse = new GenericResponse();
            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objresponse.ResponseDataset = oDatabase.ExecuteDataSet("stp_MFTIDetail", new Object[] { intFormNo });
            if (objresponse.ResponseDataset == null)
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }

        /// <summary>
        /// Keyed by the transaction number as a string, unlike the int transaction ids the
        /// neighbouring lookups take.
        /// </summary>
        public static GenericResponse FetchStoppedOrder(string strMFConnectionString, string strTransno)
        {
            GenericResponse objresponse = new GenericResponse();
            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objresponse.ResponseDataset = oDatabase.ExecuteDataSet("stp_MFStopDetails", new Object[] { strTransno });
            if (objresponse.ResponseDataset == null)
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Forms a pair with GetModifedOrder on one transaction id: this one returns the modified
        /// target scheme, and the other returns the modified order detail.
        /// </summary>
        public static GenericResponse GetModifedTargetScheme(string strMFConnectionString, int intTransID)
        {
            GenericResponse objresponse = new GenericResponse();
            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objresponse.ResponseDataset = oDatabase.ExecuteDataSet("stp_MFModifiedTargetScheme", new Object[] { intTransID });
            if (objresponse.ResponseDataset == null)
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Returns the modified order detail for the transaction id, with the same null-only
        /// failure rule as GetModifedTargetScheme.
        /// </summary>
        public static GenericResponse GetModifedOrder(string strMFConnectionString, int intTransID)
        {
            GenericResponse objresponse = new GenericResponse();
            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objresponse.ResponseDataset = oDatabase.ExecuteDataSet("stp_MFModifiedOrderDetail", new Object[] { intTransID });
            if (objresponse.ResponseDataset == null)
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }
        /// <summary>
        /// Returns SIP rows for a date range. Both dates go to the procedure as strings, so they
        /// must be in a format the procedure can parse.
        /// </summary>
        public static GenericResponse GetAdvanceSip(string strMFConnectionString, string strfrmDate, string strToDate)
        {
            GenericResponse objresponse = new GenericResponse();
            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objresponse.ResponseDataset = oDatabase.ExecuteDataSet("stp_MFGetAdvanceSIP", new Object[] { strfrmDate, strToDate });
            if (objresponse.ResponseDataset == null)
            {
                objresponse.ResponseStatus = false;
            }
            else if (objresponse.ResponseDataset.Tables[0].Rows.Count > 0 )
            {
                if (objresponse.ResponseDataset.Tables[0].Rows[0][0].ToString() == "-1" )
                {
                    objresponse.ResponseStatus = false;
                }
            }

            return objresponse;
        }
        /// <summary>
        /// Records the next transaction date for SIP transaction iTransactionNo. It returns nothing
        /// and drops the scalar result, so the only failure signal the caller gets is an exception
        /// from the database call.
        /// </summary>
        public static void InsertSIPTransaction(string strMFConnectionString, int iTransactionNo, string strNextTrnsactionDate)
        {
            GenericResponse objresponse = new GenericResponse();

            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            oDatabase.ExecuteScalar("stp_MFInsertSIPTransaction", new Object[] { iTransactionNo, strNextTrnsactionDate });
        }

        /// <summary>
        /// Maps a token string to its index name on the feed connection, with the usual rule that
        /// any returned DataSet gives true.
        /// </summary>
        public static GenericResponse GetTokenIndexName(string strOFConnection, string strToken)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();
            Database objDatabase = DatabaseFactory.CreateDatabase(strOFConnection, true);

            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFGetTokenIndexName", new Object[] { strToken });

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }
            return objresponse;
        }

        public static void WriteRequestToQueue(string request, string msmqPath)
        {
            // Any failure, whether a null request, a bad queue path or a send error, is logged and
            // rethrown, so the caller knows the message was not queued.
            try
            {

                // ASCII encoding yields one byte per character and replaces each non-ASCII
                // character with '?', so a request containing 'é' reaches the queue with byte 63
                // in its place.
                byte[] bytes = new byte[request.Length];
                bytes = System.Text.Encoding.ASCII.GetBytes(request);

                // A new writer is created for every message, with the binary format and the given
                // path, so nothing is kept between calls.
                OrdrEQueuewriter QueueWriter = new OrdrEQueuewriter(msmqPath, MessageFormat.Binary, 0);
                QueueWriter.WriteMessage(bytes);
            }
            catch (Exception Ex)
            {
                //Write To Native Log
                ErrorLog.WriteLog("MFManager.cs", "WriteRequestToQueue", Ex.ToString().Trim());
                // A bare throw rethrows the caught exception with its original stack trace, after
                // the log entry has been written.
                throw;
            }
        }
         
        /// <summary>
        /// Returns the first column of the first row for an AMC code and scheme code. The cast
        /// returns null when ExecuteScalar finds no rows, and it throws InvalidCastException to the
        /// caller for a non-string value such as DBNull.
        /// </summary>
        public static string GetAMCSchemeName(string strAMCCode, int nSchemeCode, string strMFConnString)
        {
            string schName = string.Empty;
            Database oDatabase = DatabaseFactory.CreateDatabase(strMFConnString, true);
            schName =(string) oDatabase.ExecuteScalar("stp_MFGetAMCSchemeName", new Object[] { strAMCCode, nSchemeCode});
            return schName;

        }

        /// <summary>
        /// Returns the first table of allowed product allocations for strUser, or null when
        /// anything fails, including a result with no tables. The error is logged with the
        /// configured stack-trace setting, so callers must test for null rather than catch.
        /// </summary>
        public static DataTable GetProducts(string strMFConnection, string strUser)
        {
            DataTable dtProducts = null;
            try
            {
            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            DataSet DSProducts = objDatabase.ExecuteDataSet("stp_FundAllocConfigGetAllowedProductsAllocation", new object[] { strUser });
             dtProducts = DSProducts.Tables[0];
            return dtProducts;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager.cs", "GetProducts", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }

        /// <summary>
        /// Searches NSE schemes by AMC code and status. Messages is not created, and ResponseStatus
        /// is set only when a DataSet returns, so a null result leaves the status at
        /// GenericResponse's starting value.
        /// </summary>
        public static GenericResponse GetNSESchemeStatusReport(string strAMCCode, int nstatus, string strMFConnString)
        {
            GenericResponse objresponse = new GenericResponse();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnString, true);

            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFNSESearchSchemes", new Object[] { strAMCCode, nstatus });

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            return objresponse;
        }
        /// <summary>
        /// Follows the same rules as the NSE search but runs stp_MFBSESearchSchemes, again passing
        /// AMC code then status.
        /// </summary>
        public static GenericResponse GetBSESchemeStatusReport(string strAMCCode, int nstatus, string strMFConnString)
        {
            GenericResponse objresponse = new GenericResponse();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnString, true);


            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFBSESearchSchemes", new Object[] { strAMCCode, nstatus });

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            return objresponse;
        }
        /// <summary>
        /// Searches current NFOs. The configured MF_COPY_NSE_NFO_DATE_TO_BSE value is inserted
        /// third, between AMC code and product code, so the procedure gets it on every call without
        /// the caller passing it.
        /// </summary>
        public static GenericResponse getCurrentNFO(string strMFConnString, int intExchCode, string strAMCCode, int intProductCode)
        {
            GenericResponse objresponse = new GenericResponse();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnString, true);


            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFSearchCurrentNFO", new Object[] { intExchCode, strAMCCode, MFConfigManager.MF_COPY_NSE_NFO_DATE_TO_BSE, intProductCode });

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            return objresponse;
        }
        /// <summary>
        /// Takes the same four arguments as getCurrentNFO, including the configured value in the
        /// third slot, but runs the forthcoming-NFO procedure.
        /// </summary>
        public static GenericResponse getForthComingNFO(string strMFConnString, int intExchCode, string strAMCCode, int intProductCode)
        {
            GenericResponse objresponse = new GenericResponse();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnString, true);


            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFOForthcomingNFO", new Object[] { intExchCode, strAMCCode, MFConfigManager.MF_COPY_NSE_NFO_DATE_TO_BSE, intProductCode });

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            return objresponse;
        }

       /// <summary>
       /// Returns the export as a DataTable in ResponseObject rather than in ResponseDataset, and
       /// keeps only the first table. A null DataSet or one with no tables gives false, so a true
       /// status means ResponseObject holds a table, though it may have no rows.
       /// </summary>
       public static GenericResponse GetAMCEUINClientMappingDetails(string strUserId, string strGroupId, string strAMCCode, string strMFConnectionString)
        {
            GenericResponse objresponse = new GenericResponse();
            DataSet dsExport= new DataSet();
            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            dsExport = (objDatabase.ExecuteDataSet("stp_MFGetEUINExport", new Object[] { strUserId, strGroupId, strAMCCode }));
            if (dsExport == null)
            {
                objresponse.ResponseStatus = false;
            }
            else if (dsExport.Tables.Count > 0)
            {
                DataTable dt = dsExport.Tables[0];
                objresponse.ResponseStatus = true;
                objresponse.ResponseObject = dt;
            }
            else
            {
                objresponse.ResponseStatus = false;
            }

            return objresponse;
        }

        /// <summary>
        /// Reads payment gateway bank details for one bank id from the configured MF_CONN_STRING
        /// rather than from a connection the caller supplies.
        /// </summary>
        public static GenericResponse GetMerchantDetails(string strBankId)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFPGGetBankDetails", new Object[] { strBankId });

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
                // On a null DataSet, the message text that MsgManager returns for code MF1 is
                // added, so callers get a readable reason along with the false status.
                objresponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }
            return objresponse;
        }

        /// <summary>
        /// Saves all merchant settings in one call. The three bool flags are sent as 1 or 0 through
        /// Convert.ToInt32, and the fifteen values must stay in the procedure's parameter order.
        /// </summary>
        public static GenericResponse SetMerchantDetails(string strBankId, string strBankName, string strBankUrl, string strReturnUrl,int nGroupId, string strInterfaceType, bool bStatus
            , bool bBlockThirdParty, bool bReconcilation, string strReconcilationUrl, string strMemberLoginId, string strMemberPassword, string strProductName, string strMerchantId,string UserUniqueId)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            // Success needs exactly one affected row: 1 gives true, while 0, 2 or -1 all give
            // false.
            if (objDatabase.ExecuteNonQuery("stp_MFPGSetMerchantDetails", new Object[] { strBankId, strBankName, strBankUrl, strReturnUrl, nGroupId, strInterfaceType, Convert.ToInt32(bStatus), 
                Convert.ToInt32(bBlockThirdParty), Convert.ToInt32(bReconcilation), strReconcilationUrl, strMemberLoginId, strMemberPassword, strProductName, strMerchantId,UserUniqueId }) == 1)
            {
                objresponse.ResponseStatus = true;
                // On success the literal code MF5 is added to Messages; on failure the text that
                // MsgManager returns for MF6 is added instead.
                objresponse.Messages.Add("MF5");
            }
            else
            {
                objresponse.ResponseStatus = false;
                objresponse.Messages.Add(MsgManager.GetMsgCodeValue("MF6"));
            }

            return objresponse;
        }


        /// <summary>
        /// Reads brokerage settings with no arguments from MF_CONN_STRING; on a null DataSet it
        /// adds the MF1 message text, as GetMerchantDetails does.
        /// </summary>
        public static GenericResponse GetBrokerageDetails()
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            objresponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFGetBrokerage", new Object[] { });

            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
                objresponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }

            return objresponse;
        }

        /// <summary>
        /// Saves brokerage type, percentage and flat value along with the caller's id, using the
        /// same exactly-one-row rule and message handling as SetMerchantDetails.
        /// </summary>
        public static GenericResponse SetBrokerageDetails(int nBrokerageType, double nPercentage, double nFlatValue,string UserUniqueId)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            if (objDatabase.ExecuteNonQuery("stp_MFSetBrokerage", new Object[] { nBrokerageType, nPercentage, nFlatValue, UserUniqueId }) == 1)
            {
                objresponse.ResponseStatus = true;
                objresponse.Messages.Add("MF5");
            }
            else
            {
                objresponse.ResponseStatus = false;
                objresponse.Messages.Add(MsgManager.GetMsgCodeValue("MF6"));
            }

            return objresponse;
        }


        /// <summary>
        /// Builds the direct transaction report from eleven positional filters. bAdminUser goes as
        /// 1 or 0 in the ninth slot, and the connection comes from the caller, unlike the other
        /// payment gateway methods.
        /// </summary>
        public static GenericResponse GetDirectTransactionReport(string strClientId, string strGroupId, string strAMCCode, int intOrderStatus, string strFromDate, string strToDate,
                    string strSchName, string strSelGroupId, string strConnectionString, bool bAdminUser,string nTransactionNo,string strBankId)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strConnectionString, true);
            DbCommand cmdManualReconciliation = null;
            // A command object is built instead of calling the name-and-values overload so its
            // timeout can be changed before execution; the values are still matched to the
            // procedure's parameters by position.
            cmdManualReconciliation = objDatabase.GetStoredProcCommand("stp_MFGetDirectTransactionReport", new Object[] { strClientId, strGroupId, strAMCCode, intOrderStatus, strFromDate, strToDate,
                                                                                                                             strSchName, strSelGroupId, Convert.ToInt16(bAdminUser),nTransactionNo,strBankId });
            // In ADO.NET, a CommandTimeout of 0 means the client waits without a limit, so a
            // long-running report is never cut off by the client.
            cmdManualReconciliation.CommandTimeout = 0; //Report speed optimization
            objresponse.ResponseDataset = objDatabase.ExecuteDataSet(cmdManualReconciliation);
            if (objresponse.ResponseDataset != null)
            {
                objresponse.ResponseStatus = true;
            }
            else
            {
                objresponse.ResponseStatus = false;
                objresponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }

            return objresponse;
        }

        /// <summary>
        /// Sets a transaction's status by transaction number. Any positive count is success, so 1
        /// or 3 affected rows give true with MF134's text, while 0 or -1 give false with MF126's
        /// text.
        /// </summary>
        public static GenericResponse ManualReconciliation(string strTransactionNo, int intTransactionStatus, string UserUniqueId)
        {
            GenericResponse objresponse = new GenericResponse();
            objresponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            if (objDatabase.ExecuteNonQuery("stp_MFPGManualReconciliation", new Object[] { strTransactionNo, intTransactionStatus, UserUniqueId }) > 0)
            {
                objresponse.ResponseStatus = true;
                objresponse.Messages.Add(MsgManager.GetMsgCodeValue("MF134"));
            }
            else
            {
                objresponse.ResponseStatus = false;
                objresponse.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));
            }

            return objresponse;
        }

        public static bool CheckGatewayStatus(int intExchangeCode)
        {
            bool bResult = false;
            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);

                // Unboxing to int succeeds only when the scalar is a boxed int. A null result,
                // DBNull or another numeric type throws here, and the exception is caught and
                // logged.
                Int32 nStatus = (int)objDatabase.ExecuteScalar("stp_MFGetGatewayStatus", new Object[] { intExchangeCode });

                // Only a status of exactly 1 gives true; 0, 2 or any failure above leaves bResult
                // false.
                bResult = (nStatus == 1) ? true : false;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager.cs", "CheckGatewayStatus", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return bResult;
        }
    }
}
