/*
 * On construction, builds a mesh object from a fixed five-point outline on the y = 0 plane through
 * VertexToMesh. Its ITest hooks are empty.
 */
using UnityEngine;

class CreateMeshTest : ITest
{
    Vector3[] Vs= {new Vector3(-1.4f, 0, 2.1f),
        new Vector3(-6.6f, 0, 2.1f),
         new Vector3(-6.6f, 0, -4f),
         new Vector3(5.5f, 0, -4f),
          new Vector3(5.5f, 0, 2.1f)};
    public CreateMeshTest()
    {

        var vold=new VertexToMesh(Vs);
        vold.ManualCreadGameObject("f",true);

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
}
