namespace LORVETRO.GenericBL
{
    /// <summary>Codes of the unit holdings import.</summary>
    public class UHEnum
    {
        /// <summary>How the scheme of a holding is given (DP holdings pass 3: by ISIN).</summary>
        public enum SchemeMode { ISIN = 3 }
    }
}
