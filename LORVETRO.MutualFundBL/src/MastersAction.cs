namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// First argument of stp_MFGetMastersDetails: 1 lists the AMCs for transfer in (2, the
    /// schemes of an AMC for transfer in, and 3, the plans, are passed as literals).
    /// </summary>
    public enum MastersAction
    {
        TRANSFER_IN_AMC = 1
    }
}
