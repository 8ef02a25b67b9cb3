namespace MutualFundBL.BSEMFMandate
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class StarMFWebServiceClient : System.ServiceModel.ClientBase<IStarMFWebService>, IStarMFWebService
    {
        public StarMFWebServiceClient()
        {
        }

        public string getPassword(string UserId, string MemberId, string Password, string PassKey)
        {
            return base.Channel.getPassword(UserId, MemberId, Password, PassKey);
        }

        public string MFAPI(string Flag, string UserId, string EncryptedPassword, string param)
        {
            return base.Channel.MFAPI(Flag, UserId, EncryptedPassword, param);
        }

        public Response GetPasswordMobile(PasswordRequest Param)
        {
            return base.Channel.GetPasswordMobile(Param);
        }

        public Response MFAPIMobile(MFAPIRequest Param)
        {
            return base.Channel.MFAPIMobile(Param);
        }

        public Response GetPasswordForChildOrder(PasswordRequest Param)
        {
            return base.Channel.GetPasswordForChildOrder(Param);
        }

        public ChildOrderResponse ChildOrderDetails(ChildOrderRequest Param)
        {
            return base.Channel.ChildOrderDetails(Param);
        }

        public Response GetAccessToken(PasswordRequest Param)
        {
            return base.Channel.GetAccessToken(Param);
        }

        public MandateDetailsResponse MandateDetails(MandateDetailsRequest Param)
        {
            return base.Channel.MandateDetails(Param);
        }
    }
}
