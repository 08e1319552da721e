/*
 * Looks up the StudioEventEmitter that RequireComponent keeps on this object; Update leaves it
 * untouched.
 */
using FMODUnity;
using UnityEngine;

[RequireComponent(typeof(StudioEventEmitter))]

public class AmbiencePast : MonoBehaviour
{
    StudioEventEmitter ambienceEmitter;

    void Awake()
    {
        ambienceEmitter = GetComponent<StudioEventEmitter>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
