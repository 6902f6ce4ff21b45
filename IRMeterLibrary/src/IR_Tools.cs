/*
 * Formats a Celsius temperature to one decimal. Type 1 converts it first, so 25 gives 77.0°F, and
 * any other value keeps °C.
 */
namespace IRMeterLibrary
{
    public class IR_Tools
    {
        /// <summary>
        /// 温度转字符串，tempType 0 摄氏度，1 华氏度
        /// </summary>
        public static string TempToString(float temp, int tempType)
        {
            if (tempType == 1)
                return (temp * 9 / 5 + 32).ToString("F1") + "°F";
            return temp.ToString("F1") + "°C";
        }
    }
}
