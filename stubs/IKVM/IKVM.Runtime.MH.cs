// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// IKVM.Runtime.MH, a method handle: T1 is the receiver, T2 and T3 the arguments, TR the result.
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace IKVM.Runtime
{
	public sealed class MH<T1, T2, T3, TR>
	{
		private readonly Func<T1, T2, T3, TR> target;

		internal MH(Type type, string name)
		{
			MethodInfo method = type.GetMethod(name, new Type[] { typeof(T2), typeof(T3) });
			ParameterExpression a = Expression.Parameter(typeof(T1)), b = Expression.Parameter(typeof(T2)), c = Expression.Parameter(typeof(T3));
			target = Expression.Lambda<Func<T1, T2, T3, TR>>(Expression.Call(Expression.Convert(a, type), method, b, c), a, b, c).Compile();
		}

		public TR Invoke(T1 a, T2 b, T3 c)
		{
			return target(a, b, c);
		}
	}
}
