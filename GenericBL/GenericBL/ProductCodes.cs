namespace LORVETRO.GenericBL
{
    /// <summary>Product codes.</summary>
    public enum ProductCodes { MutualFund = 8 }
}
