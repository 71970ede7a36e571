using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

public class Begin : MonoBehaviour {
	public static Begin Instance;
	public static int housetype=0;
	public static bool test;
	//Undestroy
	private static GameObject Undestroy;
	[HideInInspector]
	public List<linedata> Lines = new List<linedata>();


	// Use this for initialization
	void Awake () {
		
	}
	void Start () {
		Undestroy = GameObject.Find ("Undestroy");
		Instance = Undestroy.GetComponent<Begin> ();
	}
    private bool switch2d;

    // Update is called once per frame
    void Update ()
    {
		
		if(Input.GetKeyDown(KeyCode.Escape))//esc
        {
		#if !UNITY_EDITOR && (UNITY_IPHONE || UNITY_IOS || UNITY_PC)
			Application.Quit();
		#endif
		}
	}
}
