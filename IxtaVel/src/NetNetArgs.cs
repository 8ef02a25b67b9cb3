namespace IxtaVel
{
    public class NetNetArgs
    {
        /// <summary>
        /// Front-end product that sent a request; MFCommonMethods.GetProductName maps it to a name.
        /// </summary>
        public enum enumProductCode
        {
            PreWeb,
            WebApp,
            CompositeProduct_API,
            CompositeProduct_API_MOBILE,
            NetNetHT,
            NetNetHTCust,
            NetNetHTTAB,
            NetNetHTTABCUST,
            NetNetHTMOB,
            NetNetHTMOBCUST,
            WaveMob,
            WaveTab,
            CompositeProduct_DIET,
            CompositeProduct_TrueBeyond,
            DealADmin,
            CompositeProduct_CNTPro
        }
    }
}
