using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace SendEmail
{
    /// <summary>
    /// Sends an HTML mail through an SMTP server. MailSend returns "" when sent, else the error. The
    /// host's pickup folder, when it sets one, takes the mail (GenericMethods.UseHostPickupDirectory).
    /// </summary>
    public class clsSMTPEmail
    {
        private string strHost, strPort, strUserName, strPassword, strEnableSSL, strDeliMethod_IIS;

        public clsSMTPEmail(string strHost, string strPort, string strUserName, string strPassword, string strEnableSSL, string strDeliMethod_IIS)
        {
            this.strHost = strHost;
            this.strPort = strPort;
            this.strUserName = strUserName;
            this.strPassword = strPassword;
            this.strEnableSSL = strEnableSSL;
            this.strDeliMethod_IIS = strDeliMethod_IIS;
        }

        /// <param name="strAttachment">a file, or a folder whose files are all attached</param>
        public string MailSend(string strFrom, string strTo, string strSubject, StringBuilder sbBody, string strAttachment)
        {
            try
            {
                using (MailMessage objMail = new MailMessage(strFrom, strTo, strSubject, sbBody.ToString()))
                using (SmtpClient objClient = new SmtpClient(strHost, Convert.ToInt32(strPort)))
                {
                    objMail.IsBodyHtml = true;
                    foreach (string strFile in Files(strAttachment)) objMail.Attachments.Add(new Attachment(strFile));
                    objClient.EnableSsl = strEnableSSL.Trim().ToUpper() == "Y" || strEnableSSL.Trim().ToUpper() == "TRUE";
                    if (strUserName.Trim() != "") objClient.Credentials = new NetworkCredential(strUserName, strPassword);
                    LORVETRO.GenericBL.GenericMethods.UseHostPickupDirectory(objClient);
                    if (strDeliMethod_IIS.Trim().ToUpper() == "Y") objClient.DeliveryMethod = SmtpDeliveryMethod.PickupDirectoryFromIis;
                    objClient.Send(objMail);
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>The files named, a folder standing for the files in it.</summary>
        internal static IEnumerable<string> Files(params string[] strPaths)
        {
            foreach (string strPath in strPaths)
                if (Directory.Exists(strPath)) foreach (string strFile in Directory.GetFiles(strPath)) yield return strFile;
                else if (File.Exists(strPath)) yield return strPath;
        }
    }
}
