namespace LORVETRO.UserBL
{
    /// <summary>A depository account of a user.</summary>
    public class UserDPDetails
    {
        public string ClientBeneficiaryId { get; set; } = string.Empty;
        public string DPType { get; set; } = string.Empty;
    }
}
