// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// IKVM.Attributes.ThrowsAttribute, the Java checked exceptions that a method declares.
using System;

namespace IKVM.Attributes
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed class ThrowsAttribute : Attribute
	{
		public ThrowsAttribute(string[] classes)
		{
		}
	}
}
