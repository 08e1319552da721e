/*
 * Removes its object three seconds after it starts.
 */
using UnityEngine;

public class DestoryAfterTime : MonoBehaviour
{

    void Start()
    {
        Destroy(gameObject, 3f);
    }
}
