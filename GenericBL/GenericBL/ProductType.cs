namespace LORVETRO.GenericBL
{
    /// <summary>Product codes.</summary>
    public enum ProductType { MF = 8 }
}
