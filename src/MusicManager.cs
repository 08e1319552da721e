/*
 * Plays the music event for the object's lifetime and drives its Threat and Time parameters from
 * WaveSpawner's unit count and GameController's time.
 */
using UnityEngine;

using FMODUnity;
using FMOD.Studio;

public class MusicManager : MonoBehaviour
{
    private EventInstance musicInstance;

    private int threatLevel;

    private void Start()
    {
        musicInstance = RuntimeManager.CreateInstance("event:/Music/Music");
        musicInstance.start();
    }

    private void OnDestroy()
    {
        // The instance outlives the object unless it is stopped and released with it.
        musicInstance.stop(STOP_MODE.ALLOWFADEOUT);
        musicInstance.release();
    }

    void Update()
    {
        musicInstance.setParameterByName("Threat", threatLevel);
        // Converts the flag to 1 in the future and 0 in the past.
        musicInstance.setParameterByName("Time", System.Convert.ToSingle(GameController.instance.isFuture));

        Debug.Log("Threat = " + threatLevel);

        // Over 15 units gives 2, 6 to 15 gives 1, and 5 or fewer gives 0; the new level reaches
        // FMOD on the next frame.
        if (WaveSpawner.instance.currentUnits > 15)
        {
            threatLevel = 2;
        }
        else
        {
            if(WaveSpawner.instance.currentUnits > 5)
            {
                threatLevel = 1;
            }
            else
            {
                threatLevel = 0;
            }
        }
    }
}
