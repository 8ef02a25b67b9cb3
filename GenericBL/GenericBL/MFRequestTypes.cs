namespace LORVETRO.GenericBL
{
    /// <summary>eBuzz message codes of exported orders.</summary>
    public enum MFRequestTypes { MF_PURCHASEORDER = 2, MF_REDEEMORDER = 8, MF_SIPORDER = 14, MF_SWPORDER = 23, MF_STPORDER = 31, MF_SWITCHORDER = 40 }
}
