/*
 * Adds three schema-bound attributes to an asset: a script type, a scripted flag and a protected
 * flag. Assigning SourceUri derives the other two from the URI. It requires the file to lie in the
 * build folder, sets IsScripted from a .lua or .luac ending and takes ScriptType from the resource
 * types that ObjectManager reports for the file. OnAttributeChanged then keeps Protected in line
 * with any default-protect rule that ObjectManager defines for the current script type.
 */
using System;
using Belravel.Atf;
using Pridaren.Dom;
using Home.Scene.Interfaces;

namespace SceneEditor.Elements
{
    public class ScriptedAsset : Asset
    {
        /// <summary>
        /// Schema type
        /// </summary>
        [DomComplexType("scriptedAssetType", "gap")]
        public static DomComplexType Type;

        /// <summary>
        /// Resource type
        /// </summary>
        [DomMetaAttribute("script_type", "scriptedAssetType", "gap")]
        public static DomMetaAttribute ScriptTypeAttribute;

        /// <summary>
        /// Is the asset scripted or not?
        /// </summary>
        [DomMetaAttribute("scripted", "scriptedAssetType", "gap")]
        public static DomMetaAttribute ScriptedAttribute;

        /// <summary>
        /// Protected
        /// </summary>
        [DomMetaAttribute("protected", "scriptedAssetType", "gap")]
        public static DomMetaAttribute ProtectedAttribute;

        /// <summary>
        /// Script type
        /// </summary>
        public string ScriptType
        {
            get { return InternalObject.GetAttribute(ScriptTypeAttribute).ToString(); }
            set { InternalObject.SetAttribute(ScriptTypeAttribute, value); }
        }

        /// <summary>
        /// Scripted
        /// </summary>
        public bool IsScripted
        {
            // The stored value is cast directly, so it must already be a boolean.
            get { return (bool)InternalObject.GetAttribute(ScriptedAttribute); }
            set { InternalObject.SetAttribute(ScriptedAttribute, value); }
        }

        public bool Protected
        {
            get { return (bool)InternalObject.GetAttribute(ProtectedAttribute); }
            set { InternalObject.SetAttribute(ProtectedAttribute, value); }
        }

        protected override void OnAttributeChanged(AttributeEventArgs e)
        {
            // Attributes are matched by name, not by instance.
            if (e.MetaAttribute.Name == ScriptTypeAttribute.Name)
            {
                // Script types with no default-protect rule leave Protected as it is.
                if (e.NewValue != null && Home.Object.ObjectManager.HasDefaultProtectValue(e.NewValue.ToString()))
                {
                    bool isAlwaysProtected = Home.Object.ObjectManager.IsAlwaysProtected(e.NewValue.ToString());
                    // The rule sets Protected to the type's fixed value: true for an
                    // always-protected type, false for any other type that has a default.
                    InternalObject.SetAttribute(ProtectedAttribute, isAlwaysProtected);
                }
            }
            else if (e.MetaAttribute.Name == ProtectedAttribute.Name && Home.Object.ObjectManager.HasDefaultProtectValue(ScriptType))
            {
                if (Home.Object.ObjectManager.IsAlwaysProtected(ScriptType))
                {
                    // An attempt to clear Protected on an always-protected type is undone by
                    // writing true back.
                    if (!(bool)e.NewValue)
                        InternalObject.SetAttribute(ProtectedAttribute, true);
                }
                else
                {
                    // The reverse case: Protected can't be set true on a type whose default is
                    // unprotected, so it is written back to false.
                    if ((bool)e.NewValue)
                        InternalObject.SetAttribute(ProtectedAttribute, false);
                }
            }

            // The base handler runs after any correction has been written.
            base.OnAttributeChanged(e);
        }

        /// <summary>
        /// SourceUri
        /// </summary>
        public override Pridaren.Dom.DomUri SourceUri
        {
            get
            {
                return base.SourceUri;
            }
            set
            {
                // The check uses the lowercased Unix-style local path, and the exception is thrown
                // before any attribute is written.
                string assetConvertedPath = PathUtilities.ConvertToUnixPath(value.LocalPath).ToLower();
                if (!Home.Core.PathUtils.FileIsInBuildFolder(assetConvertedPath))
                {
                    throw new InvalidTransactionException(string.Format("Path not in build folder: {0}", assetConvertedPath));
                }

                string valueStr = value.ToString();

                // EndsWith here is case-sensitive, so a name ending in ".LUA" counts as not
                // scripted.
                if (valueStr.EndsWith(".lua") || valueStr.EndsWith(".luac"))
                {
                    IsScripted = true;
                }
                else
                {
                    IsScripted = false;
                }

                string[] resourceTypes = Home.Object.ObjectManager.GetResourceTypesForFile(valueStr);
                // Only the first resource type is used. Setting it runs the Protected rule in
                // OnAttributeChanged before the URI itself is stored on the last line.
                ScriptType = resourceTypes[0];

                base.SourceUri = value;
            }

        }
    }
}
