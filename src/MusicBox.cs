/*
 * Plays background music from clips while the persistent music setting is on, starting on a random
 * clip, advancing to the next clip with wraparound whenever playback stops, and stopping or
 * restarting when the setting changes.
 */
using UnityEngine;

public class MusicBox : MonoBehaviour
{
    AudioSource musicSource;
    public AudioClip[] clips;
    [SerializeField]
    int currentIndex = 0;
    void Start()
    {
        musicSource = GetComponent<AudioSource>();
        PersistenData.OnMusicChange += OnMusicChange;
        if (PersistenData.Music)
            PlayMusic(UnityEngine.Random.Range(0, clips.Length));
    }

    void Update()
    {
        if (!musicSource.isPlaying && PersistenData.Music)
        {
            // With three clips, index 2 wraps to 0.
            currentIndex = (currentIndex + 1) % clips.Length;
            PlayMusic(currentIndex);
        }
    }

    void PlayMusic(int index)
    {
        currentIndex = index;
        musicSource.PlayOneShot(clips[index], 0.75f);
    }

    void OnMusicChange(bool flag)
    {
        if (!flag)
            musicSource.Stop();
        else
            PlayMusic(UnityEngine.Random.Range(0, clips.Length));
    }
}
