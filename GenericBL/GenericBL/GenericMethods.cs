using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.GenericBL
{
    /// <summary>Validators, conversions, password encryption and mail helpers shared by the products.</summary>
    public static class GenericMethods
    {
        public enum Exchange { NSE = 2, BSE = 3 }

        /// <summary>PANs that may be used although they do not pass the PAN rules; filled by SetSpecialPANs.</summary>
        public static List<string> AllowedSpecialPANs { get; private set; } = new List<string>();

        static bool Matches(string strValue, string strPattern)
        {
            return !string.IsNullOrEmpty(strValue) && Regex.IsMatch(strValue, strPattern);
        }

        public static bool IsNumeric(string strValue) { return Matches(strValue, @"^[0-9]+$"); }
        public static bool IsAlpha(string strValue) { return Matches(strValue, @"^[a-zA-Z]+$"); }
        public static bool IsAlphaAndNumeric(string strValue) { return Matches(strValue, @"^[a-zA-Z0-9]+$"); }
        public static bool IsNumericWithFwdSlash(string strValue) { return Matches(strValue, @"^[0-9/]+$"); }
        public static bool IsValidBankAccountNo(string strValue) { return Matches(strValue, @"^[a-zA-Z0-9]+$"); }
        /// <summary>11 letters or digits; the caller checks the first four for letters on its own.</summary>
        public static bool IsValidIFSCCode(string strValue) { return Matches(strValue, @"^[a-zA-Z0-9]{11}$"); }

        /// <summary>Letters, digits and the punctuation of branch names (- . , &amp; ( ) /), and spaces when bAllowSpace.</summary>
        public static bool IsAlphaAndNumericForBankBranchName(string strValue, bool bAllowSpace)
        {
            return Matches(strValue, bAllowSpace ? @"^[a-zA-Z0-9 \-.,&()/]+$" : @"^[a-zA-Z0-9\-.,&()/]+$");
        }

        /// <summary>A plain decimal number such as 100, 100.50 or .5; a leading minus only when bAllowNegative.</summary>
        public static bool IsPrice(string strValue, bool bAllowNegative)
        {
            return Matches(strValue, bAllowNegative ? @"^-?([0-9]+\.?[0-9]*|\.[0-9]+)$" : @"^([0-9]+\.?[0-9]*|\.[0-9]+)$");
        }

        /// <summary>True when the value has at most nMaxDigits characters once the decimal point is taken out.</summary>
        public static bool IsMaxDecimalNoWithOutDot(string strValue, int nMaxDigits)
        {
            return strValue.Replace(".", "").Length <= nMaxDigits;
        }

        /// <summary>True when the value has at most nDecimals decimal places.</summary>
        public static bool IsDecimalDigits(decimal decValue, int nDecimals)
        {
            return decimal.Round(decValue, nDecimals) == decValue;
        }

        public static bool IsDecimalDigits(double dblValue, int nDecimals)
        {
            return IsDecimalDigits(Convert.ToDecimal(dblValue), nDecimals);
        }

        static readonly string[] aryDateFormats = { "dd/MM/yyyy", "dd-MM-yyyy", "dd-MMM-yyyy", "dd/MMM/yyyy", "yyyy-MM-dd", "yyyyMMdd", "dd/MM/yyyy HH:mm:ss", "yyyy-MM-dd HH:mm:ss" };

        static DateTime ParseDate(string strDate)
        {
            DateTime dtDate;
            if (DateTime.TryParseExact(strDate.Trim(), aryDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDate))
                return dtDate;
            return DateTime.Parse(strDate, CultureInfo.InvariantCulture);
        }

        /// <summary>Under 18 years old today, by the date of birth given (dd/MM/yyyy or another date form); false when there is none.</summary>
        public static bool IsMinorUser(string strDOB)
        {
            DateTime dtDOB;
            try { dtDOB = ParseDate(strDOB); } catch { return false; }
            return dtDOB.AddYears(18) > DateTime.Today;
        }

        /// <summary>A date such as dd/MM/yyyy as the database form yyyy-MM-dd.</summary>
        public static string ConvertToDBDate(string strDate)
        {
            return ParseDate(strDate).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A date written in strFormat (its DD, MM and YYYY parts in any order, any separator) as an
        /// SQL date, year-month-day joined by chSeparator: ("05/03/2024", '-', "DD/MM/YYYY") gives 2024-03-05.
        /// </summary>
        public static string ConvertToSqlDate(string strDate, char chSeparator, string strFormat)
        {
            string[] aryParts = strDate.Trim().Split('/', '-', '.', ' ');
            string[] aryFormat = strFormat.ToUpper().Split('/', '-', '.', ' ');
            string strDay = "", strMonth = "", strYear = "";
            for (int i = 0; i < aryFormat.Length && i < aryParts.Length; i++)
            {
                if (aryFormat[i].StartsWith("D")) strDay = aryParts[i].PadLeft(2, '0');
                else if (aryFormat[i].StartsWith("M")) strMonth = aryParts[i].PadLeft(2, '0');
                else if (aryFormat[i].StartsWith("Y")) strYear = aryParts[i];
            }
            return strYear + chSeparator + strMonth + chSeparator + strDay;
        }

        /// <summary>Splits a CSV line on the commas outside quotes; quoted fields lose their quotes and "" becomes ".</summary>
        public static string[] SplitCsv(string strValues)
        {
            Regex CSVParser = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
            return Array.ConvertAll<string, string>(CSVParser.Split(strValues), delegate (string s)
            {
                if (s.StartsWith("\"") && s.EndsWith("\"") && s.Length > 1)
                    s = s.Substring(1, s.Length - 2);
                return s.Replace("\"\"", "\"");
            });
        }

        /// <summary>A value as a CSV field: empty for null, quoted (inner quotes doubled) when it holds a comma, quote or line break.</summary>
        public static string GetWriteableValue(object objValue)
        {
            string strValue = objValue == null || objValue == DBNull.Value ? string.Empty : objValue.ToString();
            if (strValue.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                strValue = "\"" + strValue.Replace("\"", "\"\"") + "\"";
            return strValue;
        }

        /// <summary>A comma separated list as the quoted items of an IN (...) filter: A,B gives 'A','B'.</summary>
        public static string FormatStringinInQueryFormat(string strList)
        {
            return "'" + string.Join("','", Array.ConvertAll(strList.Split(','), s => s.Trim().Replace("'", "''"))) + "'";
        }

        /// <summary>Loads AllowedSpecialPANs from the comma separated AllowedSpecialPANs setting.</summary>
        public static void SetSpecialPANs()
        {
            AllowedSpecialPANs = new List<string>(Array.ConvertAll((ConfigurationManager.AppSettings["AllowedSpecialPANs"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => s.Trim()));
        }

        /// <summary>The group id as XPlaza group when XPlaza is active, else empty (no XPlaza group).</summary>
        public static string GetXPlazaGroupId(string strGroupId)
        {
            return ConfigManager.XPLAZA_ACTIVE_STATUS == "ON" ? strGroupId : string.Empty;
        }

        /// <summary>The ODIN managers (sManagerIP, nReadWriteMode ...) from the web admin database.</summary>
        public static DataTable GetODINManagerDetails()
        {
            DataSet dsManagers = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetODINManagerDetails");
            return dsManagers != null && dsManagers.Tables.Count > 0 ? dsManagers.Tables[0] : null;
        }

        static SymmetricAlgorithm PasswordCipher()
        {
            Aes aes = Aes.Create();
            byte[] abyKey = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("LORVETRO.GenericBL.Password"));
            aes.Key = abyKey;
            aes.IV = MD5.Create().ComputeHash(abyKey);
            return aes;
        }

        /// <summary>Encrypts a password (AES, Base64); the same text always gives the same result, so stored and typed passwords compare.</summary>
        public static string EncryptPassword(string strPassword)
        {
            using (SymmetricAlgorithm aes = PasswordCipher())
            {
                byte[] abyText = Encoding.UTF8.GetBytes(strPassword);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(abyText, 0, abyText.Length));
            }
        }

        public static string DecryptPassword(string strEncrypted)
        {
            using (SymmetricAlgorithm aes = PasswordCipher())
            {
                byte[] abyData = Convert.FromBase64String(strEncrypted);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(abyData, 0, abyData.Length));
            }
        }

        /// <summary>The text of GZip-compressed bytes, as stored for contact details.</summary>
        public static string UnCompress(byte[] abyData)
        {
            using (StreamReader srReader = new StreamReader(new MemoryStream(new iNetNetAUTH.ClsXceedZip().UnCompressData(abyData)), Encoding.UTF8))
                return srReader.ReadToEnd();
        }

        /// <summary>The mail template file with #PROCESS#, #TOTAL#, #SUCCESS#, #FAILED# and #DATE# filled in.</summary>
        public static StringBuilder MailBody(string strTemplatePath, int nTotal, int nSuccess, int nFailed, string strProcessName)
        {
            return new StringBuilder(File.ReadAllText(strTemplatePath)).Replace("#PROCESS#", strProcessName).Replace("#TOTAL#", nTotal.ToString())
                .Replace("#SUCCESS#", nSuccess.ToString()).Replace("#FAILED#", nFailed.ToString()).Replace("#DATE#", DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss"));
        }

        /// <summary>
        /// As on .NET Framework (Mono's SmtpClient does not read it), the host's system.net/mailSettings/smtp
        /// deliveryMethod="SpecifiedPickupDirectory" writes the mail as an .eml file into its folder, a
        /// relative folder taken from the current directory.
        /// </summary>
        internal static void UseHostPickupDirectory(SmtpClient objClient)
        {
            SmtpSection objSettings = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
            if (objSettings != null && objSettings.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
            {
                objClient.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                objClient.PickupDirectoryLocation = Path.GetFullPath(objSettings.SpecifiedPickupDirectory.PickupDirectoryLocation);
            }
        }

        /// <summary>
        /// Sends an HTML mail through the host's SMTP settings (system.net/mailSettings, a pickup folder
        /// as UseHostPickupDirectory says); strTo may list several addresses (, or ;). The attachment
        /// is added when its file exists; a \ in its path separates folders here too.
        /// </summary>
        public static void SendMailToUser(string strFrom, string strTo, string strSubject, StringBuilder sbBody, string strAttachment)
        {
            try
            {
                using (MailMessage objMail = new MailMessage())
                using (SmtpClient objSmtp = new SmtpClient())
                {
                    objMail.From = new MailAddress(strFrom);
                    objMail.To.Add(strTo.Replace(';', ','));
                    objMail.Subject = strSubject;
                    objMail.Body = sbBody.ToString();
                    objMail.IsBodyHtml = true;
                    string strFile = (strAttachment ?? "").Replace('\\', Path.DirectorySeparatorChar);
                    if (strFile.Length > 0 && File.Exists(strFile))
                        objMail.Attachments.Add(new Attachment(strFile));
                    UseHostPickupDirectory(objSmtp);
                    objSmtp.Send(objMail);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GenericMethods.cs", "SendMailToUser", ex.ToString());
            }
        }
    }
}
