/*
 * Holds the fields of a request message as settable properties: the message code, error code and
 * length are shorts, the time stamp and UCC mode are ints, and the rest are strings. It has no
 * behaviour, so any layout or validation depends on the code that fills or reads it.
 */
namespace LORVETRO.MutualFundBL
{
    internal class MSMQRequestMessage
    {
        public short Msgcode { get; set; }
        public short ErrorCode { get; set; }
        public int TimeStamp { get; set; }
        public short Msglength { get; set; }
        public string ManagerIP { get; set; }
        public string Reserved { get; set; }
        public string SessionId { get; set; }
        public string ClientAccountCode { get; set; }
        public string EntryTime { get; set; }
        public string LastModifiedTime { get; set; }
        public string ExchOrderNo { get; set; }
        public string ErrorMsg { get; set; }
        public string RequestType { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
        public int TransactionUCCMode { get; set; }
    }
}
