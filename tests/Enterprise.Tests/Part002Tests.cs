/*
 * Tests two helpers of the shopping-mall encryption package. One is a Base64 codec that wraps long
 * output and skips stray characters when decoding; it is checked against .NET's
 * Convert.ToBase64String. The other is a string/byte converter that takes a charset by name and
 * can read from a java.sql.Blob; it is checked against System.Text.Encoding.
 */
using System;
using System.Linq;
using System.Text;
using com.quabetec.feba.tools.shoppingmallencryption;
using Xunit;

namespace Enterprise.Tests
{
    public class Part002Tests
    {
        /// <summary>
        /// The standard Base64 alphabet, used below to filter line separators and '=' padding out
        /// of the encoder's output.
        /// </summary>
        const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

        [Fact]
        public void Base64EncodesWithWrappingAndDecodesBack()
        {
            var rnd = new Random(2);
            // Sizes 0 to 5 cover every remainder modulo 3 and so each padding case; 57 bytes
            // encode to exactly 76 characters, so 57, 58 and 59 straddle the point where wrapping
            // starts.
            foreach (int n in new[] { 0, 1, 2, 3, 4, 5, 57, 58, 59, 200 })
            {
                var bytes = new byte[n];
                rnd.NextBytes(bytes);
                string text = ShoppingMallBase64EncoderDecoder.encode(bytes);
                Assert.Equal(bytes, ShoppingMallBase64EncoderDecoder.decode(text));
                // Once everything outside the alphabet is dropped, including '=' and separators,
                // the result must equal .NET's encoding without its padding.
                Assert.Equal(Convert.ToBase64String(bytes).TrimEnd('='), new string(text.Where(c => Alphabet.IndexOf(c) >= 0).ToArray()));
                // Characters other than alphabet letters and '=' appear only when the input
                // exceeds 57 bytes, that is, more than one 76-character line.
                Assert.Equal(n > 57, text.Any(c => c != '=' && Alphabet.IndexOf(c) < 0));
            }
            // The decoder skips the leading space, the '*', CR, LF and the non-ASCII euro sign;
            // what remains, "aGVsbG8h", decodes to the six expected ASCII bytes.
            Assert.Equal(Encoding.ASCII.GetBytes("hello!"), ShoppingMallBase64EncoderDecoder.decode(" aGVs*bG8h\r\n\u20AC"));
        }

        [Fact]
        public void ConvertsStringsAndBytesInNamedCharset()
        {
            string text = "Grüße €";
            byte[] utf8 = ShoppingMallStringByteConverter.convertStringtoByteArray(text, "UTF-8");
            Assert.Equal(Encoding.UTF8.GetBytes(text), utf8);
            Assert.Equal(text, ShoppingMallStringByteConverter.convertByteArrayToString(utf8, "UTF-8"));
            // Offset 2 and length 5 count bytes of the UTF-8 form: "Gr" takes bytes 0–1, ü and ß
            // two bytes each and e one, so bytes 2–6 decode to "üße".
            Assert.Equal("üße", ShoppingMallStringByteConverter.convertByteArrayToString(utf8, 2, 5, "UTF-8"));
            Assert.Throws<java.nio.charset.UnsupportedCharsetException>(() => ShoppingMallStringByteConverter.convertStringtoByteArray(text, "no-such-charset"));
        }

        class TestBlob : java.sql.Blob
        {
            /// <summary>
            /// Echoes the position and length as bytes so the test can see that both were passed
            /// through unchanged.
            /// </summary>
            public byte[] getBytes(long pos, int length) => new[] { (byte)pos, (byte)length };
        }

        [Fact]
        public void ReadsBytesFromBlob()
        {
            // The converter must return exactly what getBytes gave for position 7 and length 3.
            Assert.Equal(new byte[] { 7, 3 }, ShoppingMallStringByteConverter.convertBlobToByteArray(new TestBlob(), 7, 3));
        }
    }
}
