namespace LORVETRO.GenericBL
{
    /// <summary>Status of an MFD payment-gateway order.</summary>
    public enum OrderStatus { Pending = 0, Executed = 1, Rejected = 2 }
}
