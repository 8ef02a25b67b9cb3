namespace LORVETRO.GenericBL
{
    /// <summary>Codes of the wealth advisor.</summary>
    public class WAEnum
    {
        public enum WAProduct { MutualFunds = 8 }
    }
}
