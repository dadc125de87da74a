/*
 * Gives each configured Sound its own AudioSource on this object when it wakes, then plays or
 * stops a sound by looking it up by name.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    void Awake()
    {
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
        }
    }

    public void Play(string soundName)
    {
        // The lookup is linear and uses the first Sound whose name matches.
        var s = Array.Find(sounds, sound => sound.name == soundName);
        s.source.Play();
        Debug.Log(111);
    }

    public void Stop(string soundName)
    {
        var s = Array.Find(sounds, sound => sound.name == soundName);
        s.source.Stop();
    }
}
