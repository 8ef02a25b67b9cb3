/*
 * Codes for a cancelled installment or a stopped plan, one pair each for SIP, SWP and STP.
 */
namespace LORVETRO.GenericBL
{
    /// <summary>eBuzz message codes of systematic orders.</summary>
    public enum RESTMessageCodes
    {
        SIP_INSTALLMENT_CANCELLED = 19,
        SIP_STOPPED = 21,
        SWP_INSTALLMENT_CANCELLED = 28,
        SWP_STOPPED = 29,
        STP_INSTALLMENT_CANCELLED = 36,
        STP_STOPPED = 37
    }
}
