using System;
using System.Xml.Serialization;
using Home.Core;

namespace Home.Object
{
    /// <summary>
    /// Odc Age Rating Data.
    /// </summary>
    public class OdcAgeRatingData
    {
        /// <summary>
        /// Country.
        /// </summary>
        private string m_country;

        /// <summary>
        /// Rating System.
        /// </summary>
        private string m_ratingSystem;

        /// <summary>
        /// Rating.
        /// </summary>
        private string m_rating;

        /// <summary>
        /// Minimum Age.
        /// </summary>
        private int m_minimumAge;

        /// <summary>
        /// Parental Control Level.
        /// </summary>
        private int m_parentalControlLevel;

        /// <summary>
        /// Content Descriptors.
        /// </summary>
        private string m_contentDescriptors;

        /// <summary>
        /// Additional Data.
        /// </summary>
        private string m_additionData;

        /// <summary>
        /// AgeRating Country.
        /// </summary>
        [XmlAttribute("country")]
        public string Country
        {
            get
            {
                // An empty string is returned as null so XmlSerializer omits the attribute; null
                // passes through unchanged, so empty and unset both write nothing.
                if (m_country == "")
                {
                    // don't write out if it's empty
                    return null;
                }
                else
                {
                    return m_country;
                }
            }
            set { m_country = value; }
        }

        /// <summary>
        /// AgeRating Rating System.
        /// </summary>
        [XmlAttribute("rating_system")]
        public string RatingSystem
        {
            get
            {
                if (m_ratingSystem == "")
                {
                    // don't write out if it's empty
                    return null;
                }
                else
                {
                    return m_ratingSystem;
                }
            }
            set { m_ratingSystem = value; }
        }

        /// <summary>
        /// AgeRating Rating.
        /// </summary>
        [XmlAttribute("rating")]
        public string Rating
        {
            get
            {
                if (m_rating == "")
                {
                    // don't write out if it's empty
                    return null;
                }
                else
                {
                    return m_rating;
                }
            }
            set { m_rating = value; }
        }

        /// <summary>
        /// AgeRating Minimum Age.
        /// </summary>
        [XmlAttribute("minimum_age")]
        public int MinimumAge
        {
            // Value types are always written, so a zero age or level still appears in the XML;
            // only the string attributes can be omitted.
            get { return m_minimumAge; }
            set { m_minimumAge = value; }
        }

        /// <summary>
        /// AgeRating Parental Control Level.
        /// </summary>
        [XmlAttribute("parental_control_level")]
        public int ParentalControlLevel
        {
            get { return m_parentalControlLevel; }
            set { m_parentalControlLevel = value; }
        }

        /// <summary>
        /// AgeRating Content Descriptors.
        /// </summary>
        [XmlAttribute("content_type")]
        public string ContentDescriptors
        {
            get
            {
                if (m_contentDescriptors == "")
                {
                    // don't write out if it's empty
                    return null;
                }
                else
                {
                    return m_contentDescriptors;
                }
            }
            set { m_contentDescriptors = value; }
        }

        /// <summary>
        /// AgeRating Additional Data.
        /// </summary>
        [XmlAttribute("additional_data")]
        public string AdditionalData
        {
            get
            {
                if (m_additionData == "")
                {
                    // don't write out if it's empty
                    return null;
                }
                else
                {
                    return m_additionData;
                }
            }
            set { m_additionData = value; }
        }

        /// <summary>
        /// Copy From an ObjectBag.
        /// </summary>
        /// <param name="bag">Object Bag.</param>
        public void CopyFrom(ObjectBag bag)
        {
            // Country.
            if (bag["country"] != null)
            {
                // A missing bag entry becomes "" rather than null, which the getter then reports
                // as null, so the attribute is still left out on save.
                Country = bag["country"].ToString();
            }
            else
            {
                Country = "";
            }

            // Rating System.
            if (bag["rating_system"] != null)
            {
                RatingSystem = bag["rating_system"].ToString();
            }
            else
            {
                RatingSystem = "";
            }

            // Rating.
            if (bag["rating"] != null)
            {
                Rating = bag["rating"].ToString();
            }
            else
            {
                Rating = "";
            }

            // Minimum Age.
            MinimumAge = Convert.ToInt32(bag["minimum_age"]);

            // Parental Control Level.
            ParentalControlLevel = Convert.ToInt32(bag["parental_control_level"]);

            // Content Descriptors.
            if (bag["content_type"] != null)
            {
                ContentDescriptors = bag["content_type"].ToString();
            }
            else
            {
                ContentDescriptors = "";
            }

            // Additional Data.
            if (bag["additional_data"] != null)
            {
                AdditionalData = bag["additional_data"].ToString();
            }
            else
            {
                AdditionalData = "";
            }
        }
    }
}
