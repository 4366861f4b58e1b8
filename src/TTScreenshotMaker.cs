/*
 * Captures the screen into a texture on request, using the Instance set by the latest Awake. It
 * waits for the end of the frame, so that rendering is done before ReadPixels. It then copies the
 * full screen into an RGB texture without mipmaps and hands it to the callback two frames later.
 */
using System;
using System.Collections;
using UnityEngine;

public class TTScreenshotMaker : MonoBehaviour
{
    public static TTScreenshotMaker Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void GetScreenshot(Action<Texture2D> onComplete)
    {
        StartCoroutine(CaptureScreenshot(onComplete));
    }

    private IEnumerator CaptureScreenshot(Action<Texture2D> onComplete)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        onComplete(tex);
    }
}
