/*
 * Declares the viewer's enumerations for selection, display, mouse events and temperature unit,
 * plus a holder for the temperature text at the mouse; each enum uses default numbering from 0.
 */
namespace IRImageView
{
    /// <summary>
    /// 可选中的测温对象类型
    /// </summary>
    public enum IRObjShowType
    {
        /// <summary>
        /// All is 0, so a default-valued IRObjShowType means All.
        /// </summary>
        All, Point, Line, Rect, PointToPoint
    }

    public enum ImageShowType
    {
        IrImage, IrImageNone
    }

    public enum MouseType
    {
        Down, Move, Up
    }

    /// <summary>
    /// 温度单位，数值与 IR_Tools.TempToString 的 tempType 相同
    /// </summary>
    public enum TempType
    {
        /// <summary>
        /// Celsius is 0 and Fahrenheit 1.
        /// </summary>
        Celsius, Fahrenheit
    }

    /// <summary>
    /// 鼠标处的温度文字
    /// </summary>
    public class ShowTempObj
    {
        /// <summary>
        /// MouseTemp reads as an empty string, not null, until a caller assigns it.
        /// </summary>
        private string mouseTemp = "";

        public string MouseTemp
        {
            get { return mouseTemp; }
            set { mouseTemp = value; }
        }
    }
}
