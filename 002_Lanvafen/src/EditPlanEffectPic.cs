/*
 * Holds an effect picture's widgets and swaps the raw image for a placeholder when no picture
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
public class EditPlanEffectPic : MonoBehaviour{
    public RawImage rawimage;
    public GameObject panorama;
    public GameObject noneEffectPic;

    public void ShowNoneEffectPic() {
        rawimage.enabled = false;
        noneEffectPic.SetActive(true);
    }
}
