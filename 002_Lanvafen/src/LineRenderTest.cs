/*
 * Draws a three-axis marker with a LineRenderer that follows "XYZ2". Execute adds and styles the
 * renderer on "Main" and must run before Update, which rereads the target's position and rewrites
 * the six points each frame.
 */
using UnityEngine;

class LineRenderTest:ITest
{
    Vector3 oripos;
    LineRenderer lr;
    public LineRenderTest()
    {
       
    }

    public void Execute()
    {
        lr= GameObject.Find("Main").AddComponent<LineRenderer>();
        lr.material = new Material(Shader.Find("Sprites/Default"));
        lr.material.color = Color.gray;
        lr.startWidth = 0.005f;
        lr.endWidth = 0.005f;

        oripos = GameObject.Find("XYZ2").transform.position;
    }


    void LoopTest()
    {//绘制一个闭合的三角形。 
        Vector3[] positions = new Vector3[3]; //顶点坐标 
        positions[0] = new Vector3(-2f, -2f, 0f);
        positions[1] = new Vector3(0f, 2f, 0f);
        positions[2] = new Vector3(2f, -2f, 0f);
        lr.positionCount = positions.Length;
        //注意： 应该先设置点个数。 
        lr.SetPositions(positions);
        lr.loop = true; //最后收尾相连，这里为封闭状态。 
 
    }


    void XYZTest()
    {
        var cl = 0.5f;
        // The renderer draws one connected strip, so the order origin, x tip, origin, y tip,
        // origin, z tip traces each 0.5-unit axis out and back.
        Vector3[] positions = new Vector3[6]; //顶点坐标 
        positions[0] = Vector3.zero;
        positions[1] = new Vector3(cl, 0, 0);
     
        positions[2] = Vector3.zero;
        positions[3] = new Vector3(0, cl, 0);
     
        positions[4] = Vector3.zero;
        positions[5] = new Vector3(0, 0, cl);

        lr.positionCount = positions.Length;
        for (int i=0;i< lr.positionCount;i++)
        {
            lr.SetPosition(i,positions[i] + oripos);
        }
    }

    public void OnGUI()
    {
    }

    public void Update()
    {
        oripos= GameObject.Find("XYZ2").transform.position;

        XYZTest();
    }
}
