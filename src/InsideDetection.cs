/*
 * Logs a message when a trigger entered by this object is tagged PastObject or FutureObject.
 */
using UnityEngine;

public class InsideDetection : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "PastObject" || other.gameObject.tag == "FutureObject")
        {
            Debug.Log("Im Inside an Object");
        }
    }
}
