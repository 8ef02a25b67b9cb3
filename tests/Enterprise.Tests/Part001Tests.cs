/*
 * Pins down clsEncDec.Gfn_Encrypt against a reference rule. For a given text and seed the result
 * is 100 characters long and repeatable, and it changes when the seed moves by seven seconds. It
 * also equals Expected applied to a fixed rearrangement of the text.
 */
using System;
using System.Text;
using clsEncryptDecrypt;
using Xunit;

namespace Enterprise.Tests
{
    public class Part001Tests
    {
        // The code's rule: the rearranged text, padded with '^' to 100 characters, each character
        // lowered by the matching digit of the seed (seconds since 1000-01-01, ten times over).
        static string Expected(string arranged, DateTime seed)
        {
            // The cast truncates fractional seconds; for a seed in 2024 the count is about 3.2e10,
            // so it has eleven digits.
            long seconds = (long)(seed - new DateTime(1000, 1, 1)).TotalSeconds;
            string digits = "";
            // The format pads to at least ten digits, so the string is at least 100 characters;
            // with an eleven-digit count it is 110, and only the first 100 are used below.
            for (int i = 0; i < 10; i++) digits += seconds.ToString("0000000000");
            string padded = arranged.PadRight(100, '^');
            var sb = new StringBuilder();
            // Each character drops by 0 to 9 code points, so the '^' padding becomes characters
            // between 'U' and '^'.
            for (int i = 0; i < 100; i++) sb.Append((char)(padded[i] - (digits[i] - '0')));
            return sb.ToString();
        }

        [Fact]
        public void ScramblesShortTextWithDateSeed()
        {
            var enc = new clsEncDec();
            var seed = new DateTime(2024, 3, 15, 10, 30, 0);
            string five = enc.Gfn_Encrypt("abcde", seed);
            Assert.Equal(100, five.Length);
            Assert.Equal(five, enc.Gfn_Encrypt("abcde", seed));
            Assert.NotEqual(five, enc.Gfn_Encrypt("abcde", seed.AddSeconds(7)));
            // The rearranged strings are given literally and Expected only pads and shifts them,
            // so these lines fix both the layout for five and twelve characters and the shift.
            Assert.Equal(Expected("@ab^:e>d=c", seed), five);
            Assert.Equal(Expected("(04ghefabcdijkl", seed), enc.Gfn_Encrypt("abcdefghijkl", seed));
        }
    }
}
