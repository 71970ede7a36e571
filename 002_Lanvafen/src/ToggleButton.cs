using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that stays on or off. A click flips it (or, with canSamePress off, leaves an on button
/// on) and then calls ClickAction; in a MyToggleGroup, turning one on turns the others off.
/// </summary>
public class ToggleButton : MonoBehaviour
{
    public int index;
    public Image image;
    public bool isActive;
    public bool canSamePress = true;
    /// <summary>
    /// Shown while the button is on.
    /// </summary>
    public GameObject checkmark;
    public Action<GameObject> ClickAction;
    internal MyToggleGroup group;
    [SerializeField]
    private Text m_Text;

    public Text text
    {
        get
        {
            if (m_Text == null)
            {
                m_Text = GetComponentInChildren<Text>(true);
            }
            return m_Text;
        }
        set { m_Text = value; }
    }

    void Awake()
    {
        UIClickListener.Get(gameObject).ClickHandler += ClickEvent;
        IsOn(isActive);
    }

    public void ClickEvent(GameObject go)
    {
        if (isActive && !canSamePress)
        {
            return;
        }
        IsOn(!isActive);
        if (isActive && group != null)
        {
            group.TurnOffOthers(this);
        }
        if (ClickAction != null)
        {
            ClickAction(gameObject);
        }
    }

    public void OnClick()
    {
        UIClickListener.Get(gameObject).OnClick();
    }

    /// <summary>
    /// Sets the state without calling ClickAction.
    /// </summary>
    public void IsOn(bool on)
    {
        isActive = on;
        if (checkmark != null)
        {
            checkmark.SetActive(on);
        }
    }
}
