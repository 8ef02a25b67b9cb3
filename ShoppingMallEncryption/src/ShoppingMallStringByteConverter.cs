/*
 * Converts between strings and bytes using java.nio charsets looked up by name, and reads bytes
 * from a java.sql.Blob. Charset lookups are cached in a concurrent map keyed by the exact name
 * passed. The static constructor seeds that map with CHARACTER_SET and with the default charset.
 * The overloads without a charset name use DEFAULT_CHARSET, the default charset's display name,
 * which is therefore always a cache hit. Blob access uses a class literal and a getBytes handle
 * that are resolved dynamically on first use and kept in static fields, sharing one caller id.
 */
using System;
using java.util.concurrent;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using java.nio;
using java.nio.charset;
namespace com.quabetec.feba.tools.shoppingmallencryption
{
	public class ShoppingMallStringByteConverter : global::java.lang.Object
	{
		[Signature("Ljava/util/concurrent/ConcurrentMap<Ljava/lang/String;Ljava/nio/charset/Charset;>;")]
		private static readonly global::java.util.concurrent.ConcurrentMap charsetsByAlias;
		private static readonly string CHARACTER_SET;
		private static readonly string DEFAULT_CHARSET;
		public static bool UseAlternatePath;
		internal static global::java.lang.Class BlobClass;
		private static global::ikvm.@internal.CallerID callerId;
		internal static global::IKVM.Runtime.MH<object, long, int, byte[]> GetBytesHandle;
		private static readonly int[] StringKey = new int[] { 69, 11, 43, 75, 127 };

		[Throws(new string[] { "java.nio.charset.UnsupportedCharsetException" })]
		private static global::java.nio.charset.Charset lookup(string b)
		{
			// Names are cached exactly as given, so two spellings of the same charset get separate
			// entries.
			global::java.nio.charset.Charset charset = (global::java.nio.charset.Charset)((global::java.util.Map)charsetsByAlias).get(b);
			if (charset != null)
			{
				return charset;
			}
			// On a cache miss, Charset.forName throws for an unknown or illegal name, and nothing
			// is cached. putIfAbsent keeps an entry that another thread may have stored first.
			charset = global::java.nio.charset.Charset.forName(b);
			charsetsByAlias.putIfAbsent(b, charset);
			return charset;
		}

		[Throws(new string[] { "java.io.UnsupportedEncodingException" })]
		public static byte[] convertStringtoByteArray(string str1, string str2)
		{
			global::java.nio.charset.Charset charset = lookup(str2);
			// The backing array of the encoded buffer can be longer than its content, so only the
			// first limit() bytes are copied.
			global::java.nio.ByteBuffer byteBuffer = charset.encode(str1);
			byte[] a = byteBuffer.array();
			int num = ((global::java.nio.Buffer)byteBuffer).limit();
			byte[] array = new byte[num];
			ByteCodeHelper.arraycopy_primitive_1((Array)a, 0, (Array)array, 0, num);
			return array;
		}

		[Throws(new string[] { "java.io.UnsupportedEncodingException" })]
		public static string convertByteArrayToString(byte[] barr, int i1, int i2, string str)
		{
			global::java.nio.charset.Charset charset = lookup(str);
			// i1 is the starting offset and i2 the number of bytes to decode. Charset.decode
			// replaces malformed input rather than throwing.
			global::java.nio.ByteBuffer byteBuffer = global::java.nio.ByteBuffer.wrap(barr, i1, i2);
			return charset.decode(byteBuffer).toString();
		}

		[Throws(new string[] { "java.io.UnsupportedEncodingException" })]
		public static string convertByteArrayToString(byte[] barr, string str)
		{
			global::java.nio.charset.Charset charset = lookup(str);
			global::java.nio.ByteBuffer a = global::java.nio.ByteBuffer.wrap(barr);
			return charset.decode(a).toString();
		}

		public ShoppingMallStringByteConverter()
		{
		}

		[Throws(new string[] { "java.io.UnsupportedEncodingException" })]
		public static byte[] convertStringtoByteArray(string str)
		{
			return convertStringtoByteArray(str, DEFAULT_CHARSET);
		}

		[Throws(new string[] { "java.io.UnsupportedEncodingException" })]
		public static string convertByteArrayToString(byte[] barr, int i1, int i2)
		{
			return convertByteArrayToString(barr, i1, i2, DEFAULT_CHARSET);
		}

		[Throws(new string[] { "java.io.UnsupportedEncodingException" })]
		public static string convertByteArrayToString(byte[] barr)
		{
			return convertByteArrayToString(barr, DEFAULT_CHARSET);
		}

		[Throws(new string[] { "java.sql.SQLException" })]
		public static byte[] convertBlobToByteArray(object b, long l, int i)
		{
			// A null blob skips the cast and goes straight to GetBlobBytes. Otherwise the object
			// is cast to java.sql.Blob first.
			object result = b;
			if (b != null)
			{
				result = ByteCodeHelper.DynamicCast(result, GetBlobClass());
			}
			return GetBlobBytes(result, l, i);
		}

		/// <summary>
		/// Uses the same XOR-and-intern scheme as the encoder class, but with its own key.
		/// </summary>
		private static string Deobfuscate(string text)
		{
			char[] chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				chars[i] = (char)(chars[i] ^ StringKey[i % 5]);
			}
			return string.Intern(new string(chars));
		}

		static ShoppingMallStringByteConverter()
		{
			charsetsByAlias = (global::java.util.concurrent.ConcurrentMap)new global::java.util.concurrent.ConcurrentHashMap();
			string propertyName = Deobfuscate("\u7F16\u7979\u797C\u7985");
			string defaultCharacterSet = Deobfuscate("\u0010_mfG");
			// getProperty returns the fallback when the property is unset. If the resulting name
			// is not a supported charset, forName on the next lines fails the static
			// initialization.
			CHARACTER_SET = global::java.lang.System.getProperty(propertyName, defaultCharacterSet);
			DEFAULT_CHARSET = global::java.nio.charset.Charset.defaultCharset().displayName();
			((global::java.util.Map)charsetsByAlias).put(CHARACTER_SET, global::java.nio.charset.Charset.forName(CHARACTER_SET));
			((global::java.util.Map)charsetsByAlias).put(DEFAULT_CHARSET, global::java.nio.charset.Charset.defaultCharset());
		}

		/// <summary>
		/// Resolves the java.sql.Blob class on first call and returns the stored instance
		/// afterwards.
		/// </summary>
		internal static global::java.lang.Class GetBlobClass()
		{
			if (BlobClass == null)
			{
				BlobClass = ByteCodeHelper.DynamicClassLiteral("java.sql.Blob", GetCallerId());
			}
			return BlobClass;
		}

		internal static global::ikvm.@internal.CallerID GetCallerId()
		{
			if (callerId == null)
			{
				callerId = new DefaultCallerId();
			}
			return callerId;
		}

		/// <summary>
		/// The handle binds Blob.getBytes with descriptor (JI)[B, so the long argument is the start
		/// position and the int the length, in that order.
		/// </summary>
		internal static byte[] GetBlobBytes(object b, long i, int l)
		{
			if (GetBytesHandle == null)
			{
				GetBytesHandle = ByteCodeHelper.DynamicBinderMemberLookup<MH<object, long, int, byte[]>>(9, "java.sql.Blob", "getBytes", "(JI)[B", GetCallerId());
			}
			return GetBytesHandle.Invoke(b, i, l);
		}

		/// <summary>
		/// An empty CallerID subclass whose single instance identifies this class to the dynamic
		/// lookups.
		/// </summary>
		private sealed class DefaultCallerId : global::ikvm.@internal.CallerID
		{
			internal DefaultCallerId()
			{
			}
		}
	}
}
