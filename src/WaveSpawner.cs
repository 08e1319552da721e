/*
 * Spawns enemies around a centre point on a fixed timer and keeps a count and a list of the live
 * ones. Each tick spawns zero to two of the first prefab, then one to three of the second, and
 * stops once the count reaches the cap. It also places a short-lived effect at each spawn point.
 * Other scripts reach the spawner through the static instance and report deaths through UnitDied,
 * which frees room for later ticks.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveSpawner : MonoBehaviour
{
    [SerializeField] private List<GameObject> alienPrefabs = new();
    [SerializeField] private Transform spawnCentre;
    [SerializeField] private int maxUnits = 35;
    [SerializeField] private float spawnRadius;
    [SerializeField] private float spawnRate = 5;
    public int currentUnits;
    [SerializeField] public GameObject spawnShloop;
    [SerializeField] public List<GameObject> currentEnemies = new();

    /// <summary>
    /// Assigned in Awake, so with several spawners the last one to wake is the one other scripts
    /// reach.
    /// </summary>
    public static WaveSpawner instance;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        currentUnits = 0;
        // Repeats every spawnRate seconds, starting at once; spawnRate is read only here, so later
        // changes don't alter the interval.
        InvokeRepeating("TrySpawnUnits", 0, spawnRate);
    }

    // Checks if there is room for more units after wave spawns 
    void TrySpawnUnits()
    {
        // The integer overload of Random.Range excludes the maximum, giving 0 to 2 big units and 1
        // to 3 small ones.
        int numBig = Random.Range(0, 3);
        int numSmall = Random.Range(1, 4);

        for (int i = 0; i < numBig; i++)
        {
            if (currentUnits >= maxUnits)
            {
                break;
            }
            float x = Random.Range(-spawnRadius, spawnRadius);
            float z = Random.Range(-spawnRadius, spawnRadius);
            // The x and z offsets fall in a square whose side is twice spawnRadius, centred on
            // spawnCentre at its height.
            Vector3 spawnPos = new Vector3(x + spawnCentre.position.x, spawnCentre.position.y, z + spawnCentre.position.z);

            GameObject newEnemy = Instantiate(alienPrefabs[0], spawnPos, Quaternion.identity);
            GameObject newShloop = Instantiate(spawnShloop, spawnPos, Quaternion.identity);
            // Only the effect is destroyed after five seconds; the enemy stays.
            Destroy(newShloop, 5);
            currentEnemies.Add(newEnemy);
            currentUnits++;
        }

        for (int i = 0; i < numSmall; i++)
        {
            if (currentUnits >= maxUnits)
            {
                break;
            }
            float x = Random.Range(-spawnRadius, spawnRadius);
            float z = Random.Range(-spawnRadius, spawnRadius);
            Vector3 spawnPos = new Vector3(x + spawnCentre.position.x, spawnCentre.position.y, z + spawnCentre.position.z);

            GameObject newEnemy = Instantiate(alienPrefabs[1], spawnPos, Quaternion.identity);
            GameObject newShloop = Instantiate(spawnShloop, spawnPos, Quaternion.identity);
            Destroy(newShloop, 5);
            currentEnemies.Add(newEnemy);
            currentUnits++;
        }
    }

    public void UnitDied(GameObject removeFromList)
    {
        currentUnits--;
        currentEnemies.Remove(removeFromList);
        Debug.Log("A unit got fuckin boinked");
    }

    //just for code help in editor
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(spawnCentre.position, spawnRadius);
    }
}
