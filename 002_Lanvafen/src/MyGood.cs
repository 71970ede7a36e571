using StoryEditor;
using UnityEngine.Events;
using ICSharpCode.SharpZipLib.Zip;
using DG.Tweening;

/// <summary>
/// Adds nothing, so all behaviour comes from GoodBase.
/// </summary>
public class MyGood : GoodBase
{
    
}
