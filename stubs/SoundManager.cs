// Stands in for the sound manager plugin: one sound volume that managed one-shot sounds play at.
using UnityEngine;

public static class SoundManager
{
    public static float SoundVolume = 1f;

    static SoundManager() { EngineLoop.onReset += () => SoundVolume = 1f; }

    public static void PlayOneShotSoundManaged(this AudioSource source, AudioClip clip) { source.PlayOneShot(clip, SoundVolume); }
}
