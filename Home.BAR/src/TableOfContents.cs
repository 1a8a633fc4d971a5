using System;
using System.Collections;
using System.Collections.Generic;

namespace Home.BAR
{
    /// <summary>
    /// One file in an archive: its name, where its data lies and how it is stored.
    /// </summary>
    public class TocEntry
    {
        internal string m_sourceFile;
        internal byte[] m_storedData;

        internal TocEntry(string name)
        {
            Name = name;
            FileName = new HashedFileName(new AfsHash(name).Value);
        }

        public HashedFileName FileName { get; internal set; }

        /// <summary>
        /// Path relative to the archive root, with forward slashes.
        /// </summary>
        public string Name { get; internal set; }

        public CompressionMethod Compression { get; internal set; }

        /// <summary>
        /// Offset of the stored data from the start of the data area.
        /// </summary>
        public long Offset { get; internal set; }

        public int StoredSize { get; internal set; }

        public int Size { get; internal set; }

        /// <summary>
        /// CRC-32 of the original (uncompressed) data.
        /// </summary>
        public uint Crc { get; internal set; }
    }

    /// <summary>
    /// The files of an archive by hashed name, in the order they were added.
    /// </summary>
    public class TableOfContents : IEnumerable<TocEntry>
    {
        private Dictionary<HashedFileName, TocEntry> m_entries = new Dictionary<HashedFileName, TocEntry>();
        private List<TocEntry> m_order = new List<TocEntry>();

        /// <summary>
        /// Null when the archive holds no file of that name.
        /// </summary>
        public TocEntry this[HashedFileName key]
        {
            get
            {
                TocEntry entry;
                m_entries.TryGetValue(key, out entry);
                return entry;
            }
        }

        public int Count
        {
            get { return m_order.Count; }
        }

        /// <summary>
        /// An entry of the same name is replaced; another name with the same hash can't be held.
        /// </summary>
        internal void Add(TocEntry entry)
        {
            TocEntry existing = this[entry.FileName];
            if (existing != null)
            {
                if (AfsHash.Normalise(existing.Name) != AfsHash.Normalise(entry.Name))
                {
                    throw new InvalidOperationException(String.Format("'{0}' and '{1}' have the same hash {2}", existing.Name, entry.Name, entry.FileName));
                }
                m_order[m_order.IndexOf(existing)] = entry;
            }
            else
            {
                m_order.Add(entry);
            }
            m_entries[entry.FileName] = entry;
        }

        internal void Clear()
        {
            m_entries.Clear();
            m_order.Clear();
        }

        public IEnumerator<TocEntry> GetEnumerator()
        {
            return m_order.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
