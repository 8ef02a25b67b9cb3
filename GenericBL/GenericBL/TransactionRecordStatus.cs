namespace LORVETRO.GenericBL
{
    /// <summary>Status of a parked order record.</summary>
    public enum TransactionRecordStatus { Pending = 0 }
}
