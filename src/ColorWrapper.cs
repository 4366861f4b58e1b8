/*
 * Sets and remembers a color for the widget on this object. Awake caches the UIWidget. SetColor
 * writes to it, or falls back to a UISprite lookup and then an error log if nothing was cached,
 * such as when SetColor is called before Awake. GetColor returns the last color set, not the
 * widget's current color.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class ColorWrapper : MonoBehaviour
{
    private UIWidget _widget;
    private Color _color;

	// Use this for initialization
	void Awake ()
    {
        _widget = this.GetComponent<UIWidget>();
	}

    public void SetColor(Color color)
    {
        _color = color;

        if (_widget != null)
        {
            _widget.color = color;
        }
        else
        {
            UISprite spr = this.GetComponent<UISprite>();
            if(spr != null)
            {
                spr.color = color;
            }
            else
            {
                Logger.Error("No widget or sprite to color in ColorWrapper.cs");
            }
        }
    }

    public Color GetColor()
    {
        return _color;
    }
}
