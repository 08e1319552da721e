/*
 * Reacts to trigger hits: a Hostile collider on layerIgnore gets blood and damage, while any other
 * collider on that layer destroys the bullet.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField]
    private int layerIgnore;
    [SerializeField]
    private float damageAmt = 30;

    private void OnTriggerEnter(Collider c)
    {
        Debug.Log("Bullet hit something");

        // Both tag and layer must match, and a Hostile hit leaves the bullet in place.
        if (c.transform.tag == "Hostile" && c.gameObject.layer == layerIgnore)
        {
            Instantiate(c.GetComponent<Enemy>().blood, transform.position, transform.rotation);
            c.GetComponent<Enemy>().TakeDamage(damageAmt);
        }
        else
        {
            if (c.gameObject.layer == layerIgnore)
            {
                Destroy(gameObject);
            }
        }
    }
}
