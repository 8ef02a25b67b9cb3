// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.nio.charset.UnsupportedCharsetException, thrown by Charset.forName for a name it does not know.
namespace java.nio.charset
{
	public class UnsupportedCharsetException : global::System.ArgumentException
	{
		public UnsupportedCharsetException(string charsetName) : base(charsetName)
		{
		}
	}
}
