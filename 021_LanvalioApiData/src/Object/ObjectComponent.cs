/*
 * Base wrapper that pairs an underlying component with the object that owns it, so subclasses can
 * reach both the component's annotations and the object's data.
 */
using System;
using Home.Scripting.Attributes;
using HC = Home.Object;

namespace LanvalioApi.Data.Object
{
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioVersion("1.60")]
    [LANVALIOLibrary("Object")]
    [LanvalioAuthor("developer_a@studio.example")]
    [LanvalioExample("Examples/object_manager_example.py")]
    [LanvalioClassDoc("ObjectComponent", "Provides information about an object component")]
    [LanvalioSeeAlso(typeof(HomeObject))]
    [LanvalioTest("Tests/object_manager_test.py")]
    public class ObjectComponent
    {
        /// <summary>
        /// Gives subclasses the component's Type and its annotations for validation.
        /// </summary>
        protected HC.ObjectComponent m_component;
        /// <summary>
        /// The owning object; subclasses reach its components and metadata through this.
        /// </summary>
        protected HomeObject m_objectDef;

        internal ObjectComponent(HC.ObjectComponent component, HomeObject objectDef)
        {
            m_component = component;
            m_objectDef = objectDef;
        }

        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioPropertyDoc("Type", "Gets the component's type")]
        public string Type
        {
            // Subclasses use this value as the key to find their own entry in the object's
            // Components.
            get { return m_component.Type; }
        }
    }
}
