using FMODUnity;
using UnityEngine;

/// <summary>
/// Plays the scene's one-shot sounds through FMOD. Other scripts reach it through the static
/// instance, e.g. AudioManager.instance.PlayOneShot(FMODEvents.instance.PastShot, position).
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance { get; private set; }

    void Awake()
    {
        if (instance != null)
            Debug.LogError("Found more than one AudioManager instance in the scene.");
        instance = this;
    }

    public void PlayOneShot(EventReference sound, Vector3 worldPos)
    {
        RuntimeManager.PlayOneShot(sound, worldPos);
    }
}
