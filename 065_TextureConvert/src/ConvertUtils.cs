/*
 * Maps texture uris read from an ATGI XML document to the paths of their converted files.
 * GetConversionFilenames lower-cases each uri and turns backslashes into forward slashes, then
 * GetConvertedTextureFilePath builds the destination. Without an output folder, the path is
 * collapsed and artsource is swapped for build. With one, the root ahead of build or artsource is
 * kept and the folder and file name are appended. Either way the extension then becomes
 * DestExtension.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;

namespace TextureConvert
{
    public static class ConvertUtils
    {
        public static XmlNodeList GetTexturePathsFromAtgi(XmlDocument sourceAtgiFileDoc, XmlNamespaceManager nsmgr)
        {
            return sourceAtgiFileDoc.SelectNodes("/atg:ATG/atg:texture/@uri", nsmgr);
        }

        public static string GetConvertedTextureFilePath(string sourceFile, string outputFolder, string destExtension)
        {
            string destFile = string.Empty;

            if (outputFolder == null)
            {
                // Example: proj/artsource/x/../a.tga resolves to proj/artsource/a.tga and then
                // becomes proj/build/a.tga.
                destFile = ConvertUtils.ResolveRelative(sourceFile);
                destFile = destFile.Replace("/artsource/", "/build/");
            }
            else
            {
                destFile = ConvertUtils.StripArtsource(sourceFile);

                // Separators are added only where missing, so both "out" and "/out/" yield the
                // root, one separator, out, one separator and the file name.
                if (!outputFolder.StartsWith("\\") && !outputFolder.StartsWith("/"))
                {
                    destFile += Path.DirectorySeparatorChar;
                }
                destFile += outputFolder;

                if (!outputFolder.EndsWith("\\") && !outputFolder.EndsWith("/"))
                {
                    destFile += Path.DirectorySeparatorChar;
                }
                destFile += Path.GetFileName(sourceFile);
            }

            destFile = Path.ChangeExtension(destFile, destExtension);
            return destFile;
        }
                
        public static void GetConversionFilenames(XmlAttribute uri, out string sourceFile, out string destFile, string outputFolder)
        {
            sourceFile = uri.Value.ToLower();
            sourceFile = sourceFile.Replace('\\','/');

            destFile = TextureConvert.ConvertUtils.GetConvertedTextureFilePath(sourceFile, outputFolder, TextureProcessorFactory.DestExtension);

        }

        private static string ResolveRelative(string sourceFile)
        {
            // Each ".." pops the previous part unless the stack is empty or its top is itself
            // "..", so leading ".." parts survive. For example, a/b/../c gives a/c once the
            // trailing slash from the rebuild loop is removed.
            string[] virtualPath = sourceFile.Split("/".ToCharArray());
            Stack<string> resolvedPathStack = new Stack<string>();
            foreach (string part in virtualPath)
            {
                if (part == ".." && resolvedPathStack.Count > 0 && resolvedPathStack.Peek() != "..")
                {
                    resolvedPathStack.Pop();
                }
                else
                {
                    resolvedPathStack.Push(part);
                }
            }
            StringBuilder resolvedPath = new StringBuilder();
            while (resolvedPathStack.Count > 0)
            {
                resolvedPath.Insert(0, resolvedPathStack.Pop() + "/");
            }
            resolvedPath.Remove(resolvedPath.Length - 1, 1);
            return resolvedPath.ToString();
        }

        private static string StripArtsource(string artsourceFolder)
        {
            string path = artsourceFolder.ToLower();
            path = path.Replace('\\', '/');
            path = ConvertUtils.ResolveRelative(path);
            // The path is cut at the first /build/ and then at the first /artsource/, so
            // c:/proj/artsource/tex/a.tga gives c:/proj. A path with neither is returned whole
            // after resolving.
            string[] stripDirs = { "/build/", "/artsource/" };
            foreach (string stripDir in stripDirs)
            {
                int destDirOffset = path.IndexOf(stripDir);
                if (destDirOffset != -1)
                {
                    path = path.Substring(0, destDirOffset);
                }
            }
            return path;
        }
    }
}
