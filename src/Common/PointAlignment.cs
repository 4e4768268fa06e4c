/*
 * Names the nine anchor points of a rectangle, three rows by three columns, which MessageAnimation
 * passes to LayoutManager.GetPositionInRegion.
 */
#region Using Statements
#endregion

namespace Legends.Common
{
    public enum PointAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
