/*
 * Shared list of blocked user IDs, created lazily through Singleton Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatViewIgnoreInstance : Singleton<ChatViewIgnoreInstance>
{
    //屏蔽的用户列表
    public List<string> ignoreFriendsID = new List<string>();
}
