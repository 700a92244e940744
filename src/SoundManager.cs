using UnityEngine;

/// <summary>
/// Plays the short sounds by name, the clips from Resources, through the AudioSource on its own
/// object; nothing when audio is off in the settings or no such clip is there.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public static void PlaySound(string name)
    {
        AudioClip clip = Resources.Load<AudioClip>(name);
        if (SettingLayer.isAudio && audioSource != null && clip != null)
        {
            audioSource.PlayOneShot(clip);
        }
    }
}
