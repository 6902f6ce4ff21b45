using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

// WinForms under Mono is not safe to start from several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IRViewer.Tests
{
    /// <summary>
    /// Writes a .hir: a PNG of the given size, then the float temperatures row by row, then int width and height.
    /// </summary>
    static class HirFile
    {
        public static string Write(int w, int h, Func<int, int, float> temp)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".hir");
            using (FileStream fs = File.Create(path))
            {
                using (Bitmap picture = new Bitmap(w, h))
                    picture.Save(fs, ImageFormat.Png);
                BinaryWriter bw = new BinaryWriter(fs);
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                        bw.Write(temp(x, y));
                bw.Write(w);
                bw.Write(h);
                bw.Flush();
            }
            return path;
        }
    }
}
