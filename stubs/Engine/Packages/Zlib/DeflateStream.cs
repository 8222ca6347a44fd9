// Stand-in for the DotNetZip (Ionic.Zlib) copy shipped as Pathfinding.Ionic.Zlib (not available here): raw deflate handed on to System.IO.Compression.
using System.IO;

namespace Pathfinding.Ionic.Zlib
{
    public enum CompressionMode { Compress, Decompress }

    public class DeflateStream : Stream
    {
        readonly System.IO.Compression.DeflateStream inner;

        public DeflateStream(Stream stream, CompressionMode mode) : this(stream, mode, false) { }

        public DeflateStream(Stream stream, CompressionMode mode, bool leaveOpen)
        {
            inner = new System.IO.Compression.DeflateStream(stream,
                mode == CompressionMode.Compress ? System.IO.Compression.CompressionMode.Compress : System.IO.Compression.CompressionMode.Decompress,
                leaveOpen);
        }

        public override bool CanRead => inner.CanRead;
        public override bool CanSeek => false;
        public override bool CanWrite => inner.CanWrite;
        public override long Length => throw new System.NotSupportedException();
        /// <summary>
        /// The getter throws here; DotNetZip returns the number of bytes processed so far.
        /// </summary>
        public override long Position { get => throw new System.NotSupportedException(); set => throw new System.NotSupportedException(); }
        public override void Flush() => inner.Flush();
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
        public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => throw new System.NotSupportedException();
        public override void SetLength(long value) => throw new System.NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
