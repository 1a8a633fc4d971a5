/*
 * Static helpers for the repertoire editor. They inspect object definitions, give them a
 * "repertoire" component holding a "target_rigs" list of target bags, and attach repertoire and
 * emote XML files as local resources. The type tests (mini game, real-time game, full body suit,
 * locomotion item, animation pack, scene animation pack) feed CanCreateRepertoireComponent, which
 * decides whether a component may be made; the component is then built by adding it to the
 * definition, attaching the list and filling one bag per rig through AddTargetRig. Resources are
 * made either from a given path or after a save dialog limited to the build folder, and each one
 * is registered on the definition with its name written into the target bag. Object lookups create
 * the ObjectManager singleton on first use, and SaveObject checks the object and resource files
 * before writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Drawing = System.Drawing;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Applications;

using Home.Core;
using Home.Object;

namespace Home.Editors.RepertoireEditor.IO.DocumentProvider
{
    /// <summary>
    /// Holds no state of its own; every member works on its arguments plus the ObjectManager
    /// singleton, PathUtils and modal dialogs.
    /// </summary>
    public static class DocumentProviderHelper
    {
        #region File Helpers
        /// <summary>
        /// Never returns false: an existing read-only file throws instead, so callers get either
        /// true or an exception whose message names the path.
        /// </summary>
        public static bool IsFileWriteable ( string path )
        {
            FileInfo file = new FileInfo( path );

            // Only a file that already exists can be rejected; a path with no file yet passes, so
            // a new file can still be written there.
            if ( file.Exists && file.IsReadOnly )
            {
                throw new Exception( string.Format( "Unable to write to file : \"{0}\" is read only.", path ) );
            }

            return true;
        }
        #endregion


        #region Repertoire helpers
        /// <summary>
        /// Indicates whether or not the given Object Definition has a repertoire component
        /// </summary>
        /// <param name="objectDefinition">IObjectDef to check</param>
        /// <returns>True if the object contains a repertoire component otherwise false</returns>
        public static bool ContainsRepertoireComponent ( IObjectDef objectDefinition )
        {
            // The key "repertoire" is the same one CreateRepertoireComponent creates and
            // GetTargetRigs reads.
            ObjectComponent component = objectDefinition.GetComponent( "repertoire" );

            if ( component != null )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The result has at most one key, the definition passed in, mapped to every bag of its
        /// "target_rigs" list in list order; with no repertoire component, no list or an empty list
        /// the dictionary comes back empty.
        /// </summary>
        public static Dictionary<IObjectDef, List<ObjectBag>> GetTargetRigs ( IObjectDef objectDefinition )
        {
            Dictionary<IObjectDef, List<ObjectBag>> list = new Dictionary<IObjectDef, List<ObjectBag>>();

            ObjectComponent component = objectDefinition.GetComponent("repertoire");
            if (component != null)
            {
                // Direct cast, so data stored under "target_rigs" that is not an ObjectList throws
                // InvalidCastException, while null passes on to the check below.
                ObjectList targetRigs = (ObjectList)component.GetData("target_rigs");

                // Loop through list
                if (targetRigs != null)
                {
                    foreach (ObjectBag bag in targetRigs)
                    {
                        // Check whether this object is already in the list

                        if (!list.ContainsKey(objectDefinition))
                        {
                            list[objectDefinition] = new List<ObjectBag>();
                        }

                        list[objectDefinition].Add(bag);
                    }
                }
            }

            return list;
        }
        
        #endregion
      
        #region Helper functions for repertoire component creation

        /// <summary>
        /// The "mini_game" component only has to exist; none of its data is read.
        /// </summary>
        public static bool IsMiniGame(IObjectDef objectDefinition)
        {
            bool bResult = false;

            ObjectComponent header = objectDefinition.GetComponent("mini_game");

            if (header != null)
            {
               bResult = true;
            }
          
            return bResult;
        }

        /// <summary>
        /// The "realtime_game" component only has to exist; none of its data is read.
        /// </summary>
        public static bool IsRealTimeGame(IObjectDef objectDefinition)
        {
            bool bResult = false;

            ObjectComponent header = objectDefinition.GetComponent("realtime_game");

            if (header != null)
            {
                bResult = true;
            }
          
            return bResult;
        }

        /// <summary>
        /// Needs a "clothing" component whose "type" is a string equal to "fullbodysuit" ignoring
        /// case, e.g. "FullBodySuit" gives true; a type that is not a string becomes null through
        /// "as" and gives false.
        /// </summary>
        public static bool IsFullBodySuit(IObjectDef objectDefinition)
        {
            bool bResult = false;

            ObjectComponent header = objectDefinition.GetComponent("clothing");

            if ( header != null )
            {
                string type = header.GetData( "type" ) as string;

                if ( !String.IsNullOrEmpty( type ) )
                {
                    bResult = String.Equals(type, "fullbodysuit", StringComparison.InvariantCultureIgnoreCase);
                }
            }

            return bResult;
        }

        /// <summary>
        /// The header's "template" must be "locomotion_item" or "locomotion_item_basic"; the true
        /// argument to String.Compare ignores case, so "Locomotion_Item" matches.
        /// </summary>
        public static bool IsLocomotionItem(IObjectDef objectDefinition)
        {
            bool bResult = false;

            ObjectComponent header = objectDefinition.GetComponent("header");

            if (header != null)
            {
                // ToString is called straight on the data, so if GetData returns null here a
                // NullReferenceException is thrown instead of false being returned.
                string type = header.GetData("template").ToString();

                if (!String.IsNullOrEmpty(type))
                {
                    if (String.Compare(type, "locomotion_item", true) == 0 || String.Compare(type, "locomotion_item_basic", true) == 0)
                    {
                        bResult = true;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Same template test as IsLocomotionItem, matching only "avatar_anim_pack" ignoring case;
        /// a null template throws the same way.
        /// </summary>
        public static bool IsAnimationResourcePack(IObjectDef objectDefinition)
        {
            bool bResult = false;

            ObjectComponent header = objectDefinition.GetComponent("header");

            if (header != null)
            {
                string type = header.GetData("template").ToString();

                if (!String.IsNullOrEmpty(type))
                {
                    if (String.Compare(type, "avatar_anim_pack", true) == 0)
                    {
                        bResult = true;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Decided by structure rather than by template: header, lua_environment and
        /// embedded_object must all exist, and &amp;&amp; stops at the first one missing.
        /// </summary>
        public static bool IsSceneAnimationPack(IObjectDef objectDefinition)
        {
            return (objectDefinition.GetComponent("header") != null &&
                objectDefinition.GetComponent("lua_environment") != null &&
                objectDefinition.GetComponent("embedded_object") != null);
        }

        public static bool CanCreateRepertoireComponent(IObjectDef objectDefinition)
        {
            // The || chain stops at the first test that passes, so the template reads in the later
            // tests run only when the earlier tests fail.
            if (IsMiniGame(objectDefinition) || IsFullBodySuit(objectDefinition) || IsRealTimeGame(objectDefinition) || IsAnimationResourcePack(objectDefinition) || IsLocomotionItem(objectDefinition) || IsSceneAnimationPack(objectDefinition) )
            {
                return true;
            }

            // Invalid type of object for repertoire component
            MessageBox.Show("Incorrect Object type for Repertoire component, object must be of type 'mini game', 'real-time game','full body suit' or 'avatar animation pack'.", "Unable to create component");    
         
            return false;
        }

        /// <summary>
        /// Internal method to add a TargetRig to a list of target rigs. A target rig
        /// is a data structure that mini games and full body suits have embedded in
        /// their ObjectDef.
        /// </summary>
        /// <param name="objectDefinition">The object definition to embed the target rig within</param>
        /// <param name="targetRigs">A list of target rigs</param>
        /// <param name="repertoire">The repertoire to associate with this target rig</param>
        /// <param name="emotes">The emotes to associate with this target rig</param>
        /// <param name="rigId">The rig id to associate with this target rig</param>
        private static void AddTargetRig(
            IObjectDef objectDefinition,
            ObjectList targetRigs,
            ObjectResource repertoire, 
            ObjectResource emotes, 
            string rigId)
        {
            // The bag is named "target" and is created through the definition into the targetRigs
            // list passed in, so the list must already exist.
            ObjectBag targetRig = objectDefinition.AddObjectBag("target", targetRigs);

            // A null resource is stored as an empty string, so every bag carries all four keys;
            // resources are kept by Name, which GetRepertoireResource and GetEmotesResource later
            // resolve through GetResource.
            targetRig["repertoire_resource"] = (repertoire == null) ? string.Empty : repertoire.Name;
            targetRig["rig"] = rigId;
            targetRig["label"] = string.Empty;
            targetRig["emote_resource"] = (emotes == null) ? string.Empty : emotes.Name;
        }
        
        /// <summary>
        /// Always adds exactly two target bags to one new component, male first and female second;
        /// any of the resources may be null and is then stored as an empty name.
        /// </summary>
        public static void CreateRepertoireComponent(
            IObjectDef objectDefinition, 
            ObjectResource maleRepertoire, 
            ObjectResource maleEmotes, 
            string maleRig, 
            ObjectResource femaleRepertoire, 
            ObjectResource femaleEmotes, 
            string femaleRig)
        {
            // Create component
            ObjectComponent repertoireComponent = objectDefinition.CreateComponent( "repertoire" );
            // The component is added to the definition before AddObjectList attaches "target_rigs"
            // to it as its parent.
            objectDefinition.AddComponent( repertoireComponent );

            ObjectList targetRigs = objectDefinition.AddObjectList("target_rigs", repertoireComponent);
            AddTargetRig(
                objectDefinition, 
                targetRigs, 
                maleRepertoire, 
                maleEmotes, 
                maleRig);

            AddTargetRig(
                objectDefinition, 
                targetRigs, 
                femaleRepertoire, 
                femaleEmotes, 
                femaleRig);
        }

        /// <summary>
        /// Only one bag is made, for the rig picked in the browser; a cancelled dialog or an empty
        /// selection returns before anything is added, so no partial component is left behind.
        /// </summary>
        public static void CreateRepertoireComponent(
            IObjectDef objectDefinition, 
            ObjectResource repertoireResource, 
            ObjectResource emoteResource )
        {
            // Prompt for target rig
            Browser.TargetRigBrowser targetRigBrowser = new Browser.TargetRigBrowser();
            targetRigBrowser.Bind();
            if ( targetRigBrowser.ShowDialog() != DialogResult.OK || targetRigBrowser.LastSelected == null )
                return;
            // Create component
            ObjectComponent repertoireComponent = objectDefinition.CreateComponent("repertoire");
            objectDefinition.AddComponent(repertoireComponent);

            ObjectList targetRigs = objectDefinition.AddObjectList("target_rigs", repertoireComponent);
            // The rig id is LastSelected "as string", so a selection that is not a string is
            // stored as a null rig.
            AddTargetRig(
                objectDefinition, 
                targetRigs, 
                repertoireResource, 
                emoteResource, 
                targetRigBrowser.LastSelected as string);
        }
        #endregion
                
        #region String manipulation
        /// <summary>
        /// Both strings are lowered with ToLower before Contains, e.g. ("Dance.xml", "DANCE") gives
        /// true; an empty candidate always gives true, and a null argument throws.
        /// </summary>
        public static bool CaseInsensitiveStringContains ( string owner, string candidate )
        {
            string lwr_owner = owner.ToLower();
            string lwr_candidate = candidate.ToLower();

            return lwr_owner.Contains( lwr_candidate );
        }
        #endregion
               
        #region Object Helpers
        /// <summary>
        /// Helper function to return the full path to the editor.oxml file on disk
        /// using a UUID.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetObjectPathByUuid(Uuid id)
        {
            // Force manager to be created if not already done
            if (ObjectManager.Instance == null)
                ObjectManager.Create();

            // Create path
            Uri uri = new Uri(ObjectManager.Instance.CreateObjectUri(id), "editor.oxml");

            // The path is editor.oxml resolved against the URI from CreateObjectUri; a missing
            // file throws FileNotFoundException rather than returning a path.
            if ( !File.Exists( uri.LocalPath ) )
            {
                throw new FileNotFoundException( "File Not Found " + uri.LocalPath );
            }

            return uri.LocalPath;
        }

        /// <summary>
        /// Helper function to load an XML definition from disk using the supplied 
        /// UUID.
        /// </summary>
        /// <param name="id">UUID of item to load</param>
        /// <returns>The definition specified by UUID</returns>
        public static IObjectDef GetObjectFromUuid(Uuid id)
        {
            // Force manager to be created if not already done
            if (ObjectManager.Instance == null)
                ObjectManager.Create();
            
            // Whatever GetObject returns is handed to the caller as is, with no check.
            IObjectDef definition = ObjectManager.Instance.GetObject(id);

            return definition;
        }

      
        /// <summary>
        /// Resolves the bag's "repertoire_resource" name on the definition; null comes back when
        /// the key is absent or the resource found is not an ObjectLocalResource.
        /// </summary>
        public static ObjectLocalResource GetRepertoireResource( IDocumentClient client, IFileDialogService fileDialogService, IObjectDef objectDefinition, ObjectBag target )
        {
            ObjectResource resource = null;
            string strResource  = string.Empty;

            if ( target.ContainsKey( "repertoire_resource" ) )
            {    
                // The "as string" turns a value that is not a string into null before it reaches
                // GetResource.
                strResource = target[ "repertoire_resource" ] as string;
                resource = objectDefinition.GetResource( strResource );                
            }

            return resource as ObjectLocalResource;
        }

        /// <summary>
        /// Same lookup as GetRepertoireResource, but for the "emote_resource" key written by
        /// AddTargetRig and CreateEmoteResource.
        /// </summary>
        public static ObjectLocalResource GetEmotesResource( IDocumentClient client, IFileDialogService fileDialogService, IObjectDef objectDefinition, ObjectBag target )
        {
            ObjectResource resource = null;
            string strResource = string.Empty;

            if ( target.ContainsKey( "emote_resource" ) )
            {
                strResource = target[ "emote_resource" ] as string;
                resource = objectDefinition.GetResource( strResource );
            }

            return resource as ObjectLocalResource;
        }

        #region Repertoire Resource

        public static ObjectResource CreateRepertoireResource (
            string path,
            IObjectDef objectDefinition,
            ObjectBag target)
        {
            // The resource name is the file name without extension, e.g.
            // "C:\build\anims\dance.xml" gives "dance", with type "repertoire".
            ObjectResource resource = new ObjectLocalResource(
                Path.GetFileNameWithoutExtension(path),
                "repertoire",
                path,
                false, // Default to false because don't know the type, assume not a cache, so not to use our default name pattern.
                objectDefinition);

            if (resource != null)
            {
                // The resource is registered on the definition first, then its name is written
                // into the bag, so GetRepertoireResource can find it again.
                objectDefinition.AddLocalResource(resource as ObjectLocalResource);
                target["repertoire_resource"] = resource.Name;
            }

            return resource;
        }

        /// <summary>
        /// The resource is created only when the save dialog returns OK with a path inside the
        /// build folder; otherwise null comes back and neither the definition nor the bag is
        /// changed.
        /// </summary>
        public static ObjectResource CreateRepertoireResource(
            IDocumentClient client, 
            IFileDialogService fileDialogService, 
            IObjectDef objectDefinition, 
            ObjectBag target)
        {
            ObjectResource resource = null;
            string filter = FileFilterBuilder.GetFilterString("Repertoire file", new string[] { ".xml" });
            string path;

            if (DocumentProviderHelper.PromptUserForNewFilePath(client, fileDialogService, filter, out path) == DialogResult.OK)
            {
                resource = CreateRepertoireResource(path, objectDefinition, target);
            }

            return resource;
        }
        #endregion

        #region Emote Resource

        public static ObjectResource CreateEmoteResource (
            string path,
            IObjectDef objectDefinition,
            ObjectBag target)
        {
            // Same as the repertoire version but with type "emotes" and the cache flag set to
            // true.
            ObjectResource resource = new ObjectLocalResource(
                Path.GetFileNameWithoutExtension(path),
                "emotes",
                path,
                true, // Cache not a good name for emotes cache, but these use the "cache" folder and our name pattern.
                objectDefinition);

            if (resource != null)
            {
                // The resource is registered first, then its name goes under "emote_resource" for
                // GetEmotesResource.
                objectDefinition.AddLocalResource(resource as ObjectLocalResource);
                target["emote_resource"] = resource.Name;
            }

            return resource;
        }
        
        /// <summary>
        /// Same flow as the dialog form of CreateRepertoireResource, with an "Emotes file" .xml
        /// filter.
        /// </summary>
        public static ObjectResource CreateEmoteResource( IDocumentClient client, IFileDialogService fileDialogService, IObjectDef objectDefinition, ObjectBag target )
        {
            ObjectResource resource = null;
            string filter = FileFilterBuilder.GetFilterString( "Emotes file", new string[] {".xml" } );
            string path;

            if ( DocumentProviderHelper.PromptUserForNewFilePath(client, fileDialogService, filter, out path ) == DialogResult.OK )
            {
                resource = CreateEmoteResource(path, objectDefinition, target);
            }

            return resource;
        }
        #endregion
            
        /// <summary>
        /// The open dialog starts in the build folder; a file chosen outside it is turned into
        /// Cancel, yet path still holds the chosen file, so callers must look at the result, not at
        /// path.
        /// </summary>
        public static DialogResult PromptUserForExistingFilePath(IDocumentClient client, IFileDialogService fileDialogService, string filter, out string path)
        {
            string newPath = string.Empty;
            string buildFolder = PathUtils.ToWindowsPath( PathUtils.GetBuildFolder() );

            fileDialogService.InitialDirectory = buildFolder;
            DialogResult result = fileDialogService.OpenFileName( ref newPath, filter );
            // path is cleared before the result is checked, so it stays empty when the dialog
            // itself is cancelled.
            path = string.Empty;

            if ( result == DialogResult.OK )
            {
                if ( !PathUtils.IsPathInFolder( newPath, buildFolder ) )
                {
                    MessageBox.Show( string.Format( "This filepath is not under the build folder {0}", buildFolder ), "Filepath Error" );
                    result = DialogResult.Cancel;
                }

                path = newPath;
            }

            return result;
        }

        /// <summary>
        /// Save-dialog version of the prompt; here path is given newPath whatever the result, so
        /// after a cancel it holds whatever SaveFileName left in newPath.
        /// </summary>
        public static DialogResult PromptUserForNewFilePath(IDocumentClient client, IFileDialogService fileDialogService, string filter, out string path)
        {
            string newPath = string.Empty;

            string buildFolder = PathUtils.ToWindowsPath(PathUtils.GetBuildFolder());

            fileDialogService.InitialDirectory = buildFolder;
            DialogResult result = fileDialogService.SaveFileName(ref newPath, filter);
            path = string.Empty;

            if (result == DialogResult.OK)
            {
                // A path outside the build folder is turned into Cancel, so the Create*Resource
                // callers treat it as an abort and make nothing.
                if (!PathUtils.IsPathInFolder(newPath, buildFolder))
                {
                    MessageBox.Show(string.Format("This filepath is not under the build folder {0}", buildFolder), "Filepath Error");
                    result = DialogResult.Cancel;
                }                
            }

            path = newPath;

            return result;
        }

        /// <summary>
        /// As IsFileWriteable throws on a read-only file, this method either returns false or
        /// throws; the object file is checked first, and when it throws the resource file is not
        /// checked.
        /// </summary>
        public static bool CheckIfObjectFilesAreReadOnly(IObjectDef objectDefinition)
        {
            bool bReturn = (!IsFileWriteable(objectDefinition.ObjectFileUri.LocalPath) || !IsFileWriteable(objectDefinition.ResourceFileUri.LocalPath));

            return bReturn;
        }

        public static void SaveObject(IObjectDef objectDefinition)
        {
            // A read-only file usually shows up as the exception from IsFileWriteable, naming the
            // path, before this check ends.
            if (CheckIfObjectFilesAreReadOnly(objectDefinition))
            {
                throw new Exception("Object xml file is read only and cannot be modified, Object save failed.");
            }

            // Write runs only after both file checks have passed.
            objectDefinition.Write();

        }

        #endregion
    }
}
