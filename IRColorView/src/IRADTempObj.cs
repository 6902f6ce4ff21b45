/*
 * Pairs a temperature with a minimum and a maximum integer value. It has no logic of its own, only
 * three properties, each a plain get and set over a private field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IRColorView
{
    /// <summary>
    /// 温度统计缓冲区对象
    /// </summary>
    class IRADTempObj
    {
        private float _irTemp;
        /// <summary>
        /// 温度
        /// </summary>
        public float IrTemp
        {
            set { _irTemp = value; }
            get { return _irTemp; }
        }
        private int _irMinAD;
        public int IrMinAD
        {
            set { _irMinAD = value; }
            get { return _irMinAD; }
        }
        private int _irMaxAD;
        public int IrMaxAD
        {
            set { _irMaxAD = value; }
            get { return _irMaxAD; }
        }
    }
}
