using UnityEngine;

public class KeepPersistent : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // The whole GameObject, children included, survives scene loads.
        DontDestroyOnLoad(this.gameObject);
	}
}
