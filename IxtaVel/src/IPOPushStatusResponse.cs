/*
 * Holds a status and a reason as two plain strings, both null until set through their properties.
 */
namespace IxtaVel
{
    public class IPOPushStatusResponse
    {
        private string strStatus = null;
        private string strReason = null;
        public string status { get { return strStatus; } set { strStatus = value; } }
        public string reason { get { return strReason; } set { strReason = value; } }
    }
}
