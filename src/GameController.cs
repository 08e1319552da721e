/*
 * Holds the shared game state behind a static instance: which time is shown, the base's health,
 * the score and the game-over screen. Each frame Update applies the past or future culling mask to
 * the main camera and every reflection probe, swaps between two post-processing volumes, mirrors
 * base health into the slider and ends the game once health hits zero. ChangeTime flips the time
 * and spawns a warp effect, and BaseDamage lights fire effects as health falls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using TMPro;
using UnityEngine.UI;
using UnityEngine.VFX;

[System.Serializable]
public class BaseFireVFX
{
    /// <summary>
    /// Percent of maximum base health under which this entry's fire turns on.
    /// </summary>
    public int healthPercentage;
    public GameObject fireVFX;
}

public class GameController : MonoBehaviour
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private LayerMask futureMask;
    [SerializeField]
    private LayerMask pastMask;
    /// <summary>
    /// Set in Awake with no duplicate check, so the last to wake wins.
    /// </summary>
    public static GameController instance;
    public bool isFuture;
    public SasparillaHealth baseHealth;
    public List<BaseFireVFX> baseFireVFX = new List<BaseFireVFX>();
    [SerializeField]
    private Volume[] postProcessing;
    [SerializeField]
    public GameObject[] futureObjects;
    [SerializeField]
    public GameObject[] pastObjects;
    public GameObject player;
    [SerializeField]
    private GameObject timeWarpPrefab;
    [SerializeField]
    private ReflectionProbe[] probes;
    public Slider baseHealthSlider;
    public bool gameEnd;
    public bool canChangeTime = true;

    [SerializeField]
    private int displayScore;
    [SerializeField]
    private TextMeshProUGUI scoreText;
    [SerializeField]
    private GameObject gameOverScreen;
    [SerializeField]
    private TextMeshProUGUI gameOverText;

    void Awake()
    {
        // Gathered once here, so probes, tagged objects and a player added later are not picked
        // up.
        probes = FindObjectsOfType<ReflectionProbe>();
        instance = this; //UNITY'S BASIC SINGLETON FORMAT
        futureObjects = GameObject.FindGameObjectsWithTag("FutureObject");
        pastObjects = GameObject.FindGameObjectsWithTag("PastObject");
        cam = Camera.main;
        player = GameObject.FindGameObjectWithTag("Player");
        // The base always starts at 200 of 200.
        baseHealth.MaxHealth = 200;
        baseHealth.CurrentHealth = baseHealth.MaxHealth;

        if (baseFireVFX != null)
        {
            for (int i = 0; i < baseFireVFX.Count; i++)
            {
                baseFireVFX[i].fireVFX.SetActive(false);
            }
        }

        if (baseHealthSlider != null)
        {
            baseHealthSlider.maxValue = baseHealth.MaxHealth;
            baseHealthSlider.value = baseHealth.CurrentHealth;
        }

        StartCoroutine(ScoreCounter());
    }

    void Update()
    {

        if (isFuture)
        {
            cam.cullingMask = futureMask;
            // Index 0 is the past volume and index 1 the future one, so the array needs at least
            // two.
            postProcessing[0].enabled = false;
            postProcessing[1].enabled = true;

            for(int i = 0; i < probes.Length; i++)
            {
                probes[i].cullingMask = futureMask;
            }
        }
        else
        {
            cam.cullingMask = pastMask;
            postProcessing[0].enabled = true;
            postProcessing[1].enabled = false;

            for(int i = 0; i < probes.Length; i++)
            {
                probes[i].cullingMask = pastMask;
            }

        }

        if (baseHealthSlider != null)
        {
            baseHealthSlider.value = baseHealth.CurrentHealth;
        }


        //If base health runs out, game ends
        if (baseHealth.CurrentHealth <= 0)
        {
            // Nothing in this class clears it, so the game-over screen stays.
            gameEnd = true;
        }

        GameEnd();
    }

    public void ChangeTime()
    {
        GameObject spawnedParticle;
        if (player != null)
        {
            // The effect is parented to the player's poof point and faces back toward the camera,
            // turned 180 degrees.
            spawnedParticle = Instantiate(timeWarpPrefab, 
            player.GetComponent<TimeSwap>().particlePoofLocation.position, 
            cam.transform.rotation * Quaternion.Euler(0,180,0), 
            player.GetComponent<TimeSwap>().particlePoofLocation);

        }       //Default to where the camera is if there is no player to spawn from.
        else
        {
            spawnedParticle = Instantiate(timeWarpPrefab, cam.transform.position, cam.transform.rotation * Quaternion.Euler(0,180,0));
        }

        // Stops the effect after two seconds and removes it four seconds after that.
        StartCoroutine("StopSwap", spawnedParticle);

        // Update applies the new masks and volumes on its next run.
        isFuture = !isFuture;
    }

    IEnumerator StopSwap(GameObject spawnedParticle)
    {
        yield return new WaitForSeconds(2);
        spawnedParticle.GetComponent<VisualEffect>().Stop();
        Destroy(spawnedParticle, 4);
    }

    public void BaseDamage(float damageAmt)
    {
        baseHealth.CurrentHealth -= damageAmt;

        for (int i = 0; i < baseFireVFX.Count; i++)
        {
            // With 90 of 200 health the base is at 45 percent, so any entry set above 45, such as
            // 50, catches fire; BaseHeal does not put it out.
            if ((baseHealth.CurrentHealth / baseHealth.MaxHealth) * 100 < baseFireVFX[i].healthPercentage)
            {
                baseFireVFX[i].fireVFX.SetActive(true);
            }
        }
    }

    public void BaseHeal(float healAmt)
    {
        baseHealth.CurrentHealth += healAmt;
    }

    private IEnumerator ScoreCounter()
    {
        while(!gameEnd)
        {
            displayScore++;
            if (scoreText != null)
            {
                scoreText.text = displayScore.ToString();
            }
            // One point every 0.2 seconds, five per second, until gameEnd stops the loop.
            yield return new WaitForSeconds(.2f);
        }
    }

    public void DebugBuddy(string input)
    {
        Debug.Log(input);
    }

    void GameEnd()
    {
        if (gameEnd)
        {
            gameOverScreen.gameObject.SetActive(true);
            // Shown every frame once gameEnd is set, with the score frozen.
            gameOverText.text = string.Format("The Root Beer Was Pilfered \n Score: {0}", displayScore);
        }
    }
}
