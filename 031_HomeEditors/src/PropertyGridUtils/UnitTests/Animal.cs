/*
 * Test subject with one string property whose Category and Description attributes hold resource
 * tokens instead of display text.
 */
using System.ComponentModel;

namespace Home.Editors.PropertyGridUtils.UnitTests
{
    public class Animal
    {
        string _species;

        [Category("TST_STR1")]
        [Description("TST_STR2")]
        public string Species
        {
            get
            {
                return _species;
            }
            set
            {
                _species = value;
            }
        }
    }
}
