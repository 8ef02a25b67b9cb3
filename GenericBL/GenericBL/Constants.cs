namespace LORVETRO.GenericBL
{
    /// <summary>Mutual fund codes.</summary>
    public class Constants
    {
        public class MutualFund
        {
            /// <summary>nReadWriteMode of a manager served through the Kafka queue (listener mode 2).</summary>
            public const int Trader_FUND_READWRITEMODE_KAFKA = 2;

            /// <summary>Mode of a manager order: new, modification, cancellation.</summary>
            public enum TransactionMode { Physical = 1, OTP = 2, Electronic = 3 }
        }
    }
}
