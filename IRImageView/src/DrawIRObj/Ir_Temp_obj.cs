/*
 * Holds the temperature measurement parameters as plain settable values, with no range checks or
 * derived values. The float fields start at zero, and the average-temperature display flag starts
 * on.
 */
namespace IRImageView.DrawIRObj
{
    /// <summary>
    /// 测温参数
    /// </summary>
    public class Ir_Temp_obj
    {
        /// <summary>
        /// All six floats default to 0 until a caller sets them, so a reader cannot tell an unset
        /// value from a real zero.
        /// </summary>
        private float eess;
        private float dist;
        private float offset;
        private float env;
        private float humid;
        private float reflec;
        /// <summary>
        /// This is the only field with an explicit default: true.
        /// </summary>
        private bool showAvgTemp = true;

        /// <summary>
        /// 发射率
        /// </summary>
        public float Eess
        {
            get { return eess; }
            set { eess = value; }
        }
        /// <summary>
        /// 距离
        /// </summary>
        public float Dist
        {
            get { return dist; }
            set { dist = value; }
        }
        /// <summary>
        /// 修正
        /// </summary>
        public float Offset
        {
            get { return offset; }
            set { offset = value; }
        }
        /// <summary>
        /// 环境温度
        /// </summary>
        public float Env
        {
            get { return env; }
            set { env = value; }
        }
        /// <summary>
        /// 湿度
        /// </summary>
        public float Humid
        {
            get { return humid; }
            set { humid = value; }
        }
        /// <summary>
        /// 反射温度
        /// </summary>
        public float Reflec
        {
            get { return reflec; }
            set { reflec = value; }
        }
        /// <summary>
        /// 显示平均温度；点只有显示时才能被选中
        /// </summary>
        public bool ShowAvgTemp
        {
            // The getter and setter only store the flag, and no code here acts on it.
            get { return showAvgTemp; }
            set { showAvgTemp = value; }
        }
    }
}
