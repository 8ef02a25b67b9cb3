namespace LORVETRO.GenericBL
{
    /// <summary>Order status (nOrderStatus) of an exchange order; a rejected order is 5, as db/mf_orders.sql keeps it.</summary>
    public enum MFOrderPlacementStatus { ProcAccepted = 1, PGAccepted = 2, ExchAccepted = 3, ExchRejected = 5, PGCutoffAccepted = 10 }
}
