using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drag handle named "x", "y" or "z" under a lamp's axes. Dragging it moves the lamp along that
/// world axis only.
/// </summary>
public class LampAxis : MonoBehaviour {
    private bool isUpdate = false;
    private BirdViewBehaviour bb;
    private GameObject lamp;
    private string goName = string.Empty;//物体名字
    private Vector3 offset = Vector3.zero;//偏移量
    //-------------生命周期方法------------------
    // Use this for initialization
    void Start () {
        lamp = transform.parent.parent.gameObject;
        goName = gameObject.name;
        bb = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView).GetComponentInChildren<BirdViewBehaviour>(true);
    }
	
	// Update is called once per frame
	void Update () {
        if (isUpdate)
        {
            UpdateLampPos();
        }
    }

    private void OnMouseDown()
    {
        // The bird view camera is disabled during the drag so the same mouse motion doesn't also
        // move the view.
        bb.isDisableCamera = true;
        // The offset is kept from the press so the lamp keeps its grab point instead of jumping to
        // the cursor.
        offset = lamp.transform.position - transform.position;
        isUpdate = true;
    }

    private void OnMouseUp()
    {
        isUpdate = false;
        bb.isDisableCamera = false;
    }

    //转换坐标系更新灯的位置
    private void UpdateLampPos()
    {
        var lampPos = lamp.transform.position;
        // The depth from WorldToScreenPoint keeps the cursor point on the plane at the handle's
        // distance from the camera.
        var m = Camera.main.ScreenToWorldPoint(new Vector3(
            Input.mousePosition.x,
            Input.mousePosition.y,
            Camera.main.WorldToScreenPoint(transform.position).z //distance of the plane from the camera
        ));
        var newPos = offset + m;
        // The two other coordinates are pinned to the lamp's current position. Any other name
        // moves the lamp freely.
        if (goName == "x")
        {
            newPos.y = lampPos.y;
            newPos.z = lampPos.z;
        }
        else if (goName == "y")
        {
            newPos.x = lampPos.x;
            newPos.z = lampPos.z;
        }
        else if (goName == "z")
        {
            newPos.x = lampPos.x;
            newPos.y = lampPos.y;
        }
        lamp.transform.position = newPos;
    }
}
