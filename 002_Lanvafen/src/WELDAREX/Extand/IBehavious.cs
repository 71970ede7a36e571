/*
 * Contract for a behaviour bound to a GameObject, exposing that object and one method that runs
 * the behaviour.
 */
using UnityEngine;

namespace WELDAREX.Extand
{
    public interface IBehavious
    {
        GameObject Obj { get; set; }

        void ExecuteBehavious();
    }
}
