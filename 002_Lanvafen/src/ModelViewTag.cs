/*
 * On start, caches this object and its direct child named Content as body and content.
 */
using UnityEngine;

public class ModelViewTag : MonoBehaviour
{
    private GameObject tagBody;
    private GameObject tagContent;

    /// <summary>
    /// 初始化
    /// </summary>
    void Start () {

        tagBody = gameObject;
        tagContent = transform.Find("Content").gameObject;
        
	}
}
