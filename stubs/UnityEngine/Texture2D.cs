// Stand-in for Unity's engine: a 2D texture (blank pixels; EncodeToPNG writes a real blank PNG). Written for this project's callers; not Unity's code.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int _width, int _height) : this(_width, _height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The _mipmap flag is ignored here, unlike Unity.
		/// </summary>
		public Texture2D(int _width, int _height, TextureFormat _format, bool _mipmap) { width = _width; height = _height; format = _format; }

		/// <summary>
		/// Copies nothing here, so the texture keeps its zero pixels; Unity reads the screen's
		/// pixels into it at the given position.
		/// </summary>
		public void ReadPixels(Rect _source, int _destX, int _destY) { }

		/// <summary>
		/// Encodes zero pixels whatever was read, where Unity encodes the texture's own pixel data.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, width), h = Math.Max(1, height);
			bool alpha = format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			PutInt(ihdr, 0, w); PutInt(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);   // bit depth 8, colour type RGBA or RGB
			Chunk(png, "IHDR", ihdr);
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + w * bpp];   // filter byte 0, then transparent black (or black) pixels
				for (int y = 0; y < h; y++) zs.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutInt(byte[] _b, int _at, int _v) { _b[_at] = (byte)(_v >> 24); _b[_at + 1] = (byte)(_v >> 16); _b[_at + 2] = (byte)(_v >> 8); _b[_at + 3] = (byte)_v; }

		static void Chunk(Stream _s, string _type, byte[] _data)
		{
			var head = new byte[8];
			PutInt(head, 0, _data.Length);
			Encoding.ASCII.GetBytes(_type, 0, 4, head, 4);
			_s.Write(head, 0, 8);
			_s.Write(_data, 0, _data.Length);
			uint crc = Crc32(0xFFFFFFFFu, head, 4, 4);
			crc = Crc32(crc, _data, 0, _data.Length) ^ 0xFFFFFFFFu;
			var c = new byte[4];
			PutInt(c, 0, (int)crc);
			_s.Write(c, 0, 4);
		}

		static uint[] crcTable;
		static uint Crc32(uint _crc, byte[] _b, int _at, int _len)
		{
			if (crcTable == null)
			{
				var t = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
				crcTable = t;
			}
			for (int i = _at; i < _at + _len; i++) _crc = crcTable[(_crc ^ _b[i]) & 0xFF] ^ (_crc >> 8);
			return _crc;
		}
	}
}
