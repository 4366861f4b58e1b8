/*
 * Points this object's camera at the shared engine render texture from ScreenManager. It points
 * the camera at the texture again when the screen resolution changes or when the texture reports
 * that it is no longer created.
 */
using UnityEngine;

public class TTRenderTextureHelper : MonoBehaviour
{

	RenderTexture _renderTexture;
    bool _hasBeenAssigned;

	void Awake () {
		AssignRenderTexture();
        ScreenManager.OnScreenResChanged += OnScreenResChanged;
	}

    private void AssignRenderTexture() 
    {
        Camera cam = gameObject.GetComponent<Camera>();
        if( cam != null )
        {
            _renderTexture = ScreenManager.Instance.GetEngineTexture();
            cam.targetTexture = _renderTexture;
            _hasBeenAssigned = true;
        }
        else
        {
            Logger.Error("Tried to set a render texture on a camera with no camera object " + gameObject.name);
        }
    }

    private void OnScreenResChanged(RenderTexture rt)
    {
        _hasBeenAssigned = false;
        AssignRenderTexture();
    }

    /// <summary>
    /// The event is static, so without this unsubscribe it would keep calling into this destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        ScreenManager.OnScreenResChanged -= OnScreenResChanged;
    }

    void Update()
    {
        // When the texture reports it is not created, the camera is given the engine texture
        // again. _hasBeenAssigned limits this to objects whose camera was set up successfully.
        if (_renderTexture != null && !_renderTexture.IsCreated() && _hasBeenAssigned)
        {
            AssignRenderTexture();
        }
    }
}
