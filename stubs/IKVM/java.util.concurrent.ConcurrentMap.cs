// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.util.concurrent.ConcurrentMap.
namespace java.util.concurrent
{
	public interface ConcurrentMap : java.util.Map
	{
		object putIfAbsent(object key, object value);
	}
}
