/*
 * Exposes a clothing component's fields to scripts. Name and ClothingType read and write this
 * component's own data, found again by looking up its Type among the object's components. Clothing
 * and Rigs instead read and write object-level metadata, shared by the whole object. Each setter
 * first validates the value against annotations and throws without writing if it fails: component
 * annotations for component fields, the object's metadata annotations for metadata.
 */
using System;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Object.Components
{
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioVersion("1.60")]
    [LANVALIOLibrary("Object")]
    [LanvalioAuthor("developer_a@studio.example")]
    [LanvalioExample("Examples/clothing_example.py")]
    [LanvalioClassDoc("ClothingComponent", "Provides information about a clothing component")]
    [LanvalioSeeAlso(typeof(HomeObject))]
    public class ClothingComponent : ObjectComponent
    {
        internal ClothingComponent(Home.Object.ObjectComponent component, HomeObject objectDef)
            : base(component, objectDef)
        {
        }

        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.75")]
        [LanvalioPropertyDoc("Name", "Gets and sets the name of the clothing")]
        public string Name
        {
            get
            {
                // Re-fetches the component by Type on each access and converts the stored "name"
                // entry to a string.
                return m_objectDef.Object.Components[this.Type].GetData("name").ToString();
            }
            set
            {
                // Validated against this component's annotations, not the object's metadata
                // annotations.
                if (!ObjectAnnotationsHelper.ValidateValue(m_objectDef.Object, m_component.Annotations, "name", value))
                {
                    string error = String.Format("Failed to set clothing name, the value {0} is not valid for this type", value);
                    throw new Exception(error);
                }
                m_objectDef.Object.Components[this.Type].SetValue("name", value, true);
            }
        }

        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.75")]
        [LanvalioPropertyDoc("ClothingType", "Gets and sets the type of the clothing")]
        public string ClothingType
        {
            get
            {
                // Same lookup as Name but for the "type" entry.
                return m_objectDef.Object.Components[this.Type].GetData("type").ToString();
            }
            set
            {
                if (!ObjectAnnotationsHelper.ValidateValue(m_objectDef.Object, m_component.Annotations, "type", value))
                {
                    string error = String.Format("Failed to set clothing type, the value {0} is not valid for this type", value);
                    throw new Exception(error);
                }
                m_objectDef.Object.Components[this.Type].SetValue("type", value, true);
            }
        }

        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.60")]
        [LanvalioPropertyDoc("Clothing", "Gets and sets the clothing metadata item")]
        public string Clothing
        {
            get
            {
                // Read from object metadata, so every wrapper of the same object sees the same
                // value.
                return m_objectDef.Object.Metadata.GetData("clothing");
            }
            set
            {
                // Metadata values are checked against the object's metadata annotations rather
                // than this component's.
                if (!ObjectAnnotationsHelper.ValidateValue(m_objectDef.Object, m_objectDef.MetadataAnnotations, "clothing", value))
                {
                    string error = String.Format("Failed to set clothing, the value {0} is not valid for this type", value);
                    throw new Exception(error);
                }
                m_objectDef.Object.Metadata.SetData("clothing", value);
            }
        }

        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.60")]
        [LanvalioPropertyDoc("Rigs", "Gets and sets the rigs metadata item")]
        public string Rigs
        {
            get
            {
                return m_objectDef.Object.Metadata.GetData("rigs");
            }
            set
            {
                // Same rule as Clothing: invalid values throw and the metadata stays unchanged.
                if (!ObjectAnnotationsHelper.ValidateValue(m_objectDef.Object, m_objectDef.MetadataAnnotations, "rigs", value))
                {
                    string error = String.Format("Failed to set rigs, the value {0} is not valid for this type", value);
                    throw new Exception(error);
                }
                m_objectDef.Object.Metadata.SetData("rigs", value);
            }
        }
    }
}
