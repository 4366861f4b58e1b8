/*
 * Shows the support screen by activating its own game object.
 */
using UnityEngine;

public class CustomerSupportScreen : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}
}
