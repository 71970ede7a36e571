/*
 * Holds inspector-assigned references to one comment entry's avatar, texts, divider and reply
 * container; it has no behaviour of its own.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
public class DesignInfoViewCommentItem : MonoBehaviour{
	public RawImage commentHead;// 头
	public Text commentName;// 昵称
    public Text commentTime;// 时间
    public Text commentContent;// 内容
    public GameObject intervalLine;//间隔
    public Transform replyCommentRoot;
}
