using System;
using System.Collections.Generic;

namespace AgeRating
{
    /// <summary>
    /// A set of age ratings, one item per country (or default item per rating system), as the
    /// editors fill it from an object header or scene settings and the age rating form edits it.
    /// </summary>
    public interface IAgeRatingData
    {
        List<AgeRatingDataItem> AgeRatingData { get; }
    }

    /// <summary>
    /// Age rating data held in a plain list.
    /// </summary>
    public class SimpleAgeRatingData : IAgeRatingData
    {
        private List<AgeRatingDataItem> m_ageRatingData = new List<AgeRatingDataItem>();

        public List<AgeRatingDataItem> AgeRatingData
        {
            get { return m_ageRatingData; }
        }
    }

    /// <summary>
    /// One age rating. RatingSystem and Rating hold names (not display names) and
    /// ContentDescriptors holds codes, as the object and scene files store them. A null value
    /// (MinimumAge, ParentalControlLevel, the strings or ContentDescriptors) means "not known":
    /// several objects edited together disagree on it, and writing it back leaves each as it is.
    /// </summary>
    public class AgeRatingDataItem
    {
        private string m_countryCode = String.Empty;
        private string m_ratingSystem = String.Empty;
        private string m_rating = String.Empty;
        private int? m_minimumAge;
        private int? m_parentalControlLevel;
        private List<string> m_contentDescriptors = new List<string>();
        private string m_additionalData = String.Empty;
        private bool m_default;
        private List<object> m_owners = new List<object>();
        private string m_displayedRatingSystem = String.Empty;
        private string m_displayedRating = String.Empty;

        /// <summary>
        /// Empty for a default item.
        /// </summary>
        public string CountryCode
        {
            get { return m_countryCode; }
            set { m_countryCode = value; }
        }

        public string RatingSystem
        {
            get { return m_ratingSystem; }
            set { m_ratingSystem = value; }
        }

        public string Rating
        {
            get { return m_rating; }
            set { m_rating = value; }
        }

        public int? MinimumAge
        {
            get { return m_minimumAge; }
            set { m_minimumAge = value; }
        }

        public int? ParentalControlLevel
        {
            get { return m_parentalControlLevel; }
            set { m_parentalControlLevel = value; }
        }

        public List<string> ContentDescriptors
        {
            get { return m_contentDescriptors; }
            set { m_contentDescriptors = value; }
        }

        public string AdditionalData
        {
            get { return m_additionalData; }
            set { m_additionalData = value; }
        }

        /// <summary>
        /// The rating that applies where no country item does.
        /// </summary>
        public bool Default
        {
            get { return m_default; }
            set { m_default = value; }
        }

        /// <summary>
        /// The stored entries this item was read from (one per object), so it can be written
        /// back to the same ones.
        /// </summary>
        public List<object> Owners
        {
            get { return m_owners; }
            set { m_owners = value; }
        }

        public string DisplayedRatingSystem
        {
            get { return m_displayedRatingSystem; }
            set { m_displayedRatingSystem = value; }
        }

        public string DisplayedRating
        {
            get { return m_displayedRating; }
            set { m_displayedRating = value; }
        }
    }
}
