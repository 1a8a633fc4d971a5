using System;
using System.Collections.Generic;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Internal;
using Pridaren.Editors;

namespace Home.Scene.Interfaces
{
    /// <summary>
    /// Class to support prototype folders.
    /// </summary>
    public class PrototypeFolder : DomObjectInterface, IPrototypeFolder, INameable, IHierarchical
    {
        #region Type and Elements
        /// <summary>
        /// Type description for prototype folders
        /// </summary>
        [DomComplexType("prototypeFolderType", "gap", Mandatory = true)]
        public static DomComplexType Type;

        /// <summary>
        /// Category element
        /// </summary>
        [DomMetaElement("category", "prototypeFolderType", "gap")]
        internal static DomMetaElement CategoryElement;
        #endregion

        #region IPrototypeFolder Members

        /// <summary>
        /// Name of the folder
        /// </summary>
        public string Name
        {
            get
            {
                // Unlike PrototypeCategory, the name is read by its attribute name and not through
                // a meta attribute field.
                return InternalObject.GetAttribute("name") as string;
            }

            set
            {
                InternalObject.SetAttribute("name", value);
            }
        }

        /// <summary>
        /// Creates a new category
        /// </summary>
        /// <returns>New category</returns>
        public IPrototypeCategory CreateCategory()
        {
            // The new category is created but not added to the folder; the caller must insert it
            // into Categories.
            PrototypeCategory category = CreateChild<PrototypeCategory>(CategoryElement);
            // The default name comes from the category type's description annotation.
            category.Name = Annotations.GetDescription(PrototypeCategory.Type);
            return category;
        }

        /// <summary>
        /// Collection of prototype categories
        /// </summary>
        public IList<IPrototypeCategory> Categories
        {
            get
            {
                return GetChildren<IPrototypeCategory>(CategoryElement);
            }
        }
        #endregion

        #region IHierarchical Members


        /// <summary>
        /// Gets a collection of DomObject children of this object
        /// </summary>
        /// <returns>The collection of DomObject children of this object</returns>
        public override IEnumerable<DomObject> GetChildren()
        {
            return InternalObject.GetChildren(CategoryElement);
        }
        #endregion
    }
}
