using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// 装修菜单模型: the room picked in the plan, and the styles and room types of the category
/// config (read on every call, so a later config sync shows at once).
/// </summary>
public class DecorateMenuModel : Singleton<DecorateMenuModel>
{
    /// <summary>
    /// Null or empty while no room is selected.
    /// </summary>
    public static string curSelectRoomId = string.Empty;

    public Color normalColor = new Color(0.2f, 0.2f, 0.2f, 1f);

    public List<Style> styles
    {
        get { return ConfigHelper.Category != null && ConfigHelper.Category.Styles != null ? ConfigHelper.Category.Styles : new List<Style>(); }
    }

    public List<RoomType> roomType
    {
        get { return ConfigHelper.Category != null && ConfigHelper.Category.RoomTypes != null ? ConfigHelper.Category.RoomTypes : new List<RoomType>(); }
    }

    /// <summary>
    /// The first-level categories of the goods catalogue.
    /// </summary>
    public List<FirstLevel> categorys
    {
        get { return ConfigHelper.Category != null && ConfigHelper.Category.Categorys != null ? ConfigHelper.Category.Categorys : new List<FirstLevel>(); }
    }
}
