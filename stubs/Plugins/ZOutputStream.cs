// Stand-in for the ComponentAce zlib port (zlib.net): ZOutputStream, which writes zlib (RFC 1950) data
// to the stream it wraps; it hands on to System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
    public class ZOutputStream : Stream
    {
        readonly ZLibStream z;

        /// <summary>Compresses into output at the zlib level (0 none, 1 fastest … 9 smallest).</summary>
        public ZOutputStream(Stream output, int level)
        {
            CompressionLevel l = level == 0 ? CompressionLevel.NoCompression
                : level >= 6 ? CompressionLevel.SmallestSize
                : level == 1 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
            z = new ZLibStream(output, l);
        }

        public override void Write(byte[] buffer, int offset, int count) { z.Write(buffer, offset, count); }
        public override void Flush() { z.Flush(); }
        protected override void Dispose(bool disposing) { if (disposing) z.Dispose(); base.Dispose(disposing); }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
