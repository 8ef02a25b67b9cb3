namespace LORVETRO.GenericBL
{
    /// <summary>Message codes of the manager protocol: ack is request + 4, error request + 3, response request + 2.</summary>
    public enum MessageCode : short
    {
        ReqDownloadOrder = 6105,
        ReqOrder = 6110,
        ReqMod = 6120,
        ReqSIPCancel = 6150,
        ErrorSIPCancel = 6153,
        AckSIPCancel = 6154
    }
}
