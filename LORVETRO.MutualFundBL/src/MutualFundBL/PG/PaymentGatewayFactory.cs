/*
 * Returns a PGTechProcess gateway for every vendor id. TECHPROCESS and any other id both pass that
 * id to its constructor.
 */
using System.Web;

namespace MutualFundBL.PG
{
    public class PaymentGatewayFactory
    {
        public static PaymentGateway GetVendor(string strVendorId)
        {
            switch (strVendorId)
            {
                case "TECHPROCESS":
                    return new PGTechProcess("TECHPROCESS");
                default:
                    return new PGTechProcess(strVendorId);
            }
        }
    }
}
