// Stand-in for FMOD for Unity (FMODUnity, FMOD.Studio): no audio here, so a sound prints its event path
// and position to standard output as it plays, and a music instance prints when it starts, when it stops
// and when a parameter takes a new value.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        public static void PlayOneShot(EventReference eventReference, Vector3 position = default) =>
            Console.WriteLine($"sound {eventReference.Path} at {position}");

        public static EventInstance CreateInstance(string path) => new EventInstance(path);
    }

    public class StudioEventEmitter : MonoBehaviour { }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT }

    public class EventInstance
    {
        readonly string path;
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        internal EventInstance(string path) { this.path = path; }

        public void start() => Console.WriteLine($"music {path} started");

        public void stop(STOP_MODE mode) => Console.WriteLine($"music {path} stopped");

        public void release() => parameters.Clear();

        public void setParameterByName(string name, float value)
        {
            if (parameters.TryGetValue(name, out float old) && old == value) return;
            parameters[name] = value;
            Console.WriteLine($"music {name} = {value}");
        }
    }
}
