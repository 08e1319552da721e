using UnityEngine.InputSystem;

/// <summary>
/// The player's input actions, as the Input System's generated wrapper gives them: Shoot on the left
/// mouse button, Reload on R and SwitchTimeline on E.
/// </summary>
public class ExtraPlayerControls
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable()
    {
        Player.Shoot.Enable();
        Player.Reload.Enable();
        Player.SwitchTimeline.Enable();
    }

    public void Disable()
    {
        Player.Shoot.Disable();
        Player.Reload.Disable();
        Player.SwitchTimeline.Disable();
    }

    public class PlayerActions
    {
        public InputAction Shoot { get; } = new InputAction("Shoot", binding: "<Mouse>/leftButton");
        public InputAction Reload { get; } = new InputAction("Reload", binding: "<Keyboard>/r");
        public InputAction SwitchTimeline { get; } = new InputAction("SwitchTimeline", binding: "<Keyboard>/e");
    }
}
