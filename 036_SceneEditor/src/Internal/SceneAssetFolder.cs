using System;
using System.Collections.Generic;

using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.VectorMath;
using Belravel.Atf.Controls;
using Belravel.Atf.Controls.PropertyEditing;
using System.Reflection;


using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;

namespace SceneEditor.Internal
{
    #region SceneAssetFolder

    /// <summary>
    /// DOM folder node that holds assets and child folders under the 'asset' and 'folder' elements
    /// of sceneAssetFolderType.
    /// </summary>
    public class SceneAssetFolder : DomObjectInterface, IAssetFolder
    {
        #region Type declaration
        [DomComplexType("sceneAssetFolderType", "gap")]
        public static DomComplexType Type;


        [DomMetaAttribute("name", "sceneAssetFolderType", "gap")]
        internal static DomMetaAttribute NameAttribute;

        [DomMetaElement("asset", "sceneAssetFolderType", "gap")]
        internal static DomMetaElement AssetElement;

        [DomMetaElement("folder", "sceneAssetFolderType", "gap")]
        internal static DomMetaElement FolderElement;
        #endregion


        protected override bool CanAttach(DomObject domObject)
        {
            // Attaches to sceneAssetFolderType and to any type derived from it.
            return Type.IsAssignableFrom(domObject.Type);
        }


        public string Name
        {
            // Returns null when the attribute is unset or is not a string.
            get { return this.InternalObject.GetAttribute(NameAttribute) as string; }
            set { this.InternalObject.SetAttribute(NameAttribute, value); }
        }


        #region Methods dealing with Asset as child

        /// <summary>
        /// Creates a new DOM child object of the type of the AssetElement member variable. The
        /// new object is represented by the IAsset interface. The new object is added to the
        /// 'asset' element list of the internal DomObject.
        /// </summary>
        /// <returns>An IAsset interface that represents the new DOM object</returns>
        public virtual IAsset CreateAsset()
        {
            return InternalObject.CreateChild(AssetElement).CreateInterface<IAsset>();
        }

        /// <summary>
        /// Gets IAsset interface DOM children
        /// </summary>
        public IList<IAsset> Assets
        {
            get
            {
                return base.GetChildren<IAsset>(AssetElement);
            }
        }
        #endregion

        #region Methods dealing with Folder as child
        /// <summary>
        /// Creates a new DOM child object of the type of the FolderElement member variable. The
        /// new object is represented by the IAssetFolder interface. The new object is added to the
        /// 'folder' element list of the internal DomObject.
        /// </summary>
        /// <returns>An IAssetFolder interface that represents the new DOM object</returns>
        public virtual IAssetFolder CreateFolder()
        {
            var folder = InternalObject.CreateChild(FolderElement).CreateInterface<IAssetFolder>();
            // Every new folder starts with this fixed display name; duplicate names among sibling
            // folders are allowed.
            folder.Name = "Asset Folder";
            return folder;

        }
        /// <summary>
        /// Gets IAssetFolder interface DOM children
        /// </summary>
        public IList<IAssetFolder> Folders
        {
            get
            {
                return base.GetChildren<IAssetFolder>(FolderElement);
            }
        }
        #endregion

        #region Get all children

        public override IEnumerable<DomObject> GetChildren()
        {
            // Assets always come before folders in the result, whatever order they were added in.
            List<DomObject> assetFolders = new List<DomObject>();

            assetFolders.AddRange(InternalObject.GetChildren(AssetElement));
            assetFolders.AddRange(InternalObject.GetChildren(FolderElement));

            return assetFolders;
        }

        #endregion

    }

    #endregion

}
