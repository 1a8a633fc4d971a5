using Pridaren.Dom;
using AgeRating;
using Home.Scene.Interfaces;

namespace SceneEditor.Settings
{
    /// <summary>
    /// Wraps a legalSettingsType DOM node that holds one age rating. The static fields are bound by
    /// the DOM through their attributes.
    /// </summary>
    public class AgeRatingSettings : DomObjectInterface
    {
        /// <summary>
        ///   <para>Complex type field describing the 'legalSettingsType' complex type.</para>
        ///   <para>legalSettingsType description: Storage for the legal settings information.</para>
        /// </summary>
        [DomComplexType(schema.legalSettingsType, schema.XmlNamespace)]
        public static DomComplexType Type;

        /// <summary>
        ///   <para>Attribute field describing the 'name' attribute.</para>
        ///   <para>'name' description: Name of the age rating information.</para>
        /// </summary>
        [DomMetaAttribute(schema.Attribute.name, schema.legalSettingsType, schema.XmlNamespace)]
        public static DomMetaAttribute NameAttribute;

        /// <summary>
        ///   <para>Attribute field describing the 'country' attribute.</para>
        ///   <para>'country' description: 2 character country code the rating information applies to.</para>
        /// </summary>
        [DomMetaAttribute(schema.Attribute.country, schema.legalSettingsType, schema.XmlNamespace)]
        public static DomMetaAttribute CountryAttribute;

        /// <summary>
        ///   <para>Attribute field describing the 'rating_system' attribute.</para>
        ///   <para>'rating_system' description: Acronym of the rating system the rating is part of.</para>
        /// </summary>
        [DomMetaAttribute(schema.Attribute.rating_system, schema.legalSettingsType, schema.XmlNamespace)]
        public static DomMetaAttribute RatingSystemAttribute;

        /// <summary>
        ///   <para>Attribute field describing the 'rating' attribute.</para>
        ///   <para>'rating' description: Acronym of the rating value the age rating is.</para>
        /// </summary>
        [DomMetaAttribute(schema.Attribute.rating, schema.legalSettingsType, schema.XmlNamespace)]
        public static DomMetaAttribute RatingAttribute;

        /// <summary>
        ///   <para>Attribute field describing the 'minimum_age' attribute.</para>
        ///   <para>'minimum_age' description: minimum allowable age the age rating allows.</para>
        /// </summary>
        [DomMetaAttribute(schema.Attribute.minimum_age, schema.legalSettingsType, schema.XmlNamespace)]
        public static DomMetaAttribute MinimumAgeAttribute;

        /// <summary>
        ///   <para>Attribute field describing the 'parental_control_level' attribute.</para>
        ///   <para>'parental_control_level' description: A parental control level specification the rating system uses.</para>
        /// </summary>
        [DomMetaAttribute(schema.Attribute.parental_control_level, schema.legalSettingsType, schema.XmlNamespace)]
        public static DomMetaAttribute ParentalLevelAttribute;

        /// <summary>
        ///   <para>Attribute field describing the 'content_type' attribute.</para>
        ///   <para>'content_type' description: comma delimited values of content warnings that are included in the rating.</para>
        /// </summary>
        [DomMetaAttribute(schema.Attribute.content_type, schema.legalSettingsType, schema.XmlNamespace)]
        public static DomMetaAttribute ContentTypeAttribute;

        /// <summary>
        ///   <para>Attribute field describing the 'additional_data' attribute.</para>
        ///   <para>'additional_data' description: Additional data that does not fit in the other fields.</para>
        /// </summary>
        [DomMetaAttribute(schema.Attribute.additional_data, schema.legalSettingsType, schema.XmlNamespace)]
        public static DomMetaAttribute AdditionalDataAttribute;

        /// <summary>
        ///  <para>Name field for the asset.</para>
        /// </summary>
        public string Name
        {
            get { return InternalObject.GetAttribute(NameAttribute).ToString(); }
            set { InternalObject.SetAttribute(NameAttribute, value); }
        }
        /// <summary>
        ///  <para>Country field for the asset.</para>
        /// </summary>
        public string Country
        {
            get { return InternalObject.GetAttribute(CountryAttribute).ToString(); }
            set { InternalObject.SetAttribute(CountryAttribute, value); }
        }
        /// <summary>
        ///  <para>RatingSystem field for the asset.</para>
        /// </summary>
        public string RatingSystem
        {
            get { return InternalObject.GetAttribute(RatingSystemAttribute).ToString(); }
            set { InternalObject.SetAttribute(RatingSystemAttribute, value); }
        }
        /// <summary>
        ///  <para>Rating field for the asset.</para>
        /// </summary>
        public string Rating
        {
            get { return InternalObject.GetAttribute(RatingAttribute).ToString(); }
            set { InternalObject.SetAttribute(RatingAttribute, value); }
        }
        /// <summary>
        ///  <para>MinimumAge field for the asset.</para>
        /// </summary>
        public int MinimumAge
        {
            get
            {
                // This is an unboxing cast, so the stored value must be an int exactly.
                return (int)InternalObject.GetAttribute(MinimumAgeAttribute);
            }
            set
            {
                InternalObject.SetAttribute(MinimumAgeAttribute, value);
            }
        }
        /// <summary>
        ///  <para>ParentalControlLevel field for the asset.</para>
        /// </summary>
        public int ParentalControlLevel
        {
            get
            {
                // Same rule as MinimumAge: the stored value must be an int exactly.
                return (int)InternalObject.GetAttribute(ParentalLevelAttribute);
            }
            set
            {
                InternalObject.SetAttribute(ParentalLevelAttribute, value);
            }
        }

        /// <summary>
        ///  <para>ContentType field for the asset.</para>
        /// </summary>
        public string ContentType
        {
            get
            {
                return InternalObject.GetAttribute(ContentTypeAttribute).ToString();
            }
            set
            {
                InternalObject.SetAttribute(ContentTypeAttribute, value);
            }
        }
        /// <summary>
        ///  <para>AdditionalData field for the asset.</para>
        /// </summary>
        public string AdditionalData
        {
            get
            {
                return InternalObject.GetAttribute(AdditionalDataAttribute).ToString();
            }
            set
            {
                InternalObject.SetAttribute(AdditionalDataAttribute, value);
            }
        }

        /// <summary>
        /// Every change to an attribute reloads the scene description. CopyFrom sets a property
        /// many times, so one copy can trigger several reloads.
        /// </summary>
        protected override void OnAttributeChanged(AttributeEventArgs e)
        {
            var sceneFileCommands = LevelEditorApplication.Plugins.GetPlugin<SceneFileCommands>();
            sceneFileCommands.LoadSceneDescription();
        }

        /// <summary>
        /// Copies an AgeRatingDataItem to our data
        /// </summary>
        public void CopyFrom(AgeRatingDataItem item)
        {
            // Name is not copied. The existing Name is kept.
            Country = item.CountryCode;
            RatingSystem = item.RatingSystem;
            Rating = item.Rating;
            // If the item has no parental control level, the existing value is kept.
            // The same applies to MinimumAge on the next line.
            if (item.ParentalControlLevel.HasValue) ParentalControlLevel = item.ParentalControlLevel.Value;
            if (item.MinimumAge.HasValue) MinimumAge = item.MinimumAge.Value;
            ContentType = "";
            // Descriptors are joined with commas and the trailing comma is trimmed. For example,
            // ["Violence","Language"] gives "Violence,Language,", then "Violence,Language". An
            // empty list gives "".
            foreach (string content in item.ContentDescriptors)
            {
                ContentType = ContentType + content + ",";
            }
            // Trim also removes commas at the very start or end of the first or last descriptor.
            ContentType = ContentType.Trim(',');
            AdditionalData = item.AdditionalData;
        }

        /// <summary>
        /// Copies our data to an AgeRatingDataItem
        /// </summary>
        public void CopyTo(AgeRatingDataItem item)
        {
            item.CountryCode = Country;
            item.RatingSystem = RatingSystem;
            item.Rating = Rating;
            item.ParentalControlLevel = ParentalControlLevel;
            item.MinimumAge = MinimumAge;

            item.ContentDescriptors.Clear();
            // An empty ContentType becomes an empty list. A descriptor that contained a comma
            // comes back as two.
            string[] contentTypes = ContentType == "" ? new string[0] : ContentType.Split(',');
            foreach (string content in contentTypes)
            {
                item.ContentDescriptors.Add(content);
            }

            item.AdditionalData = AdditionalData;
        }

        /// <summary>
        /// Empty strings are written as null, so an unset value reaches LegalData as null rather
        /// than "". The two ints are always copied as they are.
        /// </summary>
        public void CopyTo(LegalData data)
        {
            if (Country == "")
            {
                data.Country = null;
            }
            else
            {
                data.Country = Country;
            }
            if (RatingSystem == "")
            {
                data.RatingSystem = null;
            }
            else
            {
                data.RatingSystem = RatingSystem;
            }
            if (Rating == "")
            {
                data.RatingValue = null;
            }
            else
            {
                data.RatingValue = Rating;
            }
            data.ParentalControlLevel = ParentalControlLevel;
            data.MinimumAge = MinimumAge;
            if (ContentType == "")
            {
                data.ContentType = null;
            }
            else
            {
                data.ContentType = ContentType;
            }
            if (AdditionalData == "")
            {
                data.AdditionalData = null;
            }
            else
            {
                data.AdditionalData = AdditionalData;
            }
        }
    }


    /// <summary>
    /// Scene-level settings. Holds the optional age_rating element, which is stored as
    /// legalSettingsType.
    /// </summary>
    public class SceneSettings : DomObjectInterface
    {
        /// <summary>
        ///   <para>Complex type field describing the 'sceneSettingsType' complex type.</para>
        ///   <para>sceneSettingsType description: Storage for the scene settings type</para>
        /// </summary>
        [DomComplexType(schema.sceneSettingsType, schema.XmlNamespace)]
        public static DomComplexType Type;

        /// <summary>
        ///   <para>Element field describing the 'age_rating' element.</para>
        ///   <para>'age_rating' description: Specifies of information about the age rating of the scene (if available)</para>
        /// </summary>
        [DomMetaElement(schema.Element.age_rating, schema.sceneSettingsType, schema.XmlNamespace)]
        public static DomMetaElement AgeRatingElement;
    }
}
