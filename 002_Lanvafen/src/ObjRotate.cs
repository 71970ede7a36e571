/*
 * A button turns a 2 by 1 by 1 cube 90 degrees about world up. TimerTest feeds Rotate2 a progress
 * value from 0 to 1.
 */
using System.Collections;
using UnityEngine;

class ObjRotate : ITest
{
    GameObject ob;
    public ObjRotate()
    {
        ob = GameObject.CreatePrimitive(PrimitiveType.Cube);
        ob.transform.localScale = new Vector3(2, 1, 1);
        axis = Vector3.up;
    }
    public void Execute()
    {

    }

    public void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 120, 90), "旋转"))
        {
            // r restarts at 0, or the new run would measure its steps from the previous run's
            // final 1.
            r = 0;

            TimerTest.InvokeTimer(Rotate2, 0.15f);
        }
    }
    private void Rotate()
    {
        GameObject.Find("Main").GetComponent<Test>().StartCoroutine(Rotate1());
    }
    private IEnumerator Rotate1()
    {
        float ax = 0;

        while (ax < 1)
        {
            yield return null;

            ax += Time.deltaTime / totaltime;
            ax = Mathf.Clamp01(ax);
            Rotate2(ax);
        }
    }

    private float curangle = 90f;
    private Vector3 axis;
    private float totaltime = 0.1f;
    private float r = 0f;
    private void Rotate2(float a)
    {

        // Each call turns by the progress gained since the last call. Progress 0.3, 0.7 and 1
        // turns 27, 36 and 27 degrees, 90 in all.
        ob.transform.Rotate(axis, curangle * (a - r), Space.World);

        r = a;
    }

    public void Update()
    {
    }
}
