namespace Assets.Script
{
    /// <summary>
    /// Unity layers of the pickable house parts.
    /// </summary>
    public enum GLayer
    {
        /// <summary> 地面：菜单在房间中心 </summary>
        GL_CLOSET = 10,
        /// <summary> 门洞：门挂在其子物体 door 上 </summary>
        GL_PLINTH = 11,
        /// <summary> 墙面 </summary>
        GL_WALL = 12,
        /// <summary> 窗洞：窗挂在其子物体 door 上 </summary>
        GL_WALLHANG = 13,
        /// <summary> 天花板 </summary>
        GL_CEILINGUP = 14,
    }
}
