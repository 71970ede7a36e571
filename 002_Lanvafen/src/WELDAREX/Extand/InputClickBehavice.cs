using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// The left button was pressed this frame.
    /// </summary>
    public class InputClickBehavice : InputBehavice
    {
        protected override bool Happened()
        {
            return Input.GetMouseButtonDown(0);
        }
    }
}
