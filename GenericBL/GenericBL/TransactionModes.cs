namespace LORVETRO.GenericBL
{
    /// <summary>Mode of an order: 1 new, 2 modification, 3 cancellation instruction, 4 systematic installment (RESTTransactionMode.SYS).</summary>
    public enum TransactionModes { FreedomSIP = 1, FreedomModification = 2, FreedomInstructuion = 3, FreedomInstallment = 4 }
}
