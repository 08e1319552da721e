using UnityEngine;

using UnityEngine.Rendering.Universal;

public class CameraInitializer : MonoBehaviour
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject virtualPlayerCam;

    public LayerMask setMask;

    private void Start()
    {
        ExtraPlayerBehaviours[] players = FindObjectsOfType<ExtraPlayerBehaviours>();
        // Each player gets a layer numbered from 10 upward. With one ExtraPlayerBehaviours present
        // at Start it is 10, with two it is 11.
        int foundLayer = players.Length + 9;

        virtualPlayerCam.layer = foundLayer;

        // The built-in layers 0, 1, 2, 4 and 5, plus layers 8 to 10 and this player's own layer,
        // are always rendered.
        int newCullingMask = (1 << foundLayer)
            | 1      //This is DEFAULT. 1 is 1, so it doesn't get shifted.
            | (1 << 1)      //This is Transparent FX
            | (1 << 2)      //This is Ignore Raycast
            | (1 << 4)      //This is Water
            | (1 << 5)      //This is UI
            | (1 << 8)
            | (1 << 9)
            | (1 << 10)
            ;

        cam.cullingMask = newCullingMask;

        // Camera and virtual camera share the player's layer, so each is culled by the matching
        // player's mask.
        cam.gameObject.layer = foundLayer;
    }
}
