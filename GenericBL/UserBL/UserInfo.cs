using System.Configuration;
using LORVETRO.GenericBL;

namespace LORVETRO.UserBL
{
    /// <summary>The connection strings of the products a user works with, from the host's settings.</summary>
    public class UserInfo
    {
        public string MFConString => GenericConfigManager.MF_CONN_STRING;
        public string WEBADMINConString => GenericConfigManager.WEBADMIN_CONN_STRING;
        public string PGWDBConString => GenericConfigManager.PG_CONN_STRING;
        public string OMConString => ConfigurationManager.AppSettings[nameof(OMConString)];
    }
}
