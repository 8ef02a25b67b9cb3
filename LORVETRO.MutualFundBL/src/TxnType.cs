namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Transaction modes as held in TransactionDetails.TransactionMode ("1" new order, "2"
    /// modification, "3" cancellation, "4" SIP installment).
    /// </summary>
    public enum TxnType
    {
        TMODE_INSERT = 1,
        TMODE_MOD = 2,
        TMODE_CANCEL = 3,
        TMODE_INSTALLMENT = 4
    }
}
