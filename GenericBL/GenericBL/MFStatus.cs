namespace LORVETRO.GenericBL
{
    /// <summary>Status of a master record.</summary>
    public enum MFStatus { InActive = 0, Active = 1 }
}
