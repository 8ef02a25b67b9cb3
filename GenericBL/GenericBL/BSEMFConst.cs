namespace LORVETRO.GenericBL
{
    /// <summary>Values of the BSE StarMF order and mandate requests and responses.</summary>
    public static class BSEMFConst
    {
        public const string STR_PIPE = "|";
        public const string STR_NEW = "NEW";
        public const string STR_MOD = "MOD";
        public const string STR_CXL = "CXL";
        public const string STR_Y = "Y";
        public const string STR_N = "N";
        public const string STR_ON = "ON";
        public const string STR_P = "P";
        public const string STR_SIP = "SIP";
        public const string STR_BSE = "BSE";
        public const string STR_MANDATE = "MANDATE";
        /// <summary>Status code of a successful BSE reply.</summary>
        public const string STR_ONE_HUNDRED = "100";

        /// <summary>Order or mandate mode, as MFOrderMode and MandateMode.</summary>
        public enum TRANSTATUS { NEW = 1, MOD = 2, CXL = 3 }
        /// <summary>Response code of a SIP cancel request (6150).</summary>
        public enum SIPORDERPROCESS { CANCELSIP = 6152 }
        /// <summary>Error code of a download-order request (6105).</summary>
        public enum DOWNLOADORDERRULE { ALREADYDOWNLOADED = 6106 }
    }
}
