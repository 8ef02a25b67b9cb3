// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// ikvm.internal.CallerID, which says who asks for a class or a member.
namespace ikvm.@internal
{
	public abstract class CallerID
	{
	}
}
