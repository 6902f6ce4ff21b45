/*
 * Holds the data for one bar of the temperature histogram: where it is drawn, its fill color and
 * palette index, its pixel count, and the temperature band it covers. IRColorView.updateColor
 * fills every field. OnRender draws the rect, and the hover tooltip reads the band and the count.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IRColorView
{
    internal class ColorRect
    {
        private Rect _irColorRect;
        /// <summary>
        /// 色带
        /// </summary>
        public Rect IrColorRect
        {
            get { return _irColorRect; }
            set { _irColorRect = value; }
        }
        private System.Windows.Media.Color _irColor;
        /// <summary>
        /// 当前颜色
        /// </summary>
        public System.Windows.Media.Color IrColor
        {
            get { return _irColor; }
            set { _irColor = value; }
        }
        /// <summary>
        /// Row of the palette array. A palette change recolors the bar from this row without
        /// rebuilding it.
        /// </summary>
        private int _irColorIndex;
        /// <summary>
        /// 当前颜色索引{eg：0~255}
        /// </summary>
        public int irColorIndex
        {
            get { return _irColorIndex; }
            set { _irColorIndex = value; }
        }
        private int _irADCount;
        /// <summary>
        /// 当前颜色【像素总数】
        /// </summary>
        public int irADCount
        {
            get { return _irADCount; }
            set { _irADCount = value; }
        }
        private float _startTemp;
        /// <summary>
        /// 温度区间起始温度
        /// </summary>
        public float StartTemp
        {
            get { return _startTemp; }
            set { _startTemp = value; }
        }
        private float _endTemp;
        /// <summary>
        /// 温度区间结束温度
        /// </summary>
        public float EndTemp
        {
            get { return _endTemp; }
            set { _endTemp = value; }
        }
        /// <summary>
        /// Position of the bar counted from the left, starting at 0. Bars are found by this number
        /// when their geometry is set.
        /// </summary>
        private int _No;
        public int No
        {
            get { return _No; }
            set { _No = value; }
        }
    }
}
