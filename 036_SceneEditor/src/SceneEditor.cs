using System.IO;
using Pridaren.Dom;
using Home.Editors;
using Home.Editors.PropertyEditing;
using Pridaren.Dom.Editors;
using Pridaren.Games.Editors;

namespace SceneEditor
{
    /// <summary>
    /// Thumbnail resolver for assets whose stored file uses one extension while the thumbnail is
    /// built from the matching file under another extension.
    /// </summary>
    public class MappedThumbnailResolver : RenderableThumbnailResolver
    {
        public MappedThumbnailResolver(string srcExt, string dstExt)
            : base(srcExt)
        {
            m_srcExtension = srcExt;
            m_dstExtension = dstExt;
        }

        public override System.Drawing.Image Resolve(IAsset asset)
        {
            // The cast throws if the asset does not implement IDomObjectInterface, so only
            // DOM-backed assets can be passed in.
            DomRepository repo = ((IDomObjectInterface)asset).InternalObject.Repository;

            // assuming that the repo is a scene repo that has thumbnails on disk...
            if (repo == null)
            {
                return null;
            }

            // find the thumbnail path...
            string path = ThumbnailService.GetAssetPath(asset);
            // No asset path means there is nothing to build a thumbnail from, so null is returned
            // instead of an image.
            if (path == null)
            {
                return null;
            }

            System.Drawing.Bitmap thumbnail = null;

            // check to see if this is of the correct file type (.ezatg)...
            string ext = Path.GetExtension(path);
            // EndsWith rather than equality, compared without regard to case, so an extension such
            // as ".EZATG" or one with extra leading characters also matches the source extension.
            if (ext.EndsWith(m_srcExtension, System.StringComparison.InvariantCultureIgnoreCase)) //! Jpg special case to avoid trouble with .ezajpg ext
            {
                // the asset path for these assets is formed off the wrong extension...
                path = PathUtilities.BuildToIntermediate(path);
                // The intermediate build path gets the destination extension, and the thumbnail is
                // generated from that file, not from the asset path.
                path = Path.ChangeExtension(path, m_dstExtension);

                // get the thumbnail path...
                string thumbPath = GetThumbnailPath(path);

                // generate the thumbnail if it doesn't exist...
                if (File.Exists(thumbPath))
                {
                    // if the input file is newer we regenerate the thumbnail image
                    if (File.GetLastWriteTime(path) > File.GetLastWriteTime(thumbPath)) GenThumbnail(repo, path, thumbPath);
                }
                else
                {
                    // Thumbnails are rebuilt when missing or older than the input file; otherwise
                    // the file on disk is reused.
                    GenThumbnail(repo, path, thumbPath);
                }

                // load the image from the thumbnail path...
                thumbnail = new System.Drawing.Bitmap(thumbPath);
            }

            // Null for any asset whose extension does not match the source extension.
            return thumbnail;
        }

        private string m_srcExtension;
        private string m_dstExtension;
    }

    [DomObjectInterface(Stateless = true)]
    public class VideoScreenProperties : CustomProperties
    {
        protected override void SetUpDependencies()
        {
            // Only at this stage do we know that the dom object on which all these depend have been set.
            SetUpTriggerRadiusDependencies();
        }

        #region TriggerRadius
        /// <summary>
        /// Sets up dependencies for the Trigger Radius property.
        /// </summary>
        private void SetUpTriggerRadiusDependencies()
        {
            // Simple value dependency:
            var dependencies = new System.Collections.Generic.List<Home.Editors.PropertyEditing.AttributeDependency>();
            var attributeDependency = new Home.Editors.PropertyEditing.AttributeDependency(
                VideoScreen.ApplyToGeometryAttribute.Name, false);
            dependencies.Add(attributeDependency);
            // Trigger Radius depends on ApplyToGeometry; the false argument is passed through as
            // given to the dependency.
            m_dependencies[VideoScreen.TriggerRadiusAttribute.Name] = dependencies;
            
            // Set up controller:
            DomPropertyDescriptor propertyDescription = new AttributePropertyDescriptor(
                "Trigger Radius" , VideoScreen.TriggerRadiusAttribute, "Misc", "The radius around the screen at which users will see the target prompt.", false);
            // Keyed by attribute name so the property editor finds this descriptor for the Trigger
            // Radius attribute.
            m_propertyDescriptors[VideoScreen.TriggerRadiusAttribute.Name] = propertyDescription;

            // No calculator needed since no need to check current value.
            // No processor is needed either, since the clamping is done in the UI.
            // No display function is needed, since value should reflect value directly.
        }

        #endregion TriggerRadius



        /// <summary>
        /// Attaches only to VideoScreen objects or their subtypes, and works out the enabled
        /// properties before returning true.
        /// </summary>
        protected override bool CanAttach(DomObject domObject)
        {
            if (base.CanAttach(domObject) &&
                VideoScreen.Type.IsAssignableFrom(domObject.Type))
            {
                DetermineEnabledProperties(domObject);

                return true;
            }
            return false;
        }
    }

    public enum ApplicationMode
    {
        Normal,
        UnitTesting,
        FunctionalTesting,
        LaunchedWithFile,
        Interactive = Normal
    };
}
