/*
 * Holds the parsed BSE reply for a mandate. Setting SuccessFlag also sets IsSuccess, which is true
 * only when the flag is exactly "100", so a null or empty flag gives false.
 */
namespace LORVETRO.MutualFundBL
{
    class BSEMandateResponse
    {
        private string strSuccessFlag;
        public string MandateId { get; set; }
        public string BSERemarks { get; set; }
        public bool IsSuccess { get; set; }
        public string MandateRespStatus { get; set; }

        public string SuccessFlag
        {
            get
            {
                return strSuccessFlag;
            }
            set
            {
                strSuccessFlag = value;
                IsSuccess = value == "100" ? true : false;
            }
        }
    }
}
