/*
 * Awake lays out one button per sprite of the collectible atlas in a grid of 3 columns and up to 4
 * rows, 134 units apart across and 136 down. The grid starts at (-134, 136), so the middle column
 * sits at x 0. Sprites past the twelfth get no button.
 */
using UnityEngine;

public class CollectibleScrollView : MonoBehaviour
{
    public GameObject CollectibleButtonPrefab;
    public Transform Container;
    public UIAtlas CollectibleAtlas;
	
	void Awake ()
    {
        int startX = -134;
        int startY = 136;

        BetterList<string> spriteArray = CollectibleAtlas.GetListOfSprites();

        // The sprites are copied into an array so they can be read by a running index inside the
        // grid loops.
        string[] buttonArray = new string[spriteArray.size];
        int count = 0;

        foreach(string str in spriteArray)
        {
            buttonArray[count] = str;
            count++;
        }

        count = 0;

		for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // This check stops the grid once sprites run out. With 5 sprites, the first row is
                // full and the second holds two buttons.
                if(count < buttonArray.Length)
                {
                    GameObject newButton = GameObject.Instantiate(CollectibleButtonPrefab);
                    newButton.transform.SetParent(Container);
                    // SetParent keeps world scale by default, so local scale is reset to 1 under
                    // the container.
                    newButton.transform.localScale = Vector3.one;
                    newButton.transform.localPosition = new Vector3(startX, startY, 0);
                    startX += 134;

                    CollectibleButton button = newButton.GetComponent<CollectibleButton>();
                    button.Initialize(buttonArray[count]);

                    count++;
                }
            }
            startX = -134;
            startY -= 136;
        }
	}
	
	// Use this for initialization
	void Start ()
    {
	}
}
