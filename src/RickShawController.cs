using System;
using UnityEngine;

/// <summary>
/// The vehicle's drive, worked by TruckGamePlay's gear and accelerator buttons.
/// </summary>
[Serializable]
public class RickShawController : MonoBehaviour
{
    public WheelCollider[] DriveWheels;

    public float MotorTorque;

    public bool isReverse;

    public bool isRacePressed;

    public RickShawController() {}

    public virtual void ToggleGear()
    {
        this.isReverse = !this.isReverse;
    }

    public virtual void RaceDidPressed()
    {
        this.isRacePressed = true;
    }

    public virtual void RaceDidUnPressed()
    {
        this.isRacePressed = false;
    }

    public virtual void Update()
    {
        // The drive wheels get the motor torque while the accelerator is held, negative in reverse.
        float torque = 0;
        if (this.isRacePressed)
            torque = this.isReverse ? -this.MotorTorque : this.MotorTorque;
        for (int i = 0; i < this.DriveWheels.Length; i++)
            this.DriveWheels[i].motorTorque = torque;
    }
}
