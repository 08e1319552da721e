using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part of the game: reads one command a line, feeds it to the scenes as input or frames,
/// and prints one line of what the screen shows after it. Sounds print as they play.
/// </summary>
public static class Host
{
    public const string Help = "commands: play, quit, shoot, reload, switch, move X Z, look X Y Z, wait S";
    const float walkSpeed = 5;

    public static void Main()
    {
        Scenes.Start(0);
        Console.WriteLine(ScreenLine());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Console.WriteLine(Do(line));
    }

    /// <summary>Runs one command and returns the screen line after it.</summary>
    public static string Do(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        ExtraPlayerControls.PlayerActions controls = new ExtraPlayerControls().Player;
        MainMenu menu = Object.FindObjectsOfType<MainMenu>().FirstOrDefault();
        switch (words.FirstOrDefault())
        {
            case "play" when menu != null: menu.PlayOnePlayer(); Engine.Run(2 * Time.deltaTime); break;
            case "quit" when menu != null: menu.Quit(); break;
            case "shoot": Press(controls.Shoot); break;
            case "reload": Press(controls.Reload); break;
            case "switch": Press(controls.SwitchTimeline); break;
            case "move" when words.Length == 3: Walk(new Vector3(Number(1), 0, Number(2))); break;
            case "look" when words.Length == 4: Camera.main.transform.LookAt(new Vector3(Number(1), Number(2), Number(3))); break;
            case "wait" when words.Length == 2: Engine.Run(Number(1)); break;
            default: return Help;
        }
        return ScreenLine();
    }

    static void Press(InputAction action)
    {
        InputSystem.Press(action.binding);
        Engine.Step();
    }

    /// <summary>The first-person controller's part: walks the player by the offset through its CharacterController.</summary>
    static void Walk(Vector3 offset)
    {
        CharacterController controller = GameObject.FindGameObjectWithTag("Player")?.GetComponent<CharacterController>();
        int steps = (int)Math.Ceiling(offset.magnitude / (walkSpeed * Time.deltaTime));
        for (int i = 0; i < steps && controller; i++)
        {
            controller.Move(offset / steps);
            Engine.Step();
        }
    }

    public static string ScreenLine()
    {
        var parts = new List<string> { Scenes.current == 0 ? "menu" : "game", GameController.instance.isFuture ? "future" : "past" };
        Camera camera = Camera.main;
        if (Scenes.current == 0)
            parts.Add($"yaw {camera.transform.eulerAngles.y:F1}");
        else
        {
            parts.Add("score " + Scenes.score.text);
            parts.Add($"base {Scenes.baseHealth.value:F1}");
            parts.Add($"fires {Scenes.fires.Count(f => f.activeSelf)}/{Scenes.fires.Count}");
            if (Scenes.pastUI.activeSelf) parts.Add($"ammo {Scenes.spareAmmo.text}, chambers {Scenes.chambers.Count(c => c.enabled)}");
            if (Scenes.futureUI.activeSelf) parts.Add($"heat {Scenes.heatBar.fillAmount:F2}");
        }
        IEnumerable<string> view = Object.FindObjectsOfType<Renderer>()
            .Where(r => (camera.cullingMask & 1 << r.gameObject.layer) != 0)
            .Select(r => $"{r.gameObject.name} {r.transform.position}" + (r.GetComponent<Enemy>() is Enemy e ? $" hp {e.stats.currentHealth:F0}" : ""));
        parts.Add("view: " + string.Join("; ", view));
        if (Scenes.current == 1 && Scenes.gameOver.activeSelf)
            parts.Add(Scenes.gameOverText.text.Replace("\n", ""));
        return string.Join(" | ", parts);
    }
}
