using System.Diagnostics;
using System.ServiceModel;
using LORVETRO.UserBL;
using LORVETRO.GenericBL;

namespace MutualFundBL.BSEStarMF
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MFOrderEntryClient : System.ServiceModel.ClientBase<MFOrderEntry>, MFOrderEntry
    {

        public MFOrderEntryClient()
        {
        }

        public MFOrderEntryClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public MFOrderEntryClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public MFOrderEntryClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public MFOrderEntryClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public string getPassword(string UserId, string Password, string PassKey)
        {
            return base.Channel.getPassword(UserId, Password, PassKey);
        }

        public string orderEntryParam(string TransCode, string TransNo, string OrderId, string UserID, string MemberId, string ClientCode, string SchemeCd, string BuySell, string BuySellType, string DPTxn, string OrderVal, string Qty, string AllRedeem, string FolioNo, string Remarks, string KYCStatus, string RefNo, string SubBrCode, string EUIN, string EUINVal, string MinRedeem, string DPC, string IPAdd, string Password, string PassKey, string Parma1, string Param2, string Param3)
        {
            return base.Channel.orderEntryParam(TransCode, TransNo, OrderId, UserID, MemberId, ClientCode, SchemeCd, BuySell, BuySellType, DPTxn, OrderVal, Qty, AllRedeem, FolioNo, Remarks, KYCStatus, RefNo, SubBrCode, EUIN, EUINVal, MinRedeem, DPC, IPAdd, Password, PassKey, Parma1, Param2, Param3);
        }

        public string spreadOrderEntryParam(string TransactionCode, string UniqueRefNo, string OrderID, string UserID, string MemberId, string ClientCode, string SchemeCode, string BuySell, string BuySellType, string DPTxn, string OrderValue, string RedemptionAmt, string AllUnitFlag, string RedeemDate, string FolioNo, string Remarks, string KYCStatus, string RefNo, string SubBroCode, string EUIN, string EUINVal, string MinRedeem, string DPC, string IPAddress, string Password, string PassKey, string Param1, string Param2, string Param3)
        {
            return base.Channel.spreadOrderEntryParam(TransactionCode, UniqueRefNo, OrderID, UserID, MemberId, ClientCode, SchemeCode, BuySell, BuySellType, DPTxn, OrderValue, RedemptionAmt, AllUnitFlag, RedeemDate, FolioNo, Remarks, KYCStatus, RefNo, SubBroCode, EUIN, EUINVal, MinRedeem, DPC, IPAddress, Password, PassKey, Param1, Param2, Param3);
        }

        public string switchOrderEntryParam(string TransCode, string TransNo, string OrderId, string UserId, string MemberId, string ClientCode, string FromSchemeCd, string ToSchemeCd, string BuySell, string BuySellType, string DPTxn, string OrderVal, string SwitchUnits, string AllUnitsFlag, string FolioNo, string Remarks, string KYCStatus, string SubBrCode, string EUIN, string EUINVal, string MinRedeem, string IPAdd, string Password, string PassKey, string Parma1, string Param2, string Param3)
        {
            return base.Channel.switchOrderEntryParam(TransCode, TransNo, OrderId, UserId, MemberId, ClientCode, FromSchemeCd, ToSchemeCd, BuySell, BuySellType, DPTxn, OrderVal, SwitchUnits, AllUnitsFlag, FolioNo, Remarks, KYCStatus, SubBrCode, EUIN, EUINVal, MinRedeem, IPAdd, Password, PassKey, Parma1, Param2, Param3);
        }

        public string sipOrderEntryParam(string TransactionCode, string UniqueRefNo, string SchemeCode, string MemberCode, string ClientCode, string UserID, string InternalRefNo, string TransMode, string DpTxnMode, string StartDate, string FrequencyType, string FrequencyAllowed, string InstallmentAmount, string NoOfInstallment, string Remarks, string FolioNo, string FirstOrderFlag, string SubberCode, string Euin, string EuinVal, string DPC, string RegId, string IPAdd, string Password, string PassKey, string Param1, string Param2, string Param3)
        {
            return base.Channel.sipOrderEntryParam(TransactionCode, UniqueRefNo, SchemeCode, MemberCode, ClientCode, UserID, InternalRefNo, TransMode, DpTxnMode, StartDate, FrequencyType, FrequencyAllowed, InstallmentAmount, NoOfInstallment, Remarks, FolioNo, FirstOrderFlag, SubberCode, Euin, EuinVal, DPC, RegId, IPAdd, Password, PassKey, Param1, Param2, Param3);
        }

        public string xsipOrderEntryParam(string TransactionCode, string UniqueRefNo, string SchemeCode, string MemberCode, string ClientCode, string UserId, string InternalRefNo, string TransMode, string DpTxnMode, string StartDate, string FrequencyType, string FrequencyAllowed, string InstallmentAmount, string NoOfInstallment, string Remarks, string FolioNo, string FirstOrderFlag, string Brokerage, string MandateID, string SubberCode, string Euin, string EuinVal, string DPC, string XsipRegID, string IPAdd, string Password, string PassKey, string Param1, string Param2, string Param3)
        {
            return base.Channel.xsipOrderEntryParam(TransactionCode, UniqueRefNo, SchemeCode, MemberCode, ClientCode, UserId, InternalRefNo, TransMode, DpTxnMode, StartDate, FrequencyType, FrequencyAllowed, InstallmentAmount, NoOfInstallment, Remarks, FolioNo, FirstOrderFlag, Brokerage, MandateID, SubberCode, Euin, EuinVal, DPC, XsipRegID, IPAdd, Password, PassKey, Param1, Param2, Param3);
        }
    }
}
