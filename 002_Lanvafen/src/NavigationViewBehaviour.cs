/*
 * Sets up a separate overlay view and keeps it placed. On Awake it moves the sector, background
 * and topsurface objects onto layer 30 and lets only this object's camera draw that layer, hiding
 * it from every other camera under the same root. Each frame that a main camera exists, the sector
 * follows that camera's x/z at height 10 and turns with its yaw. The viewport rect is rebuilt
 * whenever the screen size changes.
 */
using UnityEngine;

public class NavigationViewBehaviour : MonoBehaviour
{
    public GameObject sector;
    public GameObject background;
    public GameObject topsurface;
    public Camera navCamera;

    private const int layer = 30;

    private const float width = 518F;
    private const float height = 600F;

    private float screenWidth;
    private float screenHeight;

    private void Awake()
    {
        // Passing true also collects inactive cameras, so cameras that are switched on later still
        // have layer 30 masked out.
        Camera[] cameras = transform.root.GetComponentsInChildren<Camera>(true);
        navCamera = this.GetComponent<Camera>();

        foreach (Camera camera in cameras)
        {
            if (camera == navCamera)
            {
                camera.cullingMask |= 1 << layer;
            }
            else
            {
                camera.cullingMask &= ~(1 << layer);
            }
        }
        sector.layer = layer;
        // Only direct children of sector are moved to the layer; deeper descendants keep their own
        // layer.
        foreach (Transform t in sector.transform)
        {
            t.gameObject.layer = layer;
        }
        background.layer = layer;
        topsurface.layer = layer;
    }

    private void Update()
    {
        if (Camera.main)
        {
            Transform transform = Camera.main.transform;
            sector.transform.position = new Vector3(transform.position.x, 10, transform.position.z);
            sector.transform.eulerAngles = new Vector3(90, transform.eulerAngles.y, transform.eulerAngles.z);
            // screenWidth and screenHeight start at 0, so the first Update with a main camera
            // always runs FixCamera.
            if (screenWidth != Screen.width || screenHeight != Screen.height)
            {
                FixCamera();
            }
        }
    }

    private void FixCamera()
    {
        // Scales the 600 px view height against a 1536 px reference height; e.g. Screen.height 768
        // gives h = 300 and w = 518/600*300 = 259.
        float h = height * Screen.height / 1536;
        float w = width / 600F * h;
        // The viewport height simplifies to 480/1536 = 0.3125 of the screen at any resolution, and
        // its bottom edge sits at 1 - 600/1536 of the screen height.
        navCamera.rect = new Rect((Screen.width - w) / Screen.width, (Screen.height - h) / Screen.height,
            1F, 1f - (Screen.height - 480F * Screen.height / 1536F) / Screen.height);
        // Records the size just handled, so FixCamera runs again only after a resize.
        screenWidth = Screen.width;
        screenHeight = Screen.height;
    }
}
