/*
 * Drives one player: it reads shoot, reload and timeline-switch input, aims the held gun at what
 * sits under the screen centre, and keeps the past revolver's ammo and the future gun's heat in
 * step with their UI. Shooting and reloading are passed on to the ProjectileGun of the current
 * time. A timeline switch goes through GameController.ChangeTime before SwitchTimeline so the two
 * flags stay opposite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using TMPro;

public class ExtraPlayerBehaviours : MonoBehaviour
{
    public ExtraPlayerControls playerControls;

    [SerializeField]
    private float aimAssistDistance = 15f;
    [SerializeField]
    private LayerMask aimAssistLayerMask;
    [SerializeField]
    private GameObject pastUIGroup, futureUIGroup;
    [SerializeField]
    private List<RawImage> ammoRemainingUIImages = new List<RawImage>();
    private int ammoRemaining;
    [SerializeField]
	private TextMeshProUGUI ammoRemainingText;
	private int ammoInGun;
    [SerializeField]
    private ParticleSystem revolverParticles;
    [SerializeField]
    private float currentGunHeat;
    [SerializeField]
    private float heatCostToFire = 15f;
    [SerializeField]
    private float coolingRate = 5f;
    [SerializeField]
    private Image heatBar;
    [SerializeField]
    private Color coldestColor;
    [SerializeField]
    private Color hottestColor;
    [SerializeField]
    private GameObject pastGun;
    [SerializeField]
    private GameObject futureGun;
    [SerializeField]
    private GameObject currentGun;
    [SerializeField]
    private Transform pastGunShootyEnd;
    [SerializeField]
    private Transform futureGunShootyEnd;
    [SerializeField]
    private GameObject bulletPrefab;

    //BULLET STUFF//
    public ProjectileGun pastProjGun;
    public ProjectileGun futureProjGun;
    private float maxGunHeat = 100;

    public bool isInPast { get; private set; }

	public VisualEffect jumpPoof;
    public Animator animator;
    public GameObject laser;

	public int playerIndex;

	void Awake()
    {
        playerControls = new ExtraPlayerControls();
    }

    void OnEnable()
    {
        playerControls.Enable();
    }

    void OnDisable()
    {
        playerControls.Disable();
    }

    void Start()
    {
        // SwitchTimeline below flips this, so a scene with isFuture false starts with isInPast
        // false, then true, showing the past gun and UI.
        isInPast = GameController.instance.isFuture;
        currentGun = isInPast ? pastGun : futureGun;
        SwitchTimeline();

        // Fourteen spare rounds go in reserve and a full cylinder of six goes in the gun.
        ammoRemaining = 14;
        ammoInGun = 6;
        currentGunHeat = 0;
        ammoRemainingText.text = ammoRemaining.ToString();
    }

    void Update()
    {
        AimAssist();

        if (playerControls.Player.Shoot.triggered)
		{
			Shoot();
        }

        // Reload runs first so it reads bulletsLeft before the gun's MyInput refills it.
        if (playerControls.Player.Reload.triggered)
		{
			Reload();
            // The current time's gun reads the press in MyInput, which reloads it.
            (isInPast ? pastProjGun : futureProjGun).MyInput();
        }

        // ChangeTime flips isFuture and SwitchTimeline flips isInPast, so both run together or
        // neither does.
        if(GameController.instance.canChangeTime)
        {
            if (playerControls.Player.SwitchTimeline.triggered)
            {
                GameController.instance.ChangeTime();
                SwitchTimeline();
            }
        }


        // The future gun cools only while the player is in the future, and its heat holds still in
        // the past.
        if (!isInPast)
        {
            // At coolingRate 5, a full 100 of heat drains in 20 seconds.
            currentGunHeat -= coolingRate * Time.deltaTime;
            if (currentGunHeat < 0)
            {
                currentGunHeat = 0;
            }

            heatBar.fillAmount = currentGunHeat / maxGunHeat;

            heatBar.color = Color.Lerp(coldestColor, hottestColor, heatBar.fillAmount);
        }

        animator.SetFloat("Speed", GetComponent<CharacterController>().velocity.magnitude);
    }


    /// <summary>
    /// Casts a ray through the screen centre of Camera.main up to aimAssistDistance; with no hit
    /// the gun keeps its last aim.
    /// </summary>
    private void AimAssist()
    {
        float middleScreenWidth = Screen.width / 2f;
        float middleScreenHeight = Screen.height / 2f;

        //Camera is the camera that's rendering the scene
        if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(middleScreenWidth, middleScreenHeight, 0)), out RaycastHit hit, aimAssistDistance, aimAssistLayerMask))
        {
            currentGun.transform.LookAt(hit.point);
        }
    }


    private void Shoot()
    {
        if (isInPast)
        {
            pastProjGun.MyInput();
        }
        else
        {
            // Firing is allowed while heat is under 100; at 15 per shot, a cold gun fires seven
            // times and stops at 105.
            if (currentGunHeat < maxGunHeat)
            {
                futureProjGun.MyInput();
                currentGunHeat += heatCostToFire;
            }
        }
    }

    /// <summary>
    /// Only the past gun uses reserve ammo, and the future gun is limited by heat instead.
    /// </summary>
    private void Reload()
    {
        if (isInPast)
        {
            if (ammoRemaining > 0)
            {
                // The cylinder holds what the past gun has left after its shots.
                ammoInGun = pastProjGun.bulletsLeft;
                // Tops the cylinder up to six from the reserve: 2 left with 14 spare loads 4 and
                // leaves 10, while 3 spare loads 3 and makes 5.
                int ammoToRefresh = Mathf.Min(6 - ammoInGun, ammoRemaining);

                ammoInGun += ammoToRefresh;
                ammoRemaining -= ammoToRefresh;

                // The first ammoInGun images show and the rest hide, one image per round.
                for (int i = 0; i < ammoRemainingUIImages.Count; i++)
                {
                    if (i < ammoInGun)
                    {
                        ammoRemainingUIImages[i].enabled = true;
                    }
                    else
                    {
                        ammoRemainingUIImages[i].enabled = false;
                    }
                }

                ammoRemainingText.text = ammoRemaining.ToString();
            }
        }
    }

    /// <summary>
    /// Adds to the reserve only, and the rounds reach the cylinder on the next reload.
    /// </summary>
    public void GainAmmo(int amount)
    {
        ammoRemaining += amount;
        ammoRemainingText.text = ammoRemaining.ToString();
    }

    /// <summary>
    /// Health pickups heal the shared base, not the player.
    /// </summary>
    public void GainHealth(int amount)
	{
        GameController.instance.BaseHeal(amount);
	}

    public void SwitchTimeline()
    {
        isInPast = !isInPast;

		AudioManager.instance.PlayOneShot(FMODEvents.instance.MachineEnter, this.transform.position);

		if (isInPast)
        {
            pastUIGroup.SetActive(true);
            futureUIGroup.SetActive(false);
        }
        else
        {
			futureUIGroup.SetActive(true);
			pastUIGroup.SetActive(false);
		}


        // The old gun is hidden before currentGun is replaced, so only the current time's gun is
        // shown.
        currentGun.SetActive(false);
        currentGun = isInPast ? pastGun : futureGun;
        currentGun.SetActive(true);
    }
}
