// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.lang.Object, the base of the classes that IKVM converted.
namespace java.lang
{
	public class Object
	{
	}
}
