/*
 * Pulses this mesh's alpha until a left click whose ray, within 1000 units, hits a layer 15
 * collider; then it fixes the alpha at 1 and destroys only this component.
 */
using UnityEngine;
public class MeshFlash : MonoBehaviour
{

    private Material mat;

    private Color color;
    RaycastHit hit;
    private void Start()
    {
        mat = GetComponent<MeshRenderer>().material;
        color = mat.color;
    }

    void Update()
    {
        // Alpha goes from 0 to 1 and back every two seconds.
        float intensity = Mathf.PingPong(Time.time, 1.0f);
        mat.SetVector("_Color", new Vector4(color.r, color.g, color.b, intensity));

        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000))
            {
                if (hit.collider.gameObject.layer == 15)
                {
                    mat.SetVector("_Color", new Vector4(color.r, color.g, color.b, 1));
                    Destroy(this);
                }
            }
        }
    }
}
