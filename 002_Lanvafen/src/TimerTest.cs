/*
 * InvokeTimer starts a coroutine that, each frame, adds delta time over totaltime, clamps the sum
 * to 1 and passes it on, stopping after 1.
 */
using System.Collections;
using UnityEngine;

class TimerTest:ITest
{

    public TimerTest()
    {
    }

    public void Execute()
    {
    }

    public void OnGUI()
    {
    }

    public void Update()
    {
    }
    public static float totaltime = 0.1f;
    public static void InvokeTimer(System.Action<float> act,float _totaltime)
    {

        // Static and shared, so a later call also changes the pace of a timer already running.
        totaltime= _totaltime;

        Common.Coroutine(Timer(act));
    }

    private static IEnumerator Timer(System.Action<float> act)
    {


        float ax = 0;

        while (ax < 1)
        {
            yield return null;

            ax += Time.deltaTime / totaltime;
            ax = Mathf.Clamp01(ax);
            act.Invoke(ax);
        }
    }
}
