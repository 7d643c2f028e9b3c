/*
 * Holds the game's audio sources and click clip; GameManager plays the click through
 * gamePlayEffectsSource.
 */
using UnityEngine;

public class SoundManager : SingeltonBase<SoundManager>
{
    public AudioSource gamePlayEffectsSource;
    public AudioSource vehicleEngineSoundSource;
    public AudioClip buttonClickSound;

    public void PlayVehicleSound()
    {
        vehicleEngineSoundSource.Play();
    }
}
