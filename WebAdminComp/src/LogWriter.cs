/*
 * Writes error and import-result lines as appended text files in a folder read from configuration.
 * The static constructor resolves that folder once, creates it if needed and ensures a trailing
 * backslash. WriteLog adds a timestamped entry to a per-day file, but only when
 * ConfigParams.LEGACY_LOGGING is set. The WriteLogEndUser overloads always write to a file named
 * by user id, day and a caller-supplied time text. Every method swallows its own exceptions, so
 * logging never raises to the caller.
 */
using System;
using System.IO;
namespace WebAdminComp
{
	/// <summary>
	/// To write text into a File
	/// </summary>
	public static class LogWriter
	{
		#region DATA MEMBERS

		/// <summary>
		/// Stays null if reading the configured path throws in the static constructor; later writes
		/// then fail and are silently ignored.
		/// </summary>
		private static String FolderPath;
        /// <summary>
        /// Each call assigns a new writer to this shared field and closes it before returning.
        /// </summary>
        static StreamWriter sw;

		#endregion

		#region CONSTRUCTOR

		/// <summary>
		/// Static constructor to intialize variables.
		/// return FolderPath- Directory in which files need to be writeen
		/// </summary>
		static LogWriter()
		{
			try
			{                    
                FolderPath = ConfigParams.ERRORLOG_PATH;
                if (!Directory.Exists(FolderPath))
                {
                    Directory.CreateDirectory(FolderPath);


                }
                // The backslash lets the file names below be appended directly to the folder path.
                if (!FolderPath.EndsWith("\\"))
                {
                    FolderPath = FolderPath + "\\";
                }
			}
			catch
			{
			}
		}
		#endregion

		#region METHODS

		static public void WriteLog(string strPageName, string strFunctionName, string strErrorMessage)
		{
			try
			{
                if (ConfigParams.LEGACY_LOGGING)
                {
                    // The file name is the four-digit year plus two-digit month and day, with .txt
                    // added, opened in append mode so each day's entries collect in one file.
                    sw = new StreamWriter(FolderPath + string.Format("{0:0000}", DateTime.Now.Year) + string.Format("{0:00}", DateTime.Now.Month) + string.Format("{0:00}", DateTime.Now.Day) + ".txt", true);
                    sw.WriteLine(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " :   Page Name: " + strPageName + "  MethodName:  " + strFunctionName + "  Error Message: " + strErrorMessage);
                    // A line of 80 asterisks separates entries.
                    sw.WriteLine(new string('*', 80));
                    sw.Close();
                }
				
			}
			catch
			{
				
			}
		}

        static public void WriteLogEndUser(string strTime, string ProcessName, string message, string strUserId)
        {
            try
            {
                // The name is the trimmed user id, then the day digits, then strTime. A null user
                // id or message throws, and the catch swallows it.
                sw = new StreamWriter(FolderPath + strUserId.Trim() + string.Format("{0:0000}", DateTime.Now.Year) + string.Format("{0:00}", DateTime.Now.Month) + string.Format("{0:00}", DateTime.Now.Day) + strTime + ".txt", true);
                sw.WriteLine(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : Process: " + ProcessName + "  Error Message: " + message.ToString());
                sw.WriteLine(new string('*', 80));
                sw.Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Writes the message text unchanged, with no timestamp or process name; callers add their
        /// own prefix.
        /// </summary>
        static public void WriteLogEndUser(string strTime, string message, string strUserId)
        {
            try
            {
                sw = new StreamWriter(FolderPath + strUserId.Trim() + string.Format("{0:0000}", DateTime.Now.Year) + string.Format("{0:00}", DateTime.Now.Month) + string.Format("{0:00}", DateTime.Now.Day) + strTime + ".txt", true);
                sw.WriteLine(message.ToString());
                sw.WriteLine(new string('*', 80));
                sw.Close();
            }
            catch
            {

            }
        }

		#endregion
	}
}
