/*
 * Starts every child Animation looping on a random clip from six names, each at a random start
 * time between 0 and 3 seconds.
 */
using UnityEngine;

public class AudienceHelper : MonoBehaviour
{
    private string[] names = { "idle", "applause", "applause2", "celebration", "celebration2", "celebration3" };

	// Use this for initialization
	void Start ()
	{
	    var anims = gameObject.GetComponentsInChildren<Animation>();
        foreach (var anim in anims)
	    {
	        // The integer Range excludes its maximum, so it can pick any index from 0 to 5.
	        var randomname = names[UnityEngine.Random.Range(0, names.Length)];
            anim.wrapMode = WrapMode.Loop;
            anim.CrossFade(randomname);
	        anim[randomname].time = UnityEngine.Random.Range(0f, 3f);
	    }
    }
	
}
