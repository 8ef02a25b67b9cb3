/*
 * Exposes trading settings as static properties that look up ConfigurationManager.AppSettings
 * through S on every access, keeping no copy of their own. A missing key yields null for each
 * string member.
 */
using System;
using System.Configuration;

namespace LORVETRO.GenericBL
{
    /// <summary>Trading settings: each member reads the appSettings key of its own name.</summary>
    public static class ConfigManager
    {
        static string S(string strKey) { return ConfigurationManager.AppSettings[strKey]; }

        /// <summary>
        /// Convert.ToBoolean accepts True or False in any letter case; a missing key gives false,
        /// and any other text throws FormatException.
        /// </summary>
        public static bool XPLAZA_STATUS => Convert.ToBoolean(S(nameof(XPLAZA_STATUS)));
        public static string XPLAZA_ACTIVE_STATUS => S(nameof(XPLAZA_ACTIVE_STATUS));
        public static string FAILED_ATTEMPTS_COUNT => S(nameof(FAILED_ATTEMPTS_COUNT));
        public static string IFSC => S(nameof(IFSC));
        public static string MSMQ_COMPRESSION_ENABLED => S(nameof(MSMQ_COMPRESSION_ENABLED));
        public static string RESERVE_BLOCK_FROM_ALLOCATION_FUND_SETTINGS_ABSOLUTE => S(nameof(RESERVE_BLOCK_FROM_ALLOCATION_FUND_SETTINGS_ABSOLUTE));
        public static string RESERVE_BLOCK_FROM_ALLOCATION_FUND_SETTINGS_PERCENTAGE => S(nameof(RESERVE_BLOCK_FROM_ALLOCATION_FUND_SETTINGS_PERCENTAGE));
    }
}
