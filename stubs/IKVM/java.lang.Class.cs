// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.lang.Class, holding the .NET type that stands for the Java class.
namespace java.lang
{
	public sealed class Class
	{
		internal readonly global::System.Type type;

		internal Class(global::System.Type type)
		{
			this.type = type;
		}
	}
}
