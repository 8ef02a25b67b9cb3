namespace LORVETRO.GenericBL
{
    /// <summary>Auto-allocation level stored for a product.</summary>
    public enum AllocationLevel { AccountLevel = 0 }
}
