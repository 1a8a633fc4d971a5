using System;
using System.Collections.Generic;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Internal;
using Pridaren.Editors;

namespace Home.Scene.Interfaces
{
    /// <summary>
    /// Class to support prototype categories.
    /// </summary>
    public class PrototypeCategory : DomObjectInterface, IPrototypeCategory, INameable, IHierarchical
    {
        #region Type and Elements
        /// <summary>
        /// Type description for prototype categories
        /// </summary>
        [DomComplexType("prototypeCategoryType", "gap", Mandatory = true)]
        public static DomComplexType Type;

        /// <summary>
        /// Name attribute
        /// </summary>
        [DomMetaAttribute("name", "prototypeCategoryType", "gap")]
        internal static DomMetaAttribute NameAttribute;

        /// <summary>
        /// Game object element
        /// </summary>
        [DomMetaElement("gameObject", "prototypeCategoryType", "gap")]
        internal static DomMetaElement GameObjectElement;
        #endregion

        #region IPrototypeCategory Members

        /// <summary>
	    /// Name of category
	    /// </summary>
        public string Name
        {
            get
            {
                // A missing name attribute reads as null.
                return InternalObject.GetAttribute(NameAttribute) as string;
            }

            set
            {
                InternalObject.SetAttribute(NameAttribute, value);
            }
        }

        /// <summary>
        /// Prototypes
        /// </summary>
        public IList<IInstantiable> Prototypes
        {
            get
            {
                // This is a live view of the gameObject children, and each one is exposed as
                // IInstantiable.
                return GetChildren<IInstantiable>(GameObjectElement);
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
            // Only prototypes appear under a category in the hierarchy.
            return InternalObject.GetChildren(GameObjectElement);
        }
        #endregion
    }
}
