/*
 * When this object's character controller touches a non-kinematic rigidbody on a chosen layer, it
 * shoves that body sideways with an impulse.
 */
using UnityEngine;

public class BasicRigidBodyPush : MonoBehaviour
{
    [Range(0.5f, 5f)] public float strength = 1.1f;
    public LayerMask pushLayers;
    public bool canPush;
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (canPush) PushRigidBodies(hit);
    }

    private void PushRigidBodies(ControllerColliderHit hit)
    {
        Rigidbody rigidbody = hit.collider.attachedRigidbody;
        if (rigidbody == null || rigidbody.isKinematic) return;

        // Turns the body's layer index into a single bit to test against the mask; for example,
        // layer 3 gives 8.
        int bodyLayerMask = 1 << rigidbody.gameObject.layer;
        if ((bodyLayerMask & pushLayers.value) == 0) return;
        // Skips hits while moving steeply downward, such as landing on the body.
        if (hit.moveDirection.y < -0.3f) return;

        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        rigidbody.AddForce(pushDir * strength, ForceMode.Impulse);
    }
}
