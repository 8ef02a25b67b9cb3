namespace LORVETRO.GenericBL
{
    /// <summary>Field values of the BSE StarMF order requests.</summary>
    public static class BSEConstants
    {
        public const string STR_EMPTY = "";
        public const string STR_PIPE = "|";
        // DP transaction: physical, CDSL, NSDL.
        public const string STR_P = "P";
        public const string STR_C = "C";
        public const string STR_N = "N";
    }
}
