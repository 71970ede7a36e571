/*
 * Keeps the gizmo "XYZ2" readable from the main camera and at a steady on-screen size. Execute
 * must run before Update, since it places the gizmo at the origin, caches the camera and seeds
 * prevalue, which Update divides by. Each Update turns the y child toward the camera horizontally,
 * orients the x and z children from the camera's elevation, and rescales the gizmo. K marks test
 * points 50 pixels either side of screen centre.
 */
using UnityEngine;
using WELDAREX.Extand;

class CoordinateTest : ITest
{
    public CoordinateTest()
    {

    }
    int index = 0;
    float angle;
    GameObject cam;
    GameObject xyz;
    Vector3[] dirs = { Vector3.right, Vector3.left, Vector3.forward, Vector3.back, Vector3.up, Vector3.down };
    float initvalue = 0;
    float prevalue = 0;
    public void Execute()
    {
        InitCoordinate();
    }

    public void OnGUI()
    {

    }
    public void Update()
    {

        if (xyz.FindChild("y"))
        {

            // Giving the target the child's own height keeps the forward vector horizontal, so the
            // y child only turns about the vertical.
            var tgpos = cam.transform.position;
            tgpos.y = xyz.FindChild("y").transform.position.y;
            xyz.FindChild("y").transform.forward = tgpos - xyz.FindChild("y").transform.position;
        }

        if (xyz.FindChild("x") || xyz.FindChild("z"))
        {

            //当从y轴方向看过去时

            var tgpos = cam.transform.position;

            var dirv = tgpos - xyz.transform.position;

            // Angle from world up, 0 to 180. Between 45 and 135 the camera is nearer level than
            // overhead or underneath.
            angle = Vector3.Angle(Vector3.up, dirv);

            if (angle >= 45 && angle <= 135)
            {

                xyz.FindChild("x").transform.localEulerAngles = new Vector3(90, 0, 90);
                xyz.FindChild("z").transform.localEulerAngles = new Vector3(0, 90, -180);
                var mv= 15f;
            
                tgpos.y = xyz.FindChild("x").transform.position.y;

                dirv = tgpos - xyz.FindChild("x").transform.position;

                angle = Vector3.Angle(xyz.FindChild("x").transform.up, dirv);

                // Within 15 degrees of parallel or antiparallel to the flattened view line, the
                // child returns to the orientation used from above or below.
                if (angle < mv || angle > 180 - mv)
                {

                    xyz.FindChild("x").transform.localEulerAngles = new Vector3(0, 0, 90);
                }

                tgpos.y = xyz.FindChild("z").transform.position.y;

                dirv = tgpos - xyz.FindChild("z").transform.position;

                angle = Vector3.Angle(xyz.FindChild("z").transform.up, dirv);

                if (angle < mv || angle > 180 - mv)
                {
                    xyz.FindChild("z").transform.localEulerAngles = new Vector3(0, 0, -180);
                }
            }
            else
            {
                xyz.FindChild("x").transform.localEulerAngles = new Vector3(0, 0, 90);
                xyz.FindChild("z").transform.localEulerAngles = new Vector3(0, 0, -180);
            }
        }



        var dis = Vector3.Distance(cam.transform.position, xyz.transform.position);

        var curvalue = ScaveValue(dis);

        // ScaveValue gives the world width of 100 screen pixels at this depth, and multiplying by
        // its ratio to last frame's width holds the screen size. Example: with a perspective
        // camera at distance 8 against the seeded depth 4, the width doubles and so does the
        // scale.
        xyz.transform.localScale *= curvalue / prevalue;

        prevalue = curvalue;

        if (Input.GetKeyDown(KeyCode.K))
        {
            Maxminpos();
        }
    }

    void InitCoordinate()
    {
        xyz = GameObject.Find("XYZ2");

        xyz.transform.position = new Vector3(0, 0, 0);
        cam = Camera.main.gameObject;


        // Seeded at the default depth 4, so the authored scale is the size shown 4 units from the
        // camera.
        initvalue = ScaveValue();
        prevalue = initvalue;
    }



    private void Maxminpos()
    {
        var goffx = xyz.FindChild("x");

        var Vs = goffx.GetComponent<MeshFilter>().mesh.vertices;


        // The scan of the x child's local vertices starts from sentinels of plus and minus 10000.
        var maxv = new Vector3(-10000, -10000, -10000);
        var minv = new Vector3(10000, 10000, 10000);

        foreach (var v in Vs)
        {
            if (minv.x > v.x) minv.x = v.x;
            if (minv.z > v.z) minv.z = v.z;
            if (minv.y > v.y) minv.y = v.y;

            if (maxv.x < v.x) maxv.x = v.x;
            if (maxv.z < v.z) maxv.z = v.z;
            if (maxv.y < v.y) maxv.y = v.y;
        }


        // Only these two corners are taken to world space, and their screen projections go into
        // min2d and max2d.
        minv = goffx.transform.TransformPoint(minv);
        maxv = goffx.transform.TransformPoint(maxv);

        min2d = cam.GetComponent<Camera>().WorldToScreenPoint(minv);
        max2d = cam.GetComponent<Camera>().WorldToScreenPoint(maxv);

        var tdis = Vector3.Distance(cam.transform.position, xyz.transform.position);

        var center = new Vector3(Screen.width*0.5f, Screen.height * 0.5f, tdis);
        minv = cam.GetComponent<Camera>().ScreenToWorldPoint(center - new Vector3(50, 0, 0));
        maxv = cam.GetComponent<Camera>().ScreenToWorldPoint(center + new Vector3(50, 0, 0));

        CommonTest.TestGameobject(minv);
        CommonTest.TestGameobject(maxv);
    }

    private float ScaveValue(float dis = 4,float halflong=50)
    {
        var center = new Vector3(Screen.width*0.5f, Screen.height * 0.5f, dis);
        var leftp = cam.GetComponent<Camera>().ScreenToWorldPoint(center - new Vector3(halflong, 0, 0));
        var rightp = cam.GetComponent<Camera>().ScreenToWorldPoint(center + new Vector3(halflong, 0, 0));
        return Vector3.Distance(rightp, leftp);
    }


    Vector3 min2d, max2d;
}
