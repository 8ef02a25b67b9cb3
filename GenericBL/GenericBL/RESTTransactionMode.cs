namespace LORVETRO.GenericBL
{
    /// <summary>Transaction modes of the REST orders (as text via ToString).</summary>
    public static class RESTTransactionMode
    {
        /// <summary>Systematic installment: TransactionModes.FreedomInstallment.</summary>
        public const int SYS = 4;
    }
}
