/*
 * Internal property bag of eight strings with no behavior: user id, member id, pass key, encrypted
 * password and unique reference number, plus an MFD user id, encrypted password and member id.
 */
using LORVETRO.GenericBL;
using LORVETRO.Constants;
using System.Security.Cryptography;

namespace LORVETRO.MutualFundBL
{
    internal class BSEOrderParams
    {
        internal string UserId { get; set; }
        internal string MemberId { get; set; }
        internal string PassKey { get; set; }
        internal string EncryptedPassword { get; set; }
        internal string UniqueRefNo { get; set; }
        internal string MFDUserId { get; set; }
        internal string MFDEncryptedPassword { get; set; }
        internal string MFDMemberId { get; set; }
    }
}
