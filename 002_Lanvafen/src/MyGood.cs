/*
 * Subclass of GoodBase that adds no members of its own.
 */
using UnityEngine.Events;
using DG.Tweening;

public class MyGood : GoodBase
{
    
}
