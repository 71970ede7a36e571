using UnityEngine;

/// <summary>
/// A bar of removable options (tags, categories) kept before its flag, with a pool of spare ones
/// under poolRoot.
/// </summary>
public class OptionBar : MonoBehaviour
{
    public Transform poolRoot;
    public Transform flag;
    /// <summary>
    /// Copied when the pool is empty: a ToggleButton with a child "Content".
    /// </summary>
    public RectTransform option;

    public RectTransform GetNewOption()
    {
        RectTransform item = poolRoot.childCount > 0 ? poolRoot.GetChild(0) as RectTransform : Instantiate(option);
        item.gameObject.SetActive(true);
        return item;
    }

    public void AddOptionToBar(RectTransform item)
    {
        item.SetParent(transform, false);
        item.SetSiblingIndex(flag.GetSiblingIndex());
        item.gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys the option, or with destroy false puts it back in the pool.
    /// </summary>
    public void DeleteOption(RectTransform item, bool destroy = true)
    {
        if (destroy)
        {
            Destroy(item.gameObject);
            return;
        }
        item.gameObject.SetActive(false);
        item.SetParent(poolRoot, false);
    }
}
