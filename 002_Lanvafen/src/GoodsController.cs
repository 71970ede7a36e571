/*
 * Controller for the MyGoodView page on the forward layer. It wires the close button to the shared
 * page-close action before running the base setup.
 */
using UnityEngine;

public class GoodsController : UIController {
    public GoodsController()
        : base(UIType.MyGoodView, UILayer.Forward, UIDepth.LastDepth) {
    }

    /// <summary>
    /// 关联视图组件
    /// </summary>
    protected override void SetView() {
        if (view != null) {
            (view as MyGoodView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            base.SetView(); //1.机型适配; 2.为了全局的注销以能第一个响应和执行
        }
    }
}
