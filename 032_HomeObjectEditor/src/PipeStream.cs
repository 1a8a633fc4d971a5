/*
 * Lets the output window be used as a Stream: anything written appears there as info text, and
 * every read, seek, length or position member throws NotSupportedException.
 */
using System.IO;
using System.Text;
using Belravel.Atf;
using Belravel.Atf.Applications;

namespace Home.ObjectEditor
{
    /// <summary>
    /// A write-only stream whose text goes to the output window.
    /// </summary>
    public class PipeStream : Stream
    {
        public PipeStream(IOutputWriter output)
        {
            m_output = output;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Each call's bytes are decoded as UTF-8 on their own and written as one info message.
            m_output.Write(OutputMessageType.Info, Encoding.UTF8.GetString(buffer, offset, count));
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        /// <summary>
        /// Length and position are unsupported, matching CanSeek being false.
        /// </summary>
        public override long Length { get { throw new System.NotSupportedException(); } }
        public override long Position { get { throw new System.NotSupportedException(); } set { throw new System.NotSupportedException(); } }
        /// <summary>
        /// Nothing is buffered, so there is nothing to flush.
        /// </summary>
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) { throw new System.NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new System.NotSupportedException(); }
        public override void SetLength(long value) { throw new System.NotSupportedException(); }

        private IOutputWriter m_output;
    }
}
