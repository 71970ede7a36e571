/*
 * Applies and edits render quality settings on a shared post-processing profile. The static
 * InitEnvironment loads the profile and reads the saved quality and ambient brightness. It then
 * selects a Unity quality level by name and switches the effects to match. The panel's Start needs
 * the profile and saved values that InitEnvironment sets. Effect toggles switch single effects
 * directly, while the three quality toggles go through SetQuality, which changes the level and the
 * ambient occlusion and reflection toggles together. Confirm saves the chosen quality and
 * brightness to config, and cancel restores the saved ones before closing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public class EffectControlView : MonoBehaviour, IGUIControl
{
    enum Quality
    {
        None,
        Low,
        Medium,
        High
    }
    bool active;
    Toggle ambientOcclusion;
    Toggle screenSpaceReflection;
    Quality quality;
    /// <summary>
    /// Saved values shared by all instances: configQuality is the last confirmed quality and
    /// configAmbient is the brightness as text. Cancel uses both to roll back.
    /// </summary>
    static Quality configQuality;
    static string configAmbient;
    Toggle lowQuality;
    Toggle mediumQuality;
    Toggle highQuality;
    static PostProcessingProfile profile;

    public static void InitEnvironment()
    {
        profile = Resources.Load<PostProcessingProfile>("PostProcessingProfile");
        string configValue = ConfigHelper.GetConfigValue("Quality", string.Empty);
        if (!string.IsNullOrEmpty(configValue))
            configQuality = (Quality)System.Enum.Parse(typeof(Quality), configValue);
        else
            configQuality = Quality.Medium;
        // Start-up picks the level SetQuality gives the configured quality: "Beautiful" for Low,
        // "Fantastic" otherwise. A missing name leaves the level unchanged.
        string targetQualityName = configQuality == Quality.Low ? "Beautiful" : "Fantastic";
        for (int i = 0; i < QualitySettings.names.Length; i++)
        {
            if (QualitySettings.names[i] == targetQualityName)
            {
                QualitySettings.SetQualityLevel(i);
                break;
            }
        }
        // Starting effect states by quality: Low disables ambient occlusion, only High enables
        // screen-space reflection, vignette is off, and the other effects are on.
        SwitchCameraEffect(profile.colorGrading, true);
        SwitchCameraEffect(profile.ambientOcclusion, configQuality == Quality.Low ? false : true);
        SwitchCameraEffect(profile.vignette, false);
        SwitchCameraEffect(profile.bloom, true);
        SwitchCameraEffect(profile.screenSpaceReflection, configQuality == Quality.High ? true : false);
        SwitchCameraEffect(profile.antialiasing, true);
        configAmbient = ConfigHelper.GetConfigValue("AmbientBrightness", "-1");
        // "-1" is the default passed to GetConfigValue, so it means no brightness was saved. In
        // that case, the current ambient light's brightness becomes the value to roll back to.
        if (configAmbient != "-1")    //配置存在
        {
            float brightness = float.Parse(configAmbient);
            AmbientBrightness(brightness);
        }
        else
        {
            HSBColor hsbColor = RenderSettings.ambientLight;
            configAmbient = hsbColor.Brightness.ToString();
        }
    }
    public void PassValue(params object[] args) { }
    void Start()
    {
        Toggle colorGrading = transform.Find("ImageEffects/TonemappingColorGrading").GetComponent<Toggle>();
        ambientOcclusion = transform.Find("ImageEffects/AmbientOcclusion").GetComponent<Toggle>();
        Toggle lensAberrations = transform.Find("ImageEffects/LensAberrations").GetComponent<Toggle>();
        Toggle bloom = transform.Find("ImageEffects/Bloom").GetComponent<Toggle>();
        screenSpaceReflection = transform.Find("ImageEffects/ScreenSpaceReflection").GetComponent<Toggle>();
        Toggle antiAliasing = transform.Find("ImageEffects/AntiAliasing").GetComponent<Toggle>();
        lowQuality = transform.Find("QualitySetting/Quality/Low").GetComponent<Toggle>();
        mediumQuality = transform.Find("QualitySetting/Quality/Medium").GetComponent<Toggle>();
        highQuality = transform.Find("QualitySetting/Quality/High").GetComponent<Toggle>();
        Slider ambient = transform.Find("QualitySetting/Ambient/Slider").GetComponent<Slider>();
        HSBColor hsb = RenderSettings.ambientLight;
        ambient.value = hsb.Brightness;
        quality = configQuality;
        // Toggles get their starting values before any listener is added, so these assignments do
        // not call SwitchCameraEffect.
        colorGrading.isOn = true;
        ambientOcclusion.isOn = quality == Quality.Low ? false : true;
        lensAberrations.isOn = false;
        bloom.isOn = true;
        screenSpaceReflection.isOn = quality == Quality.High ? true : false;
        antiAliasing.isOn = true;
        colorGrading.onValueChanged.AddListener((isOn) => { SwitchCameraEffect(profile.colorGrading, isOn); });
        ambientOcclusion.onValueChanged.AddListener((isOn) => { SwitchCameraEffect(profile.ambientOcclusion, isOn); });
        lensAberrations.onValueChanged.AddListener((isOn) => { SwitchCameraEffect(profile.vignette, isOn); });
        bloom.onValueChanged.AddListener((isOn) => { SwitchCameraEffect(profile.bloom, isOn); });
        screenSpaceReflection.onValueChanged.AddListener((isOn) => { SwitchCameraEffect(profile.screenSpaceReflection, isOn); });
        antiAliasing.onValueChanged.AddListener((isOn) => { SwitchCameraEffect(profile.antialiasing, isOn); });
        if (quality == Quality.Low)
            lowQuality.isOn = true;
        else if (quality == Quality.Medium)
            mediumQuality.isOn = true;
        else
            highQuality.isOn = true;
        // The listeners ignore isOn and pass true, so SetQuality does not set the quality toggle
        // again.
        lowQuality.onValueChanged.AddListener((isOn) => { SetQuality(Quality.Low, true); });
        mediumQuality.onValueChanged.AddListener((isOn) => { SetQuality(Quality.Medium, true); });
        highQuality.onValueChanged.AddListener((isOn) => { SetQuality(Quality.High, true); });
        ambient.onValueChanged.AddListener((value) => { AmbientBrightness(value); });
        Button cancel = transform.Find("QualitySetting/Cancel").GetComponent<Button>();
        cancel.onClick.AddListener(() =>
        {
            // Setting the slider fires its listener, which applies the saved brightness again.
            // Passing false to SetQuality also resets the quality toggle.
            ambient.value = float.Parse(configAmbient);
            SetQuality(configQuality, false);
            GUIManager.Close("UI/Prefabs/Control/EffectsControl");
        });
        Button confirm = transform.Find("QualitySetting/Confirm").GetComponent<Button>();
        confirm.onClick.AddListener(() =>
        {
            configQuality = quality;
            ConfigHelper.SetConfigValue("Quality", configQuality.ToString());
            configAmbient = ambient.value.ToString();
            ConfigHelper.SetConfigValue("AmbientBrightness", configAmbient);
            GUIManager.Close("UI/Prefabs/Control/EffectsControl");
        });
    }
    void Update()
    {
        // Left Shift+M flips active and shows or hides the individual effect toggles to match; the
        // first press sets active to true.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.M))
        {
            active = !active;
            transform.Find("ImageEffects").gameObject.SetActive(active);
        }
    }
    /// <summary>
    /// Turns one profile module on or off and returns the value it set.
    /// </summary>
    static bool SwitchCameraEffect(PostProcessingModel postProcessingModel, bool isOn)
    {
        postProcessingModel.enabled = isOn;
        return isOn;
    }
    /// <summary>
    /// 批量进行特效精度调节
    /// </summary>
    /// <param name="quality"></param>
    void SetQuality(Quality quality, bool toggleListener = false)
    {
        // Returns early when the quality is unchanged. Because this.quality is updated before a
        // quality toggle is set, the toggle's listener calls back into this method and stops here.
        if (quality == this.quality)
            return;
        this.quality = quality;
        string targetQualityName;
        if (quality == Quality.Low)
        {
            targetQualityName = "Beautiful";
            if (!toggleListener)
                lowQuality.isOn = true;
            //Close
            ambientOcclusion.isOn = false;
            screenSpaceReflection.isOn = false;
        }
        else if (quality == Quality.Medium)
        {
            targetQualityName = "Fantastic";
            if (!toggleListener)
                mediumQuality.isOn = true;
            // Open || Close
            ambientOcclusion.isOn = true;
            screenSpaceReflection.isOn = false;
        }
        else
        {
            targetQualityName = "Fantastic";
            if (!toggleListener)
                highQuality.isOn = true;
            //Open
            ambientOcclusion.isOn = true;
            screenSpaceReflection.isOn = true;
        }
        // Medium and High share one Unity level and differ only in screen-space reflection.
        for (int i = 0; i < QualitySettings.names.Length; i++)
        {
            if (QualitySettings.names[i] == targetQualityName)
            {
                QualitySettings.SetQualityLevel(i);
                break;
            }
        }
    }
    static void AmbientBrightness(float brightness)
    {
        // Brightness is not applied here; it is broadcast as ChangeAmbientBrightness for
        // subscribers to apply.
        EventDispatcher.TriggerEvent(MyEventType.ChangeAmbientBrightness, brightness);
    }
}
