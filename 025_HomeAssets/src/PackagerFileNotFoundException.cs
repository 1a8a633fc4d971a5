/*
 * Exception for a file the packager could not find; it keeps only the file name.
 */
using System;

namespace Home.Assets
{
    public class PackagerFileNotFoundException : Exception
    {
        private string m_fileName;

        public PackagerFileNotFoundException(string fileName)
        {
            m_fileName = fileName;
        }
        /// <summary>
        /// The message is built from the stored name on each read, e.g. Could not find file a.dds.
        /// </summary>
        public override string Message
        {
            get
            {
                return String.Format("Could not find file {0}", m_fileName);
            }
        }
    }
}
