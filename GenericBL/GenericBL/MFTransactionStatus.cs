namespace LORVETRO.GenericBL
{
    /// <summary>Order status of a paid order: ready for export (status 1).</summary>
    public enum MFTransactionStatus { PaymentSuccessfull = 1, AmountTransferred = 1 }
}
