using System;

namespace HousePlanTool
{
    /// <summary>
    /// New ids for the plan's vertices, walls, rooms and doorways.
    /// </summary>
    public static class GUIDUtility
    {
        public static string GUID
        {
            get { return Guid.NewGuid().ToString(); }
        }
    }
}
