/*
 * Tags a cloned selected-member entry with its user ID; ChataddressbookSingleItem fills it in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatViewSelectedGroupMember : MonoBehaviour
{
    public string userID;
}
