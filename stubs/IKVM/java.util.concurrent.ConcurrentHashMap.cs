// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.util.concurrent.ConcurrentHashMap, over .NET's ConcurrentDictionary.
using System.Collections.Concurrent;

namespace java.util.concurrent
{
	public class ConcurrentHashMap : ConcurrentMap
	{
		private readonly ConcurrentDictionary<object, object> map = new ConcurrentDictionary<object, object>();

		public object get(object key)
		{
			object value;
			return map.TryGetValue(key, out value) ? value : null;
		}

		public object put(object key, object value)
		{
			object previous = null;
			map.AddOrUpdate(key, value, (k, old) => { previous = old; return value; });
			return previous;
		}

		public object putIfAbsent(object key, object value)
		{
			return map.TryAdd(key, value) ? null : get(key);
		}
	}
}
