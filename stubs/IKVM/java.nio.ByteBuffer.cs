// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.nio.ByteBuffer, a heap buffer wrapping a byte array.
namespace java.nio
{
	public sealed class ByteBuffer : Buffer
	{
		private readonly byte[] hb;

		private ByteBuffer(byte[] array, int offset, int length)
		{
			hb = array;
			position = offset;
			lim = offset + length;
		}

		public static ByteBuffer wrap(byte[] array)
		{
			return new ByteBuffer(array, 0, array.Length);
		}

		public static ByteBuffer wrap(byte[] array, int offset, int length)
		{
			return new ByteBuffer(array, offset, length);
		}

		public byte[] array()
		{
			return hb;
		}
	}
}
