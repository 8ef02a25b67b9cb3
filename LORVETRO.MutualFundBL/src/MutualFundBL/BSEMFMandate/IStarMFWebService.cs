namespace MutualFundBL.BSEMFMandate {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.bsestarmf.in/2016/01/", ConfigurationName="BSEMFMandate.IStarMFWebService")]
    public interface IStarMFWebService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.bsestarmf.in/2016/01/IStarMFWebService/getPassword", ReplyAction="http://www.bsestarmf.in/2016/01/IStarMFWebService/getPasswordResponse")]
        string getPassword(string UserId, string MemberId, string Password, string PassKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.bsestarmf.in/2016/01/IStarMFWebService/MFAPI", ReplyAction="http://www.bsestarmf.in/2016/01/IStarMFWebService/MFAPIResponse")]
        string MFAPI(string Flag, string UserId, string EncryptedPassword, string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.bsestarmf.in/2016/01/IStarMFWebService/GetPasswordMobile", ReplyAction="http://www.bsestarmf.in/2016/01/IStarMFWebService/GetPasswordMobileResponse")]
        Response GetPasswordMobile(PasswordRequest Param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.bsestarmf.in/2016/01/IStarMFWebService/MFAPIMobile", ReplyAction="http://www.bsestarmf.in/2016/01/IStarMFWebService/MFAPIMobileResponse")]
        Response MFAPIMobile(MFAPIRequest Param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.bsestarmf.in/2016/01/IStarMFWebService/GetPasswordForChildOrder", ReplyAction="http://www.bsestarmf.in/2016/01/IStarMFWebService/GetPasswordForChildOrderResponse")]
        Response GetPasswordForChildOrder(PasswordRequest Param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.bsestarmf.in/2016/01/IStarMFWebService/ChildOrderDetails", ReplyAction="http://www.bsestarmf.in/2016/01/IStarMFWebService/ChildOrderDetailsResponse")]
        ChildOrderResponse ChildOrderDetails(ChildOrderRequest Param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.bsestarmf.in/2016/01/IStarMFWebService/GetAccessToken", ReplyAction="http://www.bsestarmf.in/2016/01/IStarMFWebService/GetAccessTokenResponse")]
        Response GetAccessToken(PasswordRequest Param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.bsestarmf.in/2016/01/IStarMFWebService/MandateDetails", ReplyAction="http://www.bsestarmf.in/2016/01/IStarMFWebService/MandateDetailsResponse")]
        MandateDetailsResponse MandateDetails(MandateDetailsRequest Param);
    }
}
