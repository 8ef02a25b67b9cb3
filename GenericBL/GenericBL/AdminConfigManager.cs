using System.Configuration;

namespace LORVETRO.GenericBL
{
    /// <summary>Admin settings: each member reads the appSettings key of its own name.</summary>
    public static class AdminConfigManager
    {
        /// <summary>Folder of the upload logs that are mailed after a job.</summary>
        public static string UPLOAD_LOG_PATH => ConfigurationManager.AppSettings[nameof(UPLOAD_LOG_PATH)];
    }
}
