/*
 * Any trigger contact swaps this object for a fractured copy with the same position and rotation.
 */
using UnityEngine;

public class BreakRabbit : MonoBehaviour
{
    public GameObject fractured;

    public void OnTriggerEnter(Collider other)
    {
        Instantiate(fractured, transform.position, 
        Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z));
        Destroy(gameObject);
    }
}
