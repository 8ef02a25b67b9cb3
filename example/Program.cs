/*
 * Runs several library calls one after another and prints each result. It encrypts and
 * Base64-encodes a text, then puts the same key into both resource dictionaries and renders a
 * label under two UI cultures. Next it adds a holiday and lists the non-business days, and last it
 * saves a branch and lists the branches.
 */
using System;
using System.Globalization;
using clsEncryptDecrypt;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no arguments the text is "hello"; a second argument replaces the fixed seed
            // date.
            string text = args.Length > 0 ? args[0] : "hello";
            // The date is parsed with the invariant culture, so the argument reads the same
            // whatever the machine's culture is; an unparsable argument throws.
            DateTime seed = args.Length > 1 ? DateTime.Parse(args[1], CultureInfo.InvariantCulture) : new DateTime(2024, 1, 1);
            Console.WriteLine("001 Gfn_Encrypt: " + new clsEncDec().Gfn_Encrypt(text, seed));
            Console.WriteLine("002 Base64 encode: " + com.quabetec.feba.tools.shoppingmallencryption.ShoppingMallBase64EncoderDecoder.encode(System.Text.Encoding.UTF8.GetBytes(text)));
            LORVETRO.GenericBL.ResourceManager.DCENValue["lblSave"] = "Save";
            LORVETRO.GenericBL.ResourceManager.DCHIValue["lblSave"] = "सहेजें";
            foreach (string culture in new[] { "hi-IN", "en-US" })
            {
                // The culture is set before each render, so the two printed lines differ only by
                // culture.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                var html = new System.IO.StringWriter();
                new FTWebControl.FTWebLabel { Text = "lblSave" }.RenderControl(new System.Web.UI.HtmlTextWriter(html));
                Console.WriteLine("004 FTWebLabel (" + culture + "): " + html);
            }
            var holidays = new LORVETRO.MutualFundBL.HolidayMaster(LORVETRO.GenericBL.GenericConfigManager.MF_CONN_STRING) { NonBusinessDate = "25-Dec-2099", DateDescription = "Christmas" };
            holidays.InsertUpdateHolidayMaster("A");
            foreach (System.Data.DataRow row in holidays.GetNonBusinessDays().ResponseDataset.Tables[0].Rows)
                Console.WriteLine("005 GetNonBusinessDays: " + ((DateTime)row["dtNonBusinessDate"]).ToString("dd-MMM-yyyy") + " " + row["sDateDescription"]);
            var branches = new WebAdminComp.BranchMaster(System.Configuration.ConfigurationManager.AppSettings["WEBADMINCon"]);
            branches.UpdateBranchMaster("MUM01", "MUMBAI", '1', '1', '1', "example", "A");
            foreach (System.Data.DataRow row in branches.GetBranchMaster("N", "", "", 0).Rows)
                Console.WriteLine("007 GetBranchMaster: " + row["sBranchId"] + " " + row["sBranchName"] + " NSE=" + row["cNSE"] + " BSE=" + row["cBSE"]);
            // Returns 0 whenever none of the calls above threw.
            return 0;
        }
    }
}
