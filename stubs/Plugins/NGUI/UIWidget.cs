// Stand-in for NGUI: widgets keep their text, sprite, colour, alpha, depth, size and anchors; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	[HideInInspector][SerializeField] protected Color mColor = Color.white;
	[HideInInspector][SerializeField] protected int mWidth = 100;
	[HideInInspector][SerializeField] protected int mHeight = 100;
	[HideInInspector][SerializeField] protected int mDepth;

	public Color color { get => mColor; set => mColor = value; }
	public float alpha { get => mColor.a; set => mColor.a = value; }
	public int depth { get => mDepth; set => mDepth = value; }

	// As NGUI, a widget is never narrower or lower than 2 pixels.
	public int width { get => mWidth; set => mWidth = Mathf.Max(value, 2); }
	public int height { get => mHeight; set => mHeight = Mathf.Max(value, 2); }

	/// <summary>
	/// This sets only the left, bottom and top targets held here; NGUI's SetAnchor sets all four
	/// sides, right included, and then resets and updates the anchors.
	/// </summary>
	public void SetAnchor(UnityEngine.Object target)
	{
		Transform t = target is GameObject go ? go.transform : target as Transform;
		leftAnchor.target = bottomAnchor.target = topAnchor.target = t;
	}

	// Nothing is laid out on a screen here, so anchors move nothing.
	public void UpdateAnchors() { }
}

public class UILabel : UIWidget
{
	[HideInInspector][SerializeField] protected string mText = "";

	public string text { get => mText; set => mText = value ?? ""; }
}

public class UISprite : UIWidget
{
	[HideInInspector][SerializeField] UIAtlas mAtlas;
	[HideInInspector][SerializeField] string mSpriteName = "";
	[HideInInspector][SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get => mAtlas; set => mAtlas = value; }
	public string spriteName { get => mSpriteName; set => mSpriteName = value ?? ""; }
	public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }

	// Sizes come from the atlas art, which the project does not hold: the size stays.
	public void MakePixelPerfect() { }
}

public class UITexture : UIWidget
{
	[HideInInspector][SerializeField] Texture mTexture;

	public Texture mainTexture { get => mTexture; set => mTexture = value; }
}

public class UIPanel : MonoBehaviour
{
	[HideInInspector][SerializeField] int mDepth;

	/// <summary>
	/// NGUI re-sorts its panels when a panel's depth changes; here the value is only stored.
	/// </summary>
	public int depth { get => mDepth; set => mDepth = value; }
}

public class UIAtlas : MonoBehaviour
{
	[HideInInspector][SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get => mSprites; set => mSprites = value ?? new List<UISpriteData>(); }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in mSprites) if (s != null && s.name == name) return s;
		return null;
	}

	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> list = new BetterList<string>();
		foreach (UISpriteData s in mSprites) if (s != null && !string.IsNullOrEmpty(s.name)) list.Add(s.name);
		return list;
	}
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
}

public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, size * 2));
		buffer[size++] = item;
	}
}
