// Stand-in for the SharpShell package, which NuGet does not serve: the thumbnail handler base.
using System;
using System.Drawing;
using System.IO;
using SharpShell.Helpers;

namespace SharpShell.SharpThumbnailHandler
{
    /// <summary>
    /// The host hands in the item's stream with Initialize, then asks for a thumbnail of a width.
    /// </summary>
    public abstract class SharpThumbnailHandler : ISharpShellServer
    {
        private ComStream selectedItemStream;

        public void Initialize(Stream stream)
        {
            selectedItemStream = new ComStream(stream);
        }

        public Bitmap GetThumbnail(uint width)
        {
            return GetThumbnailImage(width);
        }

        protected ComStream SelectedItemStream
        {
            get { return selectedItemStream; }
        }

        protected abstract Bitmap GetThumbnailImage(uint width);

        /// <summary>
        /// Writes the message and the exception to standard error.
        /// </summary>
        protected void LogError(string message, Exception exception)
        {
            Console.Error.WriteLine(GetType().Name + ": " + message + " " + exception.Message);
        }
    }
}
