/*
 * Lists the plans in PersonalModel.designList that are flagged Removed, newest first, as a grid of
 * NewRecycleImage cells, and lets the user tick cells to restore them or delete them for good.
 * Each cell reports its tick changes through ChangList, which keeps houseList as the current
 * selection and dims or lights the restore and delete labels. Restore clears the Removed flag
 * locally and sends a "recover" request; Delete asks for confirmation, sends a "delete" request
 * and drops the plans from designList once the server answers OK. Both paths untick every cell,
 * and the grid is rebuilt through Refresh when the server answers OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;

/// <summary>
/// 回收站
/// </summary>
public class NewRecycleBinController : UIController
{
    /// <summary>
    /// Plans currently ticked in the grid, with no duplicates; it grows only through ChangList and
    /// empties when the cells are unticked or the view is destroyed.
    /// </summary>
    public List<HousePlanInfo> houseList;
    public NewRecycleBinController() : base(UIType.NewRecycleBinView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            // A fresh list for each view, so ticks from an earlier opening do not carry over; it
            // has to exist before any cell can report into it.
            houseList = new List<HousePlanInfo>();
            (view as NewRecycleBinView).back.AddClickListener(Back);
            (view as NewRecycleBinView).allSelect.AddClickListener(AllSelect);
            (view as NewRecycleBinView).restore.AddClickListener(Restore);
            (view as NewRecycleBinView).delete.AddClickListener(Delete);
            (view as NewRecycleBinView).restore.TextColor = new Color32(79, 90, 105, 255);
            (view as NewRecycleBinView).delete.TextColor = new Color32(79, 90, 105, 255);
            Refresh();
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            // The selection is dropped and the four handlers are unhooked before the base class
            // tears the view down, so a later SetView does not leave them hooked twice.
            houseList.Clear();
            (view as NewRecycleBinView).back.RemoveClickListener(Back);
            (view as NewRecycleBinView).allSelect.RemoveClickListener(AllSelect);
            (view as NewRecycleBinView).restore.RemoveClickListener(Restore);
            (view as NewRecycleBinView).delete.RemoveClickListener(Delete);
            base.DestroyView(callback);
        }
    }

    public override void Refresh()
    {
        // The list is rebuilt from the shared model on every call, so the grid follows the Removed
        // flags as they are at that moment.
        List<HousePlanInfo> RemoveHouseList = new List<HousePlanInfo>();
        foreach (var temp in Singleton<PersonalModel>.Instance.designList)
        {
            if (temp.Removed)
            {
                RemoveHouseList.Add(temp);
            }
        }
        TimeSortList(RemoveHouseList);
    }

    /// <summary>
    /// 返回
    /// </summary>
    /// <param name="go"></param>
    void Back(GameObject go)
    {
        // BackUI runs first, then the design list controller is told to reload, so plans whose
        // Removed flag Restore cleared appear there again.
        Singleton<UIManager>.Instance.BackUI();
        (Singleton<UIManager>.Instance.GetController(UIType.NewMyDesignView) as NewMyDesignController).UpdateDesignList();
    }

    /// <summary>
    /// 图片网格布局
    /// </summary>
    void FillDesignInfo(List<HousePlanInfo> designList)
    {
        var itemList = (view as NewRecycleBinView).imageGrid;
        UIUtility.CheckItem(designList.Count, (view as NewRecycleBinView).initImage.gameObject, itemList, null);
        for (int i = 0, count = designList.Count; i < count; i++)
        {
            // Cells are switched on here because AallS treats an inactive cell as one that no
            // longer holds a plan in the bin.
            itemList.GetChild(i).gameObject.SetActive(true);
            itemList.GetChild(i).GetComponent<NewRecycleImage>().FillData(designList[i]);
            itemList.GetChild(i).GetComponent<NewRecycleImage>().ChangListEvent += ChangList;
        }
    }

    /// <summary>
    /// 全选
    /// </summary>
    /// <param name="go"></param>
    void AllSelect(GameObject go)
    {
        // ison on the view mirrors the select-all tick mark. Each click flips it and pushes the
        // new state to every cell shown.
        var ison = (view as NewRecycleBinView).ison;
        if (ison)
        {
            AallS(!ison);
            (view as NewRecycleBinView).allSelect.image.gameObject.SetActive(false);
            (view as NewRecycleBinView).ison = false;
        }
        else
        {
            AallS(!ison);
            (view as NewRecycleBinView).allSelect.image.gameObject.SetActive(true);
            (view as NewRecycleBinView).ison = true;
        }
    }

    /// <summary>
    /// 将对应个数变L
    /// </summary>
    /// <param name="isAll"></param>
    public void AallS(bool isAll)
    {
        var itemList = (view as NewRecycleBinView).imageGrid;
        if (itemList.childCount > 0)
        {
            for (int i = 0; i < itemList.childCount; i++)
            {
                // Each cell reports its new state back through ChangList, so houseList follows the
                // select-all change. Cells hidden since an earlier fill hold plans no longer in the
                // bin: they are not ticked.
                if (isAll && !itemList.GetChild(i).gameObject.activeSelf) continue;
                itemList.GetChild(i).GetComponent<NewRecycleImage>().ChangeIson(isAll);
            }
        }
    }

    /// <summary>
    /// Contorller 勾中房子
    /// </summary>
    /// <param name="isChang"></param>
    /// <param name="changHouse"></param>
    void ChangList(bool isChang, HousePlanInfo changHouse)
    {
        // Adding a plan that is already ticked, or removing one that is not, returns early, so the
        // repeated reports from ChangeIson leave the list and the label colours as they are.
        if (isChang)
        {
            if (houseList.Contains(changHouse))
            {
                return;
            }

            houseList.Add(changHouse);
        }
        else
        {
            if (houseList.Contains(changHouse))
            {
                houseList.Remove(changHouse);
            }
            else
            {
                return;
            }
        }

        // The labels stay lit while at least one plan is ticked and go back to the dim colour at
        // zero: ticking two cells and then unticking one keeps them lit.
        if (houseList.Count > 0)
        {
            (view as NewRecycleBinView).restore.TextColor = new Color32(175, 204, 235, 255);
            (view as NewRecycleBinView).delete.TextColor = new Color32(175, 204, 235, 255);
        }
        else
        {
            (view as NewRecycleBinView).restore.TextColor = new Color32(79, 90, 105, 255);
            (view as NewRecycleBinView).delete.TextColor = new Color32(79, 90, 105, 255);
        }
    }

    /// <summary>
    /// 恢复
    /// </summary>
    /// <param name="go"></param>
    public void Restore(GameObject go)
    {
        if (houseList.Count > 0)
        {
            foreach (var temop in houseList)
            {
                // Plans are matched by reference against designList, which is where Refresh took
                // the cells' plans from.
                var tempIndex = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x == temop);
                // The local flag changes before the request is sent; only the grid redraw waits
                // for an OK status.
                Singleton<PersonalModel>.Instance.designList[tempIndex].Removed = false;
            }
        }
        var Ids = string.Empty;
        if (houseList.Count > 0)
        {
            (view as NewRecycleBinView).restore.TextColor = new Color32(79, 90, 105, 255);
            (view as NewRecycleBinView).delete.TextColor = new Color32(79, 90, 105, 255);
            foreach (var temp in houseList)
            {
                // Ids are joined with underscores: plans "a" and "b" give "a_b_", which TrimEnd
                // below turns into "a_b".
                Ids += temp.Id + "_";
            }
            Ids = Ids.TrimEnd('_');
            APIHelper.ActionsHousePlan(Ids, "recover", null, (Empty result, HTTPStatus status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    Refresh();
                }
            });
        }
        // Unticking every cell makes each one report false through ChangList, which empties
        // houseList; this runs as soon as the request is sent, not in its callback.
        AallS(false);
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="go"></param>
    public void Delete(GameObject go)
    {
        // Nothing is sent until the user confirms in the message box; the callback passed here
        // holds the whole delete path, and with nothing ticked it does nothing.
        MessageBoxView.DisplayWithContent("删除设计方案", "确认要将这些设计方案永久删除吗？", "彻底删除", string.Empty, "放弃", () =>
         {
             var Ids = string.Empty;
             if (houseList.Count > 0)
             {
                 (view as NewRecycleBinView).restore.TextColor = new Color32(79, 90, 105, 255);
                 (view as NewRecycleBinView).delete.TextColor = new Color32(79, 90, 105, 255);
                 foreach (var temp in houseList)
                 {
                     Ids += temp.Id + "_";
                 }
                 Ids = Ids.TrimEnd('_');
                 APIHelper.ActionsHousePlan(Ids, "delete", null, (Empty result, HTTPStatus status) =>
                 {
                     if (status == HTTPStatus.OK)
                     {
                         foreach (var temop in houseList)
                         {
                             var tempIndex = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x == temop);
                             // Unlike Restore, plans leave the model only after the server returns
                             // OK.
                             Singleton<PersonalModel>.Instance.designList.RemoveAt(tempIndex);
                         }
                         // Called before Refresh redraws the grid, while the cells still hold
                         // the deleted plans, so unticking them takes those plans out of houseList.
                         AallS(false);
                         Refresh();
                     }
                 });
             }
         }, null, null);
    }

    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="list"></param>
    public void TimeSortList(List<HousePlanInfo> list)
    {
        // Sorts the passed list in place with the newest ModifyTime first, because y is compared
        // with x: times 5 and 9 come out as 9, 5.
        list.Sort((x, y) => y.ModifyTime.CompareTo(x.ModifyTime));
        FillDesignInfo(list);
    }
}
