namespace MutualFundBL.BSEStarMF
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://bsestarmf.in/", ConfigurationName="BSEStarMF.MFOrderEntry")]
    public interface MFOrderEntry
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://bsestarmf.in/MFOrderEntry/getPassword", ReplyAction="http://bsestarmf.in/MFOrderEntry/getPasswordResponse")]
        string getPassword(string UserId, string Password, string PassKey);

        [System.ServiceModel.OperationContractAttribute(Action="http://bsestarmf.in/MFOrderEntry/orderEntryParam", ReplyAction="http://bsestarmf.in/MFOrderEntry/orderEntryParamResponse")]
        string orderEntryParam(string TransCode, string TransNo, string OrderId, string UserID, string MemberId, string ClientCode, string SchemeCd, string BuySell, string BuySellType, string DPTxn, string OrderVal, string Qty, string AllRedeem, string FolioNo, string Remarks, string KYCStatus, string RefNo, string SubBrCode, string EUIN, string EUINVal, string MinRedeem, string DPC, string IPAdd, string Password, string PassKey, string Parma1, string Param2, string Param3);

        [System.ServiceModel.OperationContractAttribute(Action="http://bsestarmf.in/MFOrderEntry/spreadOrderEntryParam", ReplyAction="http://bsestarmf.in/MFOrderEntry/spreadOrderEntryParamResponse")]
        string spreadOrderEntryParam(string TransactionCode, string UniqueRefNo, string OrderID, string UserID, string MemberId, string ClientCode, string SchemeCode, string BuySell, string BuySellType, string DPTxn, string OrderValue, string RedemptionAmt, string AllUnitFlag, string RedeemDate, string FolioNo, string Remarks, string KYCStatus, string RefNo, string SubBroCode, string EUIN, string EUINVal, string MinRedeem, string DPC, string IPAddress, string Password, string PassKey, string Param1, string Param2, string Param3);

        [System.ServiceModel.OperationContractAttribute(Action="http://bsestarmf.in/MFOrderEntry/switchOrderEntryParam", ReplyAction="http://bsestarmf.in/MFOrderEntry/switchOrderEntryParamResponse")]
        string switchOrderEntryParam(string TransCode, string TransNo, string OrderId, string UserId, string MemberId, string ClientCode, string FromSchemeCd, string ToSchemeCd, string BuySell, string BuySellType, string DPTxn, string OrderVal, string SwitchUnits, string AllUnitsFlag, string FolioNo, string Remarks, string KYCStatus, string SubBrCode, string EUIN, string EUINVal, string MinRedeem, string IPAdd, string Password, string PassKey, string Parma1, string Param2, string Param3);

        [System.ServiceModel.OperationContractAttribute(Action="http://bsestarmf.in/MFOrderEntry/sipOrderEntryParam", ReplyAction="http://bsestarmf.in/MFOrderEntry/sipOrderEntryParamResponse")]
        string sipOrderEntryParam(string TransactionCode, string UniqueRefNo, string SchemeCode, string MemberCode, string ClientCode, string UserID, string InternalRefNo, string TransMode, string DpTxnMode, string StartDate, string FrequencyType, string FrequencyAllowed, string InstallmentAmount, string NoOfInstallment, string Remarks, string FolioNo, string FirstOrderFlag, string SubberCode, string Euin, string EuinVal, string DPC, string RegId, string IPAdd, string Password, string PassKey, string Param1, string Param2, string Param3);

        [System.ServiceModel.OperationContractAttribute(Action="http://bsestarmf.in/MFOrderEntry/xsipOrderEntryParam", ReplyAction="http://bsestarmf.in/MFOrderEntry/xsipOrderEntryParamResponse")]
        string xsipOrderEntryParam(string TransactionCode, string UniqueRefNo, string SchemeCode, string MemberCode, string ClientCode, string UserId, string InternalRefNo, string TransMode, string DpTxnMode, string StartDate, string FrequencyType, string FrequencyAllowed, string InstallmentAmount, string NoOfInstallment, string Remarks, string FolioNo, string FirstOrderFlag, string Brokerage, string MandateID, string SubberCode, string Euin, string EuinVal, string DPC, string XsipRegID, string IPAdd, string Password, string PassKey, string Param1, string Param2, string Param3);
    }
}
