/*
 * Manages user passwords and user lookups through stored procedures. ResetPassword stores the
 * encrypted new password first, then, when asked, builds a mail body from a template through
 * MailBody and sends it with the SMTP, Outlook or Lotus Notes sender chosen by intEmailMethod. The
 * other public methods each run one procedure: fetching and decrypting the default password,
 * listing users mapped to an administrator, listing allowed products, and checking whether a
 * client is active. Each call puts a new DataFetcher into the shared df field for its query, and
 * errors are logged and turned into return codes, empty strings, false or null.
 */
using System;
using System.Text;
using GenericDBManipulation;
using System.Data;
using SendEmail;
using WebAdminComp;
using System.Data.SqlClient;

namespace WebAdminComp
{
    public class UserMaintance
    {       
		#region Constants
        /// <summary>
        /// Values for intEmailMethod, matched in both ResetPassword's sender switch and MailBody's
        /// template switch; any other number matches neither.
        /// </summary>
        public const int iSMTP = 1;
        public const int iMAPI = 2;
        public const int iLOTUSNOTE = 3;
        /// <summary>
        /// Type codes passed to stp_GetAllMappedUsers by GetMappedUserList; N is also the fallback
        /// for any unrecognized type.
        /// </summary>
        public const string strALL = "N";
        public const string strRETAIL = "Y";
        public const string strAdmin = "A";
        #endregion

        #region Private Variable
        private string strConn;
        private DataFetcher df;
        /// <summary>
        /// Blank-text token set by MailBody to &amp;nbsp; for the HTML template and to a plain
        /// space for text templates.
        /// </summary>
        private string strblank;
        #endregion

        #region Constructor
        public UserMaintance(string strConnectionString)
        {
            strConn = strConnectionString;
        }
        #endregion
        //Error codes returned : -1 = Error, 0 = Success, -2 = E-mailId blank or invalid, -3 = Error sending mail
        public int ResetPassword(string strClientId, string strNewPassword, string strEnteredBy, 
            string strEmailId, int intEmailMethod, string strHost, string strPort, string strUserName, string strPassword,
            string strEnableSSL, string strDeliMethod_IIS, string strLotusNotesPassword, string strFromAdd, string strResetPwdSubject,
            string strTemplateFolder, out string strErr, string strSendMail)
        {
            strErr = "";
            try
            {
                int intErrNo = 0;
                string strErrMsg = "";
                string strQuery = "";
                df = new DataFetcher(strConn); 
                // The password is encrypted through Utils.Encryption before quoting, so the
                // database receives only the encrypted form; the mail body later uses the plain
                // value.
                strQuery = "Exec stp_ResetPassword" + "'" + SqlText(strClientId) + "', '" +
                                SqlText(Utils.Encryption(strNewPassword)) + "', '" +
                                SqlText(strEnteredBy) + "'";
                try
                {
                    int intRowsAffected = df.ExecuteQuery(strQuery, ref intErrNo, ref strErrMsg);
                    if (intErrNo == 0) /* query executed successfully */
                    {
                        // The password is already stored at this point, so a -2 or -3 result means
                        // the password changed but no mail went out.
                        if (strSendMail.ToUpper().Trim() == "Y")
                        {
                            // The address is checked only when sending is requested; a blank or
                            // invalid address with strSendMail other than Y still returns 0.
                            if (strEmailId.Trim() == "" || !Validation.IsValidEmail(strEmailId.Trim()))
                            {
                                return -2;
                            }
                            StringBuilder MailBody = new StringBuilder();
                            // MailBody never returns null: a missing template gives an empty body
                            // and an exception gives an error text, and either is sent as is.
                            MailBody = this.MailBody(strClientId, strNewPassword, intEmailMethod, strTemplateFolder);
                            string strSubject = strResetPwdSubject.Trim();
                            // SMTP receives only the first attachment path as a string, while the
                            // Outlook and Lotus Notes senders receive the array.
                            string[] strAttachFiles = { strTemplateFolder + "\\EmailFormat\\Attachments" };
                            // The dash is a sentinel that each sender overwrites, with an empty
                            // string meaning success. An intEmailMethod outside 1 to 3 keeps the
                            // dash, so the call returns -3 with strErr set to -.
                            string strErrString = "-";
                            switch (intEmailMethod)
                            {
                                case (iSMTP):
                                    clsSMTPEmail objSMTP = new clsSMTPEmail(strHost, strPort, strUserName, strPassword, strEnableSSL, strDeliMethod_IIS);
                                    strErrString = objSMTP.MailSend(strFromAdd, strEmailId, strResetPwdSubject.Trim(), MailBody, strAttachFiles[0]);
                                    break;
                                case (iMAPI):
                                    clsOutLookEmail objMAPI = new clsOutLookEmail();
                                    strErrString = objMAPI.MailSend(strFromAdd, strEmailId, strResetPwdSubject.Trim(), MailBody, strAttachFiles);
                                    break;
                                case (iLOTUSNOTE):
                                    clsLotusNotesEmail objLN = new clsLotusNotesEmail();
                                    strErrString = objLN.MailSend(strLotusNotesPassword, strFromAdd, strEmailId, strResetPwdSubject.Trim(), MailBody, strAttachFiles);
                                    break;
                            }
                            if (strErrString.Trim() != "")
                            {
                                LogWriter.WriteLog("UserMaintance.cs", "ResetPassword", strErrString.Trim());
                                strErr = strErrString.Trim();
                                return -3; /* error sending mail */
                            }
                            LogWriter.WriteLog("UserMaintance.cs", "ResetPassword", "Mail sent successfully for " + strClientId.Trim());
                            return 0; /* sent mail successfully */
                        }
                        return 0; /* query executed successfully and no mail is to be sent */
                    }
                    LogWriter.WriteLog("UserMaintance.cs", "ResetPassword", strErrMsg);
                    return -1;
                }
                finally
                {
                    if (df != null && df.IsConnected) df.CloseConnection();
                }
            }
            catch (Exception e)
            {
                LogWriter.WriteLog("UserMaintance.cs", "ResetPassword", e.Message);
                return -1;
            }
        }
        /// <summary>
        /// Loads the reset-password template for the mail method (HTML for SMTP, text for Outlook
        /// and Lotus Notes), fills in the client id and new password, and returns it, absorbing
        /// every failure itself.
        /// </summary>
        private StringBuilder MailBody(string strClientId, string strNewPassword, int intEmailMethod, string strTemplateFolder)
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Length = 0;
            try
            {
                string strPath = "";
                switch (intEmailMethod)
                {
                    case (iSMTP):
                        strPath = strTemplateFolder + "\\EmailFormat\\HTMLFormat\\ResetPasswordMail.htm";
                        strblank = "&nbsp;";
                        break;

                    case (iMAPI):
                        strPath = strTemplateFolder + "\\EmailFormat\\TextFormat\\ResetPasswordMail.txt";
                        strblank = " ";
                        break;
                    case (iLOTUSNOTE):
                        strPath = strTemplateFolder + "\\EmailFormat\\TextFormat\\ResetPasswordMail.txt";
                        strblank = " ";
                        break;
                }
                // An unrecognized method leaves strPath empty, File.Exists returns false for it,
                // and no switch case below logs anything, so the body comes back empty without a
                // log entry.
                if (System.IO.File.Exists(strPath))
                {
                    System.IO.StreamReader strmReader1 = new System.IO.StreamReader(strPath);
                    strBuilder.Append(strmReader1.ReadToEnd());
                    // Placeholders are replaced everywhere they occur, with trimmed values; a
                    // template lacking one simply omits that value.
                    strBuilder.Replace("%%=CLIENTID=%%", strClientId.Trim());
                    strBuilder.Replace("%%=PASSWORD=%%", strNewPassword.Trim());
                    strmReader1.Close();
                    strmReader1.Dispose();
                }
                else
                {
                    strBuilder.Length = 0;
                    switch (intEmailMethod)
                    {
                        case (iSMTP):
                            LogWriter.WriteLog("UserMaintance.cs", "MailBody", "File named ResetPasswordMail.htm does not exist");
                            break;

                        case (iMAPI):
                        case (iLOTUSNOTE):
                            LogWriter.WriteLog("UserMaintance.cs", "MailBody", "File named ResetPasswordMail.txt does not exist");
                            break;
                    }
                }
                return strBuilder;
            }
            catch (Exception e)
            {
                // Clearing first keeps partly read template text out of the error body.
                strBuilder.Length = 0;
                strBuilder.Append("Error creating the mail body for Reset Password");
                LogWriter.WriteLog("UserMaintance.cs", "MailBody", e.ToString().Trim());
            }
            return strBuilder;
        }

        public string GetDefaultPassword()
        {
            string strPassword = "";
            try
            {
                int intErrNo = 0;
                string strErrMsg = "";
                string strSQLqry = " Exec stp_GetDefaultPassword ";
                df = new DataFetcher(strConn);
                object objRetValue = df.ExecuteScalar(strSQLqry, ref intErrNo, ref strErrMsg);
                // Closed before the result is examined, since decryption needs no connection.
                df.CloseConnection();
                if (intErrNo == 0)
                {
                    // A null scalar or an empty string skips decryption and returns the empty
                    // string, the same value used for errors, so callers see no difference between
                    // these cases.
                    if (objRetValue != null) strPassword = Convert.ToString(objRetValue);
                    if (strPassword.Trim() != "") strPassword = Utils.Decryption(strPassword);
                }
                else
                {
                    LogWriter.WriteLog("UserMaintance.cs", "GetDefaultPassword", strErrMsg.Trim());
                    strPassword = "";
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("UserMaintance.cs", "GetDefaultPassword", ex.ToString().Trim());
                strPassword = "";
            }
            return strPassword;
        }

        public DataTable GetMappedUserList(string strAdminId, string strType)
        {
            try
            {
                // Type is upper-cased and anything other than Y or A becomes N; for example y
                // becomes Y and x becomes N. A null type throws here and returns null.
                strType = strType.ToUpper();
                if (strType != strRETAIL && strType != strAdmin) strType = strALL;
                int intErrNo = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dtbl1 = new DataTable();
                df = new DataFetcher(strConn);
                strQuery = "Exec stp_GetAllMappedUsers '" + SqlText(strAdminId) + "','" + strType + "'";
                try
                {
                    dtbl1 = df.ExecuteTable(strQuery, ref intErrNo, ref strErrMsg, 0);
                }
                finally
                {
                    if (df != null && df.IsConnected) df.CloseConnection();
                }
                // A database error is only logged: the table from ExecuteTable is still returned,
                // and null comes back only when an exception is caught.
                if (intErrNo != 0) LogWriter.WriteLog("UserMaintance", "GetMappedUserList", strErrMsg);
                return dtbl1;
            }
            catch (Exception e)
            {
                LogWriter.WriteLog("UserMaintance.cs", "GetMappedUserList", e.Message);
                return null;
            }
        }
        public DataTable GetProductsAllowed(string strUserId, string strGroupId)
        {
            try
            {
                // Both ids are upper-cased before quoting; null for either throws and returns null
                // via the catch.
                strUserId = strUserId.ToUpper();
                strGroupId = strGroupId.ToUpper();
                int intErrNo = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dtbl1 = new DataTable();
                df = new DataFetcher(strConn);
                // The first three arguments and the last are fixed here; only the user and group
                // ids vary.
                strQuery = "Exec stp_GetUserProductsAllowed 'C','','','" + SqlText(strUserId) + "','" + SqlText(strGroupId) + "','CHIEF'";
                try
                {
                    dtbl1 = df.ExecuteTable(strQuery, ref intErrNo, ref strErrMsg, 0);
                }
                finally
                {
                    if (df != null && df.IsConnected) df.CloseConnection();
                }
                if (intErrNo != 0) LogWriter.WriteLog("UserMaintance", "GetProductsAllowed", strErrMsg);
                return dtbl1;
            }
            catch (Exception e)
            {
                LogWriter.WriteLog("UserMaintenance.cs", "GetProductsAllowed", e.Message);
                return null;
            }
        }

        public bool ClientIdIsValid(string strUserId,string strClientId, string strClientType, string strStatus)
        {
            try
            {
                // An unknown status falls back to Y, and an unknown client type falls back to Y as
                // well, so A is accepted only as a client type.
                if (strStatus != "N" && strStatus != "Y") strStatus = "Y";
                if (strClientType != "N" && strClientType != "Y" && strClientType != "A") strClientType = "Y";
                string strQuery = "";
                int intErr = 0;
                string strErrMsg = "";
                string strRet = "";
                df = new DataFetcher(strConn);
                try
                {
                    strQuery = "Exec stp_CheckUserIsActive '" + SqlText(strClientId) + "','" + SqlText(strUserId) + "','" + 
                        strClientType + "','" + strStatus + "'";
                    object objRetValue = df.ExecuteScalar(strQuery,ref intErr, ref strErrMsg);
                    // A null scalar throws here; the exception is logged and the method returns
                    // false.
                    strRet = objRetValue.ToString();
                }
                finally
                {
                    if (df != null && df.IsConnected) df.CloseConnection();
                }
                if (intErr == 0)
                {
                    // Only a trimmed result of 0 counts as valid: a scalar of 0 gives true, while
                    // 1, an empty string or a database error give false.
                    if (strRet.Trim() != "" && strRet.Trim() == "0") return true;
                    else return false;
                }
                
            }
            catch (Exception ee)
            {
                LogWriter.WriteLog("UserMaintenance.cs", "ClientIdIsValid", ee.Message.ToString());
            }
            return false;
        }

        /// <summary>
        /// Same quote doubling as the other classes; strType, strClientType and strStatus, limited
        /// to fixed letters by their callers, are concatenated without it.
        /// </summary>
        private static string SqlText(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }
    }
}
