/*
 * Lists the entries of a zip archive with SharpZipLib: the file is opened read-only, each entry's
 * ToString is collected in enumeration order, and the stream is closed when the method returns.
 */
using System.Collections.Generic;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;

namespace Home.Testing
{
    public class Zip
    {
        public static string[] ListZipContents( string zipfile )
        {
            using ( FileStream zipstream = File.Open( zipfile, FileMode.Open, FileAccess.Read ) )
            {
                ZipFile readzip = new ZipFile( zipstream );
                List<string> rentries = new List<string>();
                foreach ( ZipEntry entry in readzip )
                {
                    rentries.Add( entry.ToString() );
                }
                return rentries.ToArray();
            }
        }
    }
}
