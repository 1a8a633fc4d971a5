/*
 * Constant names for looking up the settings types, and their attributes and elements, in the
 * scene editor schema; being const strings they are compiled into each user, and each value must
 * match the schema text exactly.
 */
namespace SceneEditor.Settings
{
    /// <summary>
    /// Names of the scene editor schema's settings types, attributes and elements that the settings
    /// interfaces bind to.
    /// </summary>
    public static class schema
    {
        public const string XmlNamespace = "http://home.soltaza.net/schema/sceneeditor/1_3_0";
        public const string legalSettingsType = "legalSettingsType";
        public const string sceneSettingsType = "sceneSettingsType";

        /// <summary>
        /// Values keep the schema's underscore spelling; renaming a field is harmless, but changing
        /// a value would stop it matching the schema.
        /// </summary>
        public static class Attribute
        {
            public const string name = "name";
            public const string country = "country";
            public const string rating_system = "rating_system";
            public const string rating = "rating";
            public const string minimum_age = "minimum_age";
            public const string parental_control_level = "parental_control_level";
            public const string content_type = "content_type";
            public const string additional_data = "additional_data";
        }

        public static class Element
        {
            public const string age_rating = "age_rating";
        }
    }
}
