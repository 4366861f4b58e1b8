/*
 * Displays one breeding pattern entry. Callers set its sprite name, show or hide the lock overlay,
 * and write its name in upper case.
 */
using System;
using UnityEngine;

public class BreedingPatternUnlockStatus : MonoBehaviour
{
    public UILabel Name;
    public UISprite HorseTexture;
    public GameObject LockedStatus;

    void Start()
    {

    }

    public void SetImage(string img)
    {
        HorseTexture.spriteName = img;
    }

    public void SetLocked(bool isLocked)
    {
        LockedStatus.gameObject.SetActive(isLocked);
    }

    public void SetName(string name)
    {
        Name.text = name.ToUpper();
    }
}
