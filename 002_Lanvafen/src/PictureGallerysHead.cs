/*
 * Header that shows a plan's name, layout and style, looked up from child objects named Name,
 * Layout and Style.
 */
using UnityEngine;
using UnityEngine.UI;

public class PictureGallerysHead : MonoBehaviour 
{
    public Text planName;

    public Text layout;

    public Text style;

    void Start () 
    {
        planName = transform.Find("Name").GetComponent<Text>();
        layout = transform.Find("Layout").GetComponent<Text>();
        style = transform.Find("Style").GetComponent<Text>();
    }

    /// <summary>
    /// fill the specified planName, layout and style.
    /// </summary>
    /// <param name="planName">Plan name.</param>
    /// <param name="layout">Layout.</param>
    /// <param name="style">Style.</param>
    public void FillData(string planName, string layout, string style)
    {
        // Runs the lookups itself only when all three references are missing, which covers
        // FillData being called before Start.
        if (!this.planName && !this.layout && !this.style)
        {
            Start(); 
        }

        // Names longer than seven characters are cut to their first seven.
        if (planName.Length > 7)
        {
            planName = planName.Substring(0, 7);
        }

        this.planName.text = planName;
        this.layout.text = string.Format("[{0}]", layout);
        this.style.text = string.Format("[{0}]", style);
    }
}
