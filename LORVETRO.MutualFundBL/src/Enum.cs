namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Codes that order upload checks rows against.
    /// </summary>
    public class Enum
    {
        /// <summary>
        /// BSE refuses depository mode (same rule as ExchangeType.NSE), NSE refuses web mode.
        /// </summary>
        public enum Exchange
        {
            BSE = 1,
            NSE = 2,
            ASE = 3
        }

        /// <summary>
        /// An uploaded order is a new order (TxnType.TMODE_INSERT).
        /// </summary>
        public enum OrderMode
        {
            Online = 1
        }
    }
}
