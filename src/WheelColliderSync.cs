/*
 * Makes a visual wheel follow its WheelCollider: each frame it spins the wheel by the collider's
 * rpm and places it below the collider object by the suspension distance.
 */
using System;
using UnityEngine;

[Serializable]
public class WheelColliderSync : MonoBehaviour
{
    private WheelCollider TyreWheelCollider;

    public GameObject TyreWheelColliderGameObject;

    public WheelColliderSync() { }

    public virtual void Start()
    {
        this.TyreWheelCollider = ((WheelCollider)TyreWheelColliderGameObject.GetComponent(typeof(WheelCollider)));
    }

    public virtual void Update()
    {
        // Rpm divided by 60 gives revolutions per second, times 360 gives degrees per second, and
        // times deltaTime gives degrees for this frame. For example, 60 rpm over a 0.02 s frame
        // turns the wheel 7.2 degrees.
        transform.Rotate(this.TyreWheelCollider.rpm/60*360*Time.deltaTime, 0, 0);
        // position
        this.transform.position = (this.TyreWheelColliderGameObject.transform.position - (this.TyreWheelColliderGameObject.transform.up * this.TyreWheelCollider.suspensionDistance));
    }

}
