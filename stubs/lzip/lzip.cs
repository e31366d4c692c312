// Stand-in for the lzip plugin (gzip part): gzip in and out of caller-sized buffers, handed on to System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

public static class lzip
{
	// Returns the bytes written to outBuffer, or -1 when they do not fit. level 1 is fastest, 9 and up smallest.
	public static int gzip(byte[] source, byte[] outBuffer, int level, bool addHeader, bool addFooter)
	{
		CompressionLevel cl = level <= 1 ? CompressionLevel.Fastest : level >= 9 ? CompressionLevel.SmallestSize : CompressionLevel.Optimal;
		MemoryStream ms = new MemoryStream();
		using (GZipStream gz = new GZipStream(ms, cl, true))
			gz.Write(source, 0, source.Length);
		byte[] all = ms.ToArray();
		int start = addHeader ? 0 : 10;
		int length = all.Length - start - (addFooter ? 0 : 8);
		if (length > outBuffer.Length)
			return -1;
		Buffer.BlockCopy(all, start, outBuffer, 0, length);
		return length;
	}

	// The size gzip's footer records (the last four bytes, little-endian).
	public static int gzipUncompressedSize(byte[] source)
	{
		if (source == null || source.Length < 4)
			return 0;
		int n = source.Length;
		return source[n - 4] | (source[n - 3] << 8) | (source[n - 2] << 16) | (source[n - 1] << 24);
	}

	// Returns the bytes written to outBuffer, or -1 when the data is broken or does not fit.
	public static int unGzip(byte[] source, byte[] outBuffer, bool hasHeader, bool hasFooter)
	{
		try
		{
			MemoryStream input = new MemoryStream(source);
			Stream s = hasHeader ? (Stream)new GZipStream(input, CompressionMode.Decompress) : new DeflateStream(input, CompressionMode.Decompress);
			using (s)
			{
				MemoryStream output = new MemoryStream();
				s.CopyTo(output);
				if (output.Length > outBuffer.Length)
					return -1;
				output.Position = 0;
				return output.Read(outBuffer, 0, (int)output.Length);
			}
		}
		catch (InvalidDataException)
		{
			return -1;
		}
	}
}
