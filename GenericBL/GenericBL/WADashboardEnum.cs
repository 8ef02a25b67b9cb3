namespace LORVETRO.GenericBL
{
    /// <summary>Codes of the holdings screens.</summary>
    public class WADashboardEnum
    {
        public enum Exchange { AMC = 1, NSE = 2, BSE = 3 }
        public enum EditHoldingsAction { Add = 1, Subtract = 2 }
    }
}
