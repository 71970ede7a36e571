/*
 * On Awake, assigns click callbacks to the begin-group-chat and add-friend buttons through
 * UIClickListener.Get, replacing any handler already assigned.
 */
using UnityEngine;

public class ChatViewPopupFranme : MonoBehaviour
{
    public GameObject beginGroupChatBtn;
    public GameObject addFriendBtn;
    public GameObject addFriendPanel;

    void Awake()
    {
        UIClickListener.Get(beginGroupChatBtn).ClickHandler = (GameObject obj) =>
        {
        };



        UIClickListener.Get(addFriendBtn).ClickHandler = (GameObject obj) =>
        {
        };
    }
}
