using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using Pridaren.Dom.Editors;
using Home.Core;
using Home.Localisation;
using Home.Scene.Interfaces;

namespace Home.Scene
{
    /// <summary>
    /// Class defining static methods for converting between .scene and .scproj versions
    /// </summary>
    public static class SceneConverter
    {
        /// <summary>
        /// Keyed by Config.Instance.SceneVersion parsed as a Version, so a match needs the
        /// configured string to parse to exactly 1.3.0; any other configured version copies the
        /// project file without transforming it.
        /// </summary>
        private static Dictionary<Version, string> m_projectToSceneXsl = new Dictionary<Version, string>()
        {
            {new Version(1, 3, 0), "project_to_scene_1_0_1.xsl"},
        };

        /// <summary>
        /// Keyed by the raw scene_version attribute string, so only a scene whose root holds
        /// exactly "1_0_1" is transformed; any other value leaves the copy untransformed.
        /// </summary>
        private static Dictionary<string, string> m_sceneToProjectXsl = new Dictionary<string, string>()
        {
            {"1_0_1", "scene_to_project_1_0_1.xsl"},
        };

        private const string m_scprojExtension = ".scproj";
        private const string m_sceneExtension = ".scene";

        /// <summary>
        /// Returns the scene file extension
        /// </summary>
        public static string SceneExtension
        {
            get { return m_sceneExtension; }
        }

        /// <summary>
        /// Returns the scene project file extension
        /// </summary>
        public static string SceneProjectExtension
        {
            get { return m_scprojExtension; }
        }

        /// <summary>
        /// Returns the Home file version for the given scene file
        /// </summary>
        /// <param name="sceneFile">Filepath of the scene file</param>
        /// <returns>Version of the given scene file</returns>
        public static string GetSceneFileVersion(string sceneFile)
        {
            XmlDocument doc = new XmlDocument();
            // Load throws on a missing or malformed file; callers below wrap that in their own
            // exception.
            doc.Load(sceneFile);
            XmlElement root = doc.DocumentElement;
            // GetAttribute returns an empty string, never null, when the attribute is absent, so
            // callers' null checks never fail for a missing attribute.
            string version = root.GetAttribute("scene_version");
            return version;
        }

        /// <summary>
        /// Converts .scene xml file to .scproj xml file.
        /// </summary>
        /// <param name="sceneToConvert">Filepath of file to find and convert</param>
        /// <param name="forceOverwrite">flag to force overwrite conversion</param>
        /// <returns>Converted .scproj filepath</returns>
        public static string SceneToProject(string sceneToConvert, bool forceOverwrite)
        {
            // The project file sits beside the scene with the same name, e.g. "a/b/level.scene"
            // becomes "a/b/level.scproj".
            string scproj = Path.ChangeExtension(sceneToConvert, m_scprojExtension);

            try
            {
                // Set file attributes for write
                bool exists = File.Exists(scproj);
                // Normal is what gets restored when the target did not exist, so a fresh output
                // file ends up writable.
                FileAttributes originalAttributes = FileAttributes.Normal;
                if (exists)
                {
                    originalAttributes = File.GetAttributes(scproj);
                    // Without forceOverwrite a read-only existing target is left read-only and the
                    // overwriting copy below throws.
                    if (forceOverwrite)
                    {
                        File.SetAttributes(scproj, FileAttributes.Normal);
                    }
                }

                // Copy the file and give the new one a scproj extension
                File.Copy(sceneToConvert, scproj, true);
                // The copy carries the source's attributes, so this clears a read-only flag before
                // the transform rewrites the file in place.
                File.SetAttributes(scproj, FileAttributes.Normal);

                // The version is read from the copy, which holds the same content as the source at
                // this point.
                string version = GetSceneFileVersion(scproj);

                if (version != null)
                {
                    // An empty or unknown version skips the transform, leaving a plain copy with
                    // the new extension.
                    if (m_sceneToProjectXsl.ContainsKey(version))
                    {
                        // Build the stylesheet filepath
                        string styleSheet = Path.Combine(PathUtils.GetToolsRoot(), "StyleSheets/SceneToProject/");
                        styleSheet = Path.Combine(styleSheet, m_sceneToProjectXsl[version]);

                        ApplyTransform(scproj, styleSheet);
                    }
                }

                // Restores the target's earlier attributes, so a read-only project stays read-only
                // after being rewritten.
                File.SetAttributes(scproj, originalAttributes);
            }
            catch (Exception e)
            {
                string message = string.Format("Could not create scene project file: {0}", e.Message);
                // Only the message is kept; the original exception type and stack are dropped.
                throw new Exception(message);
            }
            return scproj;
        }

        /// <summary>
        /// Converts .scproj xml file to .scene xml file.
        /// </summary>
        /// <param name="projectToConvert">Filepath of file to find and convert</param>
        /// <param name="forceOverwrite">flag to force overwrite conversion</param>
        /// <returns>Converted .scene filepath</returns>
        public static string ProjectToScene(string projectToConvert, bool forceOverwrite)
        {
            string scene;
            try
            {
                // Build the .scene filepath
                scene = Path.ChangeExtension(projectToConvert, m_sceneExtension);

                // Set file attributes for write
                bool exists = File.Exists(scene);
                FileAttributes originalAttributes = FileAttributes.Normal;
                if (exists)
                {
                    originalAttributes = File.GetAttributes(scene);
                    if (forceOverwrite)
                    {
                        File.SetAttributes(scene, FileAttributes.Normal);
                    }
                }

                // Copy project file and rename as .scene
                File.Copy(projectToConvert, scene, true);
                // The copy carries the source's attributes, so this clears a read-only flag before
                // the transform rewrites the file in place.
                File.SetAttributes(scene, FileAttributes.Normal);

                // Throws, and so fails the whole conversion, if the configured scene version is
                // not a parseable version string.
                Version projectFileVersion = new Version(Config.Instance.SceneVersion);

                if (m_projectToSceneXsl.ContainsKey(projectFileVersion))
                {
                    // Build the stylesheet filepath
                    string styleSheet = Path.Combine(PathUtils.GetToolsRoot(), "StyleSheets/ProjectToScene/");
                    styleSheet = Path.Combine(styleSheet, m_projectToSceneXsl[projectFileVersion]);

                    ApplyTransform(scene, styleSheet);
                }

                // Restores the earlier attributes of the old scene file, or Normal for a new one.
                File.SetAttributes(scene, originalAttributes);                
            }
            catch (Exception e)
            {
                string message = string.Format("Could not create scene file: {0}", e.Message);
                throw new Exception(message);
            }
            return scene;
        }

        /// <summary>
        /// Converts .scproj xml file to .scene xml file.
        /// </summary>
        /// <param name="projectToConvert">Filepath of file to find and convert</param>
        /// <param name="forceOverwrite">flag to force overwrite conversion</param>
        /// <returns>Converted .scene filepath</returns>        
        public static string ProjectToScene(IDomDocument projectToConvert, bool forceOverwrite)
        {
            // Updates the document's own LANVALIO version before writing, so the written scene carries
            // the editor's version; this change is not undone in the finally block.
            Game editorGame = projectToConvert.MasterCollection.RootDomObject.CreateInterface<Game>();

            // Check compiled app matches editor version
            if (editorGame.LanvalioVersion != Config.Instance.LanvalioVersion) { editorGame.LanvalioVersion = Config.Instance.LanvalioVersion; }

            // Build the .scene filepath
            Uri projectUri = projectToConvert.MasterCollection.Uri;
            string scenepath = Path.ChangeExtension(projectUri.LocalPath, m_sceneExtension);
            Uri scenefile = new Uri(scenepath);

            // Saved so the finally block can put back the caller's dirty flag after the forced
            // write.
            bool docDirtyState = projectToConvert.Dirty;

            // use a try for the edits and a finally to ensure things go back as they should
            try
            {
                // Set file attributes for write
                bool exists = File.Exists(scenepath);
                FileAttributes originalAttributes = FileAttributes.Normal;
                if (exists)
                {
                    originalAttributes = File.GetAttributes(scenepath);
                    if (forceOverwrite)
                    {
                        File.SetAttributes(scenepath, FileAttributes.Normal);
                    }
                }

                // Set .scene filepath
                projectToConvert.MasterCollection.Uri = scenefile;
                // Forcing Dirty makes Write save even when the document has no unsaved edits.
                projectToConvert.Dirty = true;
                projectToConvert.Write();

                Version projectFileVersion = new Version(Config.Instance.SceneVersion);

                if (m_projectToSceneXsl.ContainsKey(projectFileVersion))
                {
                    // Build the stylesheet filepath
                    string styleSheet = Path.Combine(PathUtils.GetToolsRoot(), "StyleSheets/ProjectToScene/");
                    styleSheet = Path.Combine(styleSheet, m_projectToSceneXsl[projectFileVersion]);

                    // Apply the xsl file
                    ApplyTransform(scenepath, styleSheet);
                }

                // Reset file attributes
                File.SetAttributes(scenepath, originalAttributes);
            }
            catch (Exception e)
            {
                string message = string.Format("Could not create scene file: {0}", e.Message);
                throw new Exception(message);
            }
            finally
            {
                // return things as they were
                projectToConvert.MasterCollection.Uri = projectUri;
                projectToConvert.Dirty = docDirtyState;
            }
            return scenepath;
        }

        /// <summary>
        /// Applies an xslt file transformation to input file
        /// </summary>
        /// <param name="fileToTransform">Filepath to file to transform/param>
        /// <param name="styleSheet">Filepath to xsl stylesheet</param>        
        private static void ApplyTransform(string fileToTransform, string styleSheet)
        {
            // NOTE: Writing direct to file caused parent reload to crash
            XslCompiledTransform xsl = new XslCompiledTransform();

            // Store transform in temp string
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            // Auto conformance lets a stylesheet emit fragments without the writer throwing for a
            // missing single root, but LoadXml below still requires well-formed output.
            settings.ConformanceLevel = ConformanceLevel.Auto;
            settings.Indent = true;
            XmlWriter writer = XmlWriter.Create(sb, settings);

            XsltSettings xslSettings = new XsltSettings();
            // Script blocks and document() are turned on, so stylesheets may run embedded code and
            // read other files through the default resolver.
            xslSettings.EnableScript = true;
            xslSettings.EnableDocumentFunction = true;
            XmlUrlResolver xmlUrlResolver = new XmlUrlResolver();
            
            xsl.Load(styleSheet, xslSettings, xmlUrlResolver);
            XsltArgumentList resourceArgs = new XsltArgumentList();
            // Every stylesheet receives the configured scene version as the unnamespaced "version"
            // parameter.
            resourceArgs.AddParam("version", string.Empty, Config.Instance.SceneVersion);
            xsl.Transform(fileToTransform, resourceArgs, writer);

            // Flush before reading the builder, otherwise buffered output would be missing from
            // the string.
            writer.Flush();

            // Write output to xml doc
            XmlDocument output = new XmlDocument();
            // Reparsing checks the output is well formed before anything is written over the
            // original file.
            output.LoadXml(sb.ToString());

            // save transform to original file
            XmlTextWriter xmlwriter = new XmlTextWriter(fileToTransform, Encoding.UTF8);
            xmlwriter.Formatting = Formatting.Indented;
            output.Save(xmlwriter);
            xmlwriter.Close();
            writer.Close();
        }
    }
}
