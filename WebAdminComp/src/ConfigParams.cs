/*
 * Resolves the error-log path from application settings, taking CONST_STR_INETNETLOG and falling
 * back to CONST_STR_LOG when that key is missing or reading it throws. Every read of ERRORLOG_PATH
 * also sets LEGACY_LOGGING to true, so LEGACY_LOGGING reads false until the path has been read
 * once.
 */
using System.Configuration;

namespace WebAdminComp
{
    public static class ConfigParams
    {
        public static string _ERRORLOG_PATH = string.Empty;
        public static bool _LEGACY_LOGGING = false;

        public static string ERRORLOG_PATH
        {
            get
            {
                _LEGACY_LOGGING = true;
                try
                {
                    _ERRORLOG_PATH = ConfigurationManager.AppSettings["CONST_STR_INETNETLOG"] ?? ConfigurationManager.AppSettings["CONST_STR_LOG"];
                }
                catch
                {
                    _ERRORLOG_PATH = ConfigurationManager.AppSettings["CONST_STR_LOG"];
                }
                return _ERRORLOG_PATH;
            }
        }

        public static bool LEGACY_LOGGING
        {
            get
            {
                return _LEGACY_LOGGING;
            }
        }

    }
}
