using SharpShell.Attributes;
using SharpShell.Helpers;
using SharpShell.SharpThumbnailHandler;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace WindowsFilePreviewLib
{
    /// <summary>
    /// Thumbnail handler for .hir image files.
    /// </summary>
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.FileExtension, 
        ".hir")]
    public class HirPreviewHandler : SharpThumbnailHandler
    {
        /// <summary>
        /// Gets the thumbnail image for the selected file.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <returns></returns>
        protected override Bitmap GetThumbnailImage(uint width)
        {
            //  The stream object that SelectedItemStream exposes cannot
            //  be trusted, so we copy the stream to a .NET memory stream.
            //  This line of code may look odd, but because the base object
            //  is a COM object, some crazy things go on - this is legit.
            try
            {
                using (ComStream itemStream = SelectedItemStream)
                {
                    //  Copy the item stream to a memory stream.
                    var bytes = new byte[itemStream.Length];
                    // The buffer is sized from the stream's reported Length, so the whole file is
                    // held in memory.
                    itemStream.Read(bytes, 0, bytes.Length);
                    itemStream.Seek(0, SeekOrigin.Begin);
                    itemStream.Close();
                    itemStream.Dispose();
                    
                    //  Create a .NET memory stream.
                    Stream ms = new MemoryStream(bytes);
                    //load the stream into an image
                    Image img = Image.FromStream(ms);

                    //call our create method that will draw the thumbnail.
                    Bitmap bmp = CreateThumbnailForImage(img, width);

                    // The image needs its stream until it is drawn.
                    img.Dispose();
                    ms.Close();
                    ms.Dispose();

                    //done.
                    return bmp;
                }

            }
            catch (System.Exception ex)
            {
                // Any failure, including an unreadable image format, ends up here and is logged.
                base.LogError("An exception occured opening the text file.", ex);
                // Returning null means no thumbnail is shown for this file.
                return null;
            }
        }

        /// <summary>
        /// Creates the thumbnail by drawing the image scaled to the given width into a bitmap.
        /// </summary>
        /// <param name="image">The image to draw.</param>
        /// <param name="width">The width.</param>
        /// <returns>The prepared bitmap.</returns>
        private Bitmap CreateThumbnailForImage(Image image, uint width)
        {

            // Height is scaled by the same ratio as width, so proportions are kept. The 1.0d
            // forces floating-point division; for example, a 400x300 image at width 100 gives 300
            // * 0.25 = 75.
            var height = image.Height * (width * 1.0d / image.Width);
            // The cast truncates, so 33.9 becomes 33. A result below 1 gives a zero height, which
            // makes the Bitmap constructor throw; the catch in GetThumbnailImage handles that.
            var size = new Size((int)width, (int)height);
            // 32bpp ARGB keeps an alpha channel, so areas the drawing leaves untouched stay
            // transparent.
            var bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                //set up high quality rendering
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;

                // The image is stretched to fill the whole bitmap. Because the height was derived
                // from the width ratio, this does not distort it.
                graphics.DrawImage(image, 0, 0, size.Width, size.Height);

   
            }

            //done - return the prepared bitmap.
            return bitmap;
        }

   


        
    }
}
