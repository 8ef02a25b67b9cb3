/*
 * Holds seven private per-instance string fields of the partial validation class, each starting as
 * an empty string.
 */
using LORVETRO.Constants;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        /// <summary>
        /// Using empty strings rather than null defaults means every field holds a non-null value
        /// as soon as an instance exists.
        /// </summary>
        string strJSessionId = string.Empty,
                strJKey = string.Empty,
                strUserID = string.Empty,
                strGroupID = string.Empty,
                strUCCClientId = string.Empty,
                strUCCGroupId = string.Empty,
                strProductCode = string.Empty;
    }
}
