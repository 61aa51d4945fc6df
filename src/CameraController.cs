using EZCameraShake;
using MMO.Framework;
using UnityEngine;

/// <summary>
/// Sits on the main camera; shakes are handed to the camera's CameraShaker.
/// </summary>
public class CameraController : MonoBehaviour
{
    public void Shake(CameraShakeInstance instance)
    {
        gameObject.GET<CameraShaker>().Shake(instance);
    }
}
