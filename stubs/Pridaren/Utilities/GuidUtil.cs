// Stand-in for the outside Pridaren framework: GuidUtil, Guids made from names. Written from this project's callers.
using System;

namespace Pridaren.Utilities
{
    public static class GuidUtil
    {
        /// <summary>
        /// The same Guid for the same text: the MD5 hash of its UTF-8 bytes.
        /// </summary>
        public static Guid StringToGuid(string text)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty)));
            }
        }
    }
}
