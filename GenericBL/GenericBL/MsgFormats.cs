/*
 * Builds the pipe-delimited alert strings for the eBuzz queue. Each public method passes its
 * arguments to Format in parameter order, and Format joins them with '|' and adds a closing '|'.
 * The methods keep no state, yet they are instance methods, so callers need a MsgFormats object.
 * Field positions follow parameter order alone, so an argument passed in the wrong place lands in
 * the wrong field.
 */
namespace LORVETRO.GenericBL
{
    /// <summary>
    /// The alert messages written to the eBuzz queue: the message code (which selects the alert
    /// template) followed by the alert's fields, each field ended by '|'.
    /// </summary>
    public class MsgFormats
    {
        /// <summary>
        /// Each argument becomes its ToString text, and a null one after the first is written as
        /// empty text, so the field positions stay put; Format("A", null, "C") gives A||C|.
        /// </summary>
        static string Format(params object[] aryFields)
        {
            return string.Join("|", aryFields) + "|";
        }

        /// <summary>
        /// Eleven fields: the message code, then ten order details from user id to sub-transaction
        /// type.
        /// </summary>
        public string PlacedMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strScheme, string strAmount, string strTransDate, string strTargetScheme, string strFolioNo, string strAMCName, string strSubTransType)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strScheme, strAmount, strTransDate, strTargetScheme, strFolioNo, strAMCName, strSubTransType);
        }

        /// <summary>
        /// Same eleven-field shape as PlacedMsgFormat, but the time and the NAV take the places of
        /// the transaction date and the sub-transaction type.
        /// </summary>
        public string ConfirmedMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strScheme, string strAmount, string strTime, string strToScheme, string strFolioNo, string strAMCName, string strNAV)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strScheme, strAmount, strTime, strToScheme, strFolioNo, strAMCName, strNAV);
        }

        /// <summary>
        /// Old and new values sit side by side: old amount, new amount, old units, new units,
        /// eleven fields in all.
        /// </summary>
        public string ModifyOrderMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strScheme, string strOldAmount, string strAmount, string strOldUnits, string strUnits, string strTransDate, string strSubTransType)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strScheme, strOldAmount, strAmount, strOldUnits, strUnits, strTransDate, strSubTransType);
        }

        public string TriggerMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strScheme, string strPurchaseValue, string strRedeemValue, string strTriggerValue, string strTriggerNAV, string strIndexName, string strDate)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strScheme, strPurchaseValue, strRedeemValue, strTriggerValue, strTriggerNAV, strIndexName, strDate);
        }

        /// <summary>
        /// Nine fields; unlike PlacedMsgFormat there is no date or target scheme, and the reject
        /// reason comes last.
        /// </summary>
        public string RejectedMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strScheme, string strAmount, string strFolioNo, string strAMCName, string strRejectReason)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strScheme, strAmount, strFolioNo, strAMCName, strRejectReason);
        }

        public string ExportMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strScheme, string strAmount, string strTransDate, string strTargetScheme)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strScheme, strAmount, strTransDate, strTargetScheme);
        }

        public string CancelMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strScheme, string strAmount, string strUnits, string strTime)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strScheme, strAmount, strUnits, strTime);
        }

        public string TargetSchemeModifyMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strSourceScheme, string strNewScheme, string strOldScheme, string strTransDate)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strSourceScheme, strNewScheme, strOldScheme, strTransDate);
        }

        /// <summary>
        /// The installment id is the only non-string field here; it is written as its int text, so
        /// an id of 7 ends the message with |7|.
        /// </summary>
        public string InstallmentCancelledMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strScheme, string strAmount, string strEntryTime, int nInstallmentId)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strScheme, strAmount, strEntryTime, nInstallmentId);
        }

        /// <summary>
        /// Six fields, the shortest layout along with AdvanceSIPMsgFormat:
        /// ("C","U","G","T","S","E") gives C|U|G|T|S|E|.
        /// </summary>
        public string StoppedMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strScheme, string strEntryTime)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strScheme, strEntryTime);
        }

        public string AdvanceSIPMsgFormat(string strMsgCode, string strUserId, string strGroupId, string strTransType, string strScheme, string strSIPDate)
        {
            return Format(strMsgCode, strUserId, strGroupId, strTransType, strScheme, strSIPDate);
        }
    }
}
