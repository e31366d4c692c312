// Stand-in for Unity (UnityEngine.Texture, Texture2D, RenderTexture, Graphics.Blit): inert; Texture2D keeps real pixels (Color32) and reads/writes PNG.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		[SerializeField] internal int m_Width, m_Height;
		[SerializeField] TextureWrapMode m_WrapMode;
		[SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public TextureWrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
	}

	public sealed class Texture2D : Texture
	{
		[SerializeField] TextureFormat m_Format;
		Color32[] m_Pixels;
		object m_Owner;
		byte[] m_Encoded;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			m_Format = textureFormat;
			Allocate(width, height);
		}

		void Allocate(int w, int h) { m_Width = Math.Max(0, w); m_Height = Math.Max(0, h); m_Pixels = new Color32[m_Width * m_Height]; m_Owner = this; }
		// A shallow clone (Instantiate) shares the pixels until it writes.
		Color32[] Pixels { get { if (!ReferenceEquals(m_Owner, this)) { m_Pixels = (Color32[])m_Pixels.Clone(); m_Owner = this; } return m_Pixels; } }
		bool HasAlpha { get { return m_Format != TextureFormat.RGB24 && m_Format != TextureFormat.RGB565 && m_Format != TextureFormat.R8 && m_Format != TextureFormat.R16 && m_Format != TextureFormat.DXT1; } }

		public TextureFormat format { get { return m_Format; } }
		public override int width { get { return m_Width; } set { throw new UnityException("not implemented"); } }
		public override int height { get { return m_Height; } set { throw new UnityException("not implemented"); } }

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat) { x = ((x % m_Width) + m_Width) % m_Width; y = ((y % m_Height) + m_Height) % m_Height; }
			else { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); }
			return y * m_Width + x;
		}
		Color32 Stored(Color32 c) { if (!HasAlpha) c.a = 255; return c; }

		public Color GetPixel(int x, int y) { return m_Pixels.Length == 0 ? Color.clear : (Color)m_Pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels[y * m_Width + x] = Stored(color); }
		public Color[] GetPixels() { Color[] r = new Color[m_Pixels.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_Pixels[i]; return r; }
		public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
		public void SetPixels(Color[] colors) { Color32[] p = Pixels; for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = Stored(colors[i]); }
		public void SetPixels32(Color32[] colors) { Color32[] p = Pixels; for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = Stored(colors[i]); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		// Nothing is rendered, so the region read from the screen or RenderTexture.active comes out cleared.
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			Color32[] p = Pixels;
			int w = (int)source.width, h = (int)source.height;
			for (int y = destY; y < destY + h && y < m_Height; y++)
				for (int x = destX; x < destX + w && x < m_Width; x++)
					if (x >= 0 && y >= 0) p[y * m_Width + x] = Stored(new Color32(0, 0, 0, 0));
		}

		public byte[] EncodeToPNG() { return ImageCodec.EncodePng(m_Width, m_Height, m_Pixels, HasAlpha); }
		public byte[] EncodeToJPG(int quality) { return ImageCodec.EncodeJpg(m_Width, m_Height, m_Pixels, quality); }
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w, h; bool jpeg;
			Color32[] px = ImageCodec.Decode(data, out w, out h, out jpeg);
			if (w <= 0) return false;
			m_Format = jpeg ? TextureFormat.RGB24 : TextureFormat.RGBA32;
			Allocate(w, h);
			if (px != null) m_Pixels = px;
			m_Encoded = data;
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		static RenderTexture s_Active;
		static RenderTexture() { UnityHost.Resetting += () => s_Active = null; }

		[SerializeField] int m_Depth;
		[SerializeField] RenderTextureFormat m_Format;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; m_Depth = depth; m_Format = format; }

		public static RenderTexture active { get { return s_Active; } set { s_Active = value; } }
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static void ReleaseTemporary(RenderTexture temp) { }
		public int depth { get { return m_Depth; } set { m_Depth = value; } }
		public RenderTextureFormat format { get { return m_Format; } set { m_Format = value; } }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
	}
}
