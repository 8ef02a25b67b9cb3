using System;
using System.Collections.Generic;
using System.IO;

namespace LORVETRO.GenericBL
{
    /// <summary>Texts of the message codes, read once from Messages.txt (CODE=text lines) beside this assembly (its original place, not a shadow copy).</summary>
    public static class MsgManager
    {
        static Dictionary<string, string> dictMessages;

        public static string GetMsgCodeValue(string strCode)
        {
            if (dictMessages == null)
            {
                var dict = new Dictionary<string, string>();
                foreach (string strLine in File.ReadAllLines(Path.Combine(Path.GetDirectoryName(new Uri(typeof(MsgManager).Assembly.CodeBase).LocalPath), "Messages.txt")))
                {
                    int nPos = strLine.IndexOf('=');
                    if (nPos > 0)
                        dict[strLine.Substring(0, nPos).Trim()] = strLine.Substring(nPos + 1).Trim();
                }
                dictMessages = dict;
            }
            string strText;
            // An unknown code comes back as itself, so the message still names what went wrong.
            return strCode != null && dictMessages.TryGetValue(strCode, out strText) ? strText : strCode;
        }
    }
}
