/*
 * A fading file-browser panel. On wake it loads its drive, directory and file sprites from the UI
 * manager, finds the content holders of its two scroll rects, and enlarges its inner Panel to the
 * size of the UI root. Show and Hide tween the canvas group's alpha over 0.3 seconds before
 * handing the callback to the base presenter.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FileBrowserView : ViewPresenter {
    public ScrollRect ScrollPath;
    public ScrollRect ScrollRect;
    public ButtonView OK;
    public ButtonView Cancel;
    public ButtonView DriveRoot;
    public ButtonView Item;
    public TextView PathText;
    public Sprite DriveImage;
    public Sprite DirectoryImage;
    public Sprite FileImage;

    public RectTransform PathParent;
    public RectTransform ItemParent;

    protected override void WhenAwake() {
        DriveImage = UIManager.Instance.GetSprite("drive");
        DirectoryImage = UIManager.Instance.GetSprite("directory");
        FileImage = UIManager.Instance.GetSprite("file");
        ItemParent = ScrollRect.transform.GetChild(0) as RectTransform;
        PathParent = ScrollPath.transform.GetChild(0) as RectTransform;
        var panel = m_transform.Find("Panel") as RectTransform;

        // Half-sizes of this view and of the UI root. Their differences move the Panel's edges out
        // beyond this view's rect. Example: an 800x600 view in a 1920x1080 root gives offsetMin
        // (-560,-240) and offsetMax (560,240).
        var part1 = m_transform.rect.width * 0.5f;
        var part2 = m_transform.rect.height * 0.5f;
        var part3 = UIManager.Instance.uiRoot.rect.width * 0.5f;
        var part4 = UIManager.Instance.uiRoot.rect.height * 0.5f;
        panel.offsetMin = new Vector2(-(part3 - part1), -(part4 - part2));
        panel.offsetMax = new Vector2(part3 - part1, part4 - part2);
        // Starts fully transparent, matching the 0-to-1 alpha tween in Show.
        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback) {
        ShowTween = DOTween.To((a) => { ViewGroup.alpha = a; }, 0, 1, 0.3f);
        base.Show(callback);
    }

    public override void Hide(Action callback) {
        HideTween = DOTween.To((a) => { ViewGroup.alpha = a; }, 1, 0, 0.3f);
        base.Hide(callback);
    }
}
