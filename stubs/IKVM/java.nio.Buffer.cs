// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.nio.Buffer: the part of a buffer between position and limit is its content.
namespace java.nio
{
	public abstract class Buffer
	{
		internal int position;
		internal int lim;

		public int limit()
		{
			return lim;
		}
	}
}
