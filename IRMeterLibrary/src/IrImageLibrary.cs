/*
 * Loads the temperature grid stored at the end of a .hir file and keeps statistics for it. It
 * renders a Bitmap in which each pixel takes the colour of the first enabled isotherm holding its
 * temperature, or else a colour from the chosen 256-entry palette over the current min–max span.
 * Open reads the block, finds the extremes and builds a histogram keyed by one-decimal text, then
 * renders and raises the colour and open events. Each member that changes the span, the palette or
 * the isotherms re-renders the whole image before raising its own event, so handlers see the
 * updated IrImage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace IRMeterLibrary
{
    public delegate void IrOpenEventHandler(uint fileHandle, string fileName);
    public delegate void IrColorUpdataEventHandler(uint fileHandle, string fileName, int colorIndex, int[,] colorArr);
    public delegate void IrLevelSpanEventHandler(uint fileHandle, string fileName, float maxTemp, float minTemp);
    public delegate void IrEqualTempUpdataEventHandler(uint fileHandle, string fileName, EqualTempObj eobj);

    /// <summary>
    /// 红外图像库：读取 .hir 的温度块，统计温度，按调色板和等温着色
    /// </summary>
    public class IrImageLibrary
    {
        /// <summary>
        /// This counter is static, so handles keep counting across all instances; the first
        /// successful Open in the process gets 1.
        /// </summary>
        private static uint nextHandle = 0;

        private uint fileHandle;
        private string fileName;
        private int width;
        private int height;
        private float[] temps;
        private float rectMaxTemp;
        private float rectMinTemp;
        /// <summary>
        /// Pixel counts keyed by the temperature formatted to one decimal, so 25.04 and 24.96 both
        /// land under the key for 25.0.
        /// </summary>
        private Dictionary<string, int> adTempList = new Dictionary<string, int>();
        /// <summary>
        /// Count held by the fullest bucket in adTempList.
        /// </summary>
        private int colorStatisticsMaxNumber;
        /// <summary>
        /// Starts at 1, the iron palette. It indexes colorArrs, so only 0 and 1 select a palette.
        /// </summary>
        private int colorIndex = 1;
        /// <summary>
        /// Each palette has 256 rows of R, G and B, looked up by the result of TempToColorIndex.
        /// </summary>
        private int[][,] colorArrs = new int[][,] { WhiteHot(), Iron() };
        /// <summary>
        /// Order matters: Render uses the first enabled match in this list.
        /// </summary>
        private List<EqualTempObj> equalTempList = new List<EqualTempObj>();
        private Bitmap irImage;

        public event IrOpenEventHandler IrOpenEvent;
        public event IrColorUpdataEventHandler IrColorUpdata;
        public event IrLevelSpanEventHandler IrLevelSpanEvent;
        public event IrEqualTempUpdataEventHandler IrEqualTempUpdata;

        /// <summary>
        /// 打开 .hir：图片之后是 width*height 个 float 温度，最后 8 字节是 int 宽和高
        /// </summary>
        public void Open(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            // A file shorter than 8 bytes cannot even hold the width and height trailer.
            if (data.Length < 8)
                throw new InvalidDataException("The file is too short for a temperature block: " + fileName);
            int w = BitConverter.ToInt32(data, data.Length - 8);
            int h = BitConverter.ToInt32(data, data.Length - 4);
            if (w < 1 || h < 1)
                throw new InvalidDataException("The temperature block has a width or height below 1: " + w + "x" + h);
            // The block ends where the 8-byte trailer begins. The long arithmetic keeps a huge
            // width*height from wrapping. For example, a 1000-byte file holding 10x20 gives 1000 -
            // 8 - 800 = 192. Once start is not negative, w*h*4 fits inside the array length, so
            // the int product and cast below cannot overflow.
            long start = data.Length - 8 - (long)w * h * 4;
            if (start < 0)
                throw new InvalidDataException("The file is too short for a " + w + "x" + h + " temperature block: " + fileName);

            float[] t = new float[w * h];
            // Copies the raw bytes into floats in machine byte order; any image bytes before start
            // are skipped.
            Buffer.BlockCopy(data, (int)start, t, 0, t.Length * 4);
            // Seeded from the first pixel, which exists because w and h are both at least 1.
            float max = t[0];
            float min = t[0];
            Dictionary<string, int> list = new Dictionary<string, int>();
            int maxNumber = 0;
            foreach (float temp in t)
            {
                if (temp > max) max = temp;
                if (temp < min) min = temp;
                string key = temp.ToString("F1");
                int n;
                // TryGetValue leaves n at 0 for a new key, so ++n starts that key's count at 1.
                list.TryGetValue(key, out n);
                list[key] = ++n;
                if (n > maxNumber) maxNumber = n;
            }

            // Fields are assigned only after all parsing succeeds, so an Open that throws leaves
            // the previous file's state and handle as they were.
            this.fileHandle = ++nextHandle;
            this.fileName = fileName;
            this.width = w;
            this.height = h;
            this.temps = t;
            this.rectMaxTemp = max;
            this.rectMinTemp = min;
            this.adTempList = list;
            this.colorStatisticsMaxNumber = maxNumber;
            // Rendering comes before the events, so their handlers read the new IrImage.
            Render();

            if (IrColorUpdata != null) IrColorUpdata(fileHandle, fileName, colorIndex, colorArrs[colorIndex]);
            if (IrOpenEvent != null) IrOpenEvent(fileHandle, fileName);
        }

        public uint FileHandle
        {
            get { return fileHandle; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// 按调色板和等温着色的图像
        /// </summary>
        public Bitmap IrImage
        {
            get { return irImage; }
        }

        public float RectMaxTemp
        {
            get { return rectMaxTemp; }
            set
            {
                rectMaxTemp = value;
                LevelSpanChanged();
            }
        }

        public float RectMinTemp
        {
            get { return rectMinTemp; }
            set
            {
                rectMinTemp = value;
                LevelSpanChanged();
            }
        }

        /// <summary>
        /// 每个像素温度保留一位小数的统计，每次取得都是新的字典
        /// </summary>
        public Dictionary<string, int> AdTempList
        {
            get { return new Dictionary<string, int>(adTempList); }
        }

        public int ColorStatisticsMaxNumber
        {
            get { return colorStatisticsMaxNumber; }
        }

        /// <summary>
        /// 调色板：0 白热，1 铁红
        /// </summary>
        public int ColorIndex
        {
            get { return colorIndex; }
            set
            {
                colorIndex = value;
                Render();
                if (IrColorUpdata != null) IrColorUpdata(fileHandle, fileName, colorIndex, colorArrs[colorIndex]);
            }
        }

        /// <summary>
        /// 温度在 RectMinTemp~RectMaxTemp 之间线性对应 0~255
        /// </summary>
        public int TempToColorIndex(float temp)
        {
            // Both clamps run before the division, so when min equals max nothing divides by zero
            // and every pixel maps to 0 or 255.
            if (temp <= rectMinTemp) return 0;
            if (temp >= rectMaxTemp) return 255;
            // For a span of 20 to 30 and a temperature of 25: 5 / 10 * 255 = 127.5, which
            // truncates to 127.
            return (int)((temp - rectMinTemp) / (rectMaxTemp - rectMinTemp) * 255);
        }

        /// <summary>
        /// 图像像素 (x, y) 的温度
        /// </summary>
        public float GetPointTemp(int x, int y)
        {
            // Row-major index, in the order the block is stored. x must lie in 0..width-1 and y in
            // 0..height-1.
            return temps[y * width + x];
        }

        #region 等温
        public void AddEqualTemp(EqualTempObj obj)
        {
            // The list keeps this reference, so later edits to obj take effect on the next render,
            // such as one from the parameterless UpataEqualTemp.
            equalTempList.Add(obj);
            EqualTempChanged(obj);
        }

        public void UpataEqualTemp(int index, bool enable, float temp1, float temp2, Color color, EqualTempObj.EqualMode mode)
        {
            // Edits the stored object in place, so any caller holding that object sees the new
            // values.
            EqualTempObj obj = equalTempList[index];
            obj.Enable = enable;
            obj.Temp1 = temp1;
            obj.Temp2 = temp2;
            obj.Color = color;
            obj.Mode = mode;
            EqualTempChanged(obj);
        }

        /// <summary>
        /// 调用者直接修改等温对象后重新着色
        /// </summary>
        public void UpataEqualTemp()
        {
            Render();
            if (IrEqualTempUpdata != null)
            {
                // Raises one event per isotherm, in list order.
                foreach (EqualTempObj obj in equalTempList)
                    IrEqualTempUpdata(fileHandle, fileName, obj);
            }
        }

        public EqualTempObj GetEqualTempObj(int index)
        {
            return equalTempList[index];
        }

        public int EqualTempObjCount
        {
            get { return equalTempList.Count; }
        }
        #endregion

        private void LevelSpanChanged()
        {
            Render();
            if (IrLevelSpanEvent != null) IrLevelSpanEvent(fileHandle, fileName, rectMaxTemp, rectMinTemp);
        }

        private void EqualTempChanged(EqualTempObj obj)
        {
            Render();
            if (IrEqualTempUpdata != null) IrEqualTempUpdata(fileHandle, fileName, obj);
        }

        /// <summary>
        /// 每个像素取第一个包含其温度的等温颜色，否则取调色板颜色
        /// </summary>
        private void Render()
        {
            // Before the first Open there is no grid, so nothing is drawn.
            if (temps == null) return;
            int[,] colorArr = colorArrs[colorIndex];
            Bitmap bmp = new Bitmap(width, height);
            for (int i = 0; i < temps.Length; i++)
            {
                float temp = temps[i];
                // Color.Empty marks that no isotherm matched. An isotherm whose own colour is
                // Color.Empty therefore falls through to the palette.
                Color color = Color.Empty;
                foreach (EqualTempObj obj in equalTempList)
                {
                    if (obj.Enable && InEqualTemp(obj, temp))
                    {
                        color = obj.Color;
                        break;
                    }
                }
                if (color.IsEmpty)
                {
                    int c = TempToColorIndex(temp);
                    color = Color.FromArgb(colorArr[c, 0], colorArr[c, 1], colorArr[c, 2]);
                }
                // i % width and i / width undo the row-major order. With width 80, i = 165 lands
                // at (5, 2).
                bmp.SetPixel(i % width, i / width, color);
            }
            irImage = bmp;
        }

        /// <summary>
        /// The ranges IRColorView shades: lestEqual from Temp1 up, Middle Temp1 to Temp2, MoreEqual up to Temp2.
        /// </summary>
        private static bool InEqualTemp(EqualTempObj obj, float temp)
        {
            // All bounds are inclusive; Middle and any other mode value take the default branch.
            switch (obj.Mode)
            {
                case EqualTempObj.EqualMode.lestEqual:
                    return temp >= obj.Temp1;
                case EqualTempObj.EqualMode.MoreEqual:
                    return temp <= obj.Temp2;
                default:
                    return temp >= obj.Temp1 && temp <= obj.Temp2;
            }
        }

        /// <summary>
        /// A grey ramp: entry i is (i, i, i), so 0 is black and 255 is white.
        /// </summary>
        private static int[,] WhiteHot()
        {
            int[,] arr = new int[256, 3];
            for (int i = 0; i < 256; i++)
            {
                arr[i, 0] = i;
                arr[i, 1] = i;
                arr[i, 2] = i;
            }
            return arr;
        }

        /// <summary>
        /// 铁红：黑、紫、红、橙、黄到白
        /// </summary>
        private static int[,] Iron()
        {
            int[,] arr = new int[256, 3];
            for (int i = 0; i < 256; i++)
            {
                // Take i = 160. Red is min(255, 320) = 255 and green is (160 - 96) * 2 = 128. Blue
                // takes the last branch, max(0, -128) = 0, which gives orange. At 255 the entry
                // reaches (255, 255, 252).
                arr[i, 0] = Math.Min(255, i * 2);
                arr[i, 1] = Math.Max(0, Math.Min(255, (i - 96) * 2));
                arr[i, 2] = i < 64 ? i * 2 : (i < 128 ? (128 - i) * 2 : Math.Max(0, (i - 192) * 4));
            }
            return arr;
        }
    }
}
