/*
 * Drags "Cube" across the horizontal plane with the left mouse button. A press sets ispicking, and
 * while the button is held Update invokes the behaviour delegate, which is Translate.
 */
using UnityEngine;
using WELDAREX.Extand;

class ObjTrans : ITest
{
    public ObjTrans()
    {
        ob = GameObject.Find("Cube");
        objtrans = new GameobjectTransBehavious(ob.transform);

        objtrans.BB = new GameobjectBehavious.BehaviousBody(Translate);

        topcam = Camera.main;
    }

    private void Translate()
    {
        // The first call of a drag only records the start mouse position and the grab offset.
        if (ispicking)
        {
            ispicking = false;
            MousePosInit();


            world = Vector3.zero;
            curpos = ob.transform.position;


            return;
        }

        // Moves of 2 pixels or less from the press point are ignored, so a click does not nudge
        // the object.
        if (Vector3.Distance(mousestartpos, Input.mousePosition) <= 2) return;

        targetposition = topcam.WorldToScreenPoint(ob.transform.position);

        mouseposition = Input.mousePosition;
        mouseposition.z = targetposition.z;
        Debug.Log(index++ + ",,," + targetposition.z + ",,," + ob.transform.position.z);

        world = Camera.main.ScreenToWorldPoint(mouseposition);

        world.y = ob.transform.position.y;
        // The object keeps its height and drops the vertical part of the grab offset, so it holds
        // its horizontal offset from the cursor.
        temv.y = 0;
        Debug.Log(world);
        curpos = world + temv;

        ob.transform.position = curpos;
    }

    private void MousePosInit()
    {
        mousestartpos = Input.mousePosition;
        targetposition = topcam.WorldToScreenPoint(ob.transform.position);

        mouseposition = Input.mousePosition;
        mouseposition.z = targetposition.z;

        mouseposition = Camera.main.ScreenToWorldPoint(mouseposition);
        // The grab offset is the object's position minus the cursor's world point at the object's
        // screen depth.
        temv = ob.transform.position - mouseposition;
    }

    public void Execute()
    {

    }

    public void OnGUI()
    {
    }
    Vector3 world, temv, curpos, mousestartpos;
    int index = 0;
    GameobjectTransBehavious objtrans;

    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ispicking = true;
        }
        if (Input.GetMouseButton(0))
        {
            objtrans.BB.Invoke();
        }

        if (Input.GetKeyDown(KeyCode.L))
        {
            index = 0;
        }

    }
    bool ispicking = false;
    GameObject ob;
    Vector3 mouseposition, targetposition;
    Camera topcam;

}
