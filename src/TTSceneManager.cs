using UnityEngine;
using UnityEngine.SceneManagement;  //required for scene management

/// <summary>
/// Controls switching between all game scenes.
/// </summary>
public class TTSceneManager : MonoBehaviour {
	public static TTSceneManager instance = null;

	/// <summary>
	/// The first instance wins; later ones do not replace it.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
		}
	}

    void Start () {
		// Single mode replaces every loaded scene, including the one holding this object.
		SceneManager.LoadScene("UI");

		// don't open into the middle of a race!
		Helpers.instance.IsInRace = false;
    }

	public void LoadMainScene(bool additive = true) {
		// don't open into the middle of a race!
		Helpers.instance.IsInRace = false;

        // Additive loading keeps the UI scene loaded; non-additive loading unloads it.
        if (additive){
        	SceneManager.LoadScene("Main", LoadSceneMode.Additive);
        }else{
        	LoadScene("Main");
        }
	}

	/**
     * Load scene by name.
     * @param {String} levelName Name of the level being loaded.
     */
	public void LoadScene(string levelName) {
		SceneManager.LoadScene(levelName);
	}
}
