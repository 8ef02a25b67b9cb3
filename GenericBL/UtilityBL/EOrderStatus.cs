namespace LORVETRO.UtilityBL
{
    /// <summary>Order status set by the exports: E (exported) is status 2.</summary>
    public enum EOrderStatus { E = 2 }
}
