/*
 * Execute removes the scene skybox. The other hooks do nothing.
 */
using UnityEngine;

class EffectCtrl:ITest
{
    public EffectCtrl()
    {

    }

    public void Execute()
    {
        RenderSettings.skybox = null;
    }

    public void OnGUI()
    {
    }

    public void Update()
    {

    }
}
