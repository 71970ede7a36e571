/*
 * Rotates a generated plane's texture mapping about UV (0.5, 0.5). The constructor caches the
 * mesh's UV array. K turns the UVs by 90 degrees, and with switchfun set they turn 10 degrees per
 * second. Turns accumulate because each pass rewrites the cached array before it is pushed to the
 * mesh.
 */
using System.Collections.Generic;
using UnityEngine;

class TextureRoteta : ITest
{
    public TextureRoteta()
    {
        //01-模型的创建  
        go = GameObject.CreatePrimitive(PrimitiveType.Plane);
        ma = new Material(Shader.Find("Standard"));
        ma.mainTexture = Resources.Load<Texture>("Textures/db2");
        go.GetComponent<MeshRenderer>().sharedMaterial = ma;


        //03-初始化UV  
        uvs = go.GetComponent<MeshFilter>().mesh.uv;
    }

    public void Execute()
    {

    }

    public void OnGUI()
    {

    }
    float _RotateSpeed = 10f;
    bool  switchfun = false;
    Vector2 mRotationCenter = new Vector2(0.5f, 0.5f);

    public void Update()
    {
        if (switchfun)
        {
            _RotateSpeed = 10;
            RotateUV();
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.K))
            {
                _RotateSpeed = 90;
                RotateUV();
            }
        }
    }
    public void RotateUV()
    {
        for (int i = 0; i < uvs.Length; i++)
        {
            //01-旋转点  
            Vector2 p = uvs[i];
            //02-UV 位移到中心  
            Vector2 pr = p - mRotationCenter;
            //03-计算旋转后的UV  
            var radians = 0f;
            // Continuous mode scales the angle by frame time, and a single press applies the whole
            // angle at once.
            if(switchfun)
            {
                radians = _RotateSpeed * Time.deltaTime * Mathf.Deg2Rad;
            }
            else
            {
                radians = _RotateSpeed * Mathf.Deg2Rad;
            }
            
            // 2D rotation about the centre. For example, (1, 0.5) offsets to (0.5, 0), turns 90
            // degrees to (0, 0.5) and moves back to (0.5, 1).
            pr = new Vector2(
                pr.x * Mathf.Cos(radians) - pr.y * Mathf.Sin(radians),
                pr.x * Mathf.Sin(radians) + pr.y * Mathf.Cos(radians)
                );
            //04-UV 位移到原始位置  
            pr += mRotationCenter;
            uvs[i] = pr;
        }

        // SetUVs takes a list, so the array is copied into one before channel 0 is written.
        List<Vector2> _v = new List<Vector2>();
        _v.AddRange(uvs);
        //05-修改UV  
        go.GetComponent<MeshFilter>().mesh.SetUVs(0, _v);
    }
    GameObject go;
    Material ma;
    Vector2[] uvs;
    float degree;
}
