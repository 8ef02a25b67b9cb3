using System;
using System.Configuration;
using System.IO;

namespace LORVETRO.GenericBL
{
    /// <summary>
    /// Appends to the error log of the day (yyyyMMdd.txt, API errors to API_yyyyMMdd.txt) in the
    /// folder of the ERRORLOG_PATH setting, and to upload logs (UPLOAD_LOG_PATH\name.txt).
    /// </summary>
    public static class ErrorLog
    {
        static readonly object objLock = new object();

        static string ERRORLOG_PATH => ConfigurationManager.AppSettings[nameof(ERRORLOG_PATH)] ?? "";

        static void Append(string strFolder, string strFileName, string strText)
        {
            try
            {
                lock (objLock)
                {
                    if (strFolder.Length > 0 && !Directory.Exists(strFolder))
                        Directory.CreateDirectory(strFolder);
                    File.AppendAllText(Path.Combine(strFolder, strFileName), strText + Environment.NewLine);
                }
            }
            catch
            {
            }
        }

        static void Write(string strPrefix, string strPageName, string strFunctionName, string strErrorMessage)
        {
            Append(ERRORLOG_PATH, strPrefix + DateTime.Now.ToString("yyyyMMdd") + ".txt", DateTime.Now.ToString("HH:mm:ss") + " :   Page Name: " + strPageName
                + "  MethodName:  " + strFunctionName + "  Error Message: " + strErrorMessage + Environment.NewLine + new string('*', 80));
        }

        public static void WriteLog(string strPageName, string strFunctionName, string strErrorMessage)
        {
            Write("", strPageName, strFunctionName, strErrorMessage);
        }

        /// <summary>Logs the exception's message, or the whole exception with its stack trace when bStackTrace is set.</summary>
        public static void WriteLog(string strPageName, string strFunctionName, bool bStackTrace, Exception ex)
        {
            Write("", strPageName, strFunctionName, bStackTrace ? ex.ToString() : ex.Message);
        }

        public static void WriteAPIErrorLog(string strPageName, string strFunctionName, Exception ex)
        {
            Write("API_", strPageName, strFunctionName, ex.ToString());
        }

        /// <summary>Appends to UPLOAD_LOG_PATH\strLogFileName.txt, the file that callers attach to their mail.</summary>
        public static void WriteUploadFileLog(string strLogFileName, string strText)
        {
            Append(AdminConfigManager.UPLOAD_LOG_PATH ?? "", strLogFileName + ".txt", strText);
        }
    }
}
