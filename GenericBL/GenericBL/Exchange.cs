namespace LORVETRO.GenericBL
{
    /// <summary>Exchange codes.</summary>
    public enum Exchange { AMC = 1, NSE = 2, BSE = 3 }
}
