/*
 * Tests that a CustomProperties subclass shows a property only while its attribute dependencies
 * hold on the DOM object. The fact writes a small XSD for screenType, loads it, stores the type in
 * s_screen and registers ScreenProperties as that type's interface. Two objects that differ only
 * in applyToGeometry then expose different property names.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using Home.Editors.PropertyEditing;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Xunit;

namespace Home.Editors.PropertyEditing.Tests
{
    public class CustomPropertiesTests
    {
        const string Ns = "urn:test:screen";

        /// <summary>
        /// Must be set before any ScreenProperties is created, because SetUpDependencies builds its
        /// descriptors from this type's attributes.
        /// </summary>
        static DomComplexType s_screen;

        /// <summary>Trigger Radius only when the screen does not apply to geometry, as the Scene Editor sets it up.</summary>
        [DomObjectInterface(Stateless = true)]
        public class ScreenProperties : CustomProperties
        {
            protected override void SetUpDependencies()
            {
                // triggerRadius needs applyToGeometry to be false. name has an empty dependency
                // list and is shown in both cases.
                m_dependencies["triggerRadius"] = new List<AttributeDependency> { new AttributeDependency("applyToGeometry", false) };
                m_dependencies["name"] = new List<AttributeDependency>();
                // One descriptor is built for each dependency key, from the schema attribute of
                // the same name.
                foreach (string name in m_dependencies.Keys)
                {
                    m_propertyDescriptors[name] = new AttributePropertyDescriptor(name, s_screen.GetAttribute(name), "Misc", null, false);
                }
            }

            protected override bool CanAttach(DomObject domObject)
            {
                if (base.CanAttach(domObject))
                {
                    // Works out the enabled properties from this object's attribute values when it
                    // attaches, before GetProperties is called.
                    DetermineEnabledProperties(domObject);
                    return true;
                }
                return false;
            }
        }

        [Fact]
        public void ShowsOnlyThePropertiesWhoseDependenciesHold()
        {
            string xsd = Path.Combine(Path.GetTempPath(), "customproperties_test.xsd");
            File.WriteAllText(xsd,
                "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' targetNamespace='" + Ns + "' xmlns='" + Ns + "'>" +
                "<xs:complexType name='screenType'>" +
                "<xs:attribute name='name' type='xs:string'/>" +
                "<xs:attribute name='applyToGeometry' type='xs:boolean' default='true'/>" +
                "<xs:attribute name='triggerRadius' type='xs:float' default='2'/>" +
                "</xs:complexType></xs:schema>");
            DomSchemaRegistry.Load(xsd);
            s_screen = DomSchemaRegistry.GetComplexType(new XmlQualifiedName("screenType", Ns));
            DomInterfaceRegistry.RegisterInterface<ScreenProperties>(s_screen);

            DomObject onGeometry = new DomObject(s_screen);
            onGeometry.SetAttribute("applyToGeometry", true);
            DomObject free = new DomObject(s_screen);
            free.SetAttribute("applyToGeometry", false);

            // Names are sorted so the comparison does not depend on descriptor order.
            string[] Shown(DomObject o) => o.CreateInterface<ScreenProperties>().GetProperties().Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n).ToArray();
            // With applyToGeometry true, triggerRadius is hidden; with false, it is shown.
            Assert.Equal(new[] { "name" }, Shown(onGeometry));
            Assert.Equal(new[] { "name", "triggerRadius" }, Shown(free));
        }
    }
}
