/*
 * Each frame, sets whether layer 6 collides with layer 7 or layer 8, following GameController's
 * isFuture flag. It also clears GameController.canChangeTime while a sphere at the child
 * renderer's bounds center overlaps the past mask in the future state, or the future mask
 * otherwise.
 */
using UnityEngine;

public class TimeSwap : MonoBehaviour
{
    [SerializeField] LayerMask future;
    [SerializeField] LayerMask past;

    [SerializeField] float checkSphereRadius;

    public Transform particlePoofLocation;
    void Update()
    {
        if (GameController.instance.isFuture)
        {
            Physics.IgnoreLayerCollision(6, 8, true);
            Physics.IgnoreLayerCollision(6, 7, false);
            // The flag is rewritten every frame, so time changes unblock as soon as the overlap
            // ends.
            if (Physics.CheckSphere(this.GetComponentInChildren<Renderer>().bounds.center, checkSphereRadius, past))
            {
                Debug.Log("Inside");
                GameController.instance.canChangeTime = false;
                return;
            }
            else
            {
                GameController.instance.canChangeTime = true;
            }
            
        }
        else
        {
            Physics.IgnoreLayerCollision(6, 8, false);
            Physics.IgnoreLayerCollision(6, 7, true);
            if (Physics.CheckSphere(this.GetComponentInChildren<Renderer>().bounds.center, checkSphereRadius, future))
            {
                Debug.Log("Inside");
                GameController.instance.canChangeTime = false;
                return;
            }
            else
            {
                GameController.instance.canChangeTime = true;
            }
        }
    }
    /// <summary>
    /// Draws the same sphere as the overlap check, so checkSphereRadius can be tuned in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.GetComponentInChildren<Renderer>().bounds.center, checkSphereRadius);
    }
}
