/*
 * Gives the scene two sound channels, one for button presses and one for photo capture. Start
 * builds an AudioSource for each clip set in the Inspector, and callers then play these sources.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SoundController : MonoBehaviour
{
    public SoundController() {}

    [HideInInspector]
    public AudioSource ButtonAudioSource;

    public AudioClip ButtonAudioClip;

    [HideInInspector]
    public AudioSource photoAudioSource;

    public AudioClip photoAudioClip;

    public virtual void Start()
    {
        // A source is built only when its clip is assigned, so an unassigned clip leaves that
        // source null.
        if (ButtonAudioClip)
            this.ButtonAudioSource = GameConstants.CreateAudioSource(this.ButtonAudioClip, this.gameObject);
        if (photoAudioClip)
            this.photoAudioSource = GameConstants.CreateAudioSource(this.photoAudioClip, this.gameObject);

    }

    public virtual void ButtonClick()
    {
        // Plays the source Start built for the button clip.
        this.ButtonAudioSource.Play();
    }



}
