// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.nio.charset.Charset, over .NET's Encoding: a name that Encoding knows is a charset.
using System;
using System.Text;

namespace java.nio.charset
{
	public sealed class Charset
	{
		private readonly Encoding encoding;

		private Charset(Encoding encoding)
		{
			this.encoding = encoding;
		}

		public static Charset forName(string charsetName)
		{
			try
			{
				return new Charset(Encoding.GetEncoding(charsetName));
			}
			catch (ArgumentException)
			{
				throw new UnsupportedCharsetException(charsetName);
			}
		}

		public static Charset defaultCharset()
		{
			return new Charset(Encoding.Default);
		}

		public string displayName()
		{
			return encoding.WebName;
		}

		public ByteBuffer encode(string str)
		{
			return ByteBuffer.wrap(encoding.GetBytes(str));
		}

		public CharBuffer decode(ByteBuffer bb)
		{
			return new CharBuffer(encoding.GetString(bb.array(), bb.position, bb.limit() - bb.position));
		}
	}
}
