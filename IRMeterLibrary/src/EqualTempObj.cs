/*
 * Holds one isotherm setting: an on switch, two bounding temperatures, a colour, and a mode that
 * picks which bound applies. IrImageLibrary paints a pixel in the colour of the first enabled
 * setting whose range holds that pixel's temperature.
 */
using System;

namespace IRMeterLibrary
{
    /// <summary>
    /// 等温对象
    /// </summary>
    public class EqualTempObj : ICloneable
    {
        public enum EqualMode
        {
            lestEqual,  //从Temp1起
            Middle,     //Temp1到Temp2
            MoreEqual   //到Temp2止
        }

        private bool _enable;
        private float _temp1;
        private float _temp2;
        private System.Drawing.Color _color;
        private EqualMode _mode;

        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        public float Temp1
        {
            get { return _temp1; }
            set { _temp1 = value; }
        }

        public float Temp2
        {
            get { return _temp2; }
            set { _temp2 = value; }
        }

        public System.Drawing.Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public EqualMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// All fields are value types (bool, float, the Color struct and the enum), so the
        /// memberwise copy shares no state with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
