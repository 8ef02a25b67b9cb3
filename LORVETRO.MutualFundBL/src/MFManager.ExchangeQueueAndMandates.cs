/*
 * Sends order and mandate requests to MSMQ queues as pipe-delimited text, then reads back their
 * polling status and exchange responses through stored procedures. It also saves and reads
 * exchange master rows and returns export and mandate report datasets. Each writer returns a
 * polling reference made from the sequence number and the send time, and the pooling-status checks
 * take that reference. SendNewAndModOrdMsgToeBuzz looks up the processed order and, for each
 * transaction type whose config switch is ON, queues a placed-order or modified-order
 * notification. SubmitMandate validates the user's bank details, stores the mandate and, for
 * mandate mode "1", forwards it through MFCommonMethods.MFWriteMandateRequest. Methods with a try
 * block log errors and return false, null or a default; the others let database exceptions reach
 * the caller.
 */
#region ---NameSpaces used

using System;
using System.Data;
using System.Data.Common;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Messaging;
using System.IO;
using System.Net.Mail;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;


#endregion

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// BusinessObject for Mutual Fund External Interface
    /// </summary>
    public partial class MFManager
    {
        /// <summary>
        /// This function will write Order Details into the msmq
        /// </summary>
        /// <param name="objTransactionDetails">Transaction Details</param>
        /// <param name="TransactionMode"></param>
        /// <param name="strQueuePath">Queue Path</param>
        /// <param name="strTransPollingRefNo"></param>
        /// <returns></returns>
        public static bool WriteOrderRequestToQueue(TransactionDetails objTransactionDetails, string TransactionMode, string strQueuePath, out string strTransPollingRefNo)
        {
            // Return flag for the whole method. It becomes true only after Send returns, so any
            // exception thrown before then leaves it false.
            bool bHashMandate = false;
            // Set before the try block so the out value always reaches the caller, even when
            // sending fails. The yyMMddHHmmss format adds 12 digits at one-second resolution, so
            // seq 1024 gives "1024_" followed by 12 digits. Two sends for the same sequence number
            // within one second get the same reference.
            strTransPollingRefNo = objTransactionDetails.TransactionSeqNo + "_" + System.DateTime.Now.ToString("yyMMddHHmmss");
            try
            {
                StringBuilder objRequest = new StringBuilder();
                // The body is numeric-tag=value pairs joined by "|", with no separator after the
                // last pair. With seq 1024, type P, exchange 3 and mode 1, the body reads
                // "14=1024|8=P|5=3|12=1|33=" followed by the polling reference.
                objRequest.Append("14=" + objTransactionDetails.TransactionSeqNo + "|");
                objRequest.Append("8=" + objTransactionDetails.TransactionType + "|");
                objRequest.Append("5=" + objTransactionDetails.ExchangeCode + "|");
                objRequest.Append("12=" + TransactionMode + "|");
                objRequest.Append("33=" + strTransPollingRefNo);
                // A new MessageQueue object is created on the caller's path for every call. Queue
                // problems such as a bad path or missing permission show up as
                // MessageQueueException and are caught below.
                System.Messaging.MessageQueue msgQ = new System.Messaging.MessageQueue(strQueuePath);
                msgQ.Formatter = new System.Messaging.BinaryMessageFormatter(System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple, System.Runtime.Serialization.Formatters.FormatterTypeStyle.TypesWhenNeeded);
                System.Messaging.Message msgAdd = new System.Messaging.Message();
                // The text is encoded as ASCII, so any non-ASCII character in a field reaches the
                // queue as '?'.
                MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(objRequest.ToString()));
                msgAdd.BodyStream = stream;
                msgQ.Send(msgAdd);
                bHashMandate = true;
            }
            catch (System.Messaging.MessageQueueException ex)
            {
                // The first entry logs only the MessageQueueErrorCode name. The second logs the
                // full exception, subject to the stack-trace setting.
                ErrorLog.WriteLog("MFManager.cs", "WriteOrderRequestToQueue", ex.MessageQueueErrorCode.ToString());
                ErrorLog.WriteLog("MFManager.cs", "WriteOrderRequestToQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager.cs", "WriteOrderRequestToQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            // Callers should send the polling reference on for status checks only when this is
            // true.
            return bHashMandate;
        }

        /// <summary>
        /// This function will write Mandate Details into the msmq
        /// </summary>
        /// <param name="objMandateDetails">Mandate Details</param>
        /// <param name="MandateMode">Mandate Mode</param>
        /// <param name="strQueuePath">Queue Path</param>
        /// <param name="strMandatePollingRefNo">Mandate Polling Reference No</param>
        /// <returns></returns>
        public static bool WriteMandateRequestToQueue(MandateDetails objMandateDetails, string MandateMode, string strQueuePath, out string strMandatePollingRefNo)
        {
            bool bHashMandate = false;
            // Same reference scheme as the order writer, built from MandateSeqNo and the send time
            // to the second.
            strMandatePollingRefNo = objMandateDetails.MandateSeqNo + "_" + System.DateTime.Now.ToString("yyMMddHHmmss");
            try
            {
                StringBuilder objRequest = new StringBuilder();
                // Mandate body has the same layout as the order body but no tag 8. It carries tags
                // 14, 5, 12 and 33 in that order, with only the final pair lacking a trailing "|".
                objRequest.Append("14=" + objMandateDetails.MandateSeqNo + "|");
                objRequest.Append("5=" + objMandateDetails.ExchangeCode + "|");
                objRequest.Append("12=" + MandateMode + "|");
                objRequest.Append("33=" + strMandatePollingRefNo);
                System.Messaging.MessageQueue msgQ = new System.Messaging.MessageQueue(strQueuePath);
                msgQ.Formatter = new System.Messaging.BinaryMessageFormatter(System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple, System.Runtime.Serialization.Formatters.FormatterTypeStyle.TypesWhenNeeded);
                System.Messaging.Message msgAdd = new System.Messaging.Message();
                MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(objRequest.ToString()));
                msgAdd.BodyStream = stream;
                msgQ.Send(msgAdd);
                // Reached only when Send completes without throwing.
                bHashMandate = true;
            }
            catch (System.Messaging.MessageQueueException ex)
            {
                ErrorLog.WriteLog("MFManager.cs", "WriteMandateRequestToQueue", ex.MessageQueueErrorCode.ToString());
                ErrorLog.WriteLog("MFManager.cs", "WriteMandateRequestToQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager.cs", "WriteMandateRequestToQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            // False means a queue or other error was logged. The out reference is still set in
            // that case.
            return bHashMandate;
        }

        /// <summary>
        ///This function will checks the integrity of Transaction Polling Reference No
        /// </summary>
        /// <param name="strTransPollingRefNo"></param>
        /// <returns></returns>
        public static bool CheckTransactionPoolingStatus(string strTransPollingRefNo)
        {
            // Starts false, so both an exception and any result other than 1 report not ready.
            bool bCheckTransactionPoolingStatus = false;
            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                // Enterprise Library discovers the stored procedure's parameters and binds the
                // polling reference to them by position.
                object objScalarVal = objDatabase.ExecuteScalar("stp_MFCheckTransactionPoolingStatus", strTransPollingRefNo);

                // Only a scalar equal to exactly 1 counts. A null scalar (no row), 0 or any other
                // number maps to 0. A non-numeric or DBNull value makes Convert throw, and that is
                // caught and logged, also giving false.
                int nResult = (objScalarVal != null && Convert.ToInt32(objScalarVal) == 1) ? 1 : 0;
                // Turns the 1/0 result into true/false.
                bCheckTransactionPoolingStatus = Convert.ToBoolean(nResult);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager.cs", "CheckTransactionPoolingStatus", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return bCheckTransactionPoolingStatus;
        }

        /// <summary>
        ///This function will checks the integrity of Mandate Polling Reference No
        /// </summary>
        /// <param name="strMandatePollingRefNo"></param>
        /// <returns></returns>
        public static bool CheckMandatePoolingStatus(string strMandatePollingRefNo)
        {
            // Mirrors the transaction check. Exceptions and every result other than 1 give false.
            bool bCheckMandatePoolingStatus = false;
            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                object objScalarVal = objDatabase.ExecuteScalar("stp_MFCheckMandatePoolingStatus", strMandatePollingRefNo);

                // Same rule as the transaction check: null, any number other than 1, or a
                // conversion exception (caught) gives false.
                int nResult = (objScalarVal != null && Convert.ToInt32(objScalarVal) == 1) ? 1 : 0;
                bCheckMandatePoolingStatus = Convert.ToBoolean(nResult);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager.cs", "CheckTransactionPoolingStatus", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return bCheckMandatePoolingStatus;
        }

        /// <summary>
        /// This function will get Transaction Exchange Response
        /// </summary>
        /// <param name="strTransactionNo">TransactionNo</param>
        /// <returns></returns>
        public static GenericResponse GetTransactionExchResponse(string strTransactionNo)
        {
            // There is no try block here, so connection or procedure errors reach the caller.
            GenericResponse objGenericResponse = new GenericResponse();
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            objGenericResponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFGetTransactionExchResponse", strTransactionNo);
            // Success only means a DataSet object came back. It can still hold no rows, so callers
            // must check the rows before reading.
            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            return objGenericResponse;
        }

        /// <summary>
        /// This function will get Mandate Exchange Response
        /// </summary>
        /// <param name="strMandatenNo">Mandate No</param>
        /// <returns></returns>
        public static GenericResponse GetMandateExchResponse(string strMandatenNo)
        {
            // Same shape as GetTransactionExchResponse, keyed by mandate number, with no exception
            // handling.
            GenericResponse objGenericResponse = new GenericResponse();
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            objGenericResponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFGetMandateExchResponse", strMandatenNo);
            // A non-null but empty DataSet still sets ResponseStatus to true.
            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            return objGenericResponse;
        }

        /// <summary>
        /// Save Exchange Master
        /// </summary>
        /// <param name="strExchCode">Exchange Code</param>
        /// <param name="strClientId">Client Id</param>
        /// <param name="strMemberId">Member Id</param>
        /// <param name="strPassword">Password</param>
        /// <param name="strServiceURL">Service URL</param>
        /// <param name="strMFDUserId"></param>
        /// <param name="strMFDMemberId">MFD Member Id</param>
        /// <param name="strMFDPwd">Password</param>
        /// <returns></returns>
        public static GenericResponse SaveExchangeMaster(string strExchCode, int nStatus, string strClientId, string strMemberId, string strPassword, string strServiceURL,
            string strMFDUserId, string strMFDMemberId, string strMFDPwd)
        {
            // Exceptions are not caught here. A strExchCode that is not an integer throws
            // FormatException from Convert.ToInt32 before the procedure runs.
            GenericResponse objGenericResponse = new GenericResponse();
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            // The procedure's scalar result becomes ResponseCode. Convert.ToInt32 turns a null
            // scalar into 0, which the check below treats the same as a returned 0.
            objGenericResponse.ResponseCode = Convert.ToInt32(objDatabase.ExecuteScalar("stp_MFSaveExchangeMaster", Convert.ToInt32(strExchCode), nStatus, strClientId,
                strMemberId, strPassword, strServiceURL, strMFDUserId, strMFDMemberId, strMFDPwd));
            // Only code 0 sets success and adds the MF43 message. For any other code this method
            // leaves ResponseStatus and Messages untouched, and the caller must read ResponseCode.
            if (objGenericResponse.ResponseCode == 0)
            {
                objGenericResponse.ResponseStatus = true;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
            }

            return objGenericResponse;
        }

        /// <summary>
        /// Get Exchange Master
        /// </summary>
        /// <returns></returns>
        public static GenericResponse GetExchangeMaster()
        {
            GenericResponse objGenericResponse = new GenericResponse();
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);

            // The procedure takes no parameters and returns every exchange master row it selects.
            objGenericResponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFGetExchangeMaster");

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                // Unlike the exchange response getters, a null DataSet here explicitly sets
                // failure and adds the MF1 message text.
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }

            return objGenericResponse;
        }

        /// <summary>
        /// Get Manual Export
        /// </summary>
        /// <param name="strClientId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="intExchCode"></param>
        /// <param name="strTransactionType"></param>
        /// <param name="strAMCCode"></param>
        /// <param name="strTransMode"></param>
        /// <param name="intOrderStatus"></param>
        /// <param name="strFromDate"></param>
        /// <param name="strToDate"></param>
        /// <param name="strSchName"></param>
        /// <param name="nNFOStatus"></param>
        /// <param name="strSelGroupId"></param>
        /// <param name="strConnectionString"></param>
        /// <param name="bAdminUser"></param>
        /// <param name="nTransactionNo"></param>
        /// <param name="strSubBrokerUId"></param>
        /// <param name="iSuBrokerFilter"></param>
        /// <param name="iColumnProfId"></param>
        /// <param name="strSubBrokerCode"></param>
        /// <param name="nCutoffAllowed"></param>
        /// <param name="nCutoffRange"></param>
        /// <param name="nExchangeCutOffTime"></param>
        /// <param name="strRTA"></param>
        /// <param name="IsXSIP"></param>
        /// <param name="strSubOrderType"></param>
        /// <param name="nColorCodeId"></param>
        /// <returns></returns>
        public static GenericResponse GetManualExport(string strClientId, string strGroupId, int intExchCode, string strTransactionType, string strAMCCode, string strTransMode, int intOrderStatus, string strFromDate, string strToDate, string strSchName, int nNFOStatus, string strSelGroupId, string strConnectionString, bool bAdminUser, string nTransactionNo, string strSubBrokerUId, int iSuBrokerFilter, int iColumnProfId, string strSubBrokerCode, int nCutoffAllowed, int nCutoffRange, int nExchangeCutOffTime, string strRTA = "A", bool IsXSIP = false, string strSubOrderType = "0",int nColorCodeId = 0)
        {
            // Messages is replaced with a new empty list. This method adds nothing to it, so
            // callers always get an empty list.
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new System.Collections.Generic.List<string>();

            // Uses the connection string supplied by the caller rather than the MF_CONN_STRING
            // setting used elsewhere in this class.
            Database objDatabase = DatabaseFactory.CreateDatabase(strConnectionString, true);
            DbCommand objDBCommand = null;

            // IsXSIP picks the procedure. Both get the same first 22 values, but the last one is
            // strRTA for the normal export and strSubOrderType for XSIP, so each ignores the
            // other's value. Values bind by position: intOrderStatus comes before strTransMode
            // here, the reverse of this method's signature, and bAdminUser goes as Int16 1 or 0.
            if (!IsXSIP)
                objDBCommand = objDatabase.GetStoredProcCommand("stp_MFGetSelectedManualExport", strClientId, strGroupId, intExchCode, strTransactionType, strAMCCode, intOrderStatus, strTransMode, strFromDate, strToDate, strSchName, nNFOStatus, strSelGroupId, Convert.ToInt16(bAdminUser), nCutoffAllowed, nCutoffRange, nExchangeCutOffTime, nTransactionNo, strSubBrokerUId, iSuBrokerFilter, iColumnProfId, strSubBrokerCode,nColorCodeId,strRTA);
            else
                objDBCommand = objDatabase.GetStoredProcCommand("stp_MFGetSelectedManualExportXSIP", strClientId, strGroupId, intExchCode, strTransactionType, strAMCCode, intOrderStatus, strTransMode, strFromDate, strToDate, strSchName, nNFOStatus, strSelGroupId, Convert.ToInt16(bAdminUser), nCutoffAllowed, nCutoffRange, nExchangeCutOffTime, nTransactionNo, strSubBrokerUId, iSuBrokerFilter, iColumnProfId, strSubBrokerCode, nColorCodeId, strSubOrderType);


            // A CommandTimeout of 0 makes ADO.NET wait with no time limit, so a long export blocks
            // the caller until the procedure finishes.
            objDBCommand.CommandTimeout = 0;
            objGenericResponse.ResponseDataset = objDatabase.ExecuteDataSet(objDBCommand);
            // Status reflects only whether a DataSet object was returned, not whether it has rows.
            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
            }

            return objGenericResponse;
        }

        /// <summary>
        /// This function will mail Order Trade Confirmation to Customer and Broker
        /// </summary>
        /// <param name="objTransactionDetails">Transaction Details</param>
        public static void SendNewAndModOrdMsgToeBuzz(TransactionDetails objTransactionDetails)
        {
            // TransactionMode "2" takes the modified-order branch. Any other value, including
            // null, is treated as a newly placed order.
            if (objTransactionDetails.TransactionMode != "2")
            {
                int intTransID = objTransactionDetails.MFTransactionID;
                // Row 0 of table 0 supplies scheme name, transaction date, AMC name and login
                // user/group. Amount, units and folio come from objTransactionDetails, not from
                // that row.
                GenericResponse objResponse = GetProcessedOrderDetail(GenericConfigManager.MF_CONN_STRING, intTransID);
                MsgFormats objEBuzzMessage = new MsgFormats();
                string strTransType = objTransactionDetails.TransactionType.ToString();
                string strScheme = "";
                // Starts as "0" so that, if the order row is missing, the amount-or-units checks
                // below would see an empty order.
                string strAmount = "0";
                string strTransDate = "";
                string strUnits = "";
                string strFolioNumber = "";
                string strAmcName = "";
                string strUserID = "";
                string strGroupID = "";
                string strTargetScheme = "";
                string strSubTransType = string.Empty;
                // With no processed-order row, nothing is queued for a placed order.
                if (objResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    strScheme = objResponse.ResponseDataset.Tables[0].Rows[0]["sSchemeName"].ToString();
                    strAmount = Convert.ToString(objTransactionDetails.Amount);
                    strTransDate = objResponse.ResponseDataset.Tables[0].Rows[0]["dtTransactionDateTime"].ToString();
                    strUnits = Convert.ToString(objTransactionDetails.Units);
                    strFolioNumber = Convert.ToString(objTransactionDetails.FolioNo);
                    strAmcName = objResponse.ResponseDataset.Tables[0].Rows[0]["sAMCName"].ToString();
                    // On this branch the user and group ids come from the stored order row. The
                    // modified branch takes them from objTransactionDetails instead.
                    strUserID = objResponse.ResponseDataset.Tables[0].Rows[0]["sLoginUserId"].ToString();
                    strGroupID = objResponse.ResponseDataset.Tables[0].Rows[0]["sLoginGroupId"].ToString();

                    // TargetScheme from the order row is the default target scheme. For switch-out
                    // it may be replaced just below.
                    if (objResponse.ResponseDataset.Tables[0].Rows[0]["TargetScheme"] != null)
                    {
                        strTargetScheme = Convert.ToString(objResponse.ResponseDataset.Tables[0].Rows[0]["TargetScheme"]);
                    }

                    // For "SO", the name returned by GetSwitchTargetSchemeName replaces the target
                    // scheme when that lookup returns at least one row.
                    if (strTransType == "SO")
                    {
                        GenericResponse objResponse2 = GetSwitchTargetSchemeName(GenericConfigManager.MF_CONN_STRING, intTransID);
                        if (objResponse2.ResponseDataset.Tables[0].Rows.Count > 0)
                        {
                            strTargetScheme = Convert.ToString(objResponse2.ResponseDataset.Tables[0].Rows[0]["sSchemeName"]);
                        }
                    }
                    if (objResponse.ResponseDataset.Tables[0].Rows[0]["sSubTransactionType"] != null)
                    {
                        strSubTransType = Convert.ToString(objResponse.ResponseDataset.Tables[0].Rows[0]["sSubTransactionType"]);
                    }

                    // Each type maps to a fixed PlacedMsgFormat code and queue label:
                    // P→1/MFPURCHASE, R→7/MFREDEEM, SIP→13/MFSIP, SWP→22/MFSWP, TI or TO→30/MFSTP,
                    // SO or SI→39/MFSWITCH. Each is sent only when its MFConfigManager switch is
                    // exactly "ON". Any other type queues nothing.
                    if (strTransType == "P")
                    {
                        if (MFConfigManager.MF_PURCHASE_ORDER_PLACED == "ON")
                        {
                            // Goes to the inbound notification queue under label MFPURCHASE. The
                            // final empty argument is the sub-transaction type slot, which only
                            // SIP fills.
                            MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.PlacedMsgFormat("1", strUserID, strGroupID, strTransType, strScheme, strAmount, strTransDate, strTargetScheme, strFolioNumber, strAmcName, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFPURCHASE");
                        }
                    }

                    if (strTransType == "R")
                    {
                        if (MFConfigManager.MF_REDEEM_ORDER_PLACED == "ON")
                        {
                            // A redemption can be by units. When the amount string is empty, null
                            // or "0", the units string goes in the amount position. For example,
                            // amount "0" with units "125.5" sends 125.5.
                            if (strAmount == "" || (strAmount == null) || (strAmount == "0"))
                            {
                                MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.PlacedMsgFormat("7", strUserID, strGroupID, strTransType, strScheme, strUnits, strTransDate, strTargetScheme, strFolioNumber, strAmcName, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFREDEEM");
                            }
                            else
                            {
                                MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.PlacedMsgFormat("7", strUserID, strGroupID, strTransType, strScheme, strAmount, strTransDate, strTargetScheme, strFolioNumber, strAmcName, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFREDEEM");
                            }
                        }
                    }

                    // SIP is the only placed-order message that passes strSubTransType.
                    if (strTransType == "SIP")
                    {
                        if (MFConfigManager.MF_SIP_ORDER_PLACED == "ON")
                        {
                            MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.PlacedMsgFormat("13", strUserID, strGroupID, strTransType, strScheme, strAmount, strTransDate, strTargetScheme, strFolioNumber, strAmcName, strSubTransType), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSIP");
                        }
                    }

                    if (strTransType == "SWP")
                    {
                        if (MFConfigManager.MF_SWP_ORDER_PLACED == "ON")
                        {
                            MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.PlacedMsgFormat("22", strUserID, strGroupID, strTransType, strScheme, strAmount, strTransDate, strTargetScheme, strFolioNumber, strAmcName, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWP");
                        }
                    }

                    // Both STP legs, TI and TO, share message code 30 and the MFSTP label.
                    if (strTransType == "TI" || strTransType == "TO")
                    {
                        if (MFConfigManager.MF_STP_ORDER_PLACED == "ON")
                        {
                            MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.PlacedMsgFormat("30", strUserID, strGroupID, strTransType, strScheme, strAmount, strTransDate, strTargetScheme, strFolioNumber, strAmcName, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSTP");
                        }
                    }

                    // Switch uses the same amount-or-units rule as redemption. Both SO and SI map
                    // to code 39.
                    if (strTransType == "SO" || strTransType == "SI")
                    {
                        if (MFConfigManager.MF_SWITCH_ORDER_PLACED == "ON")
                        {
                            // Empty, null or "0" amount sends units in its place, as in the
                            // redemption case above.
                            if (strAmount == "" || (strAmount == null) || (strAmount == "0"))
                            {
                                MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.PlacedMsgFormat("39", strUserID, strGroupID, strTransType, strScheme, strUnits, strTransDate, strTargetScheme, strFolioNumber, strAmcName, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                            }
                            else
                            {
                                MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.PlacedMsgFormat("39", strUserID, strGroupID, strTransType, strScheme, strAmount, strTransDate, strTargetScheme, strFolioNumber, strAmcName, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                            }
                        }
                    }

                }
            }
            else
            {
                // Modified-order branch. It re-reads the processed order only to get the source
                // scheme name and the sub-transaction type.
                int intTransID = objTransactionDetails.MFTransactionID;
                GenericResponse objResponse = GetProcessedOrderDetail(GenericConfigManager.MF_CONN_STRING, intTransID);
                string strSubTransType = string.Empty;
                string strScheme = "";
                // Unlike the placed path, a missing row does not stop this path. strScheme and
                // the sub-transaction type stay empty instead.
                if (objResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    strScheme = objResponse.ResponseDataset.Tables[0].Rows[0]["sSchemeName"].ToString();
                }

                MsgFormats objEBuzzMessage = new MsgFormats();
                string strTransType = objTransactionDetails.TransactionType.ToString();
                string strAmount = "";
                string strOldAmount = "";
                string strUnits = "";
                string strOldUnits = "";
                // Uses the current local time at sending, not the stored transaction date that the
                // placed branch uses.
                string strTransDate = DateTime.Now.ToString("");
                // User and group come from the details object here, not from the stored order row.
                string strUserId = objTransactionDetails.UserId.ToString();
                string strGroupID = objTransactionDetails.GroupId.ToString();

                // The row-count test is repeated so that row 0 is read only when it exists.
                if (objResponse.ResponseDataset.Tables[0].Rows.Count > 0 && objResponse.ResponseDataset.Tables[0].Rows[0]["sSubTransactionType"] != null)
                {
                    strSubTransType = Convert.ToString(objResponse.ResponseDataset.Tables[0].Rows[0]["sSubTransactionType"]);
                }

                #region Target Scheme Modified In STP Or Switch
                // For switch and STP orders, the old and current target schemes are compared
                // first, and a separate target-changed message may be queued.
                if (strTransType == "SI" || strTransType == "SO" || strTransType == "TO" || strTransType == "TI")
                {
                    GenericResponse objResponseTS = GetModifedTargetScheme(GenericConfigManager.MF_CONN_STRING, intTransID);
                    // The result is expected to hold the previous target in row 0 and the current
                    // target in row 1.
                    if (objResponseTS.ResponseDataset.Tables[0].Rows.Count > 0)
                    {
                        string strOldSchemeCode = objResponseTS.ResponseDataset.Tables[0].Rows[0]["nSchemeCode"].ToString();
                        string strOldSchemeName = objResponseTS.ResponseDataset.Tables[0].Rows[0]["sSchemeName"].ToString();

                        string strCurSchemeCode = objResponseTS.ResponseDataset.Tables[0].Rows[1]["nSchemeCode"].ToString();
                        string strCurSchemeName = objResponseTS.ResponseDataset.Tables[0].Rows[1]["sSchemeName"].ToString();
                        string strSourceSchemeName = strScheme;

                        // Codes are trimmed so padding differences don't count. Only a real code
                        // change queues a message: 38 on MFSTP for TI/TO, or 45 on MFSWITCH for
                        // SO/SI, each behind its own switch.
                        if (strOldSchemeCode.Trim() != strCurSchemeCode.Trim())
                        {
                            if (strTransType == "TI" || strTransType == "TO")
                            {
                                if (MFConfigManager.MF_STP_TARGET_SCHEME_MODIFIED == "ON")
                                {
                                    MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.TargetSchemeModifyMsgFormat("38", strUserId, strGroupID, strTransType, strSourceSchemeName, strCurSchemeName, strOldSchemeName, strTransDate), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSTP");
                                }
                            }
                            if (strTransType == "SO" || strTransType == "SI")
                            {
                                if (MFConfigManager.MF_SWITCH_TARGET_SCHEME_MODIFIED == "ON")
                                {
                                    MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.TargetSchemeModifyMsgFormat("45", strUserId, strGroupID, strTransType, strSourceSchemeName, strCurSchemeName, strOldSchemeName, strTransDate), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                                }
                            }
                        }
                    }
                }
                #endregion

                // Values are reset and re-read before the amount/units messages. This message is
                // queued whether or not a target-scheme message was sent, so one modification can
                // produce two queue entries.
                intTransID = objTransactionDetails.MFTransactionID;
                objEBuzzMessage = new MsgFormats();
                strTransType = objTransactionDetails.TransactionType.ToString();
                strAmount = "";
                strOldAmount = "";
                strUnits = "";
                strOldUnits = "";
                strTransDate = DateTime.Now.ToString("");
                strUserId = objTransactionDetails.UserId.ToString();
                strGroupID = objTransactionDetails.GroupId.ToString();

                // Old and new amount and units go into the message side by side, so the receiver
                // can show the change.
                strAmount = objTransactionDetails.Amount.ToString();
                strOldAmount = objTransactionDetails.OldAmount.ToString();
                strUnits = objTransactionDetails.Units.ToString();
                strOldUnits = objTransactionDetails.OldUnits.ToString();

                // Modified-order codes and labels are: P→5, R→11, SIP→17, SWP→26, TI or TO→34, SO
                // or SI→43. Each is sent only when its *_ORDER_MODIFIED switch is exactly "ON".
                if (strTransType == "P")
                {
                    if (MFConfigManager.MF_PURCHASE_ORDER_MODIFIED == "ON")
                    {
                        MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.ModifyOrderMsgFormat("5", strUserId, strGroupID, strTransType, strScheme, strOldAmount, strAmount, strOldUnits, strUnits, strTransDate, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFPURCHASE");
                    }
                }

                if (strTransType == "R")
                {
                    if (MFConfigManager.MF_REDEEM_ORDER_MODIFIED == "ON")
                    {
                        if (Convert.ToDouble(strOldAmount) <= 0)
                            strOldAmount = "";

                        if (Convert.ToDouble(strAmount) <= 0)
                            strAmount = "";

                        if (Convert.ToDouble(strOldUnits) <= 0)
                            strOldUnits = "";

                        if (Convert.ToDouble(strUnits) <= 0)
                            strUnits = "";
                        MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.ModifyOrderMsgFormat("11", strUserId, strGroupID, strTransType, strScheme, strOldAmount, strAmount, strOldUnits, strUnits, strTransDate, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFREDEEM");
                    }
                }

                if (strTransType == "SIP")
                {
                    if (MFConfigManager.MF_SIP_ORDER_MODIFIED == "ON")
                    {
                        // As on the placed path, SIP alone passes the sub-transaction type.
                        MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.ModifyOrderMsgFormat("17", strUserId, strGroupID, strTransType, strScheme, strOldAmount, strAmount, strOldUnits, strUnits, strTransDate, strSubTransType), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSIP");
                    }
                }

                if (strTransType == "SWP")
                {
                    if (MFConfigManager.MF_SWP_ORDER_MODIFIED == "ON")
                    {
                        // Purchase, SIP, SWP and STP send zero amounts or units as they are,
                        // without the blanking that redemption and switch apply.
                        MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.ModifyOrderMsgFormat("26", strUserId, strGroupID, strTransType, strScheme, strOldAmount, strAmount, strOldUnits, strUnits, strTransDate, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWP");
                    }
                }

                if (strTransType == "TI" || strTransType == "TO")
                {
                    if (MFConfigManager.MF_STP_ORDER_MODIFIED == "ON")
                    {
                        MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.ModifyOrderMsgFormat("34", strUserId, strGroupID, strTransType, strScheme, strOldAmount, strAmount, strOldUnits, strUnits, strTransDate, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSTP");
                    }
                }

                if (strTransType == "SO" || strTransType == "SI")
                {
                    if (MFConfigManager.MF_SWITCH_ORDER_MODIFIED == "ON")
                    {
                        // Switch applies the same at-or-below-zero blanking as redemption before
                        // queueing code 43.
                        if (Convert.ToDouble(strOldAmount) <= 0)
                            strOldAmount = "";

                        if (Convert.ToDouble(strAmount) <= 0)
                            strAmount = "";

                        if (Convert.ToDouble(strOldUnits) <= 0)
                            strOldUnits = "";

                        if (Convert.ToDouble(strUnits) <= 0)
                            strUnits = "";

                        MFCommonMethods.WriteRequestToQueue(objEBuzzMessage.ModifyOrderMsgFormat("43", strUserId, strGroupID, strTransType, strScheme, strOldAmount, strAmount, strOldUnits, strUnits, strTransDate, ""), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                    }
                }
            }
        }

        /// <summary>
        /// get transaction prev amount
        /// </summary>
        /// <param name="strTransactionNo"></param>
        /// <returns></returns>
        public static double GetTransactionPrevAmount(string strTransactionNo)
        {
            // A return of 0 can mean no previous amount, a null scalar, or a caught exception.
            // Callers cannot tell these apart.
            double dbPrevAmt = 0;
            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                object objScalarVal = objDatabase.ExecuteScalar("stp_MFGetTransactionPrevAmount", strTransactionNo);
                if (objScalarVal != null)
                {
                    dbPrevAmt = Convert.ToDouble(objScalarVal);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Transaction.cs", "GetTransactionPrevAmount", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dbPrevAmt;
        }

        /// <summary>
        /// Get User Bank Details
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="strBankId"></param>
        /// <returns></returns>
        public static DataSet GetUserBankDetails(string strUserId, string strGroupId, string strBankId = "")
        {
            // Stays null when the query throws, so callers must handle a null DataSet.
            DataSet objDataSet = null;
            try
            {
                Database database = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                // The three values bind by position to the procedure's parameters.
                objDataSet = database.ExecuteDataSet("stp_MFGetUserBankDetails", strUserId, strGroupId, strBankId);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager.cs", "GetUserBankDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return objDataSet;
        }

        /// <summary>
        /// This function will Add mandate details
        /// </summary>
        /// <param name="objMandate">Mandate</param>
        /// <returns></returns>
        public static GenericResponse SubmitMandate(MandateDetails objMandate ,string strProductName="")
        {
            // The User is built from the mandate's user and group. Its validation checks exchange,
            // account type, bank id and account number, and its result becomes the response
            // returned.
            User objUser = new User(objMandate.UserId, objMandate.GroupId);
            GenericResponse objValidationResponse = objUser.ValidateMFMandateDetails(objMandate.ExchangeCode,
                objMandate.BankAccountType, objUser, objMandate.BankId, objMandate.BankAccountNo);
            // The User constructor and the validation above run outside this try, so their
            // exceptions reach the caller.
            try
            {
                // A failed validation is returned unchanged, and nothing is stored.
                if (objValidationResponse.ResponseStatus)
                {
                    // A mandate is stored only for exchange code 3 while MF_BSE_STARMF_ONLINE_MODE
                    // is exactly "ON". Any other exchange code or setting gets the licence message
                    // instead.
                    if (objMandate.ExchangeCode == 3 && MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
                    {
                        // Start and end dates pass through MFCommonMethods.ConvertToNormalDate
                        // before they are stored.
                        string strStartDate = MFCommonMethods.ConvertToNormalDate(objMandate.StartDate);
                        string strEndDate = MFCommonMethods.ConvertToNormalDate(objMandate.EndDate);

                        // Uses the MF connection string carried on the user's own info, not the
                        // class-wide setting.
                        Database objDBase = DatabaseFactory.CreateDatabase(objUser.UserInfo.MFConString, true);
                        // The row is inserted with status "PENDING". UserUniqueId is read through
                        // BaseUser and converted to int, and BSEUCCMode is also sent as an int.
                        object objScalarVal = objDBase.ExecuteScalar("stp_MFAddMandateDetails", Convert.ToInt32(((BaseUser)objUser).UserUniqueId),
                            objMandate.Amount, objMandate.MandateType, objMandate.BankAccountNo, objMandate.BankAccountType,
                            objMandate.IFSCCode, objMandate.MICRCode, strStartDate, strEndDate,
                            "PENDING", string.Empty, objMandate.ClientIPAddress,
                            objMandate.ServerIPAddress, Convert.ToInt32(objUser.BSEUCCMode), objMandate.BankId, strProductName);

                        // The scalar is the outcome. Zero means the insert failed, and MF265 is
                        // returned. Any other value is the new mandate's sequence number.
                        objValidationResponse.ResponseCode = Convert.ToInt32(objScalarVal);
                        if (objValidationResponse.ResponseCode == 0)
                        {
                            objValidationResponse.ResponseStatus = false;
                            objValidationResponse.ResponseString = MsgManager.GetMsgCodeValue("MF265");
                        }
                        else
                        {
                            // Only mandate mode "1" records the sequence number, sets MF264 and
                            // forwards the request. For other modes the row is still stored, and
                            // the response keeps the validation's status with no forwarding.
                            if (objMandate.MandateMode == "1")
                            {
                                objMandate.MandateSeqNo = Convert.ToString(objScalarVal);

                                objValidationResponse.ResponseStatus = true;
                                objValidationResponse.ResponseString = MsgManager.GetMsgCodeValue("MF264");
                                // Forwarding uses the user's UCC, UCC mode and manager IP. The
                                // sequence number set just above must already be on objMandate.
                                MFCommonMethods.MFWriteMandateRequest(objMandate, objUser.BSEUCC, objUser.BSEUCCMode, objUser.ManagerIP);
                            }

                        }
                    }
                    else
                    {
                        // This failure goes into Messages, not ResponseString as the store-failure
                        // path uses.
                        objValidationResponse.ResponseStatus = false;
                        objValidationResponse.Messages.Add("BSE StarMF Licence is not Procurred.");
                    }
                }
            }
            catch (Exception ex)
            {
                // The response is returned with whatever fields were set before the exception.
                ErrorLog.WriteLog("MFManager.cs", "SubmitMandate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return objValidationResponse;
        }

        /// <summary>
        /// Get Mandate Report
        /// </summary>
        /// <param name="iId"></param>
        /// <param name="strConnectionString"></param>
        /// <param name="strMandateType"></param>
        /// <param name="strFromDate"></param>
        /// <param name="strToDate"></param>
        /// <param name="strBankName"></param>
        /// <param name="strClientId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="strMandateStatus"></param>
        /// <param name="strSelGroupId"></param>
        /// <param name="bAdminUser"></param>
        /// <returns></returns>
        public static GenericResponse GetMandateReport(int iId, string strConnectionString, string strMandateType = "",
            string strFromDate = "", string strToDate = "", string strBankName = "0", string strClientId = "0",
            string strGroupId = "0", string strMandateStatus = "", string strSelGroupId = "", bool bAdminUser = false)
        {
            // Only an exactly empty date is replaced, with the current local date-time string. A
            // default call therefore asks for the range now to now, and a null date is passed
            // through as it is.
            strFromDate = strFromDate == string.Empty ? System.DateTime.Now.ToString()
                    : strFromDate;
            strToDate = strToDate == string.Empty ? System.DateTime.Now.ToString()
                : strToDate;

            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new System.Collections.Generic.List<string>();
            Database objDatabase = DatabaseFactory.CreateDatabase(strConnectionString, true);
            DbCommand objDBCommand = null;
            // Ten values bind by position. bAdminUser is sent as Int16 1 or 0.
            objDBCommand = objDatabase.GetStoredProcCommand("stp_MFGetMandateDetails", iId, strMandateType, strFromDate, strToDate, strBankName, strClientId, strGroupId, strMandateStatus, strSelGroupId, Convert.ToInt16(bAdminUser));
            // Zero timeout lets the report query run with no time limit.
            objDBCommand.CommandTimeout = 0;
            objGenericResponse.ResponseDataset = objDatabase.ExecuteDataSet(objDBCommand);
            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
            }
            return objGenericResponse;
        }


        /// <summary>
        /// Returns one mandate's details, limited to the given user and group. The procedure
        /// receives the mandate id first, ahead of user and group, unlike this method's parameter
        /// order.
        /// </summary>
        public static GenericResponse GetMFAPIMandateReport(string strConnectionString, string strUserId, string strGroupId, string strMandateId)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DbCommand objDBCommand = null;
                objDBCommand = objDatabase.GetStoredProcCommand("stp_MFAPIGetMandateDetails", strMandateId, strUserId, strGroupId);
                // As with the other reports, a zero timeout means the command never times out.
                objDBCommand.CommandTimeout = 0;
                objGenericResponse.ResponseDataset = objDatabase.ExecuteDataSet(objDBCommand);
                if (objGenericResponse.ResponseDataset != null)
                {
                    objGenericResponse.ResponseStatus = true;
                }
                else
                {
                    objGenericResponse.ResponseStatus = false;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, without the stack-trace setting used
                // elsewhere. ResponseStatus is not set on this path.
                ErrorLog.WriteLog("MFManager.cs", "GetMFAPIMandateReport", ex.Message);
            }
            return objGenericResponse;
        }

    }
}
