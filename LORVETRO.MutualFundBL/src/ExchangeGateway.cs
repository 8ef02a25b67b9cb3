using System.Collections.Concurrent;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Contract for an exchange order gateway. Raw order messages are queued in bcOrders as byte
    /// arrays, and IsGatewayRunning reports whether the gateway has been started.
    /// </summary>
    internal interface IExchangeGateway
    {
        void Initialize();
        void StartGateway();
        void StopGateway();
        void ProcessOrders();
        void PlacePostCutoffParkOrders(string strManagerIP);
        void ProcessRequest();
        bool IsGatewayRunning { get; }
        string GatewayName { get; }

        void UpdateMandateStatusOnline();
        void UpdateMFDPGStatusOnline();

        BlockingCollection<byte[]> bcOrders { get; set; }
        void UpdateMFOrderStatusOnline();
    }

    internal interface IExchangeOrder
    {
        void NewOrder();
        void ModifyOrder();
        void CancelOrder();

        void NewMandate();
        void ModifyMandate();
        void CancelMandate();
    }
}
