using System;
using Pridaren.Dom;

namespace Home.Object.Localisation.Dom
{
    /// <summary>
    /// Localisation Group type based on the localisation 1.0.0 schema
    /// </summary>
    public class LocalisationGroupType : DomObjectInterface
    {
        /// <summary>
        /// Binds this type to the schema's "groupType".
        /// </summary>
        [DomComplexType( "groupType", "http://home.soltaza.net/schema/localisation/1_0_0" )]
        public static DomComplexType Type;

    }
}
