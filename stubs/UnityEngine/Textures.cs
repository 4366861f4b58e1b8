// Stand-in for the Unity engine: textures, materials, sprites and fonts (no pixels are drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The format and mipChain arguments are ignored in this stub, unlike Unity, where they set
		/// the texture's format and mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = Math.Max(1, width);
			this.height = Math.Max(1, height);
		}
		/// <summary>
		/// This stub's ReadPixels and Apply do nothing, while in Unity ReadPixels copies pixels
		/// from the active render target and Apply uploads them to the GPU.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		byte[] image;

		// Takes the size from a PNG header and keeps the image; other data gives Unity's 8x8 "?" size, and false unless it is a JPEG.
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				image = data;
				return true;
			}
			width = height = 8;
			return data != null && data.Length >= 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
		}

		/// <summary>The image loaded, else a valid PNG of the texture's size (transparent: nothing is rendered).</summary>
		public byte[] EncodeToPNG()
		{
			if (image != null) return (byte[])image.Clone();
			var raw = new MemoryStream();
			for (int y = 0; y < height; y++) raw.Write(new byte[1 + width * 4]);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var ihdr = new MemoryStream();
			WriteInt(ihdr, width); WriteInt(ihdr, height);
			ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", ihdr.ToArray());
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteInt(s, data.Length);
			var td = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) td[i] = (byte)type[i];
			Array.Copy(data, 0, td, 4, data.Length);
			s.Write(td);
			uint c = 0xFFFFFFFF;
			foreach (byte b in td)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			WriteInt(s, (int)(c ^ 0xFFFFFFFF));
		}
	}

	public class RenderTexture : Texture
	{
		bool created;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public bool Create() { created = true; return true; }
		public bool IsCreated() => created;
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		/// <summary>
		/// The shader is dropped in this stub, unlike Unity, where it becomes the material's shader
		/// property.
		/// </summary>
		public Material(Shader shader) { }
		internal Material() { }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetColor(string name, Color value) => props[name] = value;
		public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
		public void SetTexture(string name, Texture value) => props[name] = value;
		public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? v as Texture : null;
		public void SetFloat(string name, float value) => props[name] = value;
		public float GetFloat(string name) => props.TryGetValue(name, out var v) && v is float f ? f : 0f;
	}

	public class Sprite : Object { }

	public class Font : Object { }
}
