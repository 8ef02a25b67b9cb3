namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Exchange codes of an order (nExchangeCode). 3 is BSE StarMF; NSE is the code whose orders
    /// take the RTA EUIN and refuse demat allocation, BFSL the one that takes the NSE EUIN.
    /// </summary>
    public enum ExchangeType
    {
        NSE = 1,
        BFSL = 2,
        BSE = 3
    }
}
