/*******************************************************************************
*                                                                              *
* This is a translation of the Delphi Clipper library and the naming style     *
* used has retained a Delphi flavour.                                          *
*                                                                              *
*******************************************************************************/


namespace ClipperLib
{
    /// <summary>
    /// Boolean operation run between the subject and clip polygons; each member is pinned to a
    /// fixed integer.
    /// </summary>
    public enum ClipType
    {
        ctIntersection = 0,
        ctUnion = 1,
        ctDifference = 2,
        ctXor = 3,
    }

    /// <summary>
    /// Marks a path added to the clipper as a subject operand or a clip operand.
    /// </summary>
    public enum PolyType
    {
        ptSubject = 0,
        ptClip = 1,
    }

    /// <summary>
    /// Fill rule for deciding which regions count as inside, by even-odd crossing count or by the
    /// winding number's sign and value.
    /// </summary>
    public enum PolyFillType
    {
        pftEvenOdd = 0,
        pftNonZero = 1,
        pftPositive = 2,
        pftNegative = 3,
    }

    /// <summary>
    /// Corner style used when offsetting paths.
    /// </summary>
    public enum JoinType
    {
        jtSquare = 0,
        jtRound = 1,
        jtMiter = 2,
    }

    /// <summary>
    /// How a path's ends are treated when offsetting: closed as a polygon or a line, or left open
    /// with butt, square or round ends.
    /// </summary>
    public enum EndType
    {
        etClosedPolygon = 0,
        etClosedLine = 1,
        etOpenButt = 2,
        etOpenSquare = 3,
        etOpenRound = 4,
    }

    internal enum EdgeSide
    {
        esLeft = 0,
        esRight = 1,
    }

    internal enum Direction
    {
        dRightToLeft = 0,
        dLeftToRight = 1,
    }
}
