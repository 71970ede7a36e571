using UnityEngine;

/// <summary>
/// The home page: one company card stepped with two arrows, and rows of designers and design works cloned
/// from their templates.
/// </summary>
public class RichHomeView : ViewPresenter
{
    public ImageView close;
    public CompanyItem company;
    public ImageView companyPrev;
    public ImageView companyNext;
    public Transform designerGrid;
    public DesignerItem designerItem;
    public Transform designGrid;
    public HouseItemView designItem;
}
