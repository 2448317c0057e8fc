// Stand-in for UnityEngine's Texture, Texture2D, Sprite and Font: sizes and pixels kept for real (image files are measured, not decoded).
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		// A blank texture with no pixels (what a missing asset becomes).
		public Texture2D() : this(0, 0) { }

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		public override int width { get => base.width; set => Resize(value, height); }
		public override int height { get => base.height; set => Resize(width, value); }

		void Resize(int w, int h)
		{
			base.width = System.Math.Max(0, w);
			base.height = System.Math.Max(0, h);
			pixels = new Color[base.width * base.height];
		}

		// Coordinates outside the texture wrap around (Unity's default repeat mode).
		int Index(int x, int y)
		{
			int w = base.width, h = base.height;
			return ((y % h + h) % h) * w + ((x % w + w) % w);
		}

		public Color GetPixel(int x, int y) => pixels.Length == 0 ? Color.clear : pixels[Index(x, y)];

		// Takes the size of PNG or JPEG data (its pixels are not decoded: they start clear); false if it is neither.
		public bool LoadImage(byte[] data)
		{
			if (!ImageSize(data, out int w, out int h)) return false;
			Resize(w, h);
			return true;
		}

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			// PNG: the signature, then the IHDR chunk with width and height (big-endian).
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			// JPEG: walk the segments to a start-of-frame marker, which holds height then width.
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte m = d[i + 1];
					if (m == 0xFF) { i++; continue; }
					int len = (d[i + 2] << 8) | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}

	public class Sprite : Object
	{
	}
}
