/*
 * Builds and sends a Notes memo through this machine's Notes COM session. The session is opened
 * with the given password, and the user's own mail database creates the document. The sender
 * (Principal), recipients and subject are set, and the body is rich text holding the text and any
 * attached files. A COM or Notes failure at any step comes back as its message.
 */
using System;
using System.Text;

namespace SendEmail
{
    /// <summary>Sends a mail through the Lotus Notes client of this machine (COM, late bound). MailSend returns "" when sent, else the error.</summary>
    public class clsLotusNotesEmail
    {
        public string MailSend(string strPassword, string strFrom, string strTo, string strSubject, StringBuilder sbBody, string[] strAttachFiles)
        {
            try
            {
                dynamic objSession = Activator.CreateInstance(Type.GetTypeFromProgID("Lotus.NotesSession", true));
                objSession.Initialize(strPassword);
                dynamic objDatabase = objSession.GetDatabase("", "");
                objDatabase.OpenMail();
                dynamic objDoc = objDatabase.CreateDocument();
                objDoc.ReplaceItemValue("Form", "Memo");
                objDoc.ReplaceItemValue("Principal", strFrom);
                objDoc.ReplaceItemValue("SendTo", strTo);
                objDoc.ReplaceItemValue("Subject", strSubject);
                dynamic objBody = objDoc.CreateRichTextItem("Body");
                objBody.AppendText(sbBody.ToString());
                // Files turns a folder into the files inside it and skips paths that do not exist.
                foreach (string strFile in clsSMTPEmail.Files(strAttachFiles)) objBody.EmbedObject(1454, "", strFile, ""); // EMBED_ATTACHMENT
                objDoc.Send(false);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
