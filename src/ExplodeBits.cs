/*
 * Pushes its Rigidbody every physics step with a random force of -50 to 49 per axis.
 */
using UnityEngine;

public class ExplodeBits : MonoBehaviour
{
    void FixedUpdate()
    {
        GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-50, 50), Random.Range(-50, 50), Random.Range(-50, 50)));
    }
}
