// Stand-in for the outside Belravel.Atf framework: FileStreamResolver, an XML resolver that finds relative
// names (schema files) in one folder. Written from this project's callers.
using System;
using System.IO;
using System.Xml;

namespace Belravel.Atf
{
    public class FileStreamResolver : XmlUrlResolver
    {
        private readonly string m_directory;

        public FileStreamResolver(string directory)
        {
            m_directory = Path.GetFullPath(directory);
        }

        public string Directory
        {
            get { return m_directory; }
        }

        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            if (!string.IsNullOrEmpty(relativeUri) && !Path.IsPathRooted(relativeUri) && !relativeUri.Contains("://"))
            {
                string path = Path.Combine(m_directory, relativeUri.Replace('\\', Path.DirectorySeparatorChar));
                if (File.Exists(path) || baseUri == null)
                {
                    return new Uri(path);
                }
            }
            return base.ResolveUri(baseUri, relativeUri);
        }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            if (absoluteUri.IsFile)
            {
                return File.OpenRead(absoluteUri.LocalPath);
            }
            return base.GetEntity(absoluteUri, role, ofObjectToReturn);
        }
    }
}
