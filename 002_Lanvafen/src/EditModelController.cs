/*
 * Registers the EditModelView on the back UI layer at forward depth, hands an int first argument
 * to EditModelManager as modelID, and destroys the view only when one exists.
 */
using UnityEngine;

public class EditModelController : UIController
{
    public EditModelController() : base(UIType.EditModelView, UILayer.Back, UIDepth.Forward) { }

    public override void PassValue(params object[] args)
    {
        if (args.Length > 0)
        {
            EditModelManager.instance.modelID = (int)args[0];
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
