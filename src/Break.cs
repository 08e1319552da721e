/*
 * Swaps this object for one fractured copy, turned 180 degrees about Y; isBroken stops a second
 * copy from spawning.
 */
using UnityEngine;

public class Break : MonoBehaviour
{
    public GameObject fractured;
    public bool isBroken;

    public void BreakApart()
    {
        if (!isBroken)
        {
            isBroken = !isBroken;
            Instantiate(fractured, transform.position, 
                Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - 180, transform.eulerAngles.z));
            Destroy(gameObject);
        }
    }
}
