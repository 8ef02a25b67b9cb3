/*
 * Carries one call's outcome back to its caller. A new instance reports success with an empty,
 * non-null message list, and the dataset, string, object and code stay unset until the call fills
 * them.
 */
using System.Collections.Generic;
using System.Data;

namespace LORVETRO.GenericBL
{
    /// <summary>What a business call hands back: its status, messages, data and record counts.</summary>
    public class GenericResponse
    {
        public bool ResponseStatus { get; set; } = true;
        public List<string> Messages { get; set; } = new List<string>();
        public DataSet ResponseDataset { get; set; }
        public string ResponseString { get; set; }
        public object ResponseObject { get; set; }
        public int ResponseCode { get; set; }
        public int TotalRecords { get; set; }
        public int SucessRecords { get; set; }
        /// <summary>
        /// Each count is set on its own; nothing ties TotalRecords to the success and failed
        /// counts.
        /// </summary>
        public int FailedRecords { get; set; }

        public void AddMessages(string strMessage) { Messages.Add(strMessage); }
        public void AddMessages(List<string> lstMessages) { Messages.AddRange(lstMessages); }
    }
}
