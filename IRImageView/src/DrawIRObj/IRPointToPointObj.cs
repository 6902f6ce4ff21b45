/*
 * A two-point temperature-difference object that inherits all line behaviour and changes only its
 * type.
 */
namespace IRImageView.DrawIRObj
{
    /// <summary>
    /// 两点温差：与线相同的两个端点
    /// </summary>
    public class IRPointToPointObj : IRLineObj
    {
        public IRPointToPointObj()
        {
            type = IRObjType.PointToPoint;
        }
    }
}
