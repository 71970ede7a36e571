using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    public class VRFPSCounter : MonoBehaviour
    {
        // This script shows the current FPS in a GUI label, it is smoothed to make it readable as the number varies frame to frame.
        private float m_DeltaTime;                              // The time since the last reading
        private Text m_Text;                                    // Where the fps value is shown

        /// <summary>
        /// Each frame moves the average 10% toward the new delta, e.g. 0.02 averaged with 0.03
        /// gives 0.021, about 47 fps.
        /// </summary>
        const float k_SmoothingCoef = 0.1f;


        private void Start()
        {
            // Get a reference to the text component on this object
            m_Text = GetComponent<Text>();
        }


        private void Update()
        {
            // Add the time since Update was last called to the smoothed value.
            m_DeltaTime += (Time.deltaTime - m_DeltaTime)*k_SmoothingCoef;
            // The average starts at zero, so the first frame divides by a tiny value and shows a
            // very large figure briefly.
            float fps = 1/m_DeltaTime;

            m_Text.text = Mathf.FloorToInt(fps) + " fps";

            // Toggle the text display when the 'f' key is pressed.
            if (Input.GetKeyDown(KeyCode.F))
            {
                // Use the text's enabled value to toggle its visibility in the scene.
                m_Text.enabled = !m_Text.enabled;
            }
        }
    }
}
