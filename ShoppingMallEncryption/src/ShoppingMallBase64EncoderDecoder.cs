/*
 * Converts bytes to text in the 64-character alphabet A–Z, a–z, 0–9, '+', '/' and back again. The
 * static constructor builds VALUETOCHAR and its reverse table CHARTOVALUE, and encode and decode
 * both depend on those tables. encode turns each 3-byte group into 4 characters and inserts the
 * z[1] separator once a line would pass 76 characters. A 1- or 2-byte tail is encoded as a
 * zero-padded group and cut short. decode gathers 6-bit values in a four-state loop, skips
 * unmapped characters and drops one output byte for each '=' it reads.
 */
using System;
using java.lang;
using IKVM.Attributes;
using IKVM.Runtime;
namespace com.quabetec.feba.tools.shoppingmallencryption
{
	public sealed class ShoppingMallBase64EncoderDecoder : global::java.lang.Object
	{
		public const string LOGNAME = "Base64EncoderDecoder";
		internal static readonly char[] VALUETOCHAR;
		internal static readonly int[] CHARTOVALUE;
		/// <summary>
		/// CHARTOVALUE marks characters outside the alphabet with IGNORE and '=' with PAD; neither
		/// value can be a real 6-bit value.
		/// </summary>
		internal const int IGNORE = (-1);
		internal const int PAD = (-2);
		private static readonly string[] z;
		private static readonly int[] StringKey = new int[] { 86, 88, 108, 110, 125 };

		public static string encode(byte[] barr)
		{
			int capacity = (barr.Length + 2) / 3 * 4;
			// Reserves two extra characters per 76-character line. For 100 bytes: (102/3)*4 = 136,
			// plus (135/76)*2 = 2, giving 138.
			capacity += (capacity - 1) / 76 * 2;
			global::java.lang.StringBuilder stringBuilder = new global::java.lang.StringBuilder(capacity);
			int lineLength = 0;
			int wholeLength = barr.Length / 3 * 3;
			int remainder = barr.Length - wholeLength;
			for (int index = 0; index < wholeLength; index += 3)
			{
				lineLength += 4;
				// lineLength counts the characters on the current line. When adding this group
				// would pass 76, the separator goes before the group and the count restarts at 0.
				if (lineLength > 76)
				{
					lineLength = 0;
					stringBuilder.append(z[1]);
				}
				// Packs three bytes into 24 bits, then splits them into four 6-bit indexes. For
				// example, 0x4D,0x61,0x6E gives 0x4D616E, which yields 19,22,5,46, or "TWFu".
				int combined = barr[index] & 255;
				combined <<= 8;
				combined |= barr[index + 1];
				combined <<= 8;
				combined |= barr[index + 2];
				int fourth = combined & 0x3F;
				combined >>= 6;
				int third = combined & 0x3F;
				combined >>= 6;
				int second = combined & 0x3F;
				combined >>= 6;
				int first = combined & 0x3F;
				stringBuilder.append(VALUETOCHAR[first]);
				stringBuilder.append(VALUETOCHAR[second]);
				stringBuilder.append(VALUETOCHAR[third]);
				stringBuilder.append(VALUETOCHAR[fourth]);
			}
			switch (remainder)
			{
			case 1:
				lineLength += 4;
				if (lineLength > 76)
				{
					lineLength = 0;
					stringBuilder.append(z[1]);
				}
				// The recursive call encodes one 3-byte group, so it never inserts a separator.
				// Its first two characters hold all 8 bits of the last byte.
				stringBuilder.append(encode(new byte[3]
				{
					barr[wholeLength],
					0,
					0
				}).Substring(0, 2));
				stringBuilder.append(z[0]);
				break;
			case 2:
				lineLength += 4;
				if (lineLength > 76)
				{
					stringBuilder.append(z[1]);
				}
				// With two bytes left, the first three characters hold all 16 bits and one '='
				// fills the group.
				stringBuilder.append(encode(new byte[3]
				{
					barr[wholeLength],
					barr[wholeLength + 1],
					0
				}).Substring(0, 3));
				stringBuilder.append("=");
				break;
			}
			return stringBuilder.toString();
		}

		private ShoppingMallBase64EncoderDecoder()
		{
		}

		public static byte[] decode(string str)
		{
			int length = str.Length;
			// Sized for every input character. Characters that are skipped, or a trailing group of
			// fewer than four characters, leave unused room that the trim below removes.
			byte[] array = new byte[length / 4 * 3];
			int state = 0;
			int combined = 0;
			int outIndex = 0;
			int padCount = 0;
			for (int i = 0; i < length; i++)
			{
				int c = str[i];
				// CHARTOVALUE covers only codes 0–255, so any higher character is skipped like a
				// space or a line break.
				int value = (c > 255) ? IGNORE : CHARTOVALUE[c];
				if (value == IGNORE)
				{
					continue;
				}
				// '=' counts as 0 so its group still completes, and padCount later removes the
				// bytes it produced. For example, "TQ==" builds 0x4D0000 and yields 3 bytes, and
				// subtracting 2 pads leaves just 0x4D.
				if (value == PAD)
				{
					value = 0;
					padCount++;
				}
				switch (state)
				{
				case 0:
					combined = value;
					state = 1;
					break;
				case 1:
					combined <<= 6;
					combined |= value;
					state = 2;
					break;
				case 2:
					combined <<= 6;
					combined |= value;
					state = 3;
					break;
				case 3:
					combined <<= 6;
					combined |= value;
					array[outIndex + 2] = (byte)combined;
					combined = (int)((uint)combined >> 8);
					array[outIndex + 1] = (byte)combined;
					combined = (int)((uint)combined >> 8);
					array[outIndex] = (byte)combined;
					outIndex += 3;
					state = 0;
					break;
				}
			}
			// The copy happens only when pads or skipped characters left the buffer longer than
			// the decoded bytes.
			outIndex -= padCount;
			if (array.Length != outIndex)
			{
				byte[] trimmed = new byte[outIndex];
				ByteCodeHelper.arraycopy_primitive_1((Array)array, 0, (Array)trimmed, 0, outIndex);
				array = trimmed;
			}
			return array;
		}

		/// <summary>
		/// XORs each character with StringKey, cycling through its five entries by index, and
		/// interns the result.
		/// </summary>
		private static string Deobfuscate(string text)
		{
			char[] chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				chars[i] = (char)(chars[i] ^ StringKey[i % 5]);
			}
			return string.Intern(new string(chars));
		}

		static ShoppingMallBase64EncoderDecoder()
		{
			z = new string[2];
			z[0] = Deobfuscate("ke");
			z[1] = Deobfuscate("[R");
			VALUETOCHAR = new char[64];
			CHARTOVALUE = new int[256];
			for (int i = 0; i <= 25; i++)
			{
				VALUETOCHAR[i] = (char)(65 + i);
			}
			for (int i = 0; i <= 25; i++)
			{
				VALUETOCHAR[i + 26] = (char)(97 + i);
			}
			for (int i = 0; i <= 9; i++)
			{
				VALUETOCHAR[i + 52] = (char)(48 + i);
			}
			VALUETOCHAR[62] = '+';
			VALUETOCHAR[63] = '/';
			// Every code is set to IGNORE first, so that only the 64 alphabet characters and '='
			// get real entries afterwards.
			for (int i = 0; i < 256; i++)
			{
				CHARTOVALUE[i] = IGNORE;
			}
			for (int i = 0; i < 64; i++)
			{
				CHARTOVALUE[(int)VALUETOCHAR[i]] = i;
			}
			CHARTOVALUE[61] = PAD;
		}
	}
}
