/*
 * Names the stored procedures as constants. Being const, the values are copied into each calling
 * assembly at build time, so changing a name needs those callers rebuilt.
 */
namespace LORVETRO.GenericBL
{
    /// <summary>Names of the stored procedures of the BSE StarMF gateway.</summary>
    public static class MFSPNames
    {
        public const string STP_GETMFTRANSACTIONDETAILS = "stp_GetMFTransactionDetails";
        public const string STP_MFUPDATEEXCHANGERESPONSE = "stp_MFUpdateExchangeResponse";
        public const string STP_MFUPDATEMANDATECHANNEL = "stp_MFUpdateMandateChannel";
        public const string STP_MFUPDATEMANDATERESPONSE = "stp_MFUpdateMandateResponse";
        public const string STP_MFUPDATEORDERCHANNEL = "stp_MFUpdateOrderChannel";
    }
}
