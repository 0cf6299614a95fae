using System;
using UnityEngine;

/// <summary>
/// One level's settings, as TruckGamePlay reads them.
/// </summary>
[Serializable]
public class LevelInfoRickShaw
{
    // The vehicle's spawn point on this level.
    public GameObject RickShawPosition;

    public string LevelHelpText;

    public string ObjectiveText;

    public bool isObjectCollection;

    public bool isPhotoCaptured;

    public bool isCheckpoint;

    // The level's time in seconds.
    public float LTime;

    // Which of the vehicle's cargo sets this level carries.
    public int selectedAssetsIndex;

    public bool IsOffroadTrack;
}
