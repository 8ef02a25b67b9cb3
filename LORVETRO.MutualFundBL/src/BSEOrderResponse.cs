/*
 * Carries an order's outcome back to callers. Setting SuccessFlag also sets IsSuccess, which is
 * true only for the flag "0"; any other value, null included, counts as failure.
 */
namespace LORVETRO.MutualFundBL
{
    internal class BSEOrderResponse
    {
        string strSuccessFlag;

        public string OrderNumber { get; set; }
        public string BSERemarks { get; set; }
        public string SIPRegNo = string.Empty;
        public bool IsSuccess { get; set; }
        public string SuccessFlag
        {
            get
            {
                return strSuccessFlag;
            }
            set
            {
                strSuccessFlag = value;
                IsSuccess = value == "0" ? true : false;
            }
        }
    }
}
