// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.util.Map.
namespace java.util
{
	public interface Map
	{
		object get(object key);
		object put(object key, object value);
	}
}
