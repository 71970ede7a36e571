/*
 * Controls the room decoration detail page. PassValue copies positional arguments into the view,
 * SetView wires the close and back buttons, and Back decides whether leaving must first ask to
 * save edits. Both saving and discarding act on a sibling DecorationListView(Clone) under the
 * view's parent, which must exist for those paths.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using LitJson;
using System.Collections.Generic;

public class RoomDecoDetailController : UIController
{
    public RoomDecoDetailController() : base(UIType.RoomDecoDetailView, UILayer.Forward, UIDepth.LastDepth)
    {
     
    }

    public override void PassValue(params object[] args)
    {
        // The arguments are positional: room name, area, total price, RoomDeco, plan id, latest
        // DecoList, PublicDeco and inventory categories. Each one is applied only when the array
        // is long enough, so a later argument needs every earlier slot present. String slots throw
        // InvalidCastException on any other type, while the as-casts yield null.
        if (args.Length > 0)
        {
            string conStr = (string)args[0];
            // A name that contains the literal in the check is shown alone as the title, and any
            // other name gets the suffix appended.
            string titleStr = conStr.Contains("未命名") ? "未命名" : (string)args[0] + "装修清单";
            (view as RoomDecoDetailView).viewTitle.text = titleStr;

            (view as RoomDecoDetailView).roomTitle.text = (string)args[0];
            if (args.Length > 1)
            {
                (view as RoomDecoDetailView).roomArea.text = (string)args[1];
            }
            if (args.Length > 2)
            {
                (view as RoomDecoDetailView).roomTotalPrice.text = (string)args[2];
            }
            if (args.Length > 3&&args[3]!=null)
            {
                (view as RoomDecoDetailView).roomDeco = args[3] as RoomDeco;
            }
            if (args.Length > 4)
            {
                (view as RoomDecoDetailView).planID = (string)args[4];
            }
			if(args.Length>5)
			{
                (view as RoomDecoDetailView).latestDecoList = args[5] as DecoList;
			}
			if(args.Length>6)
			{
                (view as RoomDecoDetailView).publicDeco=args[6]as PublicDeco;
			}
            if (args.Length > 7)
            {
                (view as RoomDecoDetailView).inventoryCategory = args[7] as List<string>;
            }
        }     
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as RoomDecoDetailView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as RoomDecoDetailView).back.AddClickListener(Back);           
        }
    }

    public override void DestroyView(Action callback = null)
    {
        // With no view, base.DestroyView is skipped and callback is not passed on.
        if (view != null)
        {
            (view as RoomDecoDetailView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }       
    }

    void Back(GameObject go)
    {
        if ((view as RoomDecoDetailView).isTipSave)
        {
            MessageBoxView.DisplayWithContent("注意", "是否保存修改？", "保存", "不保存", null, () =>
            {
                // Submits the latest list under the plan id. Only an OK status flags the inventory
                // as changed and leaves the page, and any other status stays here.
                HousePlanHelper.SubmitDecoList((view as RoomDecoDetailView).planID, (view as RoomDecoDetailView).latestDecoList, (r, s) =>
                    {
                        if (s == HTTPStatus.OK)
                        {
						((view as RoomDecoDetailView).transform.parent.Find("DecorationListView(Clone)")).GetComponent<DecorationListView>().isInventoryChanged=true;
                            Singleton<UIManager>.Instance.BackUI();
                        }
                    });
            }, () =>
            {
                DecorationListView list = (view as RoomDecoDetailView).transform.parent.Find("DecorationListView(Clone)").GetComponent<DecorationListView>();
                // Discarding rebuilds the list's inventory by deserializing initialDecoListJson.
                list.inventory = JsonMapper.ToObject<DecoList>((view as RoomDecoDetailView).initialDecoListJson);
                // The columns are redrawn from the restored list (their detail buttons then open it), and
                // the return leaves the edited room alone.
                list.enterRoomIndex = -1;
                list.OnCategoryBtnClick();
                Singleton<UIManager>.Instance.BackUI();
            }, null);
        }
        else
        {
            Singleton<UIManager>.Instance.BackUI();
        }
    }
}
