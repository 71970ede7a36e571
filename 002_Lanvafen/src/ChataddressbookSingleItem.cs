/*
 * One address-book entry that can be toggled into a group-chat selection. Selecting swaps the
 * circle for a selected flag. It also clones a ChatViewSelectedGroupMember prefab with the user
 * ID, name and head texture into a grid reached by a fixed path under UIRoot, then resizes the
 * grid. Both the flag and the clone's cancel button are pointed at the cancel handler. Cancelling
 * restores the circle, destroys the clone and resizes the grid again; createdObject links the two
 * steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChataddressbookSingleItem : MonoBehaviour
{
    public RawImage headImage;
    [HideInInspector]
    public string userName;
    [HideInInspector]
    public string phone;
    [HideInInspector]
    public string userID;
    public GameObject backgroundCircle;
    public GameObject selectedFlag;
    //被选中时克隆画布上此物体，用来保存头像、ID等信息
    [HideInInspector]
    public GameObject createdObject;

    void Awake()
    {

    }

    void Start()
    {

    }


    public void OnSelectedClick(GameObject go)
    {
        backgroundCircle.SetActive(false);
        selectedFlag.SetActive(true);

        //选中后创建一份预制体
        createdObject = Instantiate(Resources.Load("UI/Prefabs/ChatViewSelectedGroupMember")) as GameObject;
        //填充预制体的信息
        createdObject.GetComponent<ChatViewSelectedGroupMember>().userID = userID;
        GameObject beginGroupChatPanel = GameObject.Find("UIRoot");
        Transform content = beginGroupChatPanel.transform.Find("UIForward/ChatView(Clone)/RightPanel/BeginGroupChatPanel/Scroll View/Grid");
        createdObject.transform.SetParent(content, false);
        // Four entries per row at 284 height each, so 5 children give (5+3)/4 = 2 rows and a
        // height of 568.
        int childNum = (content.childCount + 3) / 4;
        content.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1295, 284 * childNum);
        createdObject.transform.Find("TextName").GetComponent<Text>().text = userName;
        if (headImage.texture != null)
        {
            createdObject.transform.Find("ImageHead").GetComponent<RawImage>().texture = headImage.texture;
        }
        // Re-targets the flag's click so a second click on the selected entry cancels it.
        UIClickListener.Get(selectedFlag).ClickHandler = OnCancelSelectedClick;
        UIClickListener.Get(createdObject.transform.Find("ButtonCancel").gameObject).ClickHandler = OnCancelSelectedClick;
    }
    public void OnCancelSelectedClick(GameObject go)
    {
        selectedFlag.SetActive(false);
        backgroundCircle.SetActive(true);
        Destroy(createdObject); //画布上右侧的单个成员被销毁
        GameObject beginGroupChatPanel = GameObject.Find("UIRoot");
        Transform content = beginGroupChatPanel.transform.Find("UIForward/ChatView(Clone)/RightPanel/BeginGroupChatPanel/Scroll View/Grid");
        // Destroy is deferred to the end of the frame, so childCount still includes the clone
        // being removed; with 5 children this still gives 2 rows.
        int childNum = (content.childCount + 3) / 4;
        content.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1295, 284 * childNum);
    }
}
