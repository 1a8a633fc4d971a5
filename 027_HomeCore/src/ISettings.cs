using System.Collections.Generic;
using System.IO;

namespace Home.Core
{
    /// <summary>
    /// A settings file of "[section]" blocks holding "key: value" options and plain strings.
    /// </summary>
    public interface ISettings
    {
        void Load(Stream stream);
        string[] Sections { get; }
        Dictionary<string, string> GetOptions(string section);
        List<string> GetStrings(string section);
    }
}
