/*
 * Awake caches the AudioSource on the same object; SwitchTrack sets its clip from tracks by index
 * and its volume, then plays it.
 */
using UnityEngine;

public class sfxController : MonoBehaviour
{
    public static sfxController sfxCon;
    public AudioClip[] tracks;
    private AudioSource source;

    void Awake()
    {
        sfxCon = this;
        source = GetComponent<AudioSource>();
    }

    public void SwitchTrack(int track, float volume)
    {
        source.clip = tracks[track];
        source.volume = volume;
        source.Play();
    }
}
