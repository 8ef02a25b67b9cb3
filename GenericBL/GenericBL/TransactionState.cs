namespace LORVETRO.GenericBL
{
    /// <summary>Mode of CancelOrRejectTransaction: 5 rejects.</summary>
    public enum TransactionState { Rejected = 5 }
}
