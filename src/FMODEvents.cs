/*
 * Holds the FMOD event references for the whole game, set in the inspector and read through the
 * static instance. Each property keeps its value in a serialized backing field, so it can be
 * edited in the inspector but only read by other code. Headers only group the fields there; Enemy
 * reads the spawn and crumble events and ExtraPlayerBehaviours reads MachineEnter.
 */
using FMODUnity;
using UnityEngine;

public class FMODEvents : MonoBehaviour
{
    /// <summary>
    /// Footstep events for each ground surface, plus spur, jump and land sounds.
    /// </summary>
    [field: Header("Player")]
    [field: SerializeField]
    public EventReference ConcreteFootsteps { get; private set; }
    [field: SerializeField]
    public EventReference SandFootsteps { get; private set; }
    [field: SerializeField]
    public EventReference WoodFootsteps { get; private set; }

    [field: SerializeField]
    public EventReference Spurs { get; private set; }
    [field: SerializeField]
    public EventReference Jump { get; private set; }
    [field: SerializeField]
    public EventReference Land { get; private set; }

    /// <summary>
    /// Rustle events come as a loop and a one-shot, next to the player's hurt and dying sounds.
    /// </summary>
    [field: Header("PlayerOther")]
    [field: SerializeField]
    public EventReference RustleLoop { get; private set; }
    [field: SerializeField]
    public EventReference RustleOneShot { get; private set; }

    [field: SerializeField]
    public EventReference PlayerDying { get; private set; }
    [field: SerializeField]
    public EventReference PlayerDamage { get; private set; }

    /// <summary>
    /// The past revolver's sounds, from opening the chamber to the shot.
    /// </summary>
    [field: Header("Gun (Past)")]
    [field: SerializeField]
    public EventReference PastReload { get; private set; }
    [field: SerializeField]
    public EventReference PastCloseChamber { get; private set; }
    [field: SerializeField]
    public EventReference PastCockingHammer { get; private set; }
    [field: SerializeField]
    public EventReference PastOpenChamber { get; private set; }
    [field: SerializeField]
    public EventReference PastShot { get; private set; }

    /// <summary>
    /// The future gun's counterparts, with a laser charge in place of cocking.
    /// </summary>
    [field: Header("Gun (Future)")]
    [field: SerializeField]
    public EventReference FutureReload { get; private set; }
    [field: SerializeField]
    public EventReference FutureCloseChamber { get; private set; }
    [field: SerializeField]
    public EventReference FutureLazerCharge { get; private set; }
    [field: SerializeField]
    public EventReference FutureOpenChamber { get; private set; }
    [field: SerializeField]
    public EventReference FutureShot { get; private set; }

    /// <summary>
    /// Small alien sounds; SmallSpawn plays in Enemy.Start and SmallCrumble in Enemy.Die.
    /// </summary>
    [field: Header("Small Alien")]
    [field: SerializeField]
    public EventReference SmallSpawn { get; private set; }
    [field: SerializeField]
    public EventReference SmallAttack { get; private set; }
    [field: SerializeField]
    public EventReference SmallHit { get; private set; }
    [field: SerializeField]
    public EventReference SmallSpeech { get; private set; }
    [field: SerializeField]
    public EventReference SmallThump { get; private set; }
    [field: SerializeField]
    public EventReference SmallCrumble { get; private set; }
    [field: SerializeField]
    public EventReference SmallExplosion { get; private set; }

    /// <summary>
    /// The big alien has no attack event, and BigSpawn and BigCrumble play at the same points as
    /// the small alien's.
    /// </summary>
    [field: Header("Big Alien")]
    [field: SerializeField]
    public EventReference BigSpawn { get; private set; }
    [field: SerializeField]
    public EventReference BigHit { get; private set; }
    [field: SerializeField]
    public EventReference BigSpeech { get; private set; }
    [field: SerializeField]
    public EventReference BigThump { get; private set; }
    [field: SerializeField]
    public EventReference BigCrumble { get; private set; }
    [field: SerializeField]
    public EventReference BigExplosion { get; private set; }

    /// <summary>
    /// Portal events, from spawn to destruction.
    /// </summary>
    [field: Header("Portal")]
    [field: SerializeField]
    public EventReference PortalSpawn { get; private set; }
    [field: SerializeField]
    public EventReference PortalIdle { get; private set; }
    [field: SerializeField]
    public EventReference PortalEnter { get; private set; }
    [field: SerializeField]
    public EventReference PortalDestroy { get; private set; }

    [field: Header("Time Machine")]
    [field: SerializeField]
    public EventReference MachineIdle { get; private set; }
    /// <summary>
    /// Played by SwitchTimeline on every switch, including the one made in Start.
    /// </summary>
    [field: SerializeField]
    public EventReference MachineEnter { get; private set; }

    [field: Header("Distillery")]
    [field: SerializeField]
    public EventReference DistilleryFire { get; private set; }
    [field: SerializeField]
    public EventReference DistilleryScream { get; private set; }
    [field: SerializeField]
    public EventReference DistilleryExplosion { get; private set; }

    /// <summary>
    /// Pickup feedback for ammo and health.
    /// </summary>
    [field: Header("UI (Game)")]
    [field: SerializeField]
    public EventReference AmmoPickup { get; private set; }
    [field: SerializeField]
    public EventReference HealthPickup { get; private set; }

    /// <summary>
    /// Menu confirm and select sounds.
    /// </summary>
    [field: Header("UI (Menu)")]
    [field: SerializeField]
    public EventReference uiOK { get; private set; }
    [field: SerializeField]
    public EventReference uiSelect { get; private set; }

    /// <summary>
    /// Set in Awake, so reading it from another Awake may find it still null.
    /// </summary>
    public static FMODEvents instance { get; private set; } // static Getter, can be accessed anywhere

    void Awake()
    {
        // A second instance only logs an error and then takes over, so the last one to wake is the
        // one returned.
        if (instance != null)
            Debug.LogError("Found more than one FMODEvents instance in the scene.");
        instance = this;
    }
}
