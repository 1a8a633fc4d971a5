using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace Home.BAR
{
    /// <summary>
    /// The suite's archive of files known by hashed name.
    ///
    /// Layout (little endian):
    ///   header   "HBAR", Int16 version (1), Int32 file count
    ///   TOC      per file: UInt32 hash, Byte CompressionMethod, Int64 offset from the start of the
    ///            data area, Int32 stored size, Int32 size, UInt32 CRC-32 of the original data,
    ///            String name (length-prefixed UTF-8, relative to the root, forward slashes)
    ///   data     the stored bytes of each file, raw deflate where compressed
    ///
    /// Files are added by path under the root folder given to the constructor; their names in the
    /// archive are relative to that root. Load reads only the table of contents; data is read
    /// from the file when extracted.
    /// </summary>
    public class BARArchive
    {
        private static readonly byte[] ms_magic = Encoding.ASCII.GetBytes("HBAR");
        private const short m_kVersion = 1;

        private string m_path;
        private string m_root;
        private TableOfContents m_toc = new TableOfContents();
        private long m_dataStart;
        private bool m_loaded;
        private CompressionMethod m_defaultCompression = CompressionMethod.None;
        private bool m_allowWhitespaceInFilenames;

        public event EventHandler<BARMessageEventArgs> OnMessage;

        public BARArchive(string path, string root)
        {
            m_path = path;
            m_root = root;
        }

        public TableOfContents TableOfContents
        {
            get { return m_toc; }
        }

        /// <summary>
        /// Used for each file added from now on.
        /// </summary>
        public CompressionMethod DefaultCompression
        {
            get { return m_defaultCompression; }
            set { m_defaultCompression = value; }
        }

        /// <summary>
        /// Off by default: a name with a space or other whitespace is refused by AddFile.
        /// </summary>
        public bool AllowWhitespaceInFilenames
        {
            get { return m_allowWhitespaceInFilenames; }
            set { m_allowWhitespaceInFilenames = value; }
        }

        /// <summary>
        /// Starts a new archive: files added so far, or loaded, are dropped.
        /// </summary>
        public void BeginUpdate()
        {
            m_toc.Clear();
            m_loaded = false;
            SendMessage(String.Format("Creating archive {0}", m_path));
        }

        public void EndUpdate()
        {
            SendMessage(String.Format("{0} files in archive {1}", m_toc.Count, m_path));
        }

        /// <summary>
        /// Reads the header and table of contents. Throws FileNotFoundException when there is no
        /// archive, InvalidDataException when the file is not one.
        /// </summary>
        public void Load()
        {
            m_toc.Clear();
            using (BinaryReader reader = new BinaryReader(File.OpenRead(m_path), Encoding.UTF8))
            {
                byte[] magic = reader.ReadBytes(ms_magic.Length);
                if (magic.Length != ms_magic.Length || Encoding.ASCII.GetString(magic) != "HBAR")
                {
                    throw new InvalidDataException(String.Format("{0} is not a BAR archive", m_path));
                }
                short version = reader.ReadInt16();
                if (version != m_kVersion)
                {
                    throw new InvalidDataException(String.Format("{0}: unknown BAR version {1}", m_path, version));
                }

                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    uint hash = reader.ReadUInt32();
                    CompressionMethod compression = (CompressionMethod)reader.ReadByte();
                    long offset = reader.ReadInt64();
                    int storedSize = reader.ReadInt32();
                    int size = reader.ReadInt32();
                    uint crc = reader.ReadUInt32();
                    string name = reader.ReadString();

                    TocEntry entry = new TocEntry(name);
                    if (entry.FileName.Value != hash)
                    {
                        throw new InvalidDataException(String.Format("{0}: hash of '{1}' does not match", m_path, name));
                    }
                    entry.Compression = compression;
                    entry.Offset = offset;
                    entry.StoredSize = storedSize;
                    entry.Size = size;
                    entry.Crc = crc;
                    m_toc.Add(entry);
                }
                m_dataStart = reader.BaseStream.Position;
            }
            m_loaded = true;
        }

        /// <summary>
        /// Adds a file under the root folder; it is read when the archive is saved.
        /// </summary>
        public void AddFile(string path)
        {
            string name = GetNameInArchive(path);
            if (!m_allowWhitespaceInFilenames)
            {
                foreach (char c in name)
                {
                    if (Char.IsWhiteSpace(c))
                    {
                        throw new ArgumentException(String.Format("File name contains whitespace: '{0}'", name));
                    }
                }
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(String.Format("Cannot add {0}: no such file", path), path);
            }

            TocEntry entry = new TocEntry(name);
            entry.m_sourceFile = path;
            entry.Compression = m_defaultCompression;
            m_toc.Add(entry);
            SendMessage(String.Format("Adding {0}", name));
        }

        /// <summary>
        /// Writes every file of the table of contents to the archive path, files added since the
        /// load included.
        /// </summary>
        public void Save()
        {
            // Data of loaded entries comes from the old archive, which is about to be replaced.
            foreach (TocEntry entry in m_toc)
            {
                if (entry.m_sourceFile == null && entry.m_storedData == null)
                {
                    entry.m_storedData = ReadStoredData(entry);
                }
            }

            MemoryStream data = new MemoryStream();
            foreach (TocEntry entry in m_toc)
            {
                if (entry.m_sourceFile != null)
                {
                    StoreFile(entry);
                }
                entry.Offset = data.Position;
                entry.StoredSize = entry.m_storedData.Length;
                data.Write(entry.m_storedData, 0, entry.m_storedData.Length);
            }

            string dir = Path.GetDirectoryName(Path.GetFullPath(m_path));
            Directory.CreateDirectory(dir);
            using (BinaryWriter writer = new BinaryWriter(File.Create(m_path), Encoding.UTF8))
            {
                writer.Write(ms_magic);
                writer.Write(m_kVersion);
                writer.Write(m_toc.Count);
                foreach (TocEntry entry in m_toc)
                {
                    writer.Write(entry.FileName.Value);
                    writer.Write((byte)entry.Compression);
                    writer.Write(entry.Offset);
                    writer.Write(entry.StoredSize);
                    writer.Write(entry.Size);
                    writer.Write(entry.Crc);
                    writer.Write(entry.Name);
                }
                m_dataStart = writer.BaseStream.Position;
                data.WriteTo(writer.BaseStream);
            }

            foreach (TocEntry entry in m_toc)
            {
                entry.m_sourceFile = null;
                entry.m_storedData = null;
            }
            m_loaded = true;
            SendMessage(String.Format("Wrote {0} ({1} files)", m_path, m_toc.Count));
        }

        /// <summary>
        /// Writes one file to its path relative to the directory. Throws KeyNotFoundException
        /// when the archive has no file of that name.
        /// </summary>
        public void ExtractToFile(HashedFileName key, string directory)
        {
            TocEntry entry = m_toc[key];
            if (entry == null)
            {
                throw new KeyNotFoundException(String.Format("{0} holds no file with hash {1}", m_path, key));
            }
            Extract(entry, directory);
        }

        public void ExtractAll(string directory)
        {
            foreach (TocEntry entry in m_toc)
            {
                Extract(entry, directory);
            }
        }

        private void Extract(TocEntry entry, string directory)
        {
            byte[] bytes = GetData(entry);
            string target = Path.Combine(directory.Replace('\\', '/'), entry.Name);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.WriteAllBytes(target, bytes);
        }

        /// <summary>
        /// The original bytes of a file; a CRC mismatch throws InvalidDataException.
        /// </summary>
        private byte[] GetData(TocEntry entry)
        {
            if (entry.m_sourceFile != null)
            {
                return File.ReadAllBytes(entry.m_sourceFile);
            }

            byte[] stored = entry.m_storedData != null ? entry.m_storedData : ReadStoredData(entry);
            byte[] bytes = stored;
            if (entry.Compression != CompressionMethod.None)
            {
                bytes = new byte[entry.Size];
                using (InflaterInputStream inflater = new InflaterInputStream(new MemoryStream(stored), new Inflater(true)))
                {
                    int read = 0;
                    while (read < bytes.Length)
                    {
                        int n = inflater.Read(bytes, read, bytes.Length - read);
                        if (n <= 0)
                        {
                            break;
                        }
                        read += n;
                    }
                }
            }

            if (ComputeCrc(bytes) != entry.Crc)
            {
                throw new InvalidDataException(String.Format("{0}: '{1}' is corrupt", m_path, entry.Name));
            }
            return bytes;
        }

        private byte[] ReadStoredData(TocEntry entry)
        {
            if (!m_loaded)
            {
                throw new InvalidOperationException("The archive has not been loaded");
            }
            using (FileStream stream = File.OpenRead(m_path))
            {
                stream.Seek(m_dataStart + entry.Offset, SeekOrigin.Begin);
                byte[] stored = new byte[entry.StoredSize];
                int read = 0;
                while (read < stored.Length)
                {
                    int n = stream.Read(stored, read, stored.Length - read);
                    if (n <= 0)
                    {
                        throw new InvalidDataException(String.Format("{0}: '{1}' is truncated", m_path, entry.Name));
                    }
                    read += n;
                }
                return stored;
            }
        }

        private void StoreFile(TocEntry entry)
        {
            byte[] bytes = File.ReadAllBytes(entry.m_sourceFile);
            entry.Size = bytes.Length;
            entry.Crc = ComputeCrc(bytes);
            entry.m_storedData = bytes;

            int level = GetDeflateLevel(entry.Compression);
            if (level > 0)
            {
                MemoryStream compressed = new MemoryStream();
                using (DeflaterOutputStream deflater = new DeflaterOutputStream(compressed, new Deflater(level, true)))
                {
                    deflater.IsStreamOwner = false;
                    deflater.Write(bytes, 0, bytes.Length);
                }
                if (compressed.Length < bytes.Length)
                {
                    entry.m_storedData = compressed.ToArray();
                }
                else
                {
                    entry.Compression = CompressionMethod.None;
                }
            }
            entry.m_sourceFile = null;
        }

        private static int GetDeflateLevel(CompressionMethod method)
        {
            switch (method)
            {
                case CompressionMethod.Fast:
                    return 1;
                case CompressionMethod.OptimalMedium:
                    return 6;
                case CompressionMethod.Maximum:
                    return 9;
                default:
                    return 0;
            }
        }

        private static uint ComputeCrc(byte[] bytes)
        {
            Crc32 crc = new Crc32();
            crc.Update(bytes);
            return (uint)crc.Value;
        }

        /// <summary>
        /// The path relative to the root, with forward slashes. Windows-style separators in either
        /// are accepted. A file outside the root can't be named and is refused.
        /// </summary>
        private string GetNameInArchive(string path)
        {
            string root = String.IsNullOrEmpty(m_root) ? "." : m_root;
            string fullRoot = Path.GetFullPath(root.Replace('\\', '/')).Replace('\\', '/').TrimEnd('/') + "/";
            string fullPath = Path.GetFullPath(path.Replace('\\', '/')).Replace('\\', '/');
            if (!fullPath.StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(String.Format("{0} is not under the archive root {1}", path, root));
            }
            return fullPath.Substring(fullRoot.Length);
        }

        private void SendMessage(string message)
        {
            if (OnMessage != null)
            {
                OnMessage(this, new BARMessageEventArgs(message));
            }
        }
    }
}
