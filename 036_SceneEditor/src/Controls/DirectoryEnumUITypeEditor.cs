using System;
using System.IO;

using Pridaren.Editors;
using Pridaren.Editors.PropertyEditing;
using Pridaren.Dom;
using Home.Core;

using Belravel.Atf;

namespace SceneEditor.Controls
{
    /// <summary>
    /// Create an enum from directories on disk. This can be called using an "Extension" property in the editor blueprint.
    /// The path can be relative to the RackBuild folder, so the enum here will list all of the directories in RackBuild/Data
    /// </summary>
    public class DirectoryEnumUITypeEditor : EnumUITypeEditor, IAnnotatedParams
    {
        #region IAnnotatedParams Members

        public void Initialize(string[] parameters)
        {
            if (parameters.Length > 0)
            {
                // parameters[0] is relative to the build folder. A missing folder gives an empty
                // enum instead of an error.
                string fullPath = Path.Combine(PathUtilities.GetBuildFolder(), parameters[0]);

                if (!Directory.Exists(fullPath))
                {
                    DefineEnum(new string[0]);
                    return;
                }

                string[] directories = Directory.GetDirectories(fullPath);
                string[] shortDirectories = new string[directories.Length];

                for (int i = 0; i < directories.Length; ++i)
                {
                    // Slashes are normalised to backslashes so the last segment is the directory
                    // name; this assumes Windows separators.
                    string[] directoryChunks = directories[i].Replace("/", "\\").Split(Path.DirectorySeparatorChar);
                    shortDirectories[i] = directoryChunks[directoryChunks.Length -1];
                }              

                DefineEnum(shortDirectories);
            }
        }

        #endregion
    }
}
