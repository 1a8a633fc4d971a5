/*
 * Declares the DOM schema entries for the screenDataRefType type and its three attributes,
 * material, material_map and apply_to_geometry. It has no behaviour of its own; other code reads
 * and writes these entries through the DOM.
 */
using System;
using Pridaren.Dom;

namespace SceneEditor
{
    public class ScreenDataRef : DomObjectInterface
    {
        #region Schema Declarations

        // Default data type for the object.
        [DomComplexType("screenDataRefType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        // Attribute declarations
        [DomMetaAttribute("material", "screenDataRefType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute Material = null;

        [DomMetaAttribute("material_map", "screenDataRefType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute MaterialMap = null;

        /// <summary>
        /// Like the other two, this attribute uses the screenDataRefType type name and the same
        /// namespace, so all three attach to the same type.
        /// </summary>
        [DomMetaAttribute("apply_to_geometry", "screenDataRefType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute ApplyToGeometry = null;

        #endregion
    }
}
