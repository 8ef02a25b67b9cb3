// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// IKVM.Attributes.SignatureAttribute, the Java generic signature of a member.
using System;

namespace IKVM.Attributes
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class SignatureAttribute : Attribute
	{
		public SignatureAttribute(string signature)
		{
		}
	}
}
