/*
 * Proxy for GenericDBService whose endpoint is the given base URL plus GenericDBService.asmx.
 */
namespace WebAdminComp
{
    class GenericDBWrapper : WebAdminComp.GenericDBService.GenericDBService
    {
        public GenericDBWrapper(string strURL)
        {
            this.Url = strURL + "GenericDBService.asmx";
        }
    }
}
