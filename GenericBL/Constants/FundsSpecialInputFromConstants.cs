using System.Collections;

namespace LORVETRO.Constants
{
    /// <summary>The special words of scheme-name searching (FOF, inter, FUNDF) that the search expands.</summary>
    public class FundsSpecialInputFromConstants
    {
        public SortedList GetList()
        {
            SortedList slList = new SortedList();
            slList.Add(1, "FOF");
            slList.Add(2, "inter");
            slList.Add(3, "FUNDF");
            return slList;
        }
    }
}
