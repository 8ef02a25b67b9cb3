using System.Collections.Generic;

namespace LORVETRO.GenericBL
{
    /// <summary>
    /// Caption tables the web controls translate through: key text to English (DCENValue) and to
    /// Hindi (DCHIValue). The host program fills them.
    /// </summary>
    public static class ResourceManager
    {
        public static Dictionary<string, string> DCENValue = new Dictionary<string, string>();
        public static Dictionary<string, string> DCHIValue = new Dictionary<string, string>();
    }
}
