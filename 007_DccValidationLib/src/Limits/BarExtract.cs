/*
 * Loads one BAR archive from the project build folder and extracts two object.xml entries into the
 * tools config folder, locating each entry by the hash of its path.
 */
using System;
using System.IO;

using Home.BAR;
using Home.Core;

namespace DccValidationLib.Limits
{
    class BarExtract
    {
        public class BarHelper
        {
            public static void LoadBar()
            {
                string barFilename = PathUtils.GetNormalizedPath(PathUtils.GetProjectRoot() + @"/build/OBJECTS_DEFAULT_INVENTORY.BAR");
                string extractionDirectory = PathUtils.GetNormalizedPath(PathUtils.GetToolsRoot() + @"/config/");

                FileInfo fileInfo = new FileInfo(barFilename);
                // A missing archive is only reported on the console; the method still goes on to
                // open and load it.
                if ( ! fileInfo.Exists)
                {
                    System.Console.WriteLine("Cannot find: " + fileInfo.FullName);
                }

                BARArchive barArchive = new BARArchive(barFilename, "");
                barArchive.Load();
                AfsHash testAfsHash = new AfsHash("blah");
                HashedFileName testKey = new HashedFileName(testAfsHash.Value);
                var testEntry = barArchive.TableOfContents[testKey];

                AfsHash extractAfsHash = new AfsHash("objects/00000000-00000000-00000010-00000000/object.xml");
                AfsHash extractAfsHashMale = new AfsHash("objects/00000000-00000000-00000010-00000001/object.xml");
                // Entries are keyed by hashed file names, so each path is hashed with AfsHash and
                // wrapped in a HashedFileName before the lookup.
                HashedFileName extractKey = new HashedFileName(extractAfsHash.Value);
                HashedFileName extractKeyMale = new HashedFileName(extractAfsHashMale.Value);

                barArchive.ExtractToFile(extractKey, extractionDirectory);
                barArchive.ExtractToFile(extractKeyMale, extractionDirectory);
            }
        }
    }
}
