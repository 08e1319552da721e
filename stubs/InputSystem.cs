// Stand-in for Unity's Input System (UnityEngine.InputSystem): an action has one binding path; the host
// presses a control path for one frame, and every enabled action bound to it is triggered and in
// progress in that frame.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public string name { get; }
        public string binding { get; }
        public bool enabled { get; private set; }

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            this.binding = binding;
        }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        public bool triggered => enabled && InputSystem.pressed.Contains(binding);
        public bool inProgress => triggered;
    }

    public static class InputSystem
    {
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        /// <summary>The host's part: holds the control, such as "&lt;Keyboard&gt;/r", down for the next frame.</summary>
        public static void Press(string controlPath) => pressed.Add(controlPath);

        internal static void EndFrame() => pressed.Clear();
    }
}
