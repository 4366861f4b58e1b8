/*
 * Sets a label's text to its localized string on Awake, optionally in upper case, and can keep it
 * updated when the language changes.
 */
using System;
using UnityEngine;
using ArabicSupport;

[RequireComponent(typeof(UILabel))]
public class iLocLabel : MonoBehaviour
{
    private UILabel label;
    public string key;
    
	public bool SUBSCRIBE_TO_CHANGES; 
	public bool FORCE_UPPER;

    void Awake()
    {
        this.label = GetComponent<UILabel>();
        // An empty key takes the label's current text as the key; a null key does not match this
        // check.
        if (key == string.Empty)
        {
            key = label.text;
        }
        string str = iLoc.T(key);

        if(FORCE_UPPER){
			str = str.ToUpper();
        }

		label.text =  str;//get new localized language
		
		//should we update when the language is changed
		if (SUBSCRIBE_TO_CHANGES)
		{
			iLoc.OnLanguageChanged += HandleOnLanguageChanged;	
		}
    }
    
	/// <summary>
	/// Runs only when subscribed, and applies FORCE_UPPER again.
	/// </summary>
	void HandleOnLanguageChanged (iLoc.Language newLanguage)
    {
        this.label.text = iLoc.T(key);

        if (FORCE_UPPER)
        {
            label.text = label.text.ToUpper();
        }

    }

    void OnDestroy()
    {
        // The flag must keep its Awake value so that this removal matches the subscription.
        if (SUBSCRIBE_TO_CHANGES)
        {
            iLoc.OnLanguageChanged -= HandleOnLanguageChanged;
        }
    }
}
