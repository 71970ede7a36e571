/*
 * Slider angle in degrees drives v1.Rotate.
 */
using UnityEngine;
using WELDAREX.Extand;

class VectexRotateTest : ITest
{
    float value;
    Vector3 v1 = new Vector3(1, 0, 0);
    Vector3 v2 = new Vector3(1, 0, 0);
    public void Execute()
    {

    }

    public void OnGUI()
    {
        value = GUI.VerticalSlider(new Rect(10,10,10,500 ),value, 0, 360);

        if (GUI.changed)
        {
            v2 = v1.Rotate(value*Mathf.Deg2Rad);
          
            Debug.Log(v2+",,,"+value);

            // Turns the unsigned 0 to 180 angle into 0 to 360 using the sign of v2.z, to compare
            // with the slider.
            var bug = Vector3.Angle(v2, v1);
            if(v2.z < 0)bug = 360 - bug;
            Debug.Log(bug);
        }
    }

    public void Update()
    {
    }
}
