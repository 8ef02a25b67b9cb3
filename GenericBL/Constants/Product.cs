/*
 * Product codes as a nested enum; its only member, MF, equals 8.
 */
namespace LORVETRO.Constants
{
    /// <summary>Product codes.</summary>
    public class Product
    {
        public enum eProduct { MF = 8 }
    }
}
