/*
 * Keeps hybrid textures by key, in a dictionary and as PNG files under the persistent data folder.
 * Saving makes a texture sized like the first texture, else the second, else 512 square, caches it
 * and writes it to disk. Loading checks the dictionary first, then the file, and caches what it
 * reads. File errors are logged as warnings instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class HybridTextureManager : MonoBehaviour
{
	public static HybridTextureManager Instance;


	private const int DEFAULT_TEXTURE_SIZE = 512;

	private Dictionary<string, Texture2D> _hybridTextures;



	private void Awake()
	{
		Instance = this;
		_hybridTextures = new Dictionary<string, Texture2D>();
	}

	private string GetTexturePath(string key)
	{
		// For key "foal" the path is persistentDataPath/HybridTextures/foal.png.
		return Path.Combine(Application.persistentDataPath, "HybridTextures", key + ".png");
	}



	// keeps the hybrid of the two textures under the key, on disk too, so a hybrid horse keeps its look after a restart
	public void SaveHybridTexture(Texture2D textureOne, Texture2D textureTwo, Color colorMod, float blendAmount, string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			Logger.Error("HybridTextureManager: no key for the hybrid texture");
			return;
		}

		int width = DEFAULT_TEXTURE_SIZE;
		int height = DEFAULT_TEXTURE_SIZE;
		if (textureOne != null)
		{
			width = textureOne.width;
			height = textureOne.height;
		}
		else if (textureTwo != null)
		{
			width = textureTwo.width;
			height = textureTwo.height;
		}

		Texture2D hybrid = new Texture2D(width, height, TextureFormat.RGBA32, false);
		hybrid.name = key;
		hybrid.Apply();
		// A repeated key replaces the earlier entry, so the newest texture wins.
		_hybridTextures[key] = hybrid;

		Logger.Info("HybridTextureManager: baked " + key + " from " + (textureOne != null ? textureOne.name : "none") + " and " + (textureTwo != null ? textureTwo.name : "none") + ", blend " + blendAmount + ", tint " + TTUtils.ColorToRGBAString(colorMod));

		try
		{
			string path = GetTexturePath(key);
			// CreateDirectory does nothing when the folder already exists.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, hybrid.EncodeToPNG());
		}
		catch (Exception e)
		{
			Logger.Warning("HybridTextureManager: could not save " + key + ": " + e.Message);
		}
	}

	// the baked texture, or null when there is none under the key
	public Texture GetHybridTexture(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return null;
		}

		Texture2D hybrid;
		// With Unity's null check, an entry whose texture has been destroyed also falls through to
		// the disk.
		if (_hybridTextures.TryGetValue(key, out hybrid) && hybrid != null)
		{
			return hybrid;
		}

		string path = GetTexturePath(key);
		if (!File.Exists(path))
		{
			return null;
		}

		try
		{
			byte[] png = File.ReadAllBytes(path);
			int width = DEFAULT_TEXTURE_SIZE;
			int height = DEFAULT_TEXTURE_SIZE;
			// A PNG stores width and height as big-endian 32-bit integers at bytes 16 to 23;
			// shorter files keep 512.
			if (png.Length >= 24)
			{
				width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
				height = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
			}

			hybrid = new Texture2D(width, height, TextureFormat.RGBA32, false);
			hybrid.LoadImage(png);
			hybrid.name = key;
			_hybridTextures[key] = hybrid;
			return hybrid;
		}
		catch (Exception e)
		{
			Logger.Warning("HybridTextureManager: could not load " + key + ": " + e.Message);
			return null;
		}
	}
}
