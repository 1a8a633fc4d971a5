/*
 * Exposes an object's header component to scripts: string properties read the named data entries
 * of the underlying component on every access, and setters check the value against this
 * component's annotations before writing, throwing on rejection. Age ratings are handled
 * differently: the constructor reads them once from the header into AgeRatingItem wrappers keyed
 * by country, then hooks the dictionary's events so later edits to AgeRatings are checked by
 * ValidateAgeRating and written back through the Converters helpers. Each wrapper remembers its
 * keys in Countries, which lets RatingItem_Changed push edits made on an item rather than on the
 * dictionary.
 */
using LanvalioApi.Core.Collections;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Object.Components
{
    [LANVALIOLibrary("Object")]
    [LanvalioClassDoc("HeaderComponent", "Header information for an object, used for indexing and general information.")]
    [LanvalioSeeAlso(
        typeof (HomeObject))]
    [LanvalioVersion("1.65")]
    [LanvalioAuthor("author@company.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class HeaderComponent : ObjectComponent
    {
        /// <summary>
        /// Internal constructor.
        /// You should not need to call this constructor yourself.  It will be
        /// setup internally as needed.
        /// </summary>
        /// <param name="component">The component node to read from.</param>
        internal HeaderComponent(Home.Object.ObjectComponent component, HomeObject objectDef)
            : base(component, objectDef)
        {
            // Temporary container that receives the ratings parsed from the header; it is used
            // only to seed m_ageRatings.
            global::AgeRating.IAgeRatingData ageRatingData = new global::AgeRating.SimpleAgeRatingData();

            // The underlying component is fetched from the owning object's component table by this
            // wrapper's Type, the same lookup every handler and property below uses.
            Home.Object.ObjectComponent objComp = m_objectDef.Object.Components[this.Type];

            Home.Object.AgeRating.Converters.ObjectHeaderToAgeRatingData(
                objComp, ageRatingData);

            foreach (global::AgeRating.AgeRatingDataItem item in ageRatingData.AgeRatingData)
            {
                AgeRating.AgeRatingItem lanvalioItem = new AgeRating.AgeRatingItem(item);

                // Builds the dictionary key: an item with a country code such as "FR" is keyed
                // "FR"; one with no code but a rating system is keyed "ALL-" plus the system's
                // displayed name; one with neither is keyed "ALL". ValidateAgeRating and
                // AgeRatingRemoved parse these same three shapes back.
                string country = "ALL";

                if (!string.IsNullOrEmpty(item.CountryCode))
                {
                    country = item.CountryCode;
                }
                else if (!string.IsNullOrEmpty(item.RatingSystem))
                {
                    country += "-" + item.DisplayedRatingSystem;
                }

                // The item records its own key so RatingItem_Changed can later find which
                // dictionary entries it backs.
                lanvalioItem.Countries.Add(country);

                // Lets edits made directly on the item's fields be written back to the header.
                lanvalioItem.OnChanged += RatingItem_Changed;

                // Indexer assignment, so two header items that produce the same key leave only the
                // later one. No handlers are attached yet, so this initial load neither validates
                // nor writes back to the component.
                m_ageRatings[country] = lanvalioItem;
            }

            // Attached only after loading; from here on every add, replace, remove or clear on
            // AgeRatings is mirrored into the underlying component.
            m_ageRatings.ValidateValue += ValidateAgeRating;
            m_ageRatings.ValueChanged += ChangedAgeRating;
            // Adding and replacing both go through ChangedAgeRating, which writes the item either
            // way.
            m_ageRatings.ItemAdded += ChangedAgeRating;
            m_ageRatings.ItemRemoved += AgeRatingRemoved;
            m_ageRatings.ItemsCleared += AgeRatingsCleared;
        }

        /// <summary>
        /// Returns null to accept an entry, or an error message to reject it. Country keys must
        /// resolve to a known country whose rating systems include the item's system; "ALL-X" keys
        /// need an item whose displayed system is exactly X; "ALL" accepts any item; any other key
        /// starting with "ALL", such as "ALLX", is rejected as an unknown country.
        /// </summary>
        private string ValidateAgeRating(
            string key,
            AgeRating.AgeRatingItem value,
            LanvalioDictionary<string, AgeRating.AgeRatingItem> dictionary)
        {
            if (key.StartsWith("ALL") == false)
            {
                global::AgeRating.Country country =
                    global::AgeRating.AgeRatingResources.GetCountryByCode(key);

                if (country == null)
                {
                    return string.Format("Could not find the country '{0}'", key);
                }

                // An item with an empty rating system skips the compatibility check and is
                // accepted for any known country.
                if (value.AgeRatingDataItem.RatingSystem != string.Empty)
                {
                    // RatingSystems is indexed by the item's internal system name, while the error
                    // message reports the displayed name.
                    global::AgeRating.RatingSystem ratingSystem =
                        global::AgeRating.AgeRatingResources.RatingSystems[value.AgeRatingDataItem.RatingSystem];

                    if (country.RatingSystems.Contains(ratingSystem) == false)
                    {
                        return string.Format(
                            "The country '{0}' does not support the age rating system '{1}'",
                            key,
                            value.AgeRatingDataItem.DisplayedRatingSystem);
                    }
                }
            }
            else if (key.StartsWith("ALL-"))
            {
                // For "ALL-ABC" this yields "ABC", which is compared with the displayed name, not
                // the internal one.
                string ratingSystem = key.Remove(0, "ALL-".Length);

                if (value.AgeRatingDataItem.DisplayedRatingSystem != ratingSystem)
                {
                    return string.Format(
                        "The country 'ALL-{0}' does not support the age rating system '{1}'",
                        ratingSystem,
                        value.AgeRatingDataItem.DisplayedRatingSystem);
                }
            }
            else if (key != "ALL")
            {
                // Reached for keys like "ALLX" that start with "ALL" but match neither accepted
                // form.
                return string.Format("Could not find the country '{0}'", key);
            }

            return null;
        }

        /// <summary>
        /// Writes one item into the header. Every "ALL" form is passed on as an empty country code,
        /// so the rating system inside the item is what tells "ALL" and "ALL-X" entries apart in
        /// the component.
        /// </summary>
        private void ChangedAgeRating(
            string country,
            AgeRating.AgeRatingItem ratingItem,
            LanvalioDictionary<string, AgeRating.AgeRatingItem> dictionary)
        {
            string c = country;

            if (country.StartsWith("ALL"))
            {
                c = string.Empty;
            }

            Home.Object.ObjectComponent objComp =
                m_objectDef.Object.Components[this.Type];

            // Ensures an item added by a script under a new key also tracks that key; an item
            // stored under two keys ends up listing both.
            if (ratingItem.Countries.Contains(country) == false)
            {
                ratingItem.Countries.Add(country);
            }

            // Removing before adding keeps exactly one subscription, whether the item came from
            // the constructor, was added earlier, or is new.
            ratingItem.OnChanged -= RatingItem_Changed;
            ratingItem.OnChanged += RatingItem_Changed;

            Home.Object.AgeRating.Converters.UpdateAgeRating(
                c,
                ratingItem.AgeRatingDataItem,
                objComp);
        }

        /// <summary>
        /// Builds an otherwise empty data item that only identifies which rating to drop: a plain
        /// country key sends its code, "ALL" sends an empty code with a blank item, and "ALL-X"
        /// sends an empty code plus the internal system name looked up from X.
        /// </summary>
        private void AgeRatingRemoved(
            string country,
            LanvalioDictionary<string, AgeRating.AgeRatingItem> dictionary)
        {
            global::AgeRating.AgeRatingDataItem ratingDataItem
                = new global::AgeRating.AgeRatingDataItem();

            string countryCode = country;

            if (country.StartsWith("ALL"))
            {
                countryCode = string.Empty;

                if (country.StartsWith("ALL-"))
                {
                    string displayedRatingSystem = country.Remove(0, "ALL-".Length);

                    global::AgeRating.RatingSystem ratingSystem =
                        global::AgeRating.AgeRatingResources.GetRatingSystemFromDisplayName(
                            displayedRatingSystem);

                    // An unrecognised displayed name throws, so the entry has already left the
                    // dictionary but stays in the header.
                    if (ratingSystem == null)
                    {
                        string error = string.Format(
                            "Failed to remove age rating item '{0}', the rating system '{1}' was not recognised",
                            country,
                            displayedRatingSystem);

                        throw new System.Exception(error);
                    }

                    ratingDataItem.RatingSystem = ratingSystem.Name;
                }
            }

            Home.Object.ObjectComponent objComp =
                m_objectDef.Object.Components[this.Type];

            Home.Object.AgeRating.Converters.RemoveAgeRating(
                countryCode,
                ratingDataItem,
                objComp);
        }

        /// <summary>
        /// Clearing the dictionary drops every rating from the header in one call rather than
        /// firing a removal per key.
        /// </summary>
        private void AgeRatingsCleared(
            LanvalioDictionary<string, AgeRating.AgeRatingItem> dictionary)
        {
            Home.Object.ObjectComponent objComp =
                m_objectDef.Object.Components[this.Type];

            Home.Object.AgeRating.Converters.RemoveAllAgeRatings(objComp);
        }

        /// <summary>
        /// Handles edits made on an item itself; senders that are not AgeRatingItem are ignored.
        /// </summary>
        private void RatingItem_Changed(object sender, System.EventArgs eventArgs)
        {
            AgeRating.AgeRatingItem ratingItem = sender as AgeRating.AgeRatingItem;

            if (ratingItem == null)
            {
                return;
            }

            // A copy is iterated so the loop is not enumerating Countries while ChangedAgeRating
            // may add to it.
            System.Collections.Generic.IEnumerable<string> countries =
                new System.Collections.Generic.List<string>(ratingItem.Countries);

            foreach (string countryCode in countries)
            {
                // Only keys still in the dictionary whose entry has the same Rating are rewritten,
                // so keys left over from an entry that was removed or replaced by another item are
                // skipped.
                if (this.AgeRatings.ContainsKey(countryCode)
                    && ratingItem.Rating == this.AgeRatings[countryCode].Rating)
                {
                    ChangedAgeRating(countryCode, ratingItem, this.AgeRatings);
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets and sets the name item
        /// </summary>
        [LanvalioPropertyDoc("Name", "Gets and sets the name item")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Name
        {
            // Reads the live component data on each call; nothing is cached in this wrapper.
            get
            {
                return m_objectDef.Object.Components[Type].GetData("name").ToString();
            }
            set
            {
                // Checks against this component's own annotations for the "name" entry before
                // anything is changed, so a rejected value leaves the data untouched.
                if (!ObjectAnnotationsHelper.ValidateValue(
                        m_objectDef.Object, this.m_component.Annotations, "name", value))
                {
                    string e = string.Format(
                        "Failed to set name, the value {0} is not valid for this type", value);

                    throw new System.Exception(e);
                }

                m_objectDef.Object.Components[Type].SetValue(
                    "name",
                    value,
                    true);
            }
        }

        /// <summary>
        /// Gets and sets the description item
        /// </summary>
        [LanvalioPropertyDoc("Description", "Gets and sets the description item")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Description
        {
            get
            {
                // Returns the component's "description" data converted with ToString.
                return m_objectDef.Object.Components[Type].GetData("description").ToString();
            }
            set
            {
                // Validated against the component's annotations, as for Name.
                if (!ObjectAnnotationsHelper.ValidateValue(
                        m_objectDef.Object, m_component.Annotations, "description", value))
                {
                    string error = string.Format(
                        "Failed to set description, the value {0} is not valid for this type",
                        value);

                    throw new System.Exception(error);
                }

                m_objectDef.Object.Components[Type].SetValue(
                    "description",
                    value,
                    true);
            }
        }

        /// <summary>
        /// Gets and sets the author item
        /// </summary>
        [LanvalioPropertyDoc("Author", "Gets and sets the author item")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Author
        {
            get
            {
                // Read from the "author" data entry.
                return m_objectDef.Object.Components[Type].GetData("author").ToString();
            }
            set
            {
                if (!ObjectAnnotationsHelper.ValidateValue(
                        m_objectDef.Object, m_component.Annotations, "author", value))
                {
                    string error = string.Format(
                        "Failed to set author, the value {0} is not valid for this type", value);

                    throw new System.Exception(error);
                }

                m_objectDef.Object.Components[Type].SetValue(
                    "author",
                    value,
                    true);
            }
        }

        /// <summary>
        /// Gets and sets the object_version item
        /// </summary>
        [LanvalioPropertyDoc("ObjectVersion", "Gets and sets the object_version item")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string ObjectVersion
        {
            get
            {
                // Stored under the "object_version" key rather than the property's name.
                return m_objectDef.Object.Components[Type].GetData("object_version").ToString();
            }
            set
            {
                if (!ObjectAnnotationsHelper.ValidateValue(
                        m_objectDef.Object, m_component.Annotations, "object_version", value))
                {
                    string error = string.Format(
                        "Failed to set object_version, the value {0} is not valid for this type",
                        value);

                    throw new System.Exception(error);
                }

                m_objectDef.Object.Components[Type].SetValue(
                    "object_version",
                    value,
                    true);
            }
        }

        /// <summary>
        /// Gets and sets the publisher item
        /// </summary>
        [LanvalioPropertyDoc("Publisher", "Gets and sets the publisher item")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Publisher
        {
            get
            {
                // Publisher is backed by the "company" entry; reading, validation and writing all
                // use that key.
                return m_objectDef.Object.Components[Type].GetData("company").ToString();
            }
            set
            {
                if (!ObjectAnnotationsHelper.ValidateValue(
                        m_objectDef.Object, m_component.Annotations, "company", value))
                {
                    string error = string.Format(
                        "Failed to set publisher, the value {0} is not valid for this type",
                        value);

                    throw new System.Exception(error);
                }

                m_objectDef.Object.Components[Type].SetValue(
                    "company",
                    value,
                    true);
            }
        }

        /// <summary>
        /// Gets the template item
        /// </summary>
        [LanvalioPropertyDoc("Template", "Gets the template item")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Template
        {
            // Read-only: no setter is exposed, so scripts cannot change it through this wrapper.
            get
            {
                return m_objectDef.Object.Components[Type].GetData("template").ToString();
            }
        }

        /// <summary>
        /// Gets the template_version item
        /// </summary>
        [LanvalioPropertyDoc("TemplateVersion", "Gets the template_version item")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string TemplateVersion
        {
            get
            {
                // Read-only like Template, read from "template_version".
                return m_objectDef.Object.Components[Type].GetData("template_version").ToString();
            }
        }

        /// <summary>
        /// Field initialisers run before the constructor body, so the dictionary already exists
        /// when the constructor fills it.
        /// </summary>
        private LanvalioDictionary<string, AgeRating.AgeRatingItem> m_ageRatings = 
            new LanvalioDictionary<string, AgeRating.AgeRatingItem>();

        /// <summary>
        /// Gets a LanvalioDictionary of age rating items, keyed by country
        /// </summary>
        [LanvalioPropertyDoc("AgeRatings", "Gets a LanvalioDictionary of age rating items, keyed by country")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public LanvalioDictionary<string, AgeRating.AgeRatingItem> AgeRatings
        {
            // Returns the live dictionary itself, so scripts edit it directly and the handlers
            // hooked in the constructor mirror those edits into the header.
            get { return m_ageRatings; }
        }

        /// <summary>
        /// Gets and sets the help text item
        /// </summary>
        [LanvalioPropertyDoc("HelpText", "Gets and sets the help text item")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string HelpText
        {
            get
            {
                // Backed by the "help_text" entry.
                return m_objectDef.Object.Components[Type].GetData("help_text").ToString();
            }
            set
            {
                if (!ObjectAnnotationsHelper.ValidateValue(
                        m_objectDef.Object, m_component.Annotations, "help_text", value))
                {
                    string e = string.Format(
                        "Failed to set help text, the value {0} is not valid for this type", value);

                    throw new System.Exception(e);
                }

                m_objectDef.Object.Components[Type].SetValue(
                    "help_text",
                    value,
                    true);
            }
        }

        /// <summary>
        /// Gets and sets the LPID
        /// </summary>
        [LanvalioPropertyDoc("Lpid", "Gets and sets the LPID")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Lpid
        {
            get
            {
                // The data key is upper-case "LPID", used the same way in the getter, validation
                // and setter.
                return (m_objectDef.Object.Components[Type].GetData("LPID")).ToString();
            }
            set
            {
                if (!ObjectAnnotationsHelper.ValidateValue(
                        m_objectDef.Object, m_component.Annotations, "LPID", value))
                {
                    string e = string.Format(
                        "Failed to set LPID, the value {0} is not valid for this type", value);

                    throw new System.Exception(e);
                }

                m_objectDef.Object.Components[Type].SetValue(
                    "LPID",
                    value,
                    true);
            }
        }

        #endregion // Properties
    }
}
