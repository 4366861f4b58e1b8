/*
 * Exposes two inspector speeds, rotationSpeed and lerpSpeed; its Unity callbacks and drag hooks
 * all have empty bodies.
 */
using UnityEngine;

public class BarnCameraHelper : MonoBehaviour
{
    public float rotationSpeed = 6f;
    public float lerpSpeed = 3.25f;

    void Awake()
    {
    }

    void OnDestroy()
    {
    }



    public void StartDragging()
    {
    }

    public void StopDragging()
    {
    }

    void LateUpdate()
    {
    }
}
