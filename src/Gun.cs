using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no behaviour. Firing goes through ExtraPlayerBehaviours, which calls
/// ProjectileGun.MyInput.
/// </summary>
public class Gun : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
    }
    // Update is called once per frame
    void Update()
    {
    }
}
