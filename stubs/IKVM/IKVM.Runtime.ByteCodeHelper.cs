// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// IKVM.Runtime.ByteCodeHelper: array copy, and classes and members looked up by their Java names via reflection.
using System;
using System.Reflection;
using ikvm.@internal;

namespace IKVM.Runtime
{
	public static class ByteCodeHelper
	{
		public static void arraycopy_primitive_1(Array src, int srcPos, Array dest, int destPos, int length)
		{
			Array.Copy(src, srcPos, dest, destPos, length);
		}

		public static java.lang.Class DynamicClassLiteral(string clazz, CallerID callerID)
		{
			return new java.lang.Class(FindType(clazz));
		}

		public static object DynamicCast(object obj, java.lang.Class clazz)
		{
			if (obj != null && !clazz.type.IsInstanceOfType(obj))
			{
				throw new InvalidCastException(obj.GetType().FullName + " cannot be cast to " + clazz.type.FullName);
			}
			return obj;
		}

		public static T DynamicBinderMemberLookup<T>(int kind, string clazz, string name, string sig, CallerID callerID)
		{
			return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { FindType(clazz), name }, null);
		}

		private static Type FindType(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(name);
				if (type != null)
				{
					return type;
				}
			}
			throw new TypeLoadException(name);
		}
	}
}
