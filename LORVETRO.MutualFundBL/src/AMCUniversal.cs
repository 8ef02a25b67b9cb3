namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// This class is used to call Universal sp's.
    /// The AMC class is common class for each amc.
    /// </summary>
    public class AMCUniversal : AMC
    {
        /// <summary>
        /// Adds nothing to AMC; all transaction handling comes from the base class.
        /// </summary>
        public AMCUniversal(LORVETRO.MutualFundBL.TransactionDetails objTransactionDetails, string strMFConnectionString)
            : base(objTransactionDetails, strMFConnectionString)
        { 
        }
    }
}
