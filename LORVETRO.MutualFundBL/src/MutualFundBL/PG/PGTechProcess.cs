using System;
using System.Collections.Specialized;

namespace MutualFundBL.PG
{
    /// <summary>
    /// The TECHPROCESS vendor: the request is the query string sent to the vendor's bank URL, the
    /// reply the fields the vendor posts back to ReturnURL.
    /// </summary>
    public class PGTechProcess : PaymentGateway
    {
        public PGTechProcess(string strVendorId) : base(strVendorId)
        {
        }

        protected override void ProcessBankRequest()
        {
            VendorRequestPageURL = BankURL;
            nvcRequestQueryString = new NameValueCollection();
            nvcRequestQueryString.Add("MerchantId", MerchantId);
            nvcRequestQueryString.Add("TransactionRefNo", TransactionRefNo);
            nvcRequestQueryString.Add("Amount", Amount.ToString("0.00"));
            nvcRequestQueryString.Add("ServiceCharge", ServiceCharge.ToString("0.00"));
            nvcRequestQueryString.Add("Currency", Currency);
            nvcRequestQueryString.Add("BankId", VendorMappedBankId);
            nvcRequestQueryString.Add("BankAccountNo", BankAccountNo);
            nvcRequestQueryString.Add("ProductCode", ProductCode);
            nvcRequestQueryString.Add("ReturnURL", ReturnURL);
        }

        /// <summary>
        /// A reply without ResponseCode reads as 0, a failure.
        /// </summary>
        protected override void ProcessBankResponse(NameValueCollection nvcResponse)
        {
            MerchantRefNo = nvcResponse["MerchantRefNo"];
            BankRefNo = nvcResponse["BankRefNo"];
            ResponseCode = Convert.ToInt32(nvcResponse["ResponseCode"]);
            FailureCode = nvcResponse["FailureCode"];
            FailureReason = nvcResponse["FailureReason"];
        }
    }
}
