// Stand-ins for the engine's built-in components that the scripts use and nothing renders here:
// UnityEngine (Camera, Renderer, MeshRenderer, Material, Animator, ParticleSystem, ReflectionProbe,
// Gizmos), UnityEngine.AI (NavMeshAgent, walking straight to its destination), UnityEngine.VFX
// (VisualEffect), UnityEngine.Rendering (Volume), UnityEngine.Rendering.Universal, UnityEngine.UI
// (Slider, Image, RawImage) and TextMeshPro (TMPro.TextMeshProUGUI). Each keeps the values the scripts
// set, so the host can show them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float fieldOfView = 60;

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Ray ViewportPointToRay(Vector3 position)
        {
            float height = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2), width = height * Screen.width / Screen.height;
            return new Ray(transform.position, transform.rotation * new Vector3((2 * position.x - 1) * width, (2 * position.y - 1) * height, 1));
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0));
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { foreach (var p in source.floats) floats[p.Key] = p.Value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material own;

        /// <summary>This renderer's own copy, made on first use.</summary>
        public Material material
        {
            get => own ??= sharedMaterial is null ? new Material() : new Material(sharedMaterial);
            set => own = value;
        }

        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class ReflectionProbe : Behaviour
    {
        public int cullingMask = -1;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 velocity { get; private set; }
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        void Update()
        {
            if (destination is Vector3 target)
            {
                Vector3 from = transform.position;
                transform.position = Vector3.MoveTowards(from, target, speed * Time.deltaTime);
                velocity = (transform.position - from) / Time.deltaTime;
            }
        }
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        public bool playing { get; private set; } = true;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour { }
}

namespace UnityEngine.Rendering.Universal
{
    /// <summary>The pipeline's per-camera settings; CameraInitializer only names the namespace.</summary>
    public class UniversalAdditionalCameraData : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1;
        float current;
        public float value { get => current; set => current = Math.Clamp(value, minValue, maxValue); }
    }

    public class Image : Behaviour
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public Color color;
    }

    public class RawImage : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
