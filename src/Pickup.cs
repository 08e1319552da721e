/*
 * Applies a collectible's effect when a collider tagged Player enters its trigger, then destroys
 * the pickup. Start fixes the ammo or health amount once, and the trigger handler passes it to the
 * player's ExtraPlayerBehaviours and plays a sound. The crazy-gun type randomizes the player's
 * ProjectileGun bullets per tap and spread. A coroutine then writes the configured original values
 * back after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pickup : MonoBehaviour
{
    [SerializeField] Type thisType;
    [SerializeField] Material mat;

    int value;

    public enum Type
    {
        AMMO,
        HEALTH,
        CRAZYGUN
    }

    /// <summary>
    /// These are written back to the gun when the crazy-gun effect ends. They are not read from the
    /// gun.
    /// </summary>
    public float originalSpread = 0.1f;
    public int originalBulletPerTap = 1;
    public int maxBulletsPerTap = 6;
    public int maxSpread = 10;

    public float crazyGunTimeLimit = 5;

    IEnumerator CrazyGun(ProjectileGun playerGun)
    {
        yield return new WaitForSeconds(crazyGunTimeLimit);

        playerGun.spread = originalSpread;
        playerGun.bulletsPerTap = originalBulletPerTap;
    }

    private void Start()
    {
        switch (thisType)
        {
            case Type.AMMO:
                value = 3;
                break;
            case Type.HEALTH:
                // Integer Random.Range excludes its upper bound, so health gives 10 to 14.
                value = Random.Range(10, 15);
                break;
        }
    }

    private void Update()
    {
        // While this object sits on layer 7, the child renderer's material is reassigned every
        // frame.
        if (this.gameObject.layer == 7)
        {
            this.GetComponentInChildren<Renderer>().material = mat;
        }
    }

    private void OnTriggerEnter(Collider c)
    {
        if (c.transform.tag == "Player")
        {
            ExtraPlayerBehaviours player = c.gameObject.GetComponentInParent<ExtraPlayerBehaviours>();

            //Pickup effects
            switch (thisType)
            {
                case Type.AMMO:
                    player.GainAmmo(value);
                    AudioManager.instance.PlayOneShot(FMODEvents.instance.AmmoPickup, this.transform.position);
                    break;
                case Type.HEALTH:
                    player.GainHealth(value);
                    AudioManager.instance.PlayOneShot(FMODEvents.instance.HealthPickup, this.transform.position);
                    break;
                case Type.CRAZYGUN:
                    ProjectileGun connectedGun = GameObject.FindGameObjectWithTag("Player").GetComponent<ProjectileGun>();
                    // Integer Range excludes the maximum, so the default of 6 gives 1 to 5 bullets
                    // per tap, and spread gives 0 to 9.
                    connectedGun.bulletsPerTap = Random.Range(1, maxBulletsPerTap);
                    connectedGun.spread = Random.Range(0, maxSpread);
                    // The coroutine is started on the gun so it keeps running after this pickup is
                    // destroyed.
                    connectedGun.StartCoroutine(CrazyGun(connectedGun));

                    Destroy(this.gameObject);
                    break;
            }

            //Destroy the pickup
            Destroy(this.gameObject);
        }
    }
}
