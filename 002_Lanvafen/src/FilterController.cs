/*
 * Controller for the filter view on the middle layer; its close button destroys the view.
 */
using Lanvafen.MelvoVio.Models;

public class FilterController : UIController {
    public FilterController()
        : base(UIType.FilterView, UILayer.Middle, UIDepth.Forward) {
    }

    protected override void SetView() {
        base.SetView();
        (view as FilterView).close.onClick.AddListener(() => { DestroyView(); });
    }
}
