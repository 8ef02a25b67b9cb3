namespace LORVETRO.GenericBL
{
    /// <summary>Separators of the tag=value| request strings.</summary>
    public static class GenericConstants
    {
        public const string EQUAL = "=";
        public const string PIPE = "|";
    }
}
