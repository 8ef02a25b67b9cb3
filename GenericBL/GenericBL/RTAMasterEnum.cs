namespace LORVETRO.GenericBL
{
    /// <summary>Status of an RTA master record.</summary>
    public enum RTAMasterEnum { StatusInActive = 0, StatusActive = 1 }
}
