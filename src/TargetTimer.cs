using System;
using UnityEngine;

/// <summary>
/// A level's timer: StartTimer counts the level's time down in game time, and at zero the level is
/// over with TimesUp.
/// </summary>
[Serializable]
public class TargetTimer : MonoBehaviour
{
    public TruckGamePlay GamePlay;

    public float timeLeft;

    public bool isRunning;

    public TargetTimer() {}

    public virtual void StartTimer(float time)
    {
        this.timeLeft = time;
        this.isRunning = true;
    }

    public virtual void Update()
    {
        if (!this.isRunning)
            return;
        this.timeLeft -= Time.deltaTime;
        if (this.timeLeft <= 0)
        {
            this.isRunning = false;
            this.GamePlay.TimesUp();
        }
    }
}
