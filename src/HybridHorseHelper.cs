/*
 * Keeps the two textures, their names, the tint and the blend amount in fields, and each setter
 * rewrites the body material from all of them through UpdateMaterial. The getters return those
 * kept values. SetTextures sets the first texture without its own update and relies on
 * SetSecondTexture to apply it.
 */
using UnityEngine;

// The hybrid horse model of the barn: its body mixes two horse textures by a blend amount, under a tint.
public class HybridHorseHelper : MonoBehaviour
{
	public Renderer BodyRenderer;

	private Texture2D _textureOne;
	private Texture2D _textureTwo;
	private string _textureOneName = string.Empty;
	private string _textureTwoName = string.Empty;
	private Color _color = Color.white;
	private float _blendAmount = 1f;

	public void SetTextures(Texture2D textureOne, Texture2D textureTwo, string textureOneName, string textureTwoName)
	{
		_textureOne = textureOne;
		_textureOneName = textureOneName;
		// SetSecondTexture ends in UpdateMaterial, which also applies the first texture just
		// stored, so both reach the material in one update.
		SetSecondTexture(textureTwo, textureTwoName);
	}

	public void SetSecondTexture(Texture2D textureTwo, string textureTwoName)
	{
		_textureTwo = textureTwo;
		_textureTwoName = textureTwoName;
		UpdateMaterial();
	}

	public void SetColor(Color color)
	{
		_color = color;
		UpdateMaterial();
	}

	public Color GetColor()
	{
		return _color;
	}

	public void SetBlendAmount(float amount)
	{
		_blendAmount = amount;
		UpdateMaterial();
	}

	public float GetBlendAmount()
	{
		return _blendAmount;
	}

	public Texture2D GetTextureOne()
	{
		return _textureOne;
	}

	public Texture2D GetTextureTwo()
	{
		return _textureTwo;
	}

	public string GetTextureOneName()
	{
		return _textureOneName;
	}

	public string GetTextureTwoName()
	{
		return _textureTwoName;
	}

	private void UpdateMaterial()
	{
		// Every setter ends here, so the material always shows all four stored values together.
		Material material = BodyRenderer.material;
		material.mainTexture = _textureOne;
		material.SetTexture("_BlendTex", _textureTwo);
		material.SetFloat("_Blend", _blendAmount);
		material.color = _color;
	}
}
