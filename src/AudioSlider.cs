/*
 * Sets the global volume from a slider value: 0 means silence, and any other value is remapped
 * between minLevel and maxLevel, with an optional tap sound.
 */
using UnityEngine;

using AUDIO;

public class AudioSlider : MonoBehaviour
{
    public float maxLevel;
    public float minLevel;

    public void setSFXLevel(float vol, bool playSound = true)
    {
        if (vol == 0)
        {
            AudioManager.SetVolume(0);
        }
        else
        {
            AudioManager.SetVolume(vol.RemapClamped(0f, 1f, minLevel, maxLevel));
        }
        
        if (playSound)
        {
            AudioManager.PlayUITapSound();
        }
    }
}
