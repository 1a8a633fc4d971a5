/*
 * Checks that a LocaliseTypeDescDecorator wrapping an Animal reports the Species category and
 * description translated by a resource-backed localiser.
 */
using NUnit.Framework;
using System.Resources;
using System.ComponentModel;

namespace Home.Editors.PropertyGridUtils.UnitTests
{
    [TestFixture]
    public class LocaliseTypeDescDecoratorTest
    {
        [Test]
        public void Localisation()
        {
            Animal animal = new Animal();
            animal.Species = "Domestic Moggy";

            ResourceManager rm = new ResourceManager( "GUILibDotNet.PropertyGridUtils.UnitTests.TestResource", typeof( TestResource ).Assembly );

            ResourceStringsPropertyDescriptionLocaliser localiser =
                new ResourceStringsPropertyDescriptionLocaliser( rm );

            LocaliseTypeDescDecorator decorator = new LocaliseTypeDescDecorator( animal, localiser );

            PropertyDescriptorCollection properties = decorator.GetProperties();

            foreach( PropertyDescriptor prop in properties)
            {
                // The asserts run only for a property named Species; with no such property the
                // loop ends without asserting.
                if( prop.Name == "Species" )
                {
                    // TST_STR1 and TST_STR2 from Animal's attributes are expected to resolve to
                    // these texts in TestResource.
                    Assert.That( prop.Category, Is.EqualTo( "Animal" ) );
                    Assert.That( prop.Description, Is.EqualTo( "Living, breathing, soon to be extinct." ) );
                }
            }           
        }
    }
}
