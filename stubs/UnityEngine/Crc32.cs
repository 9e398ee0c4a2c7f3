// Part of the host engine stand-in (no engine type): CRC-32 as zlib and PNG compute it, for Animator.StringToHash and Texture2D.EncodeToPNG.
namespace UnityEngine
{
	internal static class Crc32
	{
		static readonly uint[] s_table = MakeTable();

		static uint[] MakeTable()
		{
			var table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}

		public static uint Compute(byte[] data, int start, int count)
		{
			uint c = 0xFFFFFFFFu;
			for (int i = start; i < start + count; i++)
				c = s_table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
			return c ^ 0xFFFFFFFFu;
		}
	}
}
