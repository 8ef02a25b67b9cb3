/*
 * Runs an exchange gateway for mutual fund mandates and related web-service requests as one lazily
 * created shared instance. Initialize loads credentials from the database and builds the WCF
 * service client, and StartGateway logs in both the MFI and MFD accounts; when either login
 * succeeds it starts two background tasks. One task turns raw byte messages from bcOrders into
 * mandate objects on bcMandateDetails, and the other drains that queue, refreshing sessions and
 * sending each mandate as new, modify or cancel. Polling methods share one lock and reload parked
 * mandates, payment order statuses and MF order statuses, writing results back through stored
 * procedures. The other public methods send single requests over the WCF client or as JSON over
 * HTTP, using the cached session passwords.
 */
using LORVETRO.GenericBL;
using MutualFundBL.BSEMFMandate;
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Contains Login Crediantial For Exchange Member For Order and Order Status Update Activity.
    /// </summary>
    public sealed class BSEMandateGateway : IExchangeGateway
    {
        #region Local Variable..

        /// <summary>
        /// Memeber Id Login Connection used in Memeber All Web Service Connection.
        /// </summary>
        private global::MutualFundBL.BSEMFMandate.StarMFWebServiceClient bseMandateService = null;

        /// <summary>
        /// Session Interval For Login Password Generate.
        /// </summary>
        private Int32 intLoginSessionIntervalInSec = 300;

        /// <summary>
        /// Stores Login Exchange User ID..
        /// </summary>
        private string strUserId = String.Empty;

        /// <summary>
        /// Stores Login Exchange Member ID Id.
        /// </summary>
        private string strMemberId = String.Empty;

        /// <summary>
        /// Stores Login Exchange Password
        /// </summary>
        private string strPassword = String.Empty;

        /// <summary>
        /// Stores Login Exchange Session Key Assign by Exchange For every Login Account.
        /// </summary>
        private string strPassKey = "PASSKEY_PLACEHOLDER";

        /// <summary>
        /// Last Login Time Use for Identifying Session Timeout.
        /// </summary>
        private DateTime dtLastLoginTime;

        /// <summary>
        /// Stores Login Exchange MFD User ID.
        /// </summary>
        private string strMFDUserId = String.Empty;

        /// <summary>
        /// Stores Login Exchange MFD Password.
        /// </summary>
        private string strMFDPassword = String.Empty;

        /// <summary>
        /// Stores Login Exchange MFD Member ID Id.
        /// </summary>
        private string strMFDMemberId = String.Empty;

        /// <summary>
        /// Last MFD Login Time User for Identifying Session Timeout.
        /// </summary>
        private DateTime dtLastLoginTimeMFD;

        /// <summary>
        /// BSE Login Encrypted Password for  MFI.
        /// </summary>
        private string strMFIEncryptedPassword = String.Empty;

        /// <summary>
        /// BSE Login Encrypted Password for MFD.
        /// </summary>
        private string strMFDEncryptedPassword = String.Empty;

        /// <summary>
        /// Stores Exchange Webservice URL.
        /// </summary>
        private string strServiceUrl = String.Empty;

        /// <summary>
        /// MFI Login Status Flag for MFI User.
        /// </summary>
        private Boolean IsLoginMFISuccessful = false;
        private CancellationToken cancelTokenSrc;

        /// <summary>
        /// Lazily creates the single shared gateway on first access. Every read takes padlock, so
        /// two threads asking at once cannot each build an instance.
        /// </summary>
        public static BSEMandateGateway Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new BSEMandateGateway();
                    }
                    return instance;
                }
            }
        }


        /// <summary>
        /// Stores The Status of the Gateway if it is running or Not
        /// </summary>

        private Boolean bMandateGatewayRunning = false;
        /// <summary>
        /// Order Collection for Order Request From Order Server
        /// </summary>
        public BlockingCollection<byte[]> bcOrders { get; set; }

        /// <summary>
        /// MFD Login Status Flag for MFD User.
        /// </summary>
        private Boolean IsLoginMFDSuccessful;

        /// <summary>
        /// Mirrors IsLoginMFDSuccessful: LoginUser sets both true together on an MFD login reply
        /// whose code is 100, and false together otherwise.
        /// </summary>
        private Boolean IsMFD = false;
        /// <summary>
        /// Counter behind GenerateUniqueRefNo. It only ever grows, once per call, and nothing shown
        /// resets it.
        /// </summary>
        private int intUniqueRefNo = 0;
        /// <summary>
        /// Backing field for Instance. It is null until the first read of Instance.
        /// </summary>
        private static BSEMandateGateway instance = null;
        /// <summary>
        /// Lock object for Instance. It is static so that every caller contends on the same object
        /// before an instance exists.
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// Held by UpdateMFDPGStatusOnline, UpdateMandateStatusOnline and
        /// UpdateMFOrderStatusOnline, so only one of their polling passes runs at a time on this
        /// instance.
        /// </summary>
        private object objLock = new Object();

        MandateDetails objMandateDetails;
        /// <summary>
        /// Queue of mandates waiting to be sent. ProcessRequest and GetAndLoadParkMandates add to
        /// it, and ProcessMandate is its only consumer.
        /// </summary>
        public BlockingCollection<MandateDetails> bcMandateDetails;

        private Boolean bContinue = true; //Thread Control boolean

        /// <summary>
        /// Fixed display name returned by GatewayName.
        /// </summary>
        private string strGatewayName = "BSE Mandate Gateway";

        #endregion

        /// <summary>
        /// Intitalize All The Variable Required For Setting Up Gateway Ready for Login 
        /// </summary>
        public void Initialize()
        {
            // Both queues are created here, so Initialize must run before StartGateway,
            // ProcessRequest, ProcessMandate or any method that adds to a queue.
            bcOrders = new BlockingCollection<byte[]>();
            bcMandateDetails = new BlockingCollection<MandateDetails>();
            // Also creates bseMandateService. When the procedure returns no row, the client stays
            // null, the login in StartGateway throws and is logged, and no worker task is started.
            SetLoginCrediantial();
            cancelTokenSrc = default(CancellationToken);
        }

        /// <summary>
        ///Starts The Gateway and Create Thread for Order Gateway and CTCL File Processing.
        /// </summary>
        public void StartGateway()
        {
            // Logs in both accounts. A failure on one leaves its flag false but does not stop the
            // gateway if the other login succeeded.
            LoginUser();
            //Task Factory For Processing Order Request
            if (IsLoginMFISuccessful || IsLoginMFDSuccessful)
            {
                // Each worker blocks on its own queue's consuming enumerable and runs until
                // StopGateway calls CompleteAdding and the queue is empty.
                Task.Factory.StartNew(() => ProcessRequest());
                Task.Factory.StartNew(() => ProcessMandate());
                // Set only after both tasks are launched, so IsGatewayRunning stays false when
                // both logins fail.
                bMandateGatewayRunning = true;
            }
        }

        /// <summary>
        ///Stops The Gateway and Reset Collection if Any Contains on it.
        /// </summary>
        public void StopGateway()
        {
            // Marks the gateway as stopped. The workers end because of CompleteAdding below, not
            // because of these flags.
            bContinue = false;
            bMandateGatewayRunning = false;

            // After CompleteAdding, the consuming loops finish once the items already queued are
            // processed, and any later TryAdd on that queue throws InvalidOperationException.
            bcMandateDetails.CompleteAdding();

            bcOrders.CompleteAdding();
        }

        /// <summary>
        /// Set Exchange login crediantial
        /// </summary>
        private void SetLoginCrediantial()
        {
            //Retrieving Login Details From Database.
            DataSet dsExchLoginDetails = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true).ExecuteDataSet("stp_MFGetExchangeMandateDetails", "3");
            // Only the first row is read. When no row comes back, every credential field keeps its
            // earlier value and the service client is not replaced.
            if (dsExchLoginDetails != null && dsExchLoginDetails.Tables.Count > 0 && dsExchLoginDetails.Tables[0].Rows.Count > 0)
            {
                //Setting of Login Credential in Class Object from Database.
                strUserId = Convert.ToString(dsExchLoginDetails.Tables[0].Rows[0]["sUserId"]);
                strMemberId = Convert.ToString(dsExchLoginDetails.Tables[0].Rows[0]["sMemberId"]);
                strPassword = Convert.ToString(dsExchLoginDetails.Tables[0].Rows[0]["sPassword"]);
                // Decryption runs only for a non-empty stored value, so a blank password stays an
                // empty string. The MFD password below is handled the same way.
                if (strPassword != "")
                {
                    strPassword = GenericMethods.DecryptPassword(strPassword);
                }

                //MFD Login Credentials..
                strMFDUserId = Convert.ToString(dsExchLoginDetails.Tables[0].Rows[0]["sMFDUserId"]);
                strMFDMemberId = Convert.ToString(dsExchLoginDetails.Tables[0].Rows[0]["sMFDMemberId"]);
                strMFDPassword = Convert.ToString(dsExchLoginDetails.Tables[0].Rows[0]["sMFDPassword"]);
                if (strMFDPassword != "")
                {
                    strMFDPassword = GenericMethods.DecryptPassword(strMFDPassword);
                }

                // The endpoint address comes from configuration, while the keep-alive time on the
                // next lines comes from the row and replaces the 300-second default. Every later
                // session-age check compares against that value.
                strServiceUrl = MFConfigManager.MF_BSE_MANDATE_SERVICE_URL;
                //Login Interval
                intLoginSessionIntervalInSec = Convert.ToInt32(dsExchLoginDetails.Tables[0].Rows[0]["nUserKeepAliveTime"]);

                //Assigning of Web service URL.
                bseMandateService = new global::MutualFundBL.BSEMFMandate.StarMFWebServiceClient();
                // A fresh client is built on each call, so every method that reloads credentials
                // also swaps the client that later web-service calls use.
                bseMandateService.Endpoint.Address = new EndpointAddress(strServiceUrl);
            }
        }

        /// <summary>
        /// LOGON THE BSE WEBSERVICE
        /// </summary>
        public void LoginUser()
        {
            // Both accounts are logged in on every call, whatever session has expired. Any
            // exception, such as a null client or a reply of 100 with no '|' part, jumps to the
            // catch, so the MFD login is then skipped for that call.
            try
            {
                //Login on Exchanges Webservice.
                string strPasskey = bseMandateService.getPassword(strUserId, strMemberId, strPassword, strPassKey);
                // The reply is split on '|'. A first field of "100" counts as success, and the
                // second field is kept as the session password that later MFAPI calls send.
                if (strPasskey.Split('|')[0].Equals("100"))
                {
                    dtLastLoginTime = DateTime.Now;
                    IsLoginMFISuccessful = true;
                    strMFIEncryptedPassword = strPasskey.Split('|')[1];
                }
                else
                {
                    IsLoginMFISuccessful = false;
                    strMFIEncryptedPassword = "";
                    ErrorLog.WriteLog("BSEMandateGateway", "LoginUser", "BSE Mandate MFI Service Login Failed");
                }
                // The MFD login reuses the same passkey field as the MFI login but sends the MFD
                // user, member and password.
                string strMFDPasskey = bseMandateService.getPassword(strMFDUserId, strMFDMemberId, strMFDPassword, strPassKey);
                if (strMFDPasskey.Split('|')[0].Equals("100"))
                {
                    IsMFD = true;
                    dtLastLoginTimeMFD = DateTime.Now;
                    IsLoginMFDSuccessful = true;
                    strMFDEncryptedPassword = strMFDPasskey.Split('|')[1];
                }
                else
                {
                    IsMFD = false;
                    IsLoginMFDSuccessful = false;
                    strMFDEncryptedPassword = "";
                    ErrorLog.WriteLog("BSEMandateGateway", "LoginUser", "BSE Mandate MFD Service Login Failed");
                }

                // When order logging is on, passwords and the session password in the reply are
                // masked. If a password is empty, an empty string is logged.
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    string strPMFI = string.Empty;
                    string strPMFD = string.Empty;
                    if (!String.IsNullOrEmpty(strPassword))
                    {
                        strPMFI = GenericMethods.EncryptPassword(strPassword);
                    }
                    if (!String.IsNullOrEmpty(strMFDPassword))
                    {
                        strPMFD = GenericMethods.EncryptPassword(strMFDPassword);
                    }
                    // The password is re-encrypted and then masked whole, because MaskSecret with
                    // the same text and secret turns any non-empty value into "****". The reply is
                    // logged with its session password masked, so "100|abc" becomes "100|****".
                    ErrorLog.WriteLog("BSEMandateGateway", "LoginUser", "\r\nBSE Login Mandate MFI:" + String.Join("|", new string[] { "UserId:" + strUserId, "Password:" + MaskSecret(strPMFI, strPMFI), "LastLoginTime:" + Convert.ToString(dtLastLoginTime) }) + "\r\nBSE Mandate MFI Response:" + MaskSecret(strPasskey, strMFIEncryptedPassword));
                    ErrorLog.WriteLog("BSEMandateGateway", "LoginUser", "\r\nBSE Login Mandate MFD:" + String.Join("|", new string[] { "UserId:" + strMFDUserId, "Password:" + MaskSecret(strPMFD, strPMFD), "LastLoginTime:" + Convert.ToString(dtLastLoginTimeMFD) }) + "\r\nBSE Mandate MFD Response:" + MaskSecret(strMFDPasskey, strMFDEncryptedPassword));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEMandateGateway.cs", "LoginUser", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        /// <summary>
        /// Generate Unique Reference No for Each Order.
        /// </summary>
        private string GenerateUniqueRefNo()
        {
            // The counter grows before it is formatted, so the first reference ends in 00001.
            intUniqueRefNo = intUniqueRefNo + 1;
            // The result has 14 timestamp digits (two-digit year through hundredths of a second)
            // followed by the counter padded to five digits; counter 7 adds "00007", for 19
            // characters in all. Counters above 99999 add more digits.
            return DateTime.Now.ToString("yyMMddHHmmssff") + intUniqueRefNo.ToString("D5");
        }

        /// <summary>
        /// Builds an exchange request for one mandate and calls the action that matches its mode.
        /// Any exception from building or sending is logged here, so the caller's loop continues.
        /// </summary>
        private void PlaceMandate(MandateDetails objMandateDetails, BSEOrderParams objParams)
        {
            try
            {
                IExchangeOrder order = null;
                order = new BSEMandateRequest(bseMandateService, objMandateDetails, objParams);

                // The mode is stored as a string, so it is compared with the enum's integer value
                // turned into text, for example "1" if New were 1.
                if (objMandateDetails.MandateMode == ((Int32)MandateMode.New).ToString())
                {
                    // A new mandate is sent only while its status is PENDING; any other status is
                    // logged and the mandate is dropped.
                    if (objMandateDetails.MandateStatus == "PENDING")
                    {
                        order.NewMandate();
                    }
                    else
                    {
                        ErrorLog.WriteLog("BSEMandateGateway.cs", "PlaceOrder - New", "" + objMandateDetails.MandateSeqNo + " : Invalid order status for new order " + objMandateDetails.MandateStatus);
                    }
                }
                else if (objMandateDetails.MandateMode == ((Int32)MandateMode.Modify).ToString())
                {
                    // Modify has no status check. Parked mandates from GetAndLoadParkMandates
                    // always arrive in this mode.
                    order.ModifyMandate();
                }
                else if (objMandateDetails.MandateMode == ((Int32)MandateMode.Cancel).ToString())
                {
                    // A cancel is sent only for a mandate whose status is ACCEPTED. Modes other
                    // than new, modify and cancel fall through with no action and no log entry.
                    if (objMandateDetails.MandateStatus == "ACCEPTED")
                    {
                        order.CancelMandate();
                    }
                    else
                    {
                        ErrorLog.WriteLog("BSEMandateGateway.cs", "PlaceOrder - Cancel", "" + objMandateDetails.MandateSeqNo + " : Invalid order status for Cancel order " + objMandateDetails.MandateStatus);
                    }

                }

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEMandateGateway.cs", "PlaceOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }


        /// <summary>
        /// Consumer loop for bcMandateDetails. It blocks when the queue is empty and returns after
        /// StopGateway completes the queue and the remaining items are drained.
        /// </summary>
        public void ProcessMandate()
        {
            try
            {
                foreach (MandateDetails objMandateDetails in bcMandateDetails.GetConsumingEnumerable())
                {
                    // The per-item try keeps one failing mandate from ending the loop. The outer
                    // catch is reached only if the enumeration itself fails, and that ends this
                    // consumer.
                    try
                    {
                        // Before each mandate, a session is renewed when its login failed or is
                        // older than the keep-alive time; with 300 seconds, a login 301 seconds
                        // ago is renewed and one 299 seconds ago is not. Each check calls
                        // LoginUser, which logs in both accounts.
                        BSEOrderParams bseOrderParams = new BSEOrderParams();

                        //Login Exchange web Intervaly
                        if (!IsLoginMFISuccessful || (IsLoginMFISuccessful && DateTime.Now.Subtract(dtLastLoginTime).TotalSeconds > intLoginSessionIntervalInSec))
                        {
                            LoginUser();
                        }
                        if (!IsLoginMFDSuccessful || (IsLoginMFDSuccessful && DateTime.Now.Subtract(dtLastLoginTimeMFD).TotalSeconds > intLoginSessionIntervalInSec))
                        {
                            LoginUser();
                        }

                        // Both credential sets go into every request, and BSEMandateRequest is
                        // handed the account to use.
                        bseOrderParams.UserId = strUserId;
                        bseOrderParams.MemberId = strMemberId;
                        bseOrderParams.PassKey = strPassKey;
                        bseOrderParams.EncryptedPassword = strMFIEncryptedPassword;

                        bseOrderParams.MFDUserId = strMFDUserId;
                        bseOrderParams.MFDEncryptedPassword = strMFDEncryptedPassword;
                        bseOrderParams.MFDMemberId = strMFDMemberId;

                        // Each mandate gets a new reference from the shared counter.
                        bseOrderParams.UniqueRefNo = GenerateUniqueRefNo();
                        // The mandate's IsMFD flag chooses the account, and it is sent only when
                        // that account's login has succeeded. Otherwise it is logged and dropped,
                        // not requeued.
                        if ((IsLoginMFISuccessful && objMandateDetails.IsMFD == false) || (IsLoginMFDSuccessful && objMandateDetails.IsMFD == true))
                            PlaceMandate(objMandateDetails, bseOrderParams);
                        else
                            ErrorLog.WriteLog("BSEMandateGateway.cs", "ProcessOrders", "BSE Exchange not connected. Web Service Login Failed");
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.WriteLog("BSEMandateGateway.cs", "ProcessOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEMandateGateway.cs", "ProcessOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        /// <summary>
        /// Runs one payment-status polling pass under objLock, so it never overlaps the other two
        /// polling methods.
        /// </summary>
        public void UpdateMFDPGStatusOnline()
        {
            lock (objLock)
            {
                GetAndLoadMFDPGOrders();
            }
        }

        /// <summary>
        /// Reads pending payment-gateway orders, asks the exchange for each one's status, and
        /// collects the status updates into a table that is bulk-saved once after the loop.
        /// </summary>
        private void GetAndLoadMFDPGOrders()
        {
            try
            {
                ErrorLog.WriteLog("GatewayManager", "GetAndLoadMFDPGOrders", " Step 1 ");

                // Runs without parameters and expects the UCC, exchange order number, client
                // account code and manager IP columns used below.
                DataSet dsPGOrder = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true).ExecuteDataSet("stp_MFGetMFDPGOrders");
                String strExchOrderNo = String.Empty;
                String strOrdUcc = String.Empty;
                string strInputParam = string.Empty;
                string strResponse = string.Empty;
                Int32 nOrderStatus = 0;

                TimeSpan span;
                Int32 intLastUpdateTime = 0;
                string clientAccountCode = string.Empty;
                string sManagerIP = string.Empty;

                // The row count is logged whenever a table comes back, even when it is zero.
                if (dsPGOrder != null && dsPGOrder.Tables.Count > 0)
                {
                    ErrorLog.WriteLog("BSEMandateGateway", "GetAndLoadMFDPGOrders", dsPGOrder.Tables[0].Rows.Count + " records found for Update MFD PG status");

                    // The column names match the bulk-copy mappings in
                    // UpdatePGOrderStatusResponseInDB, so renaming one here also needs that
                    // mapping changed.
                    DataTable dtOrderDetailsInXML = new DataTable("Details");

                    dtOrderDetailsInXML.Columns.Add(new DataColumn("nOrderStatus", typeof(Int32)));
                    dtOrderDetailsInXML.Columns.Add(new DataColumn("nExchOrderNo", typeof(String)));
                    dtOrderDetailsInXML.Columns.Add(new DataColumn("sClientAccountCode", typeof(String)));
                    dtOrderDetailsInXML.Columns.Add(new DataColumn("sExchRemarks", typeof(String)));
                    dtOrderDetailsInXML.Columns.Add(new DataColumn("nLastUpdateTime", typeof(Int32)));
                    dtOrderDetailsInXML.Columns.Add(new DataColumn("sManagerIP", typeof(String)));

                    // With zero rows nothing is saved. With rows, the save runs once after the
                    // loop even when no reply qualified, and the save method then skips an empty
                    // table.
                    if (dsPGOrder.Tables[0].Rows.Count > 0)
                    {
                        for (int nRowCount = 0; nRowCount < dsPGOrder.Tables[0].Rows.Count; nRowCount++)
                        {
                            strExchOrderNo = Convert.ToString(dsPGOrder.Tables[0].Rows[nRowCount]["nExchOrderNo"]);
                            strOrdUcc = Convert.ToString(dsPGOrder.Tables[0].Rows[nRowCount]["sBSEUCC"]);
                            clientAccountCode = Convert.ToString(dsPGOrder.Tables[0].Rows[nRowCount]["sClientAccountCode"]);
                            sManagerIP = Convert.ToString(dsPGOrder.Tables[0].Rows[nRowCount]["sManagerIP"]);

                            // The request is the UCC, the order number and a fixed third field
                            // joined by '|', so UCC "C1" and order "123" give "C1|123|" followed
                            // by that constant.
                            strInputParam = String.Join("|", new string[] { strOrdUcc, strExchOrderNo, "BSEMF" });

                            if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                            {
                                ErrorLog.WriteLog("BSEMandateGateway", "GetAndLoadMFDPGOrders", " API Request " + strInputParam);
                            }

                            // May log in again first. An exception from any row's call goes to the
                            // outer catch, so rows collected earlier in this pass are not saved.
                            strResponse = MFDPGOrderStatus(strInputParam);

                            if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                            {
                                ErrorLog.WriteLog("BSEMandateGateway", "GetAndLoadMFDPGOrders", " API Response " + strResponse);
                            }
                            string strRemarks = string.Empty;
                            // The response is expected as "status|remarks". A reply without '|'
                            // gets blank remarks and is skipped below.
                            string[] strParts = (strResponse ?? string.Empty).Split('|');
                            // A null reply becomes "" and fails the "100" check, while
                            // "100|APPROVED" gives the status "100" and the remarks "APPROVED".
                            string strStatus = strParts[0];
                            strRemarks = strParts.Length > 1 ? strParts[1].Trim() : string.Empty;

                            // A row is added only for a "100" reply with non-blank remarks; every
                            // other reply leaves that order for a later pass.
                            if (strStatus.Equals("100") && !string.IsNullOrWhiteSpace(strRemarks))
                            {
                                DataRow drOrderStatus;

                                drOrderStatus = dtOrderDetailsInXML.NewRow();

                                // The update time is stored as whole seconds elapsed since the
                                // fixed base date in the code; the cast to long drops the
                                // fraction, so 1000.9 seconds becomes 1000.
                                span = DateTime.Now.Subtract(new DateTime(1980, 1, 1));

                                intLastUpdateTime = Convert.ToInt32((long)span.TotalSeconds);
                                // APPROVED is tested before REJECTED, so any remark containing
                                // APPROVED maps to Executed even if it also contains REJECTED.
                                // "REJECTED BY BANK" maps to Rejected, and anything without either
                                // word, such as "PENDING", maps to Pending.
                                nOrderStatus = ((strRemarks == "APPROVED") ? (Int32)OrderStatus.Executed : strRemarks.Contains("APPROVED") ? (Int32)OrderStatus.Executed : (strRemarks == "REJECTED") ? (Int32)OrderStatus.Rejected : strRemarks.Contains("REJECTED") ? (Int32)OrderStatus.Rejected : (Int32)OrderStatus.Pending);

                                drOrderStatus["nExchOrderNo"] = strExchOrderNo;
                                drOrderStatus["nOrderStatus"] = nOrderStatus;
                                drOrderStatus["sClientAccountCode"] = clientAccountCode;
                                drOrderStatus["sExchRemarks"] = strRemarks;
                                drOrderStatus["nLastUpdateTime"] = intLastUpdateTime;
                                drOrderStatus["sManagerIP"] = sManagerIP;
                                dtOrderDetailsInXML.Rows.Add(drOrderStatus);
                            }
                        }
                        // One bulk save per pass, after every row has been queried.
                        UpdatePGOrderStatusResponseInDB(dtOrderDetailsInXML);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEMandateGateway.cs", "GetAndLoadOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        /// <summary>
        /// Process Order in Order Collection.
        /// </summary>
        public void ProcessOrders()
        {

        }

        public void PlacePostCutoffParkOrders(string strManagerIP)
        {
        }

        /// <summary>
        /// Property to return if the Gateway is Running or not
        /// </summary>
        public Boolean IsGatewayRunning
        {
            get
            {
                // True only between a StartGateway that launched the workers and a StopGateway.
                return bMandateGatewayRunning;
            }
        }

        /// <summary>
        /// Function For Adding Order into Collection.
        /// </summary>
        /// <param name="msg">Order Class Object To Collection.</param>
        private void AddMandateToCollection(MandateDetails msg)
        {
            // The queue is unbounded, so TryAdd does not wait; after StopGateway it throws
            // InvalidOperationException, which the caller's catch logs.
            bcMandateDetails.TryAdd(msg);
        }

        /// <summary>
        /// Property for Gateway name with 
        /// </summary>
        public string GatewayName
        {
            get
            {
                // Always the fixed name set in the field.
                return strGatewayName;
            }
        }


        /// <summary>
        /// Runs one parked-mandate pass under objLock, so it never overlaps the other polling
        /// methods.
        /// </summary>
        public void UpdateMandateStatusOnline()
        {
            lock (objLock)
            {
                // The lock covers only loading and queueing; the mandates are sent later on the
                // ProcessMandate task.
                GetAndLoadParkMandates();
            }
        }

        private void GetAndLoadParkMandates()
        {
            try
            {
                DataSet dsOrders;

                dsOrders = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true).ExecuteDataSet("stp_MFGetParkedMandate");

                if (dsOrders != null && dsOrders.Tables.Count > 0)
                {
                    // The count is logged even when it is zero.
                    ErrorLog.WriteLog("BSEMandateGateway", "GetAndLoadParkMandates", dsOrders.Tables[0].Rows.Count + " records found for Park Mandate");

                    if (dsOrders.Tables[0].Rows.Count > 0)
                    {
                        for (int nRowCount = 0; nRowCount < dsOrders.Tables[0].Rows.Count; nRowCount++)
                        {
                            // Each mandate is reloaded from the database by its nId through the
                            // MandateDetails constructor.
                            MandateDetails objMandate = new MandateDetails(Convert.ToString(dsOrders.Tables[0].Rows[nRowCount]["nId"]), GenericConfigManager.MF_CONN_STRING);
                            // Whatever mode was stored is replaced with Modify, so PlaceMandate
                            // resends every parked mandate as a modification without a status
                            // check.
                            objMandate.MandateMode = ((Int32)MandateMode.Modify).ToString();

                            AddMandateToCollection(objMandate);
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
        /// Sends a payment-gateway request over MFAPI with request type "03" on the MFD account and
        /// returns the raw reply. An empty or null request returns "" without a call.
        /// </summary>
        public string MFDPGRequestURL(string strPaymentGatewayReq)
        {
            string strReqType = "03";
            string strResponse = string.Empty;

            //Login Exchange web Intervaly
            if (!IsLoginMFDSuccessful || (IsLoginMFDSuccessful && DateTime.Now.Subtract(dtLastLoginTimeMFD).TotalSeconds > intLoginSessionIntervalInSec))
            {
                // Credentials are reloaded only when the MFD user or password is blank, then both
                // accounts are logged in again.
                if (string.IsNullOrWhiteSpace(strMFDUserId) || string.IsNullOrWhiteSpace(strMFDPassword))
                {
                    SetLoginCrediantial();
                }
                LoginUser();
            }
            if (!string.IsNullOrEmpty(strPaymentGatewayReq))
            {
                // The MFD session password from the last login is sent. It is "" if that login
                // failed, and the call is still made.
                strResponse = bseMandateService.MFAPI(strReqType, strMFDUserId, strMFDEncryptedPassword, strPaymentGatewayReq);
            }
            return strResponse;
        }

        /// <summary>
        /// Same flow as MFDPGRequestURL but with request type "11"; GetAndLoadMFDPGOrders uses it
        /// once per order and expects a "status|remarks" reply.
        /// </summary>
        public string MFDPGOrderStatus(string strPaymentOrderReq)
        {
            string strReqType = "11";
            string strResponse = string.Empty;

            //Login Exchange web Intervaly
            if (!IsLoginMFDSuccessful || (IsLoginMFDSuccessful && DateTime.Now.Subtract(dtLastLoginTimeMFD).TotalSeconds > intLoginSessionIntervalInSec))
            {
                // Reloads credentials only when the MFD user or password is blank, then renews
                // both sessions.
                if (string.IsNullOrWhiteSpace(strMFDUserId) || string.IsNullOrWhiteSpace(strMFDPassword))
                {
                    SetLoginCrediantial();
                }
                LoginUser();
            }
            if (!string.IsNullOrEmpty(strPaymentOrderReq))
            {
                // Exceptions are not caught here and reach the caller.
                strResponse = bseMandateService.MFAPI(strReqType, strMFDUserId, strMFDEncryptedPassword, strPaymentOrderReq);
            }
            return strResponse;
        }

        /// <summary>
        /// 01 - MFODR ~ MF Orders flag ~ Create/modify/cancel MF Order
        /// </summary>
        /// <param name="strSystematicOrdReq"></param>
        /// <param name="MFMode"> MFI or MFD</param>
        /// <returns></returns>
        public string BSESystematicOrderRequest(string strSystematicOrdReq, string MFMode, string sFlag)
        {
            // Sends a systematic order through MFAPI with the caller's flag as the request type,
            // on the account named by MFMode, and returns the raw reply.
            string strResponse = string.Empty;
            try
            {
                // Only "MFI" and "MFD" are recognised. Any other value skips login and the call,
                // and "" is returned after the optional log line.
                if (MFMode == "MFI")
                {
                    // The MFI session is renewed when its login failed or is older than the
                    // keep-alive time, after reloading credentials if the MFI user or password is
                    // blank.
                    if (!IsLoginMFISuccessful || (IsLoginMFISuccessful && DateTime.Now.Subtract(dtLastLoginTime).TotalSeconds > intLoginSessionIntervalInSec))
                    {
                        if (string.IsNullOrWhiteSpace(strUserId) || string.IsNullOrWhiteSpace(strPassword))
                        {
                            SetLoginCrediantial();
                        }
                        LoginUser();
                    }
                }
                if (MFMode == "MFD")
                {
                    if (!IsLoginMFDSuccessful || (IsLoginMFDSuccessful && DateTime.Now.Subtract(dtLastLoginTimeMFD).TotalSeconds > intLoginSessionIntervalInSec))
                    {
                        if (string.IsNullOrWhiteSpace(strMFDUserId) || string.IsNullOrWhiteSpace(strMFDPassword))
                        {
                            SetLoginCrediantial();
                        }
                        LoginUser();
                    }
                }

                // The request is sent only when it is non-empty and the chosen account is logged
                // in; otherwise the reply stays "".
                if (!string.IsNullOrEmpty(strSystematicOrdReq))
                {
                    if (MFMode == "MFI" && IsLoginMFISuccessful)
                    {
                        strResponse = bseMandateService.MFAPI(sFlag, strUserId, strMFIEncryptedPassword, strSystematicOrdReq);
                    }
                    else if (MFMode == "MFD" && IsLoginMFDSuccessful)
                    {
                        strResponse = bseMandateService.MFAPI(sFlag, strMFDUserId, strMFDEncryptedPassword, strSystematicOrdReq);
                    }
                }
                // The request and reply are logged as is, without masking.
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEMandateGateway", "BSESystematicOrderRequest", "\r\nBSE Order Request:" + strSystematicOrdReq + "\r\nBSE Order Response:" + strResponse);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEMandateGateway", "BSESystematicOrderRequest", ex.ToString());
                // On any exception the caller gets a fixed reply in the same "code|message" form,
                // with 101 in place of 100, so it is read as a rejection.
                strResponse = "101|Order Rejected due to BSE Gateway Timeout, Kindly Place Order Again.";
            }
            return strResponse;
        }


        /// <summary>
        /// Producer for bcMandateDetails. It blocks on bcOrders and converts each byte message into
        /// a MandateDetails until StopGateway completes bcOrders.
        /// </summary>
        public void ProcessRequest()
        {
            GenericResponse genericResponse = new GenericResponse();
            MandateDetails objMandateDetails;
            foreach (Byte[] byteOrd in bcOrders.GetConsumingEnumerable())
            {
                try
                {
                    // A parse exception is logged and only that message is dropped; the loop
                    // continues with the next one.
                    MFCommonMethods.ParseMandateData(byteOrd, out objMandateDetails);

                    // Once bcMandateDetails is completed, TryAdd throws and the catch logs it.
                    bcMandateDetails.TryAdd(objMandateDetails);
                }
                catch (Exception ex)
                {
                    ErrorLog.WriteLog("BSEMandateGateway.cs", "ProcessOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                }
            }
        }

        /// <summary>
        /// Saves status rows by bulk-copying them into a staging table, then runs a stored
        /// procedure with no parameters, which is left to apply them, and passes the rows it
        /// returns on for response handling.
        /// </summary>
        protected void UpdatePGOrderStatusResponseInDB(DataTable dtOrderStatus)
        {
            try
            {
                Microsoft.Practices.EnterpriseLibrary.Data.Database dbCn = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);

                // An empty table causes no database work at all.
                if (dtOrderStatus.Rows.Count > 0)
                {
                    // The mappings pair columns by name, so the table's column order does not
                    // matter. A timeout of 0 means no time limit, and rows are sent in batches of
                    // 5000.
                    SqlBulkCopy bulkCopy = new SqlBulkCopy(GenericConfigManager.MF_CONN_STRING)
                    {
                        DestinationTableName = "dbo.tbl_MFBulkOrderStatus",
                        ColumnMappings =
                        {
                           new SqlBulkCopyColumnMapping("nExchOrderNo","nExchOrderNo"),
                           new SqlBulkCopyColumnMapping("nOrderStatus","nOrderStatus"),
                           new SqlBulkCopyColumnMapping("sExchRemarks","sExchRemarks"),
                           new SqlBulkCopyColumnMapping("nLastUpdateTime","nLastUpdateTime"),
                           new SqlBulkCopyColumnMapping("sManagerIP","sManagerIP"),
                           new SqlBulkCopyColumnMapping("sClientAccountCode","sClientAccountCode")
                        },
                        BulkCopyTimeout = 0,
                        BatchSize = 5000
                    };
                    bulkCopy.WriteToServer(dtOrderStatus);
                    bulkCopy.Close();
                    DataSet dsOrdPlacementParam = null;

                    // Runs only after the bulk copy has finished and closed, so the procedure can
                    // read every staged row.
                    dsOrdPlacementParam = dbCn.ExecuteDataSet("stp_MFUpdatePGOrderStatusResponse");


                    // If the procedure returns no table, Tables[0] throws and the catch logs it.
                    if (dsOrdPlacementParam.Tables[0].Rows.Count > 0)
                    {
                        MFCommonMethods.MFDOrderStatusResponse(dsOrdPlacementParam.Tables[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEMandateGateway.cs", "UpdatePGOrderStatusResponseInDB", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        /// <summary>
        /// Registers an AMC STP order with the exchange.
        /// </summary>
        /// <param name="strSystematicOrdReq"></param>
        /// <returns></returns>
        public string BSEAMCSTPOrderRequest(AMCSTPOrderParamJSON strSystematicOrdReq)
        {
            // Posts an STP registration as JSON to a REST path on the mandate service's host and
            // returns the raw body, or "" on a non-OK status or an exception.
            string strResponse = string.Empty;
            string jsonRequest = string.Empty;
            ErrorLog.WriteLog("BSEMandateGateway.cs", "BSEAMCSTPOrderRequest", "inside BSEAMCSTPOrderRequest");
            try
            {
                // Credentials are reloaded from the database on each call, which also rebuilds the
                // shared service client.
                SetLoginCrediantial();
                // The MFD login, member code and plain password are written into the caller's
                // object before it is serialised, so the caller sees these values afterwards.
                strSystematicOrdReq.LoginId = strMFDUserId;
                strSystematicOrdReq.MemberCode = strMFDMemberId;
                strSystematicOrdReq.Password = strMFDPassword;
                jsonRequest = Newtonsoft.Json.JsonConvert.SerializeObject(strSystematicOrdReq);
                Uri myUri = new Uri(MFConfigManager.MF_BSE_MANDATE_SERVICE_URL);
                // Only the scheme, host and port of the configured service URL are kept, and the
                // fixed API path is appended.
                string baseURL = myUri.GetLeftPart(UriPartial.Authority);
                string strURL = baseURL + "/starmfapi/api/stp/stpregistration";
                ErrorLog.WriteLog("BSEMandateGateway", "BSEAMCSTPOrderRequest", "URL : " + strURL);
                System.Net.HttpWebRequest httpWReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);
                httpWReq.ContentType = "application/json";
                httpWReq.Method = "POST";
                httpWReq.PreAuthenticate = true;
                ErrorLog.WriteLog("BSEMandateGateway", "BSEAMCSTPOrderRequest", "MF_TENANT_API_KEY : " + (String.IsNullOrEmpty(MFConfigManager.MF_TENANT_API_KEY) ? "not configured" : "****"));
                // The configured tenant key goes into the APIKEY header, and the log line above
                // shows only whether it is set.
                httpWReq.Headers.Add("APIKEY", MFConfigManager.MF_TENANT_API_KEY);
                ErrorLog.WriteLog("BSEMandateGateway.cs", "BSEAMCSTPOrderRequest", "Request Json: " + MaskSecret(jsonRequest, strMFDPassword) + "\n");

                // Method was set to POST just above, so the body is always written.
                if (httpWReq.Method == "POST")
                {
                    using (var streamWriter = new System.IO.StreamWriter(httpWReq.GetRequestStream()))
                    {
                        streamWriter.Write(jsonRequest);
                    }
                }
                // HttpWebResponse.GetResponse throws WebException for error statuses, which the
                // catch logs, leaving "".
                System.Net.HttpWebResponse httpWResp = (System.Net.HttpWebResponse)httpWReq.GetResponse();
                // The body is read only for 200; any other success status returns "".
                if (httpWResp.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    using (var streamReader = new System.IO.StreamReader(httpWResp.GetResponseStream()))
                    {
                        strResponse = streamReader.ReadToEnd();
                    }
                }
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEMandateGateway", "BSEAMCSTPOrderRequest", "\r\nBSE Order Request:" + MaskSecret(jsonRequest, strMFDPassword) + "\r\nBSE Order Response TransactionCode :" + strResponse);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEMandateGateway", "BSEAMCSTPOrderRequest", ex.ToString());
            }
            return strResponse;
        }

        /// <summary>
        /// Posts the access-token request as JSON to the WCF service path named by methodName and
        /// returns the raw body, or "" on a non-OK status or an exception.
        /// </summary>
        public string mandateGetAccessTokenRequest(AccessTokenParamJSON accessToken, string methodName)
        {
            string strResponse = string.Empty;
            string jsonRequest = string.Empty;
            ErrorLog.WriteLog("BSEMandateGateway.cs", "mandateGetAccessTokenRequest", "inside mandateGetAccessTokenRequest for " + methodName);
            try
            {
                // Credentials are reloaded from the database on each call, which also rebuilds the
                // shared service client.
                SetLoginCrediantial();
                // The stored MFD password replaces the caller's only when it is non-empty;
                // otherwise the caller's value is sent unchanged.
                if (strMFDPassword != "")
                {
                    accessToken.Password = strMFDPassword;
                }
                jsonRequest = Newtonsoft.Json.JsonConvert.SerializeObject(accessToken);
                Uri myUri = new Uri(MFConfigManager.MF_BSE_MANDATE_SERVICE_URL);
                string baseURL = myUri.GetLeftPart(UriPartial.Authority);
                // The caller's method name is appended to the service path on the configured host,
                // with scheme, host and port kept.
                string strURL = baseURL + "/StarMFWebService/StarMFWebService.svc/" + methodName;
                ErrorLog.WriteLog("BSEMandateGateway.cs", "mandateGetAccessTokenRequest", "URL : " + strURL);
                System.Net.HttpWebRequest httpWReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);
                httpWReq.ContentType = "application/json";
                httpWReq.Method = "POST";
                httpWReq.PreAuthenticate = true;
                // The password actually in the request is used for masking, so it is hidden in the
                // logs whether it came from the caller or the database.
                string strLogSecret = accessToken != null ? accessToken.Password : strMFDPassword;
                ErrorLog.WriteLog("BSEMandateGateway.cs", "mandateGetAccessTokenRequest", "Request Json: " + MaskSecret(jsonRequest, strLogSecret) + "\n");

                if (httpWReq.Method == "POST")
                {
                    using (var streamWriter = new System.IO.StreamWriter(httpWReq.GetRequestStream()))
                    {
                        streamWriter.Write(jsonRequest);
                    }
                }
                // Error statuses make GetResponse throw, and the catch returns "".
                System.Net.HttpWebResponse httpWResp = (System.Net.HttpWebResponse)httpWReq.GetResponse();
                if (httpWResp.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    using (var streamReader = new System.IO.StreamReader(httpWResp.GetResponseStream()))
                    {
                        strResponse = streamReader.ReadToEnd();
                    }
                }
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEMandateGateway.cs", "mandateGetAccessTokenRequest", "\r\nMandate access token request:" + MaskSecret(jsonRequest, strLogSecret) + "\r\nBSE mandate Response  : " + strResponse);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEMandateGateway.cs", "mandateGetAccessTokenRequest", ex.ToString());
            }
            return strResponse;
        }

        /// <summary>
        /// Runs one order-status pass under objLock, so it never overlaps the other polling
        /// methods.
        /// </summary>
        public void UpdateMFOrderStatusOnline()
        {
            lock (objLock)
            {
                BSEMFOrderStatusRequest();
            }
        }

        /// <summary>
        /// Get MF order Status
        /// </summary>
        public void BSEMFOrderStatusRequest()
        {
            string strResponse = string.Empty;
            string jsonRequest = string.Empty;
            try
            {
                // Posts today's order-status query for the MFD account and, when the reply's
                // status is "100" with order details, sends them as XML to a stored procedure.
                // Credentials are reloaded first.
                SetLoginCrediantial();

                MFOrderStatusRequestJSON objOrderStat = new MFOrderStatusRequestJSON();

                objOrderStat.MemberCode = strMFDMemberId;
                objOrderStat.UserId = strMFDUserId;
                objOrderStat.Password = strMFDPassword;
                // The same day is used as both start and end, in day/month/year form with
                // invariant digits, so the query covers today only.
                objOrderStat.FromDate = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                objOrderStat.ToDate = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                // Every filter is "ALL", so no type, status or settlement filter is applied.
                objOrderStat.TransType = "ALL";
                objOrderStat.OrderType = "ALL";
                objOrderStat.SubOrderType = "ALL";
                objOrderStat.OrderStatus = "ALL";
                objOrderStat.SettType = "ALL";

                jsonRequest = Newtonsoft.Json.JsonConvert.SerializeObject(objOrderStat);

                Uri myUri = new Uri(MFConfigManager.MF_BSE_MANDATE_SERVICE_URL);
                string baseURL = myUri.GetLeftPart(UriPartial.Authority);
                string strURL = baseURL + "/StarMFWebService/StarMFWebService.svc/OrderStatus";
                // The handler is removed before being added, so repeated calls keep one
                // registration instead of piling up copies.
                System.Net.ServicePointManager.ServerCertificateValidationCallback -= new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                System.Net.ServicePointManager.ServerCertificateValidationCallback += new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                // These ServicePointManager settings are process-wide and affect every later
                // HttpWebRequest in the process, not just this call.
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                System.Net.ServicePointManager.DefaultConnectionLimit = 9999;
                System.Net.HttpWebRequest httpWReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);
                httpWReq.ContentType = "application/json";
                httpWReq.Method = "POST";
                httpWReq.PreAuthenticate = true;
                ErrorLog.WriteLog("BSEMandateGateway.cs", "BSEMFOrderStatusRequest", "Request URL : " + strURL);
                ErrorLog.WriteLog("BSEMandateGateway.cs", "BSEMFOrderStatusRequest", "Request Json: " + MaskSecret(jsonRequest, strMFDPassword) + "\n");

                if (httpWReq.Method == "POST")
                {
                    using (var streamWriter = new System.IO.StreamWriter(httpWReq.GetRequestStream()))
                    {
                        streamWriter.Write(jsonRequest);
                    }
                }
                System.Net.HttpWebResponse httpWResp = (System.Net.HttpWebResponse)httpWReq.GetResponse();
                if (httpWResp.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    using (var streamReader = new System.IO.StreamReader(httpWResp.GetResponseStream()))
                    {
                        strResponse = streamReader.ReadToEnd();
                    }
                }
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEMandateGateway.cs", "BSEMFOrderStatusRequest", "\r\nBSE Order Status Response :" + strResponse);
                }

                // An empty reply skips the update, and an invalid JSON body throws into the catch.
                if (!string.IsNullOrWhiteSpace(strResponse))
                {
                    MFOrderStatusResponseJSON objOrderStatusResp = Newtonsoft.Json.JsonConvert.DeserializeObject<MFOrderStatusResponseJSON>(strResponse);
                    // The status is compared as a string, so numeric and text JSON values both
                    // match "100".
                    if ((objOrderStatusResp != null) && (Convert.ToString(objOrderStatusResp.Status) == "100") && (objOrderStatusResp.OrderDetails != null))
                    {
                        // The order details are turned into XML and passed as the procedure's
                        // single argument.
                        string OrderDetailsResponseXML = MFCommonMethods.CreateMFOrderDetailsRespXML(objOrderStatusResp.OrderDetails);
                        DataSet dsOrders = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true).ExecuteDataSet("stp_UpdateMFTransactionStatus", OrderDetailsResponseXML);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEMandateGateway.cs", "BSEMFOrderStatusRequest", ex.ToString());
            }
        }

        //method for certification
        private static bool ValidateServerCertificate(Object sender,
                System.Security.Cryptography.X509Certificates.X509Certificate cert,
                System.Security.Cryptography.X509Certificates.X509Chain chain,
                System.Net.Security.SslPolicyErrors error)
        {
            // Accepts the server certificate only when no SSL policy error was reported, so any
            // chain or name error fails the connection.
            return error == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Hides a secret value inside a text before it is written to the log.
        /// </summary>
        private static string MaskSecret(string text, string secret)
        {
            // An empty secret would match at every position, so the text is returned unchanged
            // when the secret is empty.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(secret))
            {
                return text;
            }
            // Every occurrence is replaced, so masking "id=u1;pw=s3" with secret "s3" gives
            // "id=u1;pw=****".
            return text.Replace(secret, "****");
        }
    }
}
