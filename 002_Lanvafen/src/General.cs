/*
 * Gives global access to one General component on the object named "Main", adding the component if
 * it is missing. Startd runs either the public callback or a given Action one frame later through
 * a coroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 二次元公用单例类
/// </summary>
public                 class General:MonoBehaviour
{
    public GlobleCallBack callback;
	private static General instance;
	public static General Instance
	{
		get{
			// The first access needs an active object named "Main" in the scene.
			if(instance==null)
			{
				var gbj=GameObject.Find("Main");
				instance= gbj.GetComponent<General>()??gbj.AddComponent<General>();
			}
			return instance;
		}
	}
    public virtual void Awake()
    {

    }
	public void Startd()
	{ 
		StartCoroutine(StartCon());
	}
	public void Startd(Action act)
	{
		StartCoroutine(StartCon(act));
	}
	private System.Collections.IEnumerator StartCon()
	{
		// Yielding null delays the call until the next frame, after the caller has returned.
		yield return null;
		// callback must be assigned before the parameterless Startd is called.
		callback();
	}
	private System.Collections.IEnumerator StartCon(Action act)
	{
		yield return null;
		act();
	}
}
