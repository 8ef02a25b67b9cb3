/*
 * Connects one BSE order-entry mode to the exchange web service by feeding two in-memory queues
 * and working them on background tasks. Raw 396-byte request packets placed in bcOrders are
 * decoded by ParseTransactionRequest, checked against the manager session table and submitted
 * through MFManager; accepted ones go on to bcTransactions. ProcessOrders drains bcTransactions,
 * logs in again when the session has aged, and hands each transaction to an order class chosen by
 * transaction type. Parked orders from the database enter the same queue at start-up or on demand
 * after cut-off. Initialize must run before StartGateway, and StopGateway closes both queues so
 * both consuming loops end.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Configuration;
using System.Collections.Generic;
using LORVETRO.GenericBL;
using System.Text;
using MutualFundBL.BSEStarMF;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Holds per-mode login state, the web service client and the two queues; the static session
    /// map is shared by every instance in the process.
    /// </summary>
    class BSEGateway : IExchangeGateway
    {
        /// <summary>
        /// Created and pointed at the configured URL in SetLoginCrediantial; LoginUser calls it,
        /// and PlaceOrder passes it to every order object, so it must exist before StartGateway.
        /// </summary>
        private global::MutualFundBL.BSEStarMF.MFOrderEntryClient bseWebService = null;
        /// <summary>
        /// Maximum session age in seconds before ProcessOrders logs in again; the 300 default is
        /// replaced by nUserKeepAliveTime when exchange details load.
        /// </summary>
        private int intLoginSessionIntervalInSec = 300;
        /// <summary>
        /// Running counter appended to each reference number; it only grows while the instance
        /// lives.
        /// </summary>
        private int intUniqueRefNo = 0;
        /// <summary>
        /// Stamped at the start of every login attempt, failed ones included, and compared against
        /// the session interval in ProcessOrders.
        /// </summary>
        private DateTime dtLastLoginTime = System.DateTime.Now;
        private string strUserId = string.Empty;
        private string strMemberId = string.Empty;
        private string strPassword = string.Empty;
        /// <summary>
        /// Sent with the login call and copied into the parameters of every order.
        /// </summary>
        private string strPassKey = "ThisIsSparta";
        /// <summary>
        /// Second pipe-separated field of a successful login reply; reset to empty when login fails
        /// and copied into each order's parameters.
        /// </summary>
        private string strEncryptedPassword = string.Empty;
        /// <summary>
        /// Set only by LoginUser; StartGateway starts no tasks while it is false, and ProcessOrders
        /// skips placing an order while it is false.
        /// </summary>
        private bool IsLoginSuccessful = false;
        private string strServiceUrl = string.Empty;
        private string strQueuePath = string.Empty;
        private bool bContinue = true;
        /// <summary>
        /// Makes concurrent PlacePostCutoffParkOrders calls run one at a time.
        /// </summary>
        private object objLock = new object();
        private CancellationToken cancelTokenSrc = new CancellationToken();
        /// <summary>
        /// True only between a successful StartGateway and StopGateway; packets parsed while it is
        /// false are flagged as park orders.
        /// </summary>
        private bool bGatewayRunning = false;
        /// <summary>
        /// Parsed transactions waiting to be sent; filled by ProcessRequest and the two park-order
        /// loaders, and drained only by ProcessOrders.
        /// </summary>
        public BlockingCollection<TransactionDetails> bcTransactions;
        private string strGatewayName = "BSE Gateway";
        /// <summary>
        /// Column name used both for the in-memory ID table and for the bulk-copy mapping, so both
        /// sides must match the staging table column.
        /// </summary>
        private string DBColTransactionId = "nTransactionNo";
        /// <summary>
        /// Mode passed to every stored procedure here, so each gateway instance only reads and
        /// updates its own mode's rows.
        /// </summary>
        private string strBSEUCCMode = string.Empty;
        private string strExchNo = string.Empty;
        private string strBSEUCCCode = string.Empty;
        /// <summary>
        /// Maps the part of a manager session ID before its first underscore to the latest full
        /// session ID loaded from the database; ParseTransactionRequest accepts a packet only when
        /// its session ID equals the stored value.
        /// </summary>
        public static ConcurrentDictionary<string, string> Sessionlst = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Only records the mode; Initialize must be called next to create the queues and load
        /// credentials.
        /// </summary>
        public BSEGateway(string strGatewayMode)
        {
            strBSEUCCMode = strGatewayMode;
        }

        public bool IsGatewayRunning
        {
            get { return bGatewayRunning; }
        }

        public string GatewayName
        {
            // Combines the fixed name with the mode, separated by a space.
            get { return strGatewayName + " " + strBSEUCCMode; }
        }

        public string GatewayMode
        {
            get { return strBSEUCCMode; }
        }

        /// <summary>
        /// Raw request packets waiting for ProcessRequest; each must begin with a two-byte message
        /// code.
        /// </summary>
        public BlockingCollection<byte[]> bcOrders { get; set; }

        /// <summary>
        /// Initialize BSE Gateway
        /// </summary>
        public void Initialize()
        {
            //Create a FIFO queue for processing transactions
            bcOrders = new BlockingCollection<byte[]>();
            // Both queues are unbounded, so adding never blocks.
            bcTransactions = new BlockingCollection<TransactionDetails>();
            // Loads credentials and builds the web service client; without this, LoginUser in
            // StartGateway would have no client to call.
            SetLoginCrediantial();
            cancelTokenSrc = new CancellationToken();
        }

        /// <summary>
        /// Start the Gateway
        /// </summary>
        public void StartGateway()
        {
            //Login to the web service
            LoginUser();

            // When login fails no task is started, the gateway status is not written and
            // IsGatewayRunning stays false.
            if (IsLoginSuccessful)
            {
                //Process BSE requests
                _ = Task.Factory.StartNew(ProcessRequest);

                //Process Orders from BSE
                _ = Task.Factory.StartNew(ProcessOrders);

                //Load Park orders and enqueue
                _ = Task.Factory.StartNew(LoadParkOrders);

                // Records status 1 for this mode only after the three tasks have been started.
                UpdateGatewayStatus(1);

                bGatewayRunning = true;

            }
        }

        /// <summary>
        /// Stop the Gateway
        /// </summary>
        public void StopGateway()
        {
            // Writes status 0 before the queues are closed.
            UpdateGatewayStatus(0);
            bContinue = false;
            bGatewayRunning = false;
            // CompleteAdding lets each GetConsumingEnumerable loop finish once its queue is empty;
            // adding afterwards throws InvalidOperationException, which the callers' catch blocks
            // log.
            bcOrders.CompleteAdding();
            bcTransactions.CompleteAdding();
        }

        /// <summary>
        /// Load Park Order
        /// </summary>
        private void LoadParkOrders()
        {
            // Runs once per StartGateway on its own task, alongside the two consumers.
            GetAndLoadParkOrders();
        }

        /// <summary>
        /// Place Post Cutoff Park Orders
        /// </summary>
        public void PlacePostCutoffParkOrders(string strManagerIP)
        {
            // The lock keeps two requests for the same gateway from reading and queuing the same
            // download rows twice over.
            lock (objLock)
            {
                GetAndLoadPostCutoffParkOrders(strManagerIP);
            }
        }

        /// <summary>
        /// Get and load post cut off orders
        /// </summary>
        private void GetAndLoadPostCutoffParkOrders(string strManagerIP)
        {
            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);

                // Fetches download rows for this mode and the given manager IP.
                DataSet ds = objDatabase.ExecuteDataSet("stp_MFGetDownloadOrder", strBSEUCCMode, strManagerIP);

                if (ds != null && ds.Tables.Count > 0)
                {
                    // The count is logged even when it is zero.
                    ErrorLog.WriteLog("BSEGateway", "GetAndLoadPostCutoffParkOrders", ds.Tables[0].Rows.Count + " records found for Post Cut off Park Orders");

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            var objTransaction = new TransactionDetails();

                            //Set Transaction Data for downloading order
                            objTransaction.SetTransactionDownLoadDetails(dr);

                            // Status 1 rows are sent again as new purchase orders through the
                            // normal queue; every other status only has its outcome written back
                            // without any exchange call.
                            if (objTransaction.OrderStatus == 1)
                            {
                                //Load for New order
                                objTransaction.TransactionMode = ((int)MFOrderMode.Purchase).ToString();
                                objTransaction.MessageCode = (short)MessageCode.ReqDownloadOrder;
                                AddTransactionToCollection(objTransaction);
                            }
                            else
                            {
                                // The message code is set here too, so the written outcome carries
                                // the download request code.
                                objTransaction.MessageCode = (short)MessageCode.ReqDownloadOrder;
                                string strRemarks = string.Empty;
                                string strExchangeURL = string.Empty;

                                // A rejected order reports the exchange remarks; any other status
                                // reports the payment exchange URL when the row has one, else an
                                // empty string.
                                if (objTransaction.OrderStatus == (int)MFOrderPlacementStatus.ExchRejected)
                                {
                                    strRemarks = objTransaction.ExchRemarks;
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(dr["sPGExchangeURL"].ToString()))
                                    {
                                        strExchangeURL = dr["sPGExchangeURL"].ToString();
                                    }
                                }

                                MFCommonMethods.ParseTransDownloadOrders(objTransaction, strRemarks, strExchangeURL);

                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEGateway.cs", "GetAndLoadPostCutoffParkOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

        }

        /// <summary>
        /// Get and load park orders
        /// </summary>
        private void GetAndLoadParkOrders()
        {
            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);

                // Loads orders still pending for this mode; each row needs nTransactionNo,
                // sTransactionType, nExchangeCode and CUTOFFTIME.
                DataSet ds = objDatabase.ExecuteDataSet("stp_MFGetParkedOrder", (int)TransactionRecordStatus.Pending, strBSEUCCMode);

                if (ds != null && ds.Tables.Count > 0)
                {
                    ErrorLog.WriteLog("BSEGateway", "GetAndLoadOrders", ds.Tables[0].Rows.Count + " records found for Park Orders");

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Collects sequence numbers of orders past cut-off so their status can be
                        // updated in one bulk call instead of row by row.
                        System.Data.DataTable dtTransactionID = new System.Data.DataTable();

                        dtTransactionID.Columns.Add(new DataColumn(DBColTransactionId, typeof(string)));
                        DataRow dr = null;

                        for (int intIndex = 0; intIndex < ds.Tables[0].Rows.Count; intIndex++)
                        {
                            string strTransactionSeqNo = Convert.ToString(ds.Tables[0].Rows[intIndex]["nTransactionNo"]);
                            string strTransactionType = Convert.ToString(ds.Tables[0].Rows[intIndex]["sTransactionType"]);
                            int intExchNo = Convert.ToInt32(ds.Tables[0].Rows[intIndex]["nExchangeCode"]);

                            // Decided per row from that row's cut-off time and exchange code, so
                            // one batch can be split between sending and parking.
                            bool bPostCutOff = MFCommonMethods.IsPostCutOff(Convert.ToString(ds.Tables[0].Rows[intIndex]["CutOFFTIME"]), intExchNo);

                            // Built from the sequence number, type and connection string rather
                            // than from the returned row.
                            TransactionDetails objTransaction = new TransactionDetails(strTransactionSeqNo, strTransactionType, GenericConfigManager.MF_CONN_STRING);

                            objTransaction.TransactionMode = ((int)MFOrderMode.Purchase).ToString();

                            // Orders before cut-off go straight to the send queue; later ones are
                            // only recorded for the status update below.
                            if (!bPostCutOff)
                            {
                                AddTransactionToCollection(objTransaction);
                            }
                            else
                            {
                                dr = dtTransactionID.NewRow();
                                dr[DBColTransactionId] = objTransaction.TransactionSeqNo;
                                dtTransactionID.Rows.Add(dr);
                            }
                        }

                        //Create dynamic mappings
                        SqlBulkCopy objBulkCopy = new SqlBulkCopy(GenericConfigManager.MF_CONN_STRING);

                        // The staging table must have a column with the same name as
                        // DBColTransactionId.
                        objBulkCopy.DestinationTableName = "dbo.tbl_MFBulkUpdateParkOrderStatus";
                        objBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(DBColTransactionId, DBColTransactionId));
                        // Zero removes the bulk-copy time limit, so a large ID list cannot fail on
                        // timeout.
                        objBulkCopy.BulkCopyTimeout = 0;
                        // Rows are sent to the server in batches of 5000.
                        objBulkCopy.BatchSize = 5000;
                        // This write runs even when no order was past cut-off.
                        objBulkCopy.WriteToServer(dtTransactionID);

                        objBulkCopy.Close();

                        // The status procedure takes no arguments and runs only after the IDs have
                        // been written, and only when at least one ID was collected.
                        if (dtTransactionID.Rows.Count > 0)
                        {
                            //Update Order Status
                            objDatabase.ExecuteNonQuery("stp_MFUpdateParkOrderStatus");

                            ErrorLog.WriteLog("BSEGateway", "GetAndLoadOrders", dtTransactionID.Rows.Count + " records Updated for Park Orders");
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEGateway.cs", "GetAndLoadOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

        }

        /// <summary>
        /// Add Transaction to buffer
        /// </summary>
        /// <param name="msg"></param>
        private void AddTransactionToCollection(TransactionDetails msg)
        {
            // On an unbounded collection TryAdd does not wait; after StopGateway it throws instead
            // of returning false.
            bcTransactions.TryAdd(msg);
        }

        /// <summary>
        /// Updated gateway status
        /// </summary>
        private void UpdateGatewayStatus(int intStatus)
        {
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            // Sends the same "3" that SetLoginCrediantial passes to stp_MFGetExchangeDetails, with
            // the status and this gateway's mode; the returned data set is not read.
            DataSet ds = objDatabase.ExecuteDataSet("stp_MFUpdateGatewayStatus", "3", intStatus, strBSEUCCMode);
        }

        /// <summary>
        /// Generate a unique reference number need for Trxn BOne Web service method.
        /// </summary>
        /// <returns></returns>
        private string GenerateUniqueRefNo()
        {
            // The counter is not reset per second, so it tells apart references created within the
            // same hundredth of a second.
            intUniqueRefNo += 1;
            // Gives 14 timestamp digits plus a counter padded to five, such as "…1405093700007"
            // for the seventh call at 14:05:09.37; from the 100000th call on, the suffix grows to
            // six digits.
            return DateTime.Now.ToString("yyMMddHHmmssff") + (intUniqueRefNo).ToString("D5");
        }
        /// <summary>
        /// Process Orders
        /// </summary>
        public void ProcessOrders()
        {
            // The outer catch only covers a failure of the enumeration itself; errors for a single
            // order are caught inside so the loop goes on.
            try
            {
                //Continuously pick one order from buffer and send it to BSE
                foreach (TransactionDetails objTransaction in bcTransactions.GetConsumingEnumerable())
                {
                    try
                    {
                        // A fresh parameter object per order, so each order gets its own reference
                        // number.
                        BSEOrderParams objParams = new BSEOrderParams();

                        //Login again when not logged in or when the session has expired
                        if (!IsLoginSuccessful || (DateTime.Now.Subtract(dtLastLoginTime).TotalSeconds > intLoginSessionIntervalInSec))
                        {
                            // Logs in again when the last attempt failed or when, for example, 301
                            // seconds have passed with a 300-second interval.
                            LoginUser();
                        }

                        objParams.UserId = strUserId;
                        objParams.MemberId = strMemberId;
                        objParams.PassKey = strPassKey;
                        objParams.EncryptedPassword = strEncryptedPassword;

                        //Generate unique reference number
                        objParams.UniqueRefNo = GenerateUniqueRefNo();

                        // If login still fails the order is dropped from the queue after logging;
                        // it is not put back.
                        if (IsLoginSuccessful)
                        {
                            PlaceOrder(objTransaction, objParams);
                        }
                        else
                        {
                            // Mode text is joined to the message without spaces.
                            ErrorLog.WriteLog("BSEGateway.cs", "ProcessOrders", "BSE Exchange" + strBSEUCCMode + "not connected. Web Service Login Failed");
                        }

                    }
                    catch (Exception ex)
                    {
                        // A failure for one order is logged and the loop moves on to the next.
                        ErrorLog.WriteLog("BSEGateway.cs", "ProcessOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    }

                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEGateway.cs", "ProcessOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
        /// <summary>
        /// Process Request
        /// </summary>
        public void ProcessRequest()
        {
            try
            {
                // Replaced by each parse result; this first instance is never read.
                GenericResponse objResp = new GenericResponse();

                // Blocks until a packet arrives and ends only after StopGateway closes bcOrders
                // and the queue is empty.
                foreach (byte[] objData in bcOrders.GetConsumingEnumerable())
                {
                    try
                    {
                        //Parse Transaction data
                        objResp = ParseTransactionRequest(objData, out TransactionDetails objTransactionDetails);

                        // The result is true only when the packet had the right length, passed the
                        // session check and MFManager.SubmitTransaction accepted it.
                        if (objResp.ResponseStatus)
                        {
                            string strErrMsg = string.Empty;
                            // The same object is queued for ProcessOrders and then written to the
                            // audit trail with the acknowledgement code derived from the packet's
                            // first two bytes.
                            bcTransactions.TryAdd(objTransactionDetails);

                            //Write success message in audit trail
                            objTransactionDetails.MessageCode = MFCommonMethods.GetAckCode(BitConverter.ToInt16(objData, 0));

                            // A SIP-cancel acknowledgement is written only when the cancel applies
                            // today; all other acknowledgements are always written.
                            if (objTransactionDetails.MessageCode == (short)MessageCode.AckSIPCancel)
                            {
                                if (objTransactionDetails.CancelSIPOrderToday)
                                {
                                    //Write success message in audit trail
                                    MFCommonMethods.ParseTransactionResponse(objTransactionDetails, strErrMsg, "");
                                }
                            }
                            else
                            {
                                //Write success message in audit trail
                                MFCommonMethods.ParseTransactionResponse(objTransactionDetails, strErrMsg, "");
                            }

                        }
                        else
                        {
                            // On failure the error code is derived from the packet's message code;
                            // the transaction still holds whatever fields parsing filled in.
                            objTransactionDetails.MessageCode = MFCommonMethods.GetErrorMessageCode(BitConverter.ToInt16(objData, 0));

                            //Write error message in audit trail
                            string strErrMsg = string.Join("|", objResp.Messages.ToArray());
                            // Joined messages are cut to 250 characters, so a 300-character text
                            // keeps its first 250.
                            strErrMsg = strErrMsg.Length > 250 ? strErrMsg.Substring(0, 250) : strErrMsg;

                            // Same rule as the success path: a SIP-cancel error is written only
                            // when the cancel applies today.
                            if (objTransactionDetails.MessageCode == (short)MessageCode.ErrorSIPCancel)
                            {
                                if (objTransactionDetails.CancelSIPOrderToday)
                                {
                                    MFCommonMethods.ParseTransactionResponse(objTransactionDetails, strErrMsg, "");
                                }
                            }
                            else
                            {
                                MFCommonMethods.ParseTransactionResponse(objTransactionDetails, strErrMsg, "");
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // A bad packet is logged and the loop continues with the next one.
                        ErrorLog.WriteLog("BSEGateway.cs", "ProcessOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEGateway.cs", "ProcessOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        /// <summary>
        /// Place the order to the BSE exchange
        /// </summary>
        /// <param name="objTransaction"></param>
        private void PlaceOrder(TransactionDetails objTransaction, BSEOrderParams objParams)
        {
            try
            {
                // Chosen by transaction type; parsing renames non-cancel Switch and STP to "SO"
                // and "TO", so both names are accepted below.
                IExchangeOrder orderType = null;

                //Send new purchase order
                if (objTransaction.TransactionType == "P")
                {
                    orderType = new BSEOrderPurchase(bseWebService, objTransaction, objParams);
                }
                else if (objTransaction.TransactionType == "R")
                {
                    orderType = new BSEOrderRedeem(bseWebService, objTransaction, objParams);
                }
                else if (objTransaction.TransactionType == "SIP")
                {
                    orderType = new BSEOrderSIP(bseWebService, objTransaction, objParams);
                }
                else if (objTransaction.TransactionType == "SWP")
                {
                    orderType = new BSEOrderSWP(bseWebService, objTransaction, objParams);
                }
                else if (objTransaction.TransactionType == "Switch" || objTransaction.TransactionType == "SO")
                {
                    orderType = new BSEOrderSwitch(bseWebService, objTransaction, objParams);
                }
                else if (objTransaction.TransactionType == "STP" || objTransaction.TransactionType == "TO")
                {
                    orderType = new BSEOrderSTP(bseWebService, objTransaction, objParams);
                }

                // Mode decides the action, and each action needs a matching current status; a
                // mismatch is logged and nothing is sent.
                if (objTransaction.TransactionMode == ((int)MFOrderMode.Purchase).ToString())
                {
                    // New orders are sent only from ProcAccepted status.
                    if (objTransaction.OrderStatus == (int)MFOrderPlacementStatus.ProcAccepted)
                    {
                        orderType.NewOrder();
                    }
                    else
                    {
                        ErrorLog.WriteLog("BSEGateway.cs", "PlaceOrder - New", objTransaction.TransactionSeqNo + " : Invalid order status for new order " + objTransaction.OrderStatus);
                    }
                }
                else if (objTransaction.TransactionMode == ((int)MFOrderMode.Modify).ToString())
                {
                    // Modify needs the payment-accepted status, either before or after cut-off.
                    if ((objTransaction.OrderStatus == (int)MFOrderPlacementStatus.PGAccepted) || (objTransaction.OrderStatus == (int)MFOrderPlacementStatus.PGCutoffAccepted))
                    {
                        orderType.ModifyOrder();
                    }
                    else
                    {
                        ErrorLog.WriteLog("BSEGateway.cs", "PlaceOrder - Modify", objTransaction.TransactionSeqNo + " : Invalid order status for Modify order " + objTransaction.OrderStatus);
                    }
                }
                else if (objTransaction.TransactionMode == ((int)MFOrderMode.Cancel).ToString())
                {
                    // Cancel is allowed from either payment-accepted status for any type, and also
                    // from ExchAccepted for SIP, SWP, SO, STP and TO, but not for P, R or Switch.
                    if ((objTransaction.OrderStatus == (int)MFOrderPlacementStatus.PGAccepted) || (objTransaction.OrderStatus == (int)MFOrderPlacementStatus.PGCutoffAccepted)
                        || ((objTransaction.TransactionType == "SIP" || objTransaction.TransactionType == "SWP"
                        || objTransaction.TransactionType == "SO" || objTransaction.TransactionType == "STP"
                        || objTransaction.TransactionType == "TO") && (objTransaction.OrderStatus == (int)MFOrderPlacementStatus.ExchAccepted)))
                    {
                        orderType.CancelOrder();
                    }
                    else
                    {
                        ErrorLog.WriteLog("BSEGateway.cs", "PlaceOrder - Cancel", objTransaction.TransactionSeqNo + " : Invalid order status for Cancel order " + objTransaction.OrderStatus);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any error from building or sending the order is logged here, so ProcessOrders
                // never sees it.
                ErrorLog.WriteLog("BSEGateway.cs", "PlaceOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        /// <summary>
        /// Set Login Crediantial
        /// </summary>
        private void SetLoginCrediantial()
        {
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);

            // Table 0 holds this mode's credentials and settings; table 1 holds current manager
            // session IDs.
            DataSet ds = objDatabase.ExecuteDataSet("stp_MFGetExchangeDetails", "3", strBSEUCCMode);

            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {

                    // Only the first row of table 0 is used.
                    strUserId = Convert.ToString(ds.Tables[0].Rows[0]["sUserId"]);
                    strMemberId = Convert.ToString(ds.Tables[0].Rows[0]["sMemberId"]);
                    strPassword = Convert.ToString(ds.Tables[0].Rows[0]["sPassword"]);
                    // An empty stored password is kept empty rather than passed to
                    // DecryptPassword.
                    if (strPassword != "")
                    {
                        strPassword = GenericMethods.DecryptPassword(strPassword);
                    }
                    strServiceUrl = Convert.ToString(ds.Tables[0].Rows[0]["sServiceURL"]);
                    // Overrides the 300-second default used in ProcessOrders.
                    intLoginSessionIntervalInSec = Convert.ToInt32(ds.Tables[0].Rows[0]["nUserKeepAliveTime"]);
                    strQueuePath = Convert.ToString(ds.Tables[0].Rows[0]["sQueuePath"]);


                    //Create the web service proxy & assign endpoint URI
                    bseWebService = new global::MutualFundBL.BSEStarMF.MFOrderEntryClient();

                    // The proxy keeps its configured binding but is pointed at the URL read from
                    // the database.
                    bseWebService.Endpoint.Address = new EndpointAddress(strServiceUrl);
                }
                // Table 1 is read whenever the set has any table, even if table 0 had no rows.
                if (ds.Tables[1].Rows.Count > 0)
                {
                    string SessionId = string.Empty;
                    foreach (DataRow dr in ds.Tables[1].Rows)
                    {
                        SessionId = Convert.ToString(dr["sSessionId"]);
                        // Keyed by the text before the first underscore; an ID without one uses
                        // the whole string as key.
                        var ManagerSessionId = SessionId.Split('_');
                        // Rows sharing a key overwrite one another, so "A_1" then "A_2" leaves
                        // "A_2" stored under "A".
                        if (Sessionlst.ContainsKey(ManagerSessionId[0]))
                        {
                            string strvalue = string.Empty;
                            Sessionlst.TryGetValue(ManagerSessionId[0], out strvalue);
                            // TryUpdate replaces the value only if it still equals the one just
                            // read; a concurrent change between the two calls leaves that other
                            // value in place.
                            Sessionlst.TryUpdate(ManagerSessionId[0], SessionId, strvalue);                          
                        }
                        else
                        {
                            // TryAdd returns false without throwing if another thread added the
                            // key first.
                            Sessionlst.TryAdd(ManagerSessionId[0], SessionId);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Login User
        /// </summary>
        public void LoginUser()
        {
            try
            {
                // Stamped before the call, so a failed or throwing attempt still restarts the
                // session interval.
                dtLastLoginTime = System.DateTime.Now;

                //Login to BSE
                string strLoginResp = bseWebService.getPassword(strUserId, strPassword, strPassKey);
                // The reply is pipe-separated; only the exact code "100" in the first field counts
                // as success, and its second field becomes the password for orders.
                if (strLoginResp.Split('|')[0].Equals("100"))
                {
                    IsLoginSuccessful = true;
                    strEncryptedPassword = strLoginResp.Split('|')[1];
                }
                else
                {
                    // Any other code clears the stored order password, so no later order is sent
                    // with an old value.
                    IsLoginSuccessful = false;
                    strEncryptedPassword = "";
                    ErrorLog.WriteLog("BSEGateway.cs", "LoginUser", "BSE" + strBSEUCCMode + "Web Service Login Failed");

                }
                // Logged only when the BSEOnlineOrderLogging app setting is exactly "ON".
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    string encpassword = string.Empty;
                    // The password is logged as four asterisks when present and as empty text
                    // otherwise.
                    if (!string.IsNullOrEmpty(strPassword))
                    {
                        encpassword = "****";
                    }
                    //Write request file
                    string strLoginRequest = "\r\nBSE" + strBSEUCCMode + " Login Request:" + string.Join("|", new string[]{   "UserId:" + strUserId,
                                                    "Password:" + encpassword,
                                                    "LastLoginTime:" + Convert.ToString(dtLastLoginTime)});

                    //Write response file
                    string strLoginResponse = "\r\nBSE" + strBSEUCCMode + " Login Response:" + strLoginResp.Split('|')[0];

                    // Only the reply's status code is logged, so the returned order password is
                    // not written.
                    ErrorLog.WriteLog("BSEOrderPurchase", "SubmitOrderToBSE", strLoginRequest + strLoginResponse);

                }

            }
            catch (Exception ex)
            {
                // An exception from the service call leaves IsLoginSuccessful as it was before the
                // call.
                ErrorLog.WriteLog("BSEGateway.cs", "LoginUser", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

            }
        }

        /// <summary>
        /// Not offered by this gateway; every call throws.
        /// </summary>
        public void UpdateMandateStatusOnline()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not offered by this gateway; every call throws.
        /// </summary>
        public void UpdateMFDPGStatusOnline()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Decodes one fixed-layout packet into a transaction, checks its session and submits it;
        /// every failure returns a false response and never throws.
        /// </summary>
        public GenericResponse ParseTransactionRequest(byte[] bData, out TransactionDetails objTransDetails)
        {
            GenericResponse objResp = new GenericResponse();
            // The out value is always a new object, so callers can read its message code even
            // after a failure.
            objTransDetails = new TransactionDetails();
            try
            {
                byte[] objData = bData;
                // Logs the raw packet as ASCII before any length check.
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    LORVETRO.GenericBL.ErrorLog.WriteLog("BSEGateway.cs", "ParseTransData", Encoding.ASCII.GetString(bData));
                }
                short intSenderMsgCode = 0;
                // Bytes 0–1 hold the message code, read in machine byte order like every numeric
                // field below.
                intSenderMsgCode = BitConverter.ToInt16(objData, 0);
                string strRedeemOption = string.Empty;
                double nAmtRedeem = 0;
                double nUniRedeem = 0;
                bool chkSessionflg = false;
                int objLength = objData.Length;
                // Only 396-byte packets are decoded; any other length is rejected with the length
                // in the message.
                if (objLength == 396)
                {
                    objTransDetails.MessageCode = intSenderMsgCode;
                    objTransDetails.Timestamp = BitConverter.ToInt16(objData, 4);
                    // Text fields are fixed-width ASCII padded with NUL bytes, trimmed at both
                    // ends; session ID is bytes 173–223, manager IP bytes 224–256 and client code
                    // bytes 100–113.
                    objTransDetails.ManagerSessionId = Encoding.ASCII.GetString(objData, 173, 51).TrimStart('\0').TrimEnd('\0');
                    objTransDetails.ManagerIP = Encoding.ASCII.GetString(objData, 224, 33).TrimStart('\0').TrimEnd('\0');
                    objTransDetails.ClientAccountCode = Encoding.ASCII.GetString(objData, 100, 14).TrimStart('\0').TrimEnd('\0');
                    // Mode is derived from the message code and decides new, modify or cancel
                    // handling below and in PlaceOrder.
                    objTransDetails.TransactionMode = MFCommonMethods.GetTransMode(intSenderMsgCode);

                    //Get the current Manager Session ID
                    string strCurrentSessionId = string.Empty;
                    if (Sessionlst != null && !string.IsNullOrEmpty(objTransDetails.ManagerSessionId))
                    {
                        // Uses the same key rule as SetLoginCrediantial: the text before the first
                        // underscore.
                        var ManagerSessionId = objTransDetails.ManagerSessionId.Split('_');
                        if (Sessionlst.ContainsKey(ManagerSessionId[0]))
                        {
                            Sessionlst.TryGetValue(ManagerSessionId[0], out strCurrentSessionId);
                        }
                    }

                    // The packet passes only if its session ID equals the latest one stored for
                    // its key; SIP-cancel requests pass without that check.
                    if (strCurrentSessionId == objTransDetails.ManagerSessionId && objTransDetails.MessageCode != (short)MessageCode.ReqSIPCancel)
                    {
                        chkSessionflg = true;
                    }
                    else if (objTransDetails.MessageCode == (short)MessageCode.ReqSIPCancel)
                    {
                        chkSessionflg = true;
                    }
                    if (chkSessionflg)
                    {
                        // Packets arriving while the gateway is stopped are still decoded and
                        // submitted, but marked as park orders.
                        if (!bGatewayRunning)
                        {
                            objTransDetails.ParkOrder = true;
                        }
                        objTransDetails.OEUIMode = "C";                         
                        // Mode, user, group, scheme and AMC sit in bytes 10 to 48, scheme code as
                        // a four-byte integer.
                        objTransDetails.BSEUCCMode = Convert.ToString(BitConverter.ToInt16(objData, 10));
                        objTransDetails.UserId = Encoding.ASCII.GetString(objData, 12, 11).TrimStart('\0').TrimEnd('\0');
                        objTransDetails.GroupId = Encoding.ASCII.GetString(objData, 23, 11).TrimStart('\0').TrimEnd('\0');
                        objTransDetails.SchemeCode = Convert.ToString(BitConverter.ToInt32(objData, 34));
                        objTransDetails.AMCCode = Encoding.ASCII.GetString(objData, 38, 11).TrimStart('\0').TrimEnd('\0');
                        // Bytes 49–50 carry the redeem choice, used below only for R and Switch.
                        strRedeemOption = Convert.ToString(BitConverter.ToInt16(objData, 49));
                        objTransDetails.TransactionType = Encoding.ASCII.GetString(objData, 51, 11).TrimStart('\0').TrimEnd('\0');
                        objTransDetails.AllocationMode = Encoding.ASCII.GetString(objData, 62, 1).TrimStart('\0').TrimEnd('\0');
                        // Amount and units are eight-byte doubles at bytes 63 and 71.
                        objTransDetails.Amount = BitConverter.ToDouble(objData, 63);
                        objTransDetails.Units = BitConverter.ToDouble(objData, 71);
                        objTransDetails.FolioNo = Encoding.ASCII.GetString(objData, 79, 21).TrimStart('\0').TrimEnd('\0');
                        objTransDetails.ClientAccountCode = Encoding.ASCII.GetString(objData, 100, 14).TrimStart('\0').TrimEnd('\0');

                        //Get redeemption values and set
                        if (objTransDetails.TransactionType == "R" || objTransDetails.TransactionType == "Switch")
                        {
                            // Incoming choice 1 means redeem all: close the account, send option 3
                            // and zero both amount and units.
                            if (strRedeemOption == "1")
                            {
                                objTransDetails.RedeemAllUnits = true;
                                objTransDetails.CloseAccount = "Y";
                                objTransDetails.RedeemOption = "3";

                            }
                            else if (strRedeemOption == "3")
                            {
                                // Incoming choice 3 is by amount, sent as option 2; for example
                                // 1234.567 becomes 1234.57 and units become 0.
                                nAmtRedeem = System.Math.Round(objTransDetails.Amount, 2);
                                objTransDetails.RedeemOption = "2";
                                objTransDetails.SwitchOption = "2";
                            }
                            else if (strRedeemOption == "2")
                            {
                                // Incoming choice 2 is by units, rounded to four places and sent
                                // as option 1; amount becomes 0.
                                nUniRedeem = System.Math.Round(objTransDetails.Units, 4);
                                objTransDetails.RedeemOption = "1";
                                objTransDetails.SwitchOption = "1";
                            }
                            // Both values are always overwritten, so an unknown choice leaves
                            // amount and units at zero.
                            objTransDetails.Amount = nAmtRedeem;
                            objTransDetails.Units = nUniRedeem;

                        }

                        //Get SIP, STP & SWP values and set
                        if (objTransDetails.TransactionType == "SIP" || objTransDetails.TransactionType == "STP" || objTransDetails.TransactionType == "SWP")
                        {
                            // The start field holds a day of the month, later turned into a full
                            // date for non-cancel orders.
                            objTransDetails.StartingDate = Convert.ToString(BitConverter.ToInt32(objData, 114));
                            objTransDetails.Frequency = Encoding.ASCII.GetString(objData, 118, 1).TrimStart('\0').TrimEnd('\0');
                            objTransDetails.EnrolmentPeriod = BitConverter.ToInt16(objData, 119);
                            // Remaining dues are one less than the enrolment period, for example
                            // 12 gives 11.
                            objTransDetails.RemainingDues = objTransDetails.EnrolmentPeriod - 1;
                            // A two-byte flag; any non-zero value counts as true.
                            objTransDetails.SIPFirstOrderToday = Convert.ToBoolean(BitConverter.ToInt16(objData, 121));
                            objTransDetails.MandateId = Encoding.ASCII.GetString(objData, 123, 26).TrimStart('\0').TrimEnd('\0');

                            var dtStartDate = Convert.ToInt32(objTransDetails.StartingDate);
                            DateTime dtCurrDate = System.DateTime.Today;
                            DateTime dateFrom = System.DateTime.Today;
                            // Cancel requests keep the raw day number as their start date.
                            if (objTransDetails.TransactionMode != ((int)MFOrderMode.Cancel).ToString())
                            {
                                if (dtStartDate >= dtCurrDate.Day)
                                {
                                    //If date is grater than current date then sip order start date set to current date'
                                    //(if current date is 31 then 1 month order will get set to next month)
                                    if (dtStartDate <= DateTime.DaysInMonth(dtCurrDate.Year, dtCurrDate.Month))
                                    {
                                        // For example, on the 10th of a 30-day month with start
                                        // day 15, the start is the 15th of this month.
                                        dateFrom = new DateTime(dtCurrDate.Year, dtCurrDate.Month, dtStartDate);
                                    }
                                    else if (dtCurrDate.Month == 12)
                                    {
                                        // In December the later day falls in January of the next
                                        // year.
                                        dateFrom = new DateTime(dtCurrDate.Year + 1, 1, dtStartDate);
                                    }
                                    else
                                    {
                                        dateFrom = new DateTime(dtCurrDate.Year, dtCurrDate.Month + 1, dtStartDate);
                                    }
                                }
                                else if (dtCurrDate.Month == 12)
                                {
                                    // A start day already passed moves to next month; from
                                    // December that means January of the next year.
                                    dateFrom = new DateTime(dtCurrDate.Year + 1, 1, dtStartDate);
                                }
                                else if (dtStartDate <= DateTime.DaysInMonth(dtCurrDate.Year, dtCurrDate.Month + 1))
                                {
                                    // If next month is shorter than the start day, the start date
                                    // stays today.
                                    dateFrom = new DateTime(dtCurrDate.Year, dtCurrDate.Month + 1, dtStartDate);
                                }
                                // Stored as dd-MM-yyyy text, replacing the raw day number.
                                objTransDetails.StartingDate = dateFrom.ToString("dd-MM-yyyy");
                                objTransDetails.SIPInitialOrder = true;
                            }
                        }

                        //Get UAT values and set
                        objTransDetails.ExchOrderNo = Convert.ToString(BitConverter.ToInt64(objData, 149));
                        // EUIN declaration is one byte at 161, EUIN code bytes 162–172.
                        objTransDetails.EUINDeclaration = Encoding.ASCII.GetString(objData, 161, 1).TrimStart('\0').TrimEnd('\0');
                        objTransDetails.EUINCode = Encoding.ASCII.GetString(objData, 162, 11).TrimStart('\0').TrimEnd('\0');

                        //Get Last updated & Sequence number
                        objTransDetails.EntryTime = BitConverter.ToInt32(objData, 257);
                        // Sequence number and SIP registration number come from bytes 265 and 269.
                        objTransDetails.LastUpdateTime = Convert.ToString(BitConverter.ToInt32(objData, 261));
                        objTransDetails.TransactionSeqNo = Convert.ToString(BitConverter.ToInt32(objData, 265));
                        objTransDetails.SIPRegNo = Convert.ToString(BitConverter.ToInt64(objData, 269));
                        //Get an exchange code
                        objTransDetails.ExchangeCode = BitConverter.ToInt16(objData, 277);
                        //Get sub-transaction type
                        objTransDetails.SubTransactionType = (Encoding.ASCII.GetString(objData, 279, 11).TrimStart('\0').TrimEnd('\0')) == "I" ? "N" : Encoding.ASCII.GetString(objData, 279, 11).TrimStart('\0').TrimEnd('\0');
                        //Get transaction mode
                        objTransDetails.InitiatedFrom = Convert.ToChar(Encoding.ASCII.GetString(objData, 290, 1).TrimStart('\0').TrimEnd('\0'));
                        // InitiatedFrom and ModifiedFrom each need exactly one non-NUL character;
                        // a blank byte makes Convert.ToChar throw, which ends in the generic error
                        // response.
                        objTransDetails.ModifiedFrom = Convert.ToChar(Encoding.ASCII.GetString(objData, 291, 1).TrimStart('\0').TrimEnd('\0'));
                        // Target scheme for switches and transfers.
                        objTransDetails.InSchemeCode = Convert.ToString(BitConverter.ToInt32(objData, 292));
                        // The last 100 bytes run to the packet end at offset 395.
                        objTransDetails.Reserved = Encoding.ASCII.GetString(objData, 296, 100).TrimStart('\0').TrimEnd('\0');

                        //Get switch and stp in scheme code
                        if (objTransDetails.TransactionType == "Switch")
                        {
                            // Switches get an inward leg of type SI; only non-cancel switches are
                            // renamed SO for the outward leg.
                            objTransDetails.InTransactionType = "SI";
                            if (objTransDetails.TransactionMode == ((int)MFOrderMode.Cancel).ToString())
                            {
                                objTransDetails.BaseTransactionSeqNo = objTransDetails.TransactionSeqNo;

                            }
                            else
                            {
                                // PlaceOrder sends both "Switch" and "SO" to the switch order
                                // class.
                                objTransDetails.TransactionType = "SO";
                            }
                        }
                        else if (objTransDetails.TransactionType == "STP")
                        {
                            // Transfers get an inward leg of type TI; non-cancel transfers become
                            // TO.
                            objTransDetails.InTransactionType = "TI";
                            if (objTransDetails.TransactionMode == ((int)MFOrderMode.Cancel).ToString())
                            {
                                objTransDetails.BaseTransactionSeqNo = objTransDetails.TransactionSeqNo;

                            }
                            else
                            {
                                objTransDetails.TransactionType = "TO";
                            }
                        }


                        // A modify refers back to its own sequence number; renamed switches and
                        // transfers also point their inward leg at it.
                        if (objTransDetails.TransactionMode == ((int)MFOrderMode.Modify).ToString())
                        {
                            objTransDetails.BaseTransactionSeqNo = objTransDetails.TransactionSeqNo;
                            if (objTransDetails.TransactionType == "TO" || objTransDetails.TransactionType == "SO")
                            {
                                objTransDetails.InTransactionSeqNo = objTransDetails.TransactionSeqNo;
                            }
                        }

                        // The submit result becomes this method's result, so ProcessRequest
                        // forwards the order only if MFManager accepted it.
                        objResp = MFManager.SubmitTransaction(objTransDetails, ConfigManager.XPLAZA_STATUS);


                    }
                    else
                    {
                        // Even on a failed session check, new and modify requests still get
                        // amounts, order details, times and sequence number filled in for the
                        // error record.
                        if (objTransDetails.MessageCode == (short)MessageCode.ReqOrder || objTransDetails.MessageCode == (short)MessageCode.ReqMod)
                        {
                            //Get units and amount
                            objTransDetails.Amount = BitConverter.ToDouble(objData, 63);
                            objTransDetails.Units = BitConverter.ToDouble(objData, 71);

                            //Get UAT values and set
                            objTransDetails.ExchOrderNo = Convert.ToString(BitConverter.ToInt64(objData, 149));
                            objTransDetails.EUINDeclaration = Encoding.ASCII.GetString(objData, 161, 1).TrimStart('\0').TrimEnd('\0');
                            objTransDetails.EUINCode = Encoding.ASCII.GetString(objData, 162, 11).TrimStart('\0').TrimEnd('\0');

                            //Get Last updated & Sequence number
                            objTransDetails.EntryTime = BitConverter.ToInt32(objData, 257);
                            objTransDetails.LastUpdateTime = Convert.ToString(BitConverter.ToInt32(objData, 261));
                            objTransDetails.TransactionSeqNo = Convert.ToString(BitConverter.ToInt32(objData, 265));
                            objTransDetails.SIPRegNo = Convert.ToString(BitConverter.ToInt64(objData, 269));
                        }
                        // A session failure always reports "Invalid Session" whatever fields were
                        // read.
                        objResp.ResponseStatus = false;
                        objResp.Messages.Add("Invalid Session");
                    }
                }
                else
                {
                    // Length failures log the packet again with its length, under the same
                    // setting.
                    objResp.ResponseStatus = false;
                    objResp.Messages.Add("Invalid Packet Length: " + objLength);
                    if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                    {
                        LORVETRO.GenericBL.ErrorLog.WriteLog("BSEGateway.cs", "ParseTransData", "Packet Length:" + objLength + " " + Encoding.ASCII.GetString(bData));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any decode or submit exception, such as a short field, gives this fixed user
                // message while the details go to the log.
                objResp.ResponseStatus = false;
                objResp.Messages.Add("Error occured while processing your Request,Kindly Contact the Administrator");
                LORVETRO.GenericBL.ErrorLog.WriteLog("BSEGateway.cs", "ParseTransactionData", LORVETRO.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            // Callers must check ResponseStatus; objTransDetails is never null but may be only
            // partly filled.
            return objResp;

        }

        /// <summary>
        /// Not offered by this gateway; every call throws.
        /// </summary>
        public void UpdateMFOrderStatusOnline()
        {
            throw new NotSupportedException();
        }
    }
}
