/*
 * Drives a NavMesh agent enemy along one randomly chosen waypoint route toward the base or, for
 * attack units, toward the player. Awake picks a tagged route and collects its transforms, and
 * Start sets layer 7 and a random speed. Update then either chases the player or advances through
 * the waypoints once the enemy is within one unit of the current target. After the waypoint index
 * passes 6, the whole hierarchy moves to layer 8. At the last waypoint the enemy damages the base,
 * breaks apart, explodes and leaves the spawner's list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class WaypointFollow : MonoBehaviour
{
    NavMeshAgent agent;
    public GameObject[] WaypointMaster;
    public Transform[] waypoints;
    private int waypointIndex;

    private Vector3 target;

    [SerializeField] private Animator animator;
    [SerializeField] public bool attackUnit;
    [SerializeField] private Enemy enemy;

    [SerializeField] private GameObject explosion;

    private void Awake()
    {
        WaypointMaster = GameObject.FindGameObjectsWithTag("Waypoints");
        // GetComponentsInChildren includes the route object's own transform, so index 0 is the
        // parent itself.
        waypoints= WaypointMaster[Random.Range(0,WaypointMaster.Length)].GetComponentsInChildren<Transform>();
    }

    void Start()
    {

        enemy = GetComponent<Enemy>();
        agent = this.GetComponent<NavMeshAgent>();
        UpdateChildLayers(7);

        if (attackUnit == false)
        {
            UpdateDestination();
            agent.speed = Random.Range(2f, 6f);
        }
        else
        {
            agent.speed = Random.Range(1f, 3.5f);
        }

    }

    void UpdateDestination()
    {
        target = waypoints[waypointIndex].position;
        agent.SetDestination(target);
    }

    void Update()
    {
        // A walker moves on through the else branch below, once a frame.
        // An attack unit chases the player only when its layer matches the current time: layer 7
        // with isFuture, layer 8 without it.
        if (GameController.instance.isFuture && 
            gameObject.layer == 7 && 
            attackUnit ||
            !GameController.instance.isFuture && 
            gameObject.layer == 8 && 
            attackUnit)
        {
            
            agent.SetDestination(GameController.instance.player.transform.position);          
        }
        else
        {
            MoveToPoint();
        }

        // The blend value follows the agent's actual speed.
        animator.SetFloat("Locomotion", agent.velocity.magnitude);
    }

    void IterateWaypointIndex()
    {
        // Reaching the last waypoint is arriving at the base.
        if (waypointIndex == waypoints.Length - 1)
        {
            GameController.instance.BaseDamage(GetComponent<Enemy>().stats.enemyDamage);
            GetComponent<Break>().BreakApart();
            GetComponent<Break>().isBroken = true;
            Instantiate(explosion, transform.position, transform.rotation);
            switch (enemy.enemytype)
            {
                case EnemyType.SmolFrensMedFren:
                    AudioManager.instance.PlayOneShot(FMODEvents.instance.SmallExplosion, this.transform.position);
                    break;
                case EnemyType.BigBoiWithTheFatAss:
                    AudioManager.instance.PlayOneShot(FMODEvents.instance.BigExplosion, this.transform.position);
                    break;
            }
            WaveSpawner.instance.currentEnemies.Remove(this.gameObject);
        }
        else
        {
            waypointIndex++;
            UpdateDestination();
        }

    }

    void UpdateChildLayers(int layerNumber)
    {
        foreach (Transform child in GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = layerNumber;
        }

    }

    public void MoveToPoint()
    {
        // Being within one unit of the target counts as arrival, which either advances the index
        // or, at the last waypoint, triggers the hit on the base.
        if (Vector3.Distance(transform.position, target) < 1f)
        {
            IterateWaypointIndex();
        }

        // Once the index reaches 7 or more, every frame sets all child layers to 8. This switches
        // which time state lets an attack unit chase in Update, from future to non-future.
        if (waypointIndex > 6)
        {
            UpdateChildLayers(8);
        }

    }
}
