/*
 * Wraps one age-rating data record for scripts, translating between internal rating-system and
 * rating names and their display names. The constructor fills in the record's display names and
 * builds a dictionary from each of the system's content descriptors to whether its code is on the
 * record. Create parses a "SYSTEM_RATING" string into a new record and then runs that constructor.
 * Property setters and descriptor edits write straight to the record and then raise OnChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AgeRating;
using LanvalioApi.Core.Collections;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.AgeRating
{
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioVersion("1.60")]
    [LANVALIOLibrary("AgeRating")]
    [LanvalioAuthor("developer_a@studio.example")]
    [LanvalioExample("Examples/age_ratings_example.py")]
    [LanvalioClassDoc("AgeRatingItem", "Provides information about an age rating item")]
    [LanvalioTest("Tests/age_ratings_test.py")]
    [LanvalioEmbeddedData(
        "AgeRating.dll",
        "AgeRatings",
        "age_rating_data.xml",
        "age_ratings.xsl",
        "age_ratings_help.xsl")]
    public class AgeRatingItem
    {
        /// <summary>
        /// The record every property reads and writes; the constructor may fill in its display
        /// names and turn a null RatingSystem into String.Empty.
        /// </summary>
        private AgeRatingDataItem m_ratingDataItem;
        /// <summary>
        /// Keys are the rating system's descriptor names and values say whether the matching code
        /// is in the record's ContentDescriptors list; empty when the record has no rating system.
        /// </summary>
        private LanvalioDictionary<string, bool> m_contentDescriptors;
        /// <summary>
        /// Raised after a property setter or a descriptor edit has written to the record; the
        /// constructor and Create never raise it.
        /// </summary>
        internal event EventHandler OnChanged;
        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        private List<string> m_countries = new List<string>();

        internal AgeRatingItem(AgeRatingDataItem ratingDataItem)
        {
            m_ratingDataItem = ratingDataItem;

            Dictionary<string, bool> contentDescriptors = new Dictionary<string, bool>();

            if (!String.IsNullOrEmpty(m_ratingDataItem.RatingSystem))
            {
                // Looked up by internal system name, not display name; the display name is copied
                // onto the record.
                RatingSystem currentSystem = AgeRatingResources.RatingSystems[m_ratingDataItem.RatingSystem];
                m_ratingDataItem.DisplayedRatingSystem = currentSystem.DisplayName;

                if (!String.IsNullOrEmpty(m_ratingDataItem.Rating))
                {
                    // Linear search for the first rating whose internal name matches; with no
                    // match, DisplayedRating keeps whatever value the record already had.
                    foreach (Rating rating in currentSystem.Ratings)
                    {
                        if (rating.Name == m_ratingDataItem.Rating)
                        {
                            m_ratingDataItem.DisplayedRating = rating.DisplayName;
                            break;
                        }
                    }
                }

                // A descriptor is marked true only when its code is already in the record's list,
                // so the dictionary starts in step with the record.
                foreach (string contentDescriptor in currentSystem.ContentDescriptors)
                {
                    string code = AgeRatingResources.GetCodeFromDescriptor(currentSystem, contentDescriptor);
                    bool selected = m_ratingDataItem.ContentDescriptors.Contains(code);
                    // Dictionary.Add throws on a repeated key, so the system's descriptor names
                    // must be distinct.
                    contentDescriptors.Add(contentDescriptor, selected);
                }
            }
            else
            {
                // Null becomes empty, so Create's empty-input item and a record loaded with no
                // system both read back as "None".
                m_ratingDataItem.RatingSystem = String.Empty;
            }

            m_contentDescriptors = new LanvalioDictionary<string, bool>(false, contentDescriptors);
            // Subscribed only after the dictionary is filled, so the initial entries do not
            // trigger the handler or OnChanged.
            m_contentDescriptors.ValueChanged += new LanvalioDictionary<string, bool>.ValueChangedDel(ContentDescriptors_ValueChanged);
        }

        internal List<string> Countries
        {
            get { return m_countries; }
            set { m_countries = value; }
        }

        internal AgeRatingDataItem AgeRatingDataItem
        {
            get { return m_ratingDataItem; }
        }

        /// <summary>
        /// Maps the edited descriptor name back to its code and adds or removes that code on the
        /// record, checking Contains first so the list never gains a duplicate. Setting an
        /// unchanged value still raises OnChanged.
        /// </summary>
        private void ContentDescriptors_ValueChanged(string key, bool newValue, LanvalioDictionary<string, bool> dictionary)
        {
            RatingSystem ratingSystem = AgeRatingResources.RatingSystems[m_ratingDataItem.RatingSystem];
            string code = AgeRatingResources.GetCodeFromDescriptor(ratingSystem, key);
            // A null code means the key is not a descriptor of the record's current rating system;
            // nothing is written and OnChanged is not raised.
            if (code == null)
            {
                string error = String.Format("Failed to set content descriptor '{0}', this is not a recognised descriptor", key);
                throw new Exception(error);
            }

            if (newValue)
            {
                if (!m_ratingDataItem.ContentDescriptors.Contains(code))
                {
                    m_ratingDataItem.ContentDescriptors.Add(code);
                }
            }
            else
            {
                if (m_ratingDataItem.ContentDescriptors.Contains(code))
                {
                    m_ratingDataItem.ContentDescriptors.Remove(code);
                }
            }

            // Let other wrapped objects know the data has changed
            if (OnChanged != null)
            {
                OnChanged(this, EventArgs.Empty);
            }
        }

        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("Create", "Creates a new age rating item with the specified rating")]
        [return: LanvalioReturnValueDoc("AgeRatingItem", "The newly created age rating item")]
        public static AgeRatingItem Create([LanvalioParameterDoc("rating", "The rating to give the new age rating item, for example PEGI_3+")]string rating)
        {
            // The empty string returns this blank record, whose Rating reads "None".
            AgeRatingDataItem dataItem = new AgeRatingDataItem();
            if (rating == String.Empty)
            {
                return new AgeRatingItem(dataItem);
            }

            // "PEGI_3+" splits into ["PEGI", "3+"]; "PEGI" alone gives one part and sets only the
            // system. With two or more underscores there are over two parts, so the rating is
            // skipped and only the system is set.
            string[] parts = rating.Split('_');

            // See if we've been given a valid rating system name
            RatingSystem ratingSystem = AgeRatingResources.GetRatingSystemFromDisplayName(parts[0]);
            if (ratingSystem == null)
            {
                string error = String.Format("Failed to create age rating item, the rating system '{0}'is not valid.", parts[0]);
                throw new Exception(error);
            }
            dataItem.DisplayedRatingSystem = ratingSystem.DisplayName;
            dataItem.RatingSystem = ratingSystem.Name;

            // See if we've been given an age rating specific rating
            if (parts.Length == 2)
            {
                // The rating is looked up within the chosen system by display name; an unknown one
                // throws.
                Rating actualRating = AgeRatingResources.GetRatingFromDisplayName(ratingSystem, parts[1]);
                if (actualRating == null)
                {
                    string error = String.Format("Failed to create age rating item, the rating '{0}'is not valid.", parts[1]);
                    throw new Exception(error);
                }
                if (!ratingSystem.Ratings.Contains(actualRating))
                {
                    string error = String.Format("Failed to create age rating item for rating {0}, the rating system and age rating specifed are not compatable", rating);
                    throw new Exception(error);
                }
                // Ok, we have a valid rating
                dataItem.DisplayedRating = actualRating.DisplayName;
                dataItem.Rating = actualRating.Name;
            }

            // The constructor now resolves the record's system again to build the
            // content-descriptor dictionary.
            return new AgeRatingItem(dataItem);
        }

        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioPropertyDoc("Rating", "Gets the rating for the age rating item")]
        public string Rating
        {
            // Produces the same "SYSTEM_RATING" form that Create accepts: system "PEGI" with
            // rating "3+" gives "PEGI_3+", system only gives "PEGI", and no system gives "None".
            get
            {
                if (String.IsNullOrEmpty(m_ratingDataItem.DisplayedRatingSystem))
                {
                    return "None";
                }

                if (String.IsNullOrEmpty(m_ratingDataItem.DisplayedRating))
                {
                    return m_ratingDataItem.DisplayedRatingSystem;
                }

                return String.Format("{0}_{1}", m_ratingDataItem.DisplayedRatingSystem, m_ratingDataItem.DisplayedRating);
            }
        }

        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioPropertyDoc("MinimumAge", "Gets and sets the minimum age for the age rating item")]
        public int MinimumAge
        {
            get
            {
                // A record with no minimum age reads as 0, the same as an explicit 0.
                int minAge = 0;
                if (m_ratingDataItem.MinimumAge != null)
                {
                    minAge = m_ratingDataItem.MinimumAge.Value;
                }
                return minAge;
            }
            set
            {
                // The check runs before the write, so a rejected value leaves the record unchanged
                // and raises no event.
                if (value < 0)
                {
                    throw new Exception("Failed to set the MinimumAge, only values of 0 or above are allowed");
                }

                m_ratingDataItem.MinimumAge = value;

                // Let other wrapped objects know the data has changed
                if (OnChanged != null)
                {
                    OnChanged(this, EventArgs.Empty);
                }
            }
        }

        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioPropertyDoc("ParentalControlLevel", "Gets and sets the parental control level for the age rating item")]
        public int ParentalControlLevel
        {
            get
            {
                // An unset level reads as 0, the same as an explicit 0.
                int pcl = 0;
                if (m_ratingDataItem.ParentalControlLevel != null)
                {
                    pcl = m_ratingDataItem.ParentalControlLevel.Value;
                }
                return pcl;
            }
            set
            {
                // Accepts 0 through 11 inclusive; anything outside throws before the record is
                // touched.
                if (value < 0 || value > 11)
                {
                    throw new Exception("Failed to set the ParentalControlLevel, only values between 0 and 11 are allowed");
                }

                m_ratingDataItem.ParentalControlLevel = value;

                // Let other wrapped objects know the data has changed
                if (OnChanged != null)
                {
                    OnChanged(this, EventArgs.Empty);
                }
            }
        }

        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioPropertyDoc("ContentDescriptors", "Gets the content descriptors for the age rating item")]
        public LanvalioDictionary<string, bool> ContentDescriptors
        {
            // Returns the live dictionary, so script edits to its values reach the record through
            // ContentDescriptors_ValueChanged.
            get { return m_contentDescriptors; }
        }

        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioPropertyDoc("AdditionalData", "Gets and sets any additional data for the age rating item")]
        public string AdditionalData
        {
            get
            {
                return m_ratingDataItem.AdditionalData;
            }
            set
            {
                // No validation; any string, including null, is stored, and OnChanged fires even
                // when the value is unchanged.
                m_ratingDataItem.AdditionalData = value;

                // Let other wrapped objects know the data has changed
                if (OnChanged != null)
                {
                    OnChanged(this, EventArgs.Empty);
                }
            }
        }

        public override string ToString()
        {
            return Rating;
        }
    }
}
