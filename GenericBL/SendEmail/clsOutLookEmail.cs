using System;
using System.Text;

namespace SendEmail
{
    /// <summary>Sends a mail through the Outlook of this machine (COM, late bound). MailSend returns "" when sent, else the error.</summary>
    public class clsOutLookEmail
    {
        public string MailSend(string strFrom, string strTo, string strSubject, StringBuilder sbBody, string[] strAttachFiles)
        {
            try
            {
                dynamic objOutlook = Activator.CreateInstance(Type.GetTypeFromProgID("Outlook.Application", true));
                dynamic objMail = objOutlook.CreateItem(0); // olMailItem
                objMail.SentOnBehalfOfName = strFrom;
                objMail.To = strTo;
                objMail.Subject = strSubject;
                objMail.Body = sbBody.ToString();
                foreach (string strFile in clsSMTPEmail.Files(strAttachFiles)) objMail.Attachments.Add(strFile);
                objMail.Send();
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
