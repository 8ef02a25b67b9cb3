using System;
using System.Collections.Generic;

namespace LORVETRO.TradingBL
{
    /// <summary>Helpers for the order gateway (OC) requests and responses.</summary>
    public static class CommonMethods
    {
        /// <summary>True when the path is an http(s) address of the OC REST API rather than a queue.</summary>
        public static bool IsRestCall(string strPath)
        {
            return strPath != null && (strPath.Trim().StartsWith("http://", StringComparison.OrdinalIgnoreCase) || strPath.Trim().StartsWith("https://", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>An OC response "tag=value|tag=value|..." as a tag -> value dictionary.</summary>
        public static Dictionary<string, string> FormatOCRestResponse(string strResponse)
        {
            Dictionary<string, string> dictResponse = new Dictionary<string, string>();
            foreach (string strField in (strResponse ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int nPos = strField.IndexOf('=');
                if (nPos > 0)
                    dictResponse[strField.Substring(0, nPos).Trim()] = strField.Substring(nPos + 1);
            }
            return dictResponse;
        }

        /// <summary>The value of a tag, or an empty string when the tag is missing.</summary>
        public static string FindDictionaryVal(Dictionary<string, string> dictValues, string strKey)
        {
            string strValue;
            return dictValues.TryGetValue(strKey, out strValue) ? strValue : string.Empty;
        }
    }
}
