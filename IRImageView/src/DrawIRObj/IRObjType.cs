/*
 * Lists the kinds of measurement object and the part of an object a mouse press can select.
 */
namespace IRImageView.DrawIRObj
{
    /// <summary>
    /// 测温对象类型
    /// </summary>
    public enum IRObjType
    {
        None, Point, Line, Rect, PointToPoint
    }

    /// <summary>
    /// 鼠标选中的部位：整体移动、端点或角点、矩形的边
    /// </summary>
    public enum PointRect
    {
        Move, Point1, Point2, Point3, Point4, PointRecLeft, PointRecTop, PointRecRight, PointRecBottom
    }
}
