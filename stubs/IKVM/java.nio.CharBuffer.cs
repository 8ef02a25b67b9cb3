// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.nio.CharBuffer, as Charset.decode returns it.
namespace java.nio
{
	public sealed class CharBuffer
	{
		private readonly string text;

		internal CharBuffer(string text)
		{
			this.text = text;
		}

		public string toString()
		{
			return text;
		}
	}
}
