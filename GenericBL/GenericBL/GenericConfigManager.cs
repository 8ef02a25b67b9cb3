using System;
using System.Configuration;

namespace LORVETRO.GenericBL
{
    /// <summary>Common settings: each member reads the appSettings key of its own name.</summary>
    public static class GenericConfigManager
    {
        static string S(string strKey) { return ConfigurationManager.AppSettings[strKey]; }

        public static bool EXCEPTION_STACKTRACE_STATUS => Convert.ToBoolean(S(nameof(EXCEPTION_STACKTRACE_STATUS)));
        public static bool IsAdminUser => Convert.ToBoolean(S(nameof(IsAdminUser)));
        public static string MF_CONN_STRING => S(nameof(MF_CONN_STRING));
        public static string WEBADMIN_CONN_STRING => S(nameof(WEBADMIN_CONN_STRING));
        public static string PG_CONN_STRING => S(nameof(PG_CONN_STRING));
        public static string SMTP_RESETPASSMAIL_FROM => S(nameof(SMTP_RESETPASSMAIL_FROM));

        /// <summary>Redemption type sent to the manager: the codes ParseTransData reads back (1 all units, 2 units, 3 amount).</summary>
        public enum TransType { AllUnits = 1, Units = 2, Amount = 3 }
        /// <summary>Mode of a manager order: 1 is a new order (MFOrderMode.Purchase).</summary>
        public enum TransactionMode { Physical = 1 }
        /// <summary>BSE UCC mode of a mandate: 1 is MFD.</summary>
        public enum BSE_MFD_OPTION { Independent = 1 }
        /// <summary>Status of an MFD payment-gateway order, as OrderStatus.</summary>
        public enum MFD_ORDER_STATUS { Pending = 0 }
    }
}
