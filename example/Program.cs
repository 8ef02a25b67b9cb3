using System;
using System.Globalization;
using clsEncryptDecrypt;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string text = args.Length > 0 ? args[0] : "hello";
            DateTime seed = args.Length > 1 ? DateTime.Parse(args[1], CultureInfo.InvariantCulture) : new DateTime(2024, 1, 1);
            Console.WriteLine("001 Gfn_Encrypt: " + new clsEncDec().Gfn_Encrypt(text, seed));
            return 0;
        }
    }
}
