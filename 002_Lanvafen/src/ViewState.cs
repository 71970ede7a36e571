/*
 * View modes. The values 6 to 9 are unassigned, so the close-up, VR, mobile and first-person modes
 * start at 10.
 */
using UnityEngine;

public enum ViewState
{
    None = 0,
    VLayoutView = 1,
    VOverlook = 2,//俯视图
    VFspView = 3,
    VTopView = 4,
    VBottomView = 5,
    VCloseUpView = 10,//单面编辑模式
    VVrView = 11,
    VMobileView = 12, //进入全景展示移动端漫游模式
    VFirInterface = 13, //第一人称
}
