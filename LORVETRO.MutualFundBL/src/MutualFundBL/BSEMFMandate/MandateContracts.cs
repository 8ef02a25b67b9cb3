using System.Runtime.Serialization;

namespace MutualFundBL.BSEMFMandate
{
    /// <summary>
    /// Reply of ChildOrderDetails. No caller reads its members, so every element the service sends
    /// is kept in ExtensionData.
    /// </summary>
    [DataContract(Name="ChildOrderResponse", Namespace="http://schemas.datacontract.org/2004/07/StarMFWebService")]
    public class ChildOrderResponse : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// Request of MandateDetails; no caller fills it.
    /// </summary>
    [DataContract(Name="MandateDetailsRequest", Namespace="http://schemas.datacontract.org/2004/07/StarMFWebService")]
    public class MandateDetailsRequest : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// Reply of MandateDetails, kept whole in ExtensionData.
    /// </summary>
    [DataContract(Name="MandateDetailsResponse", Namespace="http://schemas.datacontract.org/2004/07/StarMFWebService")]
    public class MandateDetailsResponse : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
