// Stand-in for the host engine's UnityEngine.Texture, Texture2D and RenderTexture: sized images whose pixels are all clear; a Texture2D encodes as a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// Takes the size of a PNG (from its header); the pixels stay clear. False for other data.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}

		// An 8-bit RGBA PNG of the texture's size, every pixel transparent black.
		public byte[] EncodeToPNG()
		{
			var raw = new byte[(width * 4 + 1) * height]; // each row: filter byte 0, then the pixels
			byte[] pixels;
			using (var zipped = new MemoryStream())
			{
				using (var z = new ZLibStream(zipped, CompressionLevel.Optimal))
					z.Write(raw, 0, raw.Length);
				pixels = zipped.ToArray();
			}
			var header = new byte[13];
			WriteBigEndian(header, 0, width);
			WriteBigEndian(header, 4, height);
			header[8] = 8; // bit depth
			header[9] = 6; // colour type RGBA
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", pixels);
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBigEndian(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void WriteChunk(Stream png, string type, byte[] data)
		{
			var chunk = new byte[8 + data.Length + 4];
			WriteBigEndian(chunk, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			Array.Copy(data, 0, chunk, 8, data.Length);
			WriteBigEndian(chunk, 8 + data.Length, (int)Crc32.Compute(chunk, 4, 4 + data.Length));
			png.Write(chunk, 0, chunk.Length);
		}
	}

	public class RenderTexture : Texture
	{
	}
}
