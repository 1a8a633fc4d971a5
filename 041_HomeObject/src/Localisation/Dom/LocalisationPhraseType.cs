using System;
using Pridaren.Dom;

namespace Home.Object.Localisation.Dom
{
    /// <summary>
    /// Localisation Phrase type based on the localisation 1.0.0 schema
    /// </summary>
    public class LocalisationPhraseType : DomObjectInterface
    {
        /// <summary>
        /// Binds this type to the schema's "phraseType".
        /// </summary>
        [DomComplexType( "phraseType", "http://home.soltaza.net/schema/localisation/1_0_0" )]
        public static DomComplexType Type;
    }
}
