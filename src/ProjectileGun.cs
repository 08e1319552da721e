using System.Collections.Generic;
using static GameController;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
using TMPro;
/// <summary>
/// Fires bursts from a magazine, reloads over reloadTime and plays past or future sounds by
/// thisTime. It reads input only when MyInput is called, since it has no Update of its own.
/// </summary>
public class ProjectileGun : MonoBehaviour
{
    public enum Times
    {
        PAST,
        FUTURE
    }

    //bullet 
    public GameObject bullet;

    //bullet force
    public float shootForce, upwardForce;

    //Gun stats
    public float timeBetweenShooting, spread, reloadTime, timeBetweenShots;
    public int magazineSize, bulletsPerTap;
    public bool allowButtonHold;
    public int bulletsLeft;
    int bulletsShot;

    //bools 
    bool shooting, readyToShoot, reloading;

    //Reference
    public Camera fpsCam;
    public Transform attackPoint;

    //Graphics
    public GameObject muzzleFlash;
    public TextMeshProUGUI ammunitionDisplayText;

    [SerializeField] List<RawImage> ammoRemainingUIImages = new List<RawImage>();

    public bool allowInvoke = true;

    [SerializeField] Times thisTime;

    private void Awake()
    {
        //make sure magazine is full
        bulletsLeft = magazineSize;
        // Shows the first magazineSize ammo images at start.
        UpdateBulletUI();
        readyToShoot = true;

    }

    public void MyInput()
    {
        //Check if allowed to hold down button and take corresponding input
        if (allowButtonHold)
        {
            // Hold mode fires while the button is down; otherwise one burst per press.
            shooting = GetComponent<ExtraPlayerBehaviours>().playerControls.Player.Shoot.inProgress;
        }
        else
        {
            shooting = GetComponent<ExtraPlayerBehaviours>().playerControls.Player.Shoot.triggered;
        }
        //Reloading
        if(GetComponent<ExtraPlayerBehaviours>().playerControls.Player.Reload.triggered && bulletsLeft < magazineSize && !reloading)
        {
            Reload();
        }

        //Reload automatically when trying to shoot without ammo
        if (readyToShoot && shooting && !reloading && bulletsLeft <= 0)
        {
            // Auto reload needs readyToShoot, so pressing during the shot cooldown does nothing.
            Reload();
        }

        //Shooting
        if (readyToShoot && shooting && !reloading && bulletsLeft > 0)
        {
            //Set bulletsShot to 0
            bulletsShot = 0;

            // The reset lets Shoot repeat itself through Invoke up to bulletsPerTap times.
            Shoot();
        }

    }

    private void Shoot()
    {
        // Stays false until ResetShot, blocking new bursts while this burst's extra shots run.
        readyToShoot = false;

        //Find the exact hit position using a raycast
        Ray ray = fpsCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        RaycastHit hit;

        //Check if ray hits something
        Vector3 targetPoint;
        // Aims at what the screen centre hits, else a point 75 units out, so bullets from
        // attackPoint converge on the crosshair.
        if (Physics.Raycast(ray, out hit))
            targetPoint = hit.point;
        else
            targetPoint = ray.GetPoint(75);
        //just shoots in a infinite direction

        //calculate direction from attackPoint to target point;
        Vector3 directionWithoutSpread = targetPoint - attackPoint.position;

        //Calculate spread
        // Spread is added in world x and y to the unnormalized direction, so it bends near shots
        // more than far ones; e.g. 0.1 at 10 units is about 0.6 degrees.
        float x = Random.Range(-spread, spread);
        float y = Random.Range(-spread, spread);

        //Calculate new diretion with spread
        Vector3 directionWithSpread = directionWithoutSpread + new Vector3(x, y, 0);


        //Instantiate bullet/projectile
        GameObject currentBullet = Instantiate(bullet, attackPoint.position, Quaternion.identity);
        //Rotate bullet to shoot direction
        currentBullet.transform.forward = directionWithSpread.normalized;

        //Add forces to bullet
        currentBullet.GetComponent<Rigidbody>().AddForce(directionWithSpread.normalized * shootForce, ForceMode.Impulse);
        currentBullet.GetComponent<Rigidbody>().AddForce(fpsCam.transform.up * upwardForce, ForceMode.Impulse);

        // playing muzzel flash
        if (muzzleFlash != null)
        {
            if (muzzleFlash.GetComponent<ParticleSystem>())
            {
                muzzleFlash.GetComponent<ParticleSystem>().Play();
            }
            else if (muzzleFlash.GetComponentInChildren<UnityEngine.VFX.VisualEffect>())
            {
                muzzleFlash.GetComponentInChildren<UnityEngine.VFX.VisualEffect>().Play();
            }
        }

        //FMOD
        switch (thisTime)
        {
            case Times.PAST:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.PastShot, this.transform.position);
                break;
            case Times.FUTURE:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.FutureShot, this.transform.position);
                break;
        }

        //decrement bullets
        bulletsLeft--;
        UpdateBulletUI();
        bulletsShot++;

        //Invoke resetShot function if not already invoked
        if (allowInvoke)
        {
            // Only the first shot of a burst schedules ResetShot, so timeBetweenShooting counts
            // from the burst start.
            Invoke("ResetShot", timeBetweenShooting);
            allowInvoke = false;
        }

        //if more than onshot per tap, repeat shoot function
        if (bulletsShot < bulletsPerTap && bulletsLeft > 0)
        {
            // Extra shots continue only while ammo lasts; each repeats the full aim, sound and UI
            // update.
            Invoke("Shoot", timeBetweenShots);
        }
    }

    private void ResetShot()
    {
        readyToShoot = true;
        allowInvoke = true;
    }

    private void Reload()
    {
        reloading = true;
        // reloading blocks shooting and further reloads until ReloadFinished.
        Invoke("ReloadFinished", reloadTime);
    }

    private void ReloadFinished()
    {
        bulletsLeft = magazineSize;
        reloading = false;
        switch (thisTime)
        {
            case Times.PAST:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.PastReload, this.transform.position);
                break;
            case Times.FUTURE:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.FutureReload, this.transform.position);
                break;
        }
        UpdateBulletUI();
    }

    private void UpdateBulletUI()
    {
        // Image i shows while i < bulletsLeft; e.g. 3 bullets show images 0 to 2.
        for (int i = 0; i < ammoRemainingUIImages.Count; i++)
        {
            if (i < bulletsLeft)
            {
                ammoRemainingUIImages[i].enabled = true;
            }
            else
            {
                ammoRemainingUIImages[i].enabled = false;
            }
        }
    }
}
