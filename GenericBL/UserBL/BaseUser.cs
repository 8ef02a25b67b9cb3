namespace LORVETRO.UserBL
{
    /// <summary>What every user object carries: the user's unique id (nUserUniqueId of the user record).</summary>
    public class BaseUser
    {
        public string UserUniqueId { get; set; }
    }
}
