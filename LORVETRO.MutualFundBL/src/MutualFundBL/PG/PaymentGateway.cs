/*
 * Base class for vendor payment gateways. The constructor loads the vendor's bank, return and
 * reconciliation URLs and merchant id from the database. SetTransactionDetails copies the
 * transaction and looks up the vendor's code for the chosen bank. ProcessRequest lets a subclass
 * build the outgoing request and then logs it. ProcessResponse lets a subclass parse the bank's
 * reply, logs it and builds an HTML result message. Call SetTransactionDetails before
 * ProcessRequest, so the reference number and mapped bank id exist when the request is logged.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.MutualFundBL;

namespace MutualFundBL.PG
{
    public abstract class PaymentGateway
    {
        public string VendorId { get; set; }
        public string BankURL { get; set; }
        public string ReturnURL { get; set; }
        public string BankReconcilationURL { get; set; }
        public string MerchantId { get; set; }
        public string Currency { get; set; }
        public string VendorRequestPageURL { get; set; }
        /*properties of the request*/
        public double Amount { get; set; }
        public double ServiceCharge { get; set; }

        public string BankAccountNo { get; set; }
        public string BankId { get; set; }
        public string VendorMappedBankId { get; set; }

        public string TransactionRefNo { get; set; }
        public string ProductCode { get; set; }

        public NameValueCollection nvcRequestQueryString { get; set; }

        /*properties of the response*/
        public string BankRefNo { get; set; }
        public string MerchantRefNo { get; set; }
        public string FailureReason { get; set; }
        public string FailureCode { get; set; }
        /// <summary>
        /// CreateResponseMessage treats 1 as success and every other value, including the default
        /// 0, as failure.
        /// </summary>
        public int ResponseCode { get; set; }
        public string ResponseMessage { get; set; }

        /// <summary>
        /// Shared by both flows and never reset. It becomes true only when every step of
        /// ProcessRequest or ProcessResponse finishes without an exception.
        /// </summary>
        public bool isOperationComplete { get; set; }
        public PaymentGateway(string strVendorId)
        {
            VendorId = strVendorId;
            // Defaults to INR. The setter lets it be changed before the request row is written.
            Currency = "INR";
            isOperationComplete = false;
            // Runs during construction, so the URLs and MerchantId are set before any subclass
            // request code uses them. If no row is found, they stay null.
            LoadBankDetails();
        }

        public void ProcessRequest()
        {
            try
            {
                // The subclass builds the request before anything is logged, so a failure here
                // writes no request row. Any exception skips the remaining steps and is logged,
                // not rethrown.
                ProcessBankRequest();
                InsertBankRequestInDB();
                isOperationComplete = true;
            }
            catch (Exception exe)
            {
                ErrorLog.WriteLog("PGTechProcess.cs", "ProcessRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exe);
            }
        }

        public void ProcessResponse(NameValueCollection nvcResponse)
        {
            try
            {
                // The subclass must fill ResponseCode, FailureReason, MerchantRefNo and BankRefNo
                // here, because the insert and the message read them next.
                ProcessBankResponse(nvcResponse);
                InsertBankResponseInDB();
                CreateResponseMessage();
                isOperationComplete = true;
            }
            catch (Exception exe)
            {
                ErrorLog.WriteLog("PGTechProcess.cs", "ProcessResponse", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exe);
            }
        }

        private void LoadBankDetails()
        {
            var objConn = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING);
            // Arguments are passed to the procedure by position. Only the first row of the first
            // table is read.
            var dsResults = objConn.ExecuteDataSet("stp_MFPGGetBankDetails", VendorId);

            if (dsResults != null && dsResults.Tables.Count > 0)
            {
                if (dsResults.Tables[0].Rows.Count > 0)
                {
                    BankURL = dsResults.Tables[0].Rows[0]["sBankURL"].ToString();
                    ReturnURL = dsResults.Tables[0].Rows[0]["sReturnURL"].ToString();
                    BankReconcilationURL = dsResults.Tables[0].Rows[0]["sReconciliationURL"].ToString();
                    MerchantId = dsResults.Tables[0].Rows[0]["sMerchantId"].ToString();
                }
            }
        }

        private void GetMappedBankDetails()
        {
            var objConn = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING);
            // Uses BankId, so it must run after BankId is assigned. If no row comes back,
            // VendorMappedBankId keeps its earlier value.
            var dsResults = objConn.ExecuteDataSet("stp_MFPGGetMappedBank", VendorId, BankId);

            if (dsResults != null && dsResults.Tables.Count > 0)
            {
                if (dsResults.Tables[0].Rows.Count > 0)
                {
                    VendorMappedBankId = dsResults.Tables[0].Rows[0]["sMappedBankId"].ToString();
                }
            }
        }

        private void InsertBankRequestInDB()
        {
            // Request and response rows go to the WEBADMIN connection, while the lookups use the
            // MF connection.
            var objConn = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
            objConn.ExecuteNonQuery("stp_MFPGInsertBankRequest", TransactionRefNo, MerchantId, Currency, VendorId, VendorMappedBankId);
        }

        private void InsertBankResponseInDB()
        {
            var objConn = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
            objConn.ExecuteNonQuery("stp_MFPGInsertBankResponse" , TransactionRefNo , ResponseCode , FailureCode, FailureReason , Amount , MerchantId , MerchantRefNo , BankRefNo);
        }

        private void CreateResponseMessage()
        {
            // Values are HTML-encoded so text from the response appears literally instead of as
            // markup.
            if(ResponseCode == 1)
            {
                ResponseMessage = "<p><b>Transaction Completed Successfully</b></p>" +
                    " <p>Transaction Reference No : <b>" + HttpUtility.HtmlEncode(TransactionRefNo) + "</b></p>";
            }
            else
            {
                ResponseMessage = "<p><b>Transaction Failed</b></p>" +
                    " <p>Transaction Reference No : <b>" + HttpUtility.HtmlEncode(TransactionRefNo) + "</b></p>" +
                    "<p>Failure Reason : <b>" + HttpUtility.HtmlEncode(FailureReason) + "</b></p>" +
                    "<p>Please Contact Administrator</p>";
            }
        }      

        protected abstract void ProcessBankRequest();
        protected abstract void ProcessBankResponse(NameValueCollection nvcResponse);

        public void SetTransactionDetails(TransactionDetails objTransactionDetails)
        {
            BankId = objTransactionDetails.BankId;
            BankAccountNo = objTransactionDetails.BankAccountNo;
            Amount = objTransactionDetails.Amount;
            ServiceCharge = objTransactionDetails.TransactionCharges;
            // The numeric transaction id becomes the reference number used in both log rows and in
            // the result message.
            TransactionRefNo = objTransactionDetails.MFTransactionID.ToString();
            ProductCode = objTransactionDetails.SchemeCode;
            // Placed last because the lookup depends on the BankId assigned above.
            GetMappedBankDetails();
        }
    }
}
