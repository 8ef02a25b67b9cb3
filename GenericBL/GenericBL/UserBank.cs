namespace LORVETRO.GenericBL
{
    /// <summary>A bank account of a user.</summary>
    public class UserBank
    {
        public string BankId { get; set; }
        public string AccountNo { get; set; }
    }
}
