// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.lang.StringBuilder, over .NET's StringBuilder.
namespace java.lang
{
	public sealed class StringBuilder
	{
		private readonly global::System.Text.StringBuilder sb;

		public StringBuilder(int capacity)
		{
			sb = new global::System.Text.StringBuilder(capacity);
		}

		public StringBuilder append(string str)
		{
			sb.Append(str);
			return this;
		}

		public StringBuilder append(char c)
		{
			sb.Append(c);
			return this;
		}

		public string toString()
		{
			return sb.ToString();
		}
	}
}
