/*
 * Checks that the resource-backed localiser turns the token TST_STR0 into its TestResource text;
 * the manager's base name must match the embedded resource name in the test assembly.
 */
using System;
using NUnit.Framework;
using System.Resources;

namespace Home.Editors.PropertyGridUtils.UnitTests
{
    [TestFixture]
    public class ResourceStringsPropertyDescriptionLocaliserTest
    {
        [Test]
        public void Localisation()
        {
            ResourceManager rm = new ResourceManager( "GUILibDotNet.PropertyGridUtils.UnitTests.TestResource", typeof( TestResource ).Assembly );

           IPropertyDescriptionLocaliser localiser =
           new ResourceStringsPropertyDescriptionLocaliser( rm );

           String result = localiser.Localise( "TST_STR0" );

           Assert.That( result, Is.EqualTo( "Test String 0" ) );
        }

    }
}
