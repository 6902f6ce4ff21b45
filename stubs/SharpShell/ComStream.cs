// Stand-in for the SharpShell package, which NuGet does not serve: the stream wrapper.
using System.IO;

namespace SharpShell.Helpers
{
    /// <summary>
    /// A Stream over the stream the host hands in.
    /// </summary>
    public class ComStream : Stream
    {
        private Stream stream;

        /// <summary>
        /// This stub wraps a .NET Stream and forwards every call to it, whereas SharpShell's
        /// ComStream is built over a COM IStream.
        /// </summary>
        public ComStream(Stream stream)
        {
            this.stream = stream;
        }

        public override bool CanRead { get { return stream.CanRead; } }
        public override bool CanSeek { get { return stream.CanSeek; } }
        public override bool CanWrite { get { return stream.CanWrite; } }
        public override long Length { get { return stream.Length; } }

        public override long Position
        {
            get { return stream.Position; }
            set { stream.Position = value; }
        }

        public override void Flush()
        {
            stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return stream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                stream.Dispose();
            base.Dispose(disposing);
        }
    }
}
