/*
 * Passes the three-argument WriteLog call straight to ErrorLog.WriteLog, so entries land in the
 * same daily error file in the same format.
 */
namespace LORVETRO.GenericBL
{
    /// <summary>Older entry point of the error log.</summary>
    public class ErrorLogging
    {
        public static class ErrorLogs
        {
            public static void WriteLog(string strPageName, string strFunctionName, string strErrorMessage)
            {
                ErrorLog.WriteLog(strPageName, strFunctionName, strErrorMessage);
            }
        }
    }
}
