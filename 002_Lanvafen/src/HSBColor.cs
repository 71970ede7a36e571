/*
 * Represents a colour as hue, saturation and brightness, with implicit operators that convert to
 * and from Unity's Color and Color32 so either form can be assigned to the other. RGBToHSB takes
 * the largest channel as brightness and places hue in 60-degree sectors according to which channel
 * is largest. HSBToRGB reverses this by splitting hue into a sector index and a fraction. Alpha is
 * not kept: converting back always yields opacity 1.
 */
using UnityEngine;

public class HSBColor
{
	private float _hue = 0.0f;
	private float _saturation = 1.0f;
	private float _brightness = 1.0f; 

	/// <summary>
	/// The third parameter is stored as brightness, the HSB value.
	/// </summary>
	public HSBColor(float hue, float saturation, float lightness)
	{
		this._hue = hue;
		this._saturation = saturation;
		this._brightness = lightness;
	}

	/// <summary>
	/// hue: 0 ~ 360
	/// </summary>
	public float Hue
	{
		get { return _hue; }
		set { _hue = value; }
	}

	/// <summary>
	/// saturation: 0 ~ 1 
	/// </summary>
	public float Saturation
	{
		get { return _saturation; }
		set { _saturation = value; }
	}

	/// <summary>
	/// brightness: 0 ~ 1 
	/// </summary>
	public float Brightness
	{
		get { return _brightness; }
		set { _brightness = value; }
	}

	private static HSBColor RGBToHSB(Color color)
	{
		float fHue;
		float fLightness;
		float fSaturation;
		float r = color.r;
		float g = color.g;
		float b = color.b;
		float maxValue = Mathf.Max(r, Mathf.Max(g, b));
		float minValue = Mathf.Min(r, Mathf.Min(g, b));

		fHue = 0f;
		// Red-dominant colours are split on g >= b so that hue stays within 0..360; for example
		// (1, 0, 0.5) gives 60*(0-0.5)/1+360 = 330. Grey, where max equals min, takes this branch
		// and gets hue 0, which avoids a division by zero.
		if(maxValue == r && g >= b)
		{
			if(maxValue - minValue == 0) {
				fHue = 0f;
			}
			else
			{
				fHue = 60 * (g - b) / (maxValue - minValue);
			}
		}
		else if(maxValue == r && g < b)
		{
			fHue = 60 * (g - b) / (maxValue - minValue) + 360f;
		}
		else if(maxValue == g)
		{
			fHue = 60 * (b - r) / (maxValue - minValue) + 120f;
		}
		else if(maxValue == b)
		{
			fHue = 60 * (r - g) / (maxValue - minValue) + 240f;
		}
		// Saturation is 1 - min/max, so (1, 0.5, 0.25) gives 0.75; black gets 0 to avoid dividing
		// by zero.
		fSaturation = (maxValue == 0) ? 0 : (1f - (minValue / maxValue));
		fLightness = maxValue; 
		return new HSBColor(fHue, fSaturation, fLightness);
	}

	public static implicit operator HSBColor(Color32 color) 
	{
		return RGBToHSB(color);
	}

	public static implicit operator HSBColor(Color color) 
	{
		return RGBToHSB(color);
	}

	private static Color HSBToRGB(HSBColor hsb)
	{
		float r = 0f;
		float g = 0f;
		float b = 0f;
		float fHue = hsb._hue;
		float fSaturation = hsb._saturation;
		float fLightness = hsb._brightness;

		if(fSaturation == 0)
		{
			r = g = b = fLightness;
		}
		else
		{
			float tempFirst = fHue /60.0f;
			// The sector index 0..5 selects which channel gets full brightness, and fFactor is the
			// position within that sector. For hue 90, saturation 1 and brightness 1: sector 1,
			// factor 0.5, so r = 0.5, g = 1, b = 0.
			int iTCount = (int)Mathf.Floor(tempFirst);
			float fFactor = tempFirst - iTCount;
			float fTempResult = fLightness * (1 - fSaturation);
			float fResult1 = fLightness * (1.0f - fSaturation * fFactor);
			float fResult2 = fLightness * (1 - fSaturation * (1 - fFactor));

			switch (iTCount)
			{
			case 0:
				r = fLightness;
				g = fResult2;
				b = fTempResult;
				break;
			case 1:
				r = fResult1;
				g = fLightness;
				b = fTempResult;
				break;
			case 2:
				r = fTempResult;
				g = fLightness;
				b = fResult2;
				break;
			case 3:
				r = fTempResult;
				g = fResult1;
				b = fLightness;
				break;
			case 4:
				r = fResult2;
				g = fTempResult;
				b = fLightness;
				break;
			case 5:
				r = fLightness;
				g = fTempResult;
				b = fResult1;
				break;
			}
		}

		return new Color(r, g, b, 1f);
	}

	/// <summary>
	/// Unity's implicit Color-to-Color32 conversion is applied to the returned Color, quantising
	/// each channel to a byte.
	/// </summary>
	public static implicit operator Color32(HSBColor hsb) 
	{
		return HSBToRGB(hsb);
	}

	public static implicit operator Color(HSBColor hsb) 
	{
		return HSBToRGB(hsb);
	}
}
