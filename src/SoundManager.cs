/*
 * Each call loads a clip by name from Resources under Sound/ and plays it through the one
 * AudioSource that Awake adds.
 */
using UnityEngine;

/// <summary>
/// Plays the sound clips of Resources/Sound by name.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySound(string soundName)
    {
        var clip = Resources.Load<AudioClip>("Sound/" + soundName);
        if (clip == null)
        {
            Debug.LogError("SoundManager: can't find sound=" + soundName);
            return;
        }

        // PlayOneShot lets this clip overlap clips that are still playing.
        audioSource.PlayOneShot(clip);
    }
}
