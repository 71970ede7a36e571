/*
 * Connects a decoration's light fixture to Unity Light components and to a Lighting record held by
 * DataManager. The constructor makes a "light" container at the fixture's lightpoint and adds one
 * child Light for each light position. It then either builds a Lighting from the model's own
 * lights and writes it, or reads a stored Lighting and applies it. Later calls keep the record,
 * the Light components and lightenable in step.
 */
using Lanvafen.MelvoVio.Models;
using System.Runtime.CompilerServices;
using System;
using UnityEngine;
using WELDAREX.Extand;

public class LightItem : LightN
{
	public Transform mlightpoint;

	private Light mlightcom;

	public Lighting lighting;

	public Color lightcolor = Color.white;

	public float range = 5f;

	public float intensity = 0.5f;

	public bool isprimary;

	public bool lightenable;

	public LightItem()
	{
	}

	public LightItem(DecorateItem decoitem, bool write)
	{
		// The name with a trailing space is looked up first, then the plain name.
		mlightpoint = (decoitem.itemgameobj.transform.Find("lightpoint ") ?? decoitem.itemgameobj.transform.Find("lightpoint"));
		mlight = ((!(decoitem.itemgameobj.transform.Find("light") == null)) ? decoitem.itemgameobj.transform.Find("light").gameObject : new GameObject("light"));
		mlight.transform.parent = mlightpoint.parent;
		mlight.transform.localPosition = mlightpoint.localPosition;
		mlight.transform.localEulerAngles = Vector3.zero;
		lightid = decoitem.itemid;
		lightenable = true;
		CreateLight(write);
		SetLightParam(write);
	}

	private void CreateLight(bool write)
	{
		if (mlightpoint.childCount == 0)
		{
			// A lightpoint with no children gives one light, named light1, at the container's
			// origin with the lightpoint's rotation. Otherwise child i gives light(i+1). The
			// model's own Light components are disabled so that only the new lights shine.
			CreateLight("1", Vector3.zero, mlightpoint.localEulerAngles);
			if ((bool)mlightpoint.GetComponent<Light>())
			{
				mlightpoint.GetComponent<Light>().enabled = false;
			}
			return;
		}
		for (int i = 0; i < mlightpoint.childCount; i++)
		{
			Transform child = mlightpoint.GetChild(i);
			CreateLight((i + 1).ToString(), child.localPosition, child.localEulerAngles);
			if ((bool)child.GetComponent<Light>())
			{
				child.GetComponent<Light>().enabled = false;
			}
		}
	}

	private void CreateLight(string name, Vector3 pos, Vector3 ori)
	{
		// A name that already exists is skipped, so repeat builds on the same object add no
		// duplicates.
		if (!mlight.transform.Find("light" + name))
		{
			GameObject gameObject = new GameObject("light" + name);
			gameObject.transform.parent = mlight.transform;
			gameObject.transform.localPosition = pos;
			gameObject.transform.localEulerAngles = ori;
			if (!gameObject.GetComponent<Light>())
			{
				gameObject.AddComponent<Light>();
			}
			gameObject.GetComponent<Light>().enabled = true;
		}
	}

	private void SetLightParam(bool write)
	{
		if (write)
		{
			LightParam();
			// LightParam leaves mlightcom set to the last Light it touched, which this call reads.
			ComToLighting(mlightcom);
			LightToData();
		}
		else
		{
			DataToLight();
			LightingToCom(lighting);
		}
		mlightcom = null;
	}

	private void LightParam()
	{
		// Settings come from a Light on the lightpoint first, then from the first Light under it.
		// Only when neither exists are the field defaults (white, range 5, intensity 0.5, point,
		// no shadows) used.
		if ((bool)mlightpoint.GetComponent<Light>())
		{
			mlightpoint.GetComponent<Light>().enabled = false;
			ComToLighting(mlightpoint.GetComponent<Light>());
			LightingToCom(lighting);
			return;
		}
		if (mlightpoint.GetComponentsInChildren<Light>().Length > 0)
		{
			Light[] componentsInChildren = mlightpoint.GetComponentsInChildren<Light>();
			foreach (Light light in componentsInChildren)
			{
				light.enabled = false;
			}
			ComToLighting(mlightpoint.GetComponentsInChildren<Light>()[0]);
			LightingToCom(lighting);
			return;
		}
		Light[] componentsInChildren2 = mlight.GetComponentsInChildren<Light>();
		foreach (Light light2 in componentsInChildren2)
		{
			mlightcom = light2;
			mlightcom.enabled = lightenable;
			mlightcom.color = lightcolor;
			mlightcom.type = LightType.Point;
			mlightcom.range = range;
			mlightcom.intensity = intensity;
			mlightcom.shadows = LightShadows.None;
		}
	}

	private void ComToLighting(Light com)
	{
		lighting = new Lighting();
		// Spot maps to Type 1; every other light type maps to 0. Primary is always stored as
		// false.
		lighting.Type = ((com.type == LightType.Spot) ? 1 : 0);
		lighting.Angle = com.spotAngle;
		lighting.Color = com.color;
		lighting.Intensity = com.intensity;
		lighting.Power = lightenable;
		lighting.Range = com.range;
		lighting.Id = lightid;
		lighting.Primary = false;
	}

	private void LightingToCom(Lighting lighting)
	{
		// A null Lighting, for example a record missing from DataManager, leaves the lights as
		// they are.
		if (lighting != null)
		{
			Light[] componentsInChildren = mlight.GetComponentsInChildren<Light>();
			foreach (Light light in componentsInChildren)
			{
				mlightcom = light;
				if (lighting.Type == 0)
				{
					mlightcom.type = LightType.Point;
				}
				else
				{
					mlightcom.type = LightType.Spot;
				}
				mlightcom.spotAngle = lighting.Angle;
				mlightcom.color = lighting.Color;
				mlightcom.intensity = lighting.Intensity;
				mlightcom.enabled = lighting.Power;
				mlightcom.range = lighting.Range;
			}
		}
	}

	private void DataToLight()
	{
		lighting = DataManager.GetLightData(lightid);
		if (lighting == null)
		{
			Debug.Log(lightid + ",,,灯光数据不存在! ");
		}
	}

	private void LightToData()
	{
		DataManager.WriteALightItem(lighting);
	}

	public void IsPrimary()
	{
		if (mlight == null || lighting == null)
		{
			return;
		}
		// Only a non-spot light whose container sits on layer 14 is marked; the flag is never
		// cleared here.
		if (mlight.transform.parent.gameObject.layer == 14 && lighting.Type != 1)
		{
			isprimary = true;
		}
	}

	public void DeleteLight()
	{
		if (lighting != null)
		{
			DataManager.DeleteALightItem(lighting);
		}
	}

	public void LightBehavious(object result)
	{
		lighting = (Lighting)result;
		lightenable = lighting.Power;
		LightingToCom(lighting);
		// Shadows follow the power state only in VFspView.
		if (Main.CurState == ViewState.VFspView)
		{
			EnableShadow(lighting.Power);
		}
	}

	public void LightingCopy(Lighting orilighting)
	{
		if (lighting == null)
		{
			lighting = new Lighting();
		}
		// The copy keeps this item's own lightid as its Id.
		lighting = orilighting.Clone();
		lighting.Color = orilighting.Color;
		lighting.Id = lightid;
	}

	public void CopyLightToCom(Lighting orilighting)
	{
		LightingToCom(orilighting);
		LightingCopy(orilighting);
		LightToData();
	}

	public void EnableLight(bool enable)
	{
		// Power is recorded both in lightenable and in the Lighting record, so a later write keeps
		// the on or off state.
		base.EnableLight(enable);
		lightenable = enable;
		if (lighting != null)
		{
			lighting.Power = enable;
		}
	}
}
