using System;
using UnityEngine;

/// <summary>
/// Raises TimeOutEvent every interval seconds while OnUpdate is called once a frame.
/// </summary>
public class TimeHelper
{
    float interval;
    float elapsed;

    public event Action TimeOutEvent;

    public TimeHelper(float interval)
    {
        this.interval = interval;
    }

    public void OnUpdate()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= interval)
        {
            elapsed = 0;
            if (TimeOutEvent != null)
                TimeOutEvent();
        }
    }
}
