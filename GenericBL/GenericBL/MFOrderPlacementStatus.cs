namespace LORVETRO.GenericBL
{
    /// <summary>Order status (nOrderStatus) of an exchange order.</summary>
    public enum MFOrderPlacementStatus { ProcAccepted = 1, PGAccepted = 2, ExchAccepted = 3, ExchRejected = 4, PGCutoffAccepted = 10 }
}
