using System;
using UnityEngine;

/// <summary>
/// The gameplay camera: follows the vehicle that TruckGamePlay.InitCameraSel hands it.
/// </summary>
[Serializable]
public class CameraSelection : MonoBehaviour
{
    public Vector3 offset;

    Transform target;

    public CameraSelection() {}

    public virtual void SelectedCamera(Transform target)
    {
        this.target = target;
    }

    public virtual void LateUpdate()
    {
        this.transform.position = this.target.position + this.offset;
    }
}
