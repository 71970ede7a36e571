/*
 * Unity's Awake, Start and OnDestroy are passed on to virtual hooks for subclasses. Show and Hide
 * each take their pending tween, clear it, and hand it to Play, which kills any tween still
 * running before starting the new one. A Hide during a Show therefore stops the show animation,
 * and a null tween finishes at once.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the views. A subclass sets ShowTween or HideTween before calling base Show or Hide,
/// which plays it once and runs the callback when it ends.
/// </summary>
public class ViewPresenter : MonoBehaviour
{
    public enum UIState
    {
        Show,
        Hide,
    }

    protected UIState state;
    protected Tween ShowTween;
    protected Tween HideTween;
    private Tween playing;
    private CanvasGroup viewGroup;

    protected RectTransform m_transform
    {
        get { return transform as RectTransform; }
    }

    public RectTransform MyTransform
    {
        get { return m_transform; }
    }

    public CanvasGroup ViewGroup
    {
        get
        {
            if (viewGroup == null)
            {
                // The CanvasGroup is looked up once, added if the object has none, and then
                // cached.
                viewGroup = GetComponent<CanvasGroup>();
                if (viewGroup == null)
                {
                    viewGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }
            return viewGroup;
        }
    }

    void Awake()
    {
        WhenAwake();
    }

    void Start()
    {
        WhenStart();
    }

    void OnDestroy()
    {
        WhenDestroy();
    }

    protected virtual void WhenAwake()
    {
    }

    protected virtual void WhenStart()
    {
    }

    protected virtual void WhenDestroy()
    {
    }

    public virtual void Show(Action callback = null)
    {
        gameObject.SetActive(true);
        state = UIState.Show;
        Tween tween = ShowTween;
        // Each tween serves one Show only; a later Show without a new ShowTween shows with no
        // animation.
        ShowTween = null;
        Play(tween, callback);
    }

    /// <summary>
    /// The view is turned off once the hide tween has ended.
    /// </summary>
    public virtual void Hide(Action callback = null)
    {
        state = UIState.Hide;
        Tween tween = HideTween;
        HideTween = null;
        Play(tween, () =>
        {
            gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        });
    }

    private void Play(Tween tween, Action done)
    {
        if (playing != null)
        {
            // A killed tween does not run its OnComplete. So a Hide cut short by a Show never
            // turns the view off or calls its callback.
            playing.Kill();
        }
        playing = tween;
        if (tween == null)
        {
            if (done != null)
            {
                // With no tween, the callback runs at once, inside the Show or Hide call.
                done();
            }
            return;
        }
        tween.OnComplete(() =>
        {
            // playing is cleared before done runs, so done may start another tween without killing
            // it.
            playing = null;
            if (done != null)
            {
                done();
            }
        }).Play();
    }
}
