/*
 * Wraps one target rig entry of a repertoire as read-only script properties, pairing its object
 * bag (key/value settings) with the object definition that owns the resources. Name takes the
 * bag's "rig" value as a key into the target map of the shared repertoire config. The two resource
 * properties read a resource name from the bag and resolve it through the object definition into
 * an ObjectResource wrapper. Nothing here writes back to the bag or the config.
 */
using System;
using Home.Scripting.Attributes;
using Home.Editors.RepertoireEditor;

namespace LanvalioApi.RepertoireEditor
{
    /// <summary>
    /// Represents a single rig within the target rigs module
    /// </summary>
    [LANVALIOLibrary("Repertoire")]
    [LanvalioClassDoc("RepertoireTargetRig", "The rig, emotes and repertoire resources referenced in the repertoire component.")]
    [LanvalioVersion("1.65")]
    [LanvalioAccess(LanvalioAccessType.Internal)]
    [LanvalioAuthor("developer@studio.example")]
    public class RepertoireTargetRig
    {
        private Home.Object.ObjectBag m_objectBagData;
        private Home.Object.IObjectDef m_objectData;
        private Home.Editors.RepertoireEditor.Runtime.RepertoireConfig m_config;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectData">The asset data for this repertoire</param>
        /// <param name="objectBagData">The object bag for this repertoire</param>
        internal RepertoireTargetRig(Home.Object.IObjectDef objectData, Home.Object.ObjectBag objectBagData)
        {
            m_objectData = objectData;
            m_objectBagData = objectBagData;
            // The config instance is fetched once here, but its TargetRigs map is read afresh on
            // every Name call.
            m_config = Home.Editors.RepertoireEditor.Runtime.RepertoireConfig.GetInstance();
        }

        internal string Identifier
        {
            // The as cast gives null, rather than throwing, when the stored value is not a string.
            get { return m_objectBagData["rig"] as string; }
        }

        /// <summary>
        /// Asset data for this repertoire
        /// </summary>
        internal Home.Object.IObjectDef ObjectData
        {
            get { return m_objectData; }
        }

        /// <summary>
        /// Object bag for this repertoire
        /// </summary>
        internal Home.Object.ObjectBag ObjectBagData
        {
            get { return m_objectBagData; }
        }

        /// <summary>
        /// Gets the target rig name
        /// </summary>
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.65")]
        [LanvalioPropertyDoc("Name", "The alias of the target rig")]
        public string Name
        {
            get
            {
                // ContainsKey is checked first so an unknown rig gives an empty string instead of
                // a lookup failure; note this is empty, not null as the resource properties
                // return.
                if (m_config.TargetRigs.UuidToTargetMap.ContainsKey(this.Identifier))
                {
                    var target = m_config.TargetRigs.UuidToTargetMap[this.Identifier];
                    return target.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the object resource for the repertoire
        /// </summary>
        [LanvalioPropertyDoc("RepertoireResource", "The repertoire resource that this target rig references")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.65")]
        public LanvalioApi.Data.Object.ObjectResource RepertoireResource
        {
            get
            {
                if (m_objectBagData.ContainsKey("repertoire_resource"))
                {
                    // Unlike Identifier, this is a direct cast, so a non-string value throws
                    // InvalidCastException instead of yielding null.
                    string resourceName = (string)m_objectBagData["repertoire_resource"];
                    if (!string.IsNullOrEmpty(resourceName))
                    {
                        // A resource that exists but is not an ObjectLocalResource is treated the
                        // same as a missing one.
                        Home.Object.ObjectLocalResource rep = m_objectData.GetResource(resourceName) as Home.Object.ObjectLocalResource;
                        if (rep != null)
                        {
                            return new LanvalioApi.Data.Object.ObjectResource(rep);
                        }
                    }
                }
                // Null covers all failure cases: absent key, empty name, unknown resource or
                // non-local resource.
                return null;
            }
        }

        /// <summary>
        /// Gets the emotes object
        /// </summary>
        [LanvalioPropertyDoc("EmotesResource", "The emotes resource that this target rig references")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.65")]
        public LanvalioApi.Data.Object.ObjectResource EmotesResource
        {
            get
            {
                // Same lookup as RepertoireResource, but keyed on "emote_resource".
                if (m_objectBagData.ContainsKey("emote_resource"))
                {
                    string resourceName = (string)m_objectBagData["emote_resource"];
                    if (!string.IsNullOrEmpty(resourceName))
                    {
                        Home.Object.ObjectLocalResource emotes = m_objectData.GetResource(resourceName) as Home.Object.ObjectLocalResource;
                        if (emotes != null)
                        {
                            return new LanvalioApi.Data.Object.ObjectResource(emotes);
                        }
                    }
                }
                return null;
            }
        }
    }
}
