// Stand-in for Unity (UnityEngine.ImageConversion and the engine's image codecs): real PNG write/read (8-bit), JPEG write (handed on to
// StbImageWriteSharp) and its size read; CRC-32.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public static class ImageConversion
	{
		public static bool LoadImage(Texture2D tex, byte[] data) { return tex.LoadImage(data, false); }
		public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable) { return tex.LoadImage(data, markNonReadable); }
		public static byte[] EncodeToPNG(Texture2D tex) { return tex.EncodeToPNG(); }
	}

	internal static class Crc32
	{
		static readonly uint[] s_Table = MakeTable();
		static uint[] MakeTable()
		{
			uint[] t = new uint[256];
			for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
			return t;
		}
		public static uint Update(uint crc, byte[] data, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++) crc = s_Table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
		public static uint Compute(byte[] data) { return Update(0xFFFFFFFFu, data, 0, data.Length) ^ 0xFFFFFFFFu; }
	}

	internal static class ImageCodec
	{
		static readonly byte[] s_PngSig = { 137, 80, 78, 71, 13, 10, 26, 10 };

		// Rows go bottom-up in a texture and top-down in a PNG.
		public static byte[] EncodePng(int w, int h, Color32[] px, bool alpha)
		{
			int bpp = alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * bpp];
				for (int r = 0; r < h; r++)
				{
					int y = h - 1 - r;
					for (int x = 0; x < w; x++)
					{
						Color32 c = px[y * w + x];
						int o = 1 + x * bpp;
						row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
						if (alpha) row[o + 3] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(s_PngSig, 0, 8);
			byte[] ihdr = new byte[13];
			Put32(ihdr, 0, w); Put32(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		public static byte[] EncodeJpg(int w, int h, Color32[] px, int quality)
		{
			byte[] rgb = new byte[w * h * 3];
			for (int r = 0; r < h; r++)
				for (int x = 0; x < w; x++)
				{
					Color32 c = px[(h - 1 - r) * w + x];
					int o = (r * w + x) * 3;
					rgb[o] = c.r; rgb[o + 1] = c.g; rgb[o + 2] = c.b;
				}
			MemoryStream jpg = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WriteJpg(rgb, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, jpg, quality);
			return jpg.ToArray();
		}
		static void Put32(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static int Get32(byte[] b, int o) { return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			Put32(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			uint crc = Crc32.Update(Crc32.Update(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
			byte[] tail = new byte[4];
			Put32(tail, 0, (int)crc);
			s.Write(head, 0, 8); s.Write(data, 0, data.Length); s.Write(tail, 0, 4);
		}

		// Returns the pixels when they could be decoded (8-bit, non-interlaced PNG), else null with the size alone; w = 0 when not an image.
		public static Color32[] Decode(byte[] data, out int w, out int h, out bool jpeg)
		{
			w = h = 0; jpeg = false;
			if (data == null || data.Length < 24) return null;
			if (data[0] == 0xFF && data[1] == 0xD8) { jpeg = true; JpegSize(data, out w, out h); return null; }
			for (int i = 0; i < 8; i++) if (data[i] != s_PngSig[i]) return null;
			int depth = 0, type = 0, interlace = 0;
			byte[] palette = null, trns = null;
			MemoryStream idat = new MemoryStream();
			for (int o = 8; o + 8 <= data.Length;)
			{
				int len = Get32(data, o);
				string t = Encoding.ASCII.GetString(data, o + 4, 4);
				if (len < 0 || o + 12 + len > data.Length) break;
				int d = o + 8;
				if (t == "IHDR") { w = Get32(data, d); h = Get32(data, d + 4); depth = data[d + 8]; type = data[d + 9]; interlace = data[d + 12]; }
				else if (t == "PLTE") { palette = new byte[len]; Array.Copy(data, d, palette, 0, len); }
				else if (t == "tRNS") { trns = new byte[len]; Array.Copy(data, d, trns, 0, len); }
				else if (t == "IDAT") idat.Write(data, d, len);
				else if (t == "IEND") break;
				o += 12 + len;
			}
			int ch = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
			if (w <= 0 || h <= 0 || depth != 8 || interlace != 0 || ch == 0 || (type == 3 && palette == null)) return null;
			byte[] raw;
			try
			{
				idat.Position = 0;
				MemoryStream m = new MemoryStream();
				using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(m);
				raw = m.ToArray();
			}
			catch (InvalidDataException) { return null; }
			int stride = w * ch;
			if (raw.Length < h * (stride + 1)) return null;
			byte[] prev = new byte[stride], cur = new byte[stride];
			Color32[] px = new Color32[w * h];
			for (int r = 0; r < h; r++)
			{
				int f = raw[r * (stride + 1)];
				Array.Copy(raw, r * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
					int p = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
					cur[i] = (byte)(cur[i] + p);
				}
				int y = h - 1 - r;
				for (int x = 0; x < w; x++)
				{
					int o = x * ch;
					Color32 c;
					if (type == 0) c = new Color32(cur[o], cur[o], cur[o], 255);
					else if (type == 4) c = new Color32(cur[o], cur[o], cur[o], cur[o + 1]);
					else if (type == 2) c = new Color32(cur[o], cur[o + 1], cur[o + 2], 255);
					else if (type == 6) c = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]);
					else
					{
						int k = cur[o] * 3;
						c = k + 2 < palette.Length ? new Color32(palette[k], palette[k + 1], palette[k + 2], 255) : new Color32(0, 0, 0, 255);
						if (trns != null && cur[o] < trns.Length) c.a = trns[cur[o]];
					}
					px[y * w + x] = c;
				}
				byte[] t2 = prev; prev = cur; cur = t2;
			}
			return px;
		}
		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}
		static void JpegSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			for (int o = 2; o + 9 < d.Length;)
			{
				if (d[o] != 0xFF) { o++; continue; }
				int m = d[o + 1];
				if (m == 0xFF || m == 0x01 || (m >= 0xD0 && m <= 0xD9)) { o += 2; continue; }
				int len = (d[o + 2] << 8) | d[o + 3];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = (d[o + 5] << 8) | d[o + 6]; w = (d[o + 7] << 8) | d[o + 8]; return; }
				o += 2 + len;
			}
		}
	}
}
