/*
 * Tracks open popups in one static list: PopupInit adds once, ClosePopup removes and destroys,
 * AnyPopupOpen drops destroyed popups before counting.
 */
using System.Collections.Generic;
using UnityEngine;

public class TTPopupBase : MonoBehaviour
{
	static List<TTPopupBase> _openPopups = new List<TTPopupBase>();

	public static bool AnyPopupOpen
	{
		get
		{
			_openPopups.RemoveAll(popup => popup == null);
			return _openPopups.Count > 0;
		}
	}

	public void PopupInit()
	{
		if (!_openPopups.Contains(this))
		{
			_openPopups.Add(this);
		}
	}

	public void ClosePopup()
	{
		_openPopups.Remove(this);
		Destroy(gameObject);
	}
}
