/*
 * Runs one alien: it sets its stats and spawn sound on Start, scales a camera-facing health bar
 * each frame, and takes damage from bullets. Reaching zero health or touching the player leads to
 * Die, which may spawn a drop, reports to WaveSpawner, plays a crumble sound and hands the object
 * to Break to be replaced by fractured pieces.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> possibleDrops = new List<GameObject>();

    [SerializeField]
    public EnemyType enemytype;
    [SerializeField]
    public EnemyStats stats;
    [SerializeField]
    private GameObject healthBar;
    public GameObject blood;
    [SerializeField]
    private GameObject explosion;
    [SerializeField]
    [Range(1, 100)]
    private int chanceToDrop;

    

    private void Start()
    {
        // Only this type turns on attackUnit in WaypointFollow.
        if(enemytype == EnemyType.BigBoiWithTheFatAss)
        {
            GetComponent<WaypointFollow>().attackUnit = true;
        }
        // Health always starts at 100 whatever the serialized stats hold, and the damage dealt is
        // drawn from 5 up to 9.
        stats.maxHealth = 100;
        stats.currentHealth = stats.maxHealth;
        stats.enemyDamage = Random.Range(5f, 9f);

        switch (enemytype)
        {
            case EnemyType.SmolFrensMedFren:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.SmallSpawn, this.transform.position); break;
            case EnemyType.BigBoiWithTheFatAss:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.BigSpawn, this.transform.position); break;
            default: break;
        }
        
    }

    private void Update()
    {
        // Width follows the health fraction, for example 75 of 100 gives an x scale of 0.75.
        healthBar.transform.localScale = new Vector3(stats.currentHealth / stats.maxHealth, healthBar.transform.localScale.y, healthBar.transform.localScale.z);
        healthBar.transform.LookAt(Camera.main.transform);
    }

    public void TakeDamage(float damageAmt)
    {
        stats.currentHealth -= damageAmt;
        if (stats.currentHealth <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
        // A second hit in the same frame finds the alien already broken and does nothing.
        if (GetComponent<Break>().isBroken)
        {
            return;
        }
        OnDeath();

        switch (enemytype)
        {
            case EnemyType.SmolFrensMedFren:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.SmallCrumble, this.transform.position); break;
            case EnemyType.BigBoiWithTheFatAss:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.BigCrumble, this.transform.position); break;
            default: break;
        }

        GetComponent<Break>().BreakApart();
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            GameController.instance.BaseDamage(Random.Range(1.5f, 3.5f));
            // The explosion spawns at the renderer's bounds centre and is removed five seconds
            // later.
            Destroy(Instantiate(explosion, GetComponentInChildren<Renderer>().bounds.center, this.transform.rotation), 5);
            Die();
        }
    }

    private void OnDeath()
    {
        //Get a random number, if it is low enough, spawn a random drop.
        if(Random.Range(0, 100) < chanceToDrop)
        {
            // With chanceToDrop 25, rolls 0 to 24 of the 0 to 99 range drop something, a 25 in 100
            // chance.
            int pickedIndex = Random.Range(0, possibleDrops.Count);
            GameObject drop = Instantiate(possibleDrops[pickedIndex], transform.position, Quaternion.identity);
            // The drop and all its children take the enemy's layer, the layers the camera masks
            // filter on.
            drop.layer = gameObject.layer;

            foreach (Transform child in drop.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = gameObject.layer;
            }
        }
        // Reported whether or not a drop spawned.
        WaveSpawner.instance.UnitDied(gameObject);
    }
}
