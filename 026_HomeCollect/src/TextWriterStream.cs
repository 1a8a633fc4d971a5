using System;
using System.IO;
using System.Text;

namespace Home.Collect
{
    /// <summary>
    /// A write-only stream that hands the UTF-8 bytes written to it on to a TextWriter as text.
    /// </summary>
    public class TextWriterStream : Stream
    {
        private TextWriter m_writer;
        private Decoder m_decoder;

        public TextWriterStream(TextWriter writer)
        {
            m_writer = writer;
            m_decoder = Encoding.UTF8.GetDecoder();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // The decoder keeps a character split between two writes until its last byte comes.
            char[] chars = new char[m_decoder.GetCharCount(buffer, offset, count)];
            int n = m_decoder.GetChars(buffer, offset, count, chars, 0);
            m_writer.Write(chars, 0, n);
        }

        public override void Flush()
        {
            m_writer.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
