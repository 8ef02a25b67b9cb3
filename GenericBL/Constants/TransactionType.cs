namespace LORVETRO.Constants
{
    /// <summary>Transaction codes.</summary>
    public class TransactionType
    {
        /// <summary>Mode of an order, as MFOrderMode.</summary>
        public enum eTransMode { TransModify = 2 }
    }
}
