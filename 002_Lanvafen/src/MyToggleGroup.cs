/// <summary>
/// Links the buttons so that at most one is on.
/// </summary>
public class MyToggleGroup
{
    public ToggleButton[] childrens;

    public MyToggleGroup(ToggleButton[] buttons)
    {
        childrens = buttons;
        foreach (ToggleButton button in buttons)
        {
            // Points each button back to this group; a button passed to a later group keeps only
            // the newer one.
            button.group = this;
        }
    }

    public void ResetButton()
    {
        foreach (ToggleButton button in childrens)
        {
            button.IsOn(false);
        }
    }

    /// <summary>
    /// -1 when none is on.
    /// </summary>
    public int GetIsOnIndex()
    {
        // The first active button wins, so if several are on, the lowest index is returned.
        for (int i = 0; i < childrens.Length; i++)
        {
            if (childrens[i].isActive)
            {
                return i;
            }
        }
        return -1;
    }

    internal void TurnOffOthers(ToggleButton on)
    {
        foreach (ToggleButton button in childrens)
        {
            // Only active buttons other than the given one get IsOn(false), so the given button
            // stays on and inactive buttons are left untouched.
            if (button != on && button.isActive)
            {
                button.IsOn(false);
            }
        }
    }
}
