/*
 * A clip entry with a name, volume and pitch that is edited in the Inspector; AudioManager fills
 * in source at runtime.
 */
using System;
using UnityEngine;

[Serializable]
public class Sound
{
    public string name;
    
    public AudioClip clip;

    public float volume = 1f;
    public float pitch = 1f;
    
    [HideInInspector]
    public AudioSource source;
}
