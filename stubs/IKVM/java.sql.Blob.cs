// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.sql.Blob, with the member that is called.
namespace java.sql
{
	public interface Blob
	{
		byte[] getBytes(long pos, int length);
	}
}
