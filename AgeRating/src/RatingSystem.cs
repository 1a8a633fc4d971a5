/*
 * Models the rating schemes that age rating items refer to: a RatingSystem owns its Ratings and
 * descriptor names, and a Country lists the RatingSystem objects that count there. Each
 * constructor takes only names, so every list starts empty and is filled through its getter.
 * ToString returns the display name, and for Country the name and code.
 */
using System;
using System.Collections.Generic;

namespace AgeRating
{
    /// <summary>
    /// A rating board's scheme: its ratings and the content descriptors it may add.
    /// </summary>
    public class RatingSystem
    {
        private string m_name;
        private string m_displayName;
        private List<Rating> m_ratings = new List<Rating>();
        private List<string> m_contentDescriptors = new List<string>();
        /// <summary>
        /// Internal, so only this assembly sees it; this class does not keep it in step with
        /// ContentDescriptors.
        /// </summary>
        private Dictionary<string, string> m_descriptorCodes = new Dictionary<string, string>();

        public RatingSystem(string name, string displayName)
        {
            m_name = name;
            m_displayName = displayName;
        }

        /// <summary>
        /// The value AgeRatingDataItem.RatingSystem holds, while DisplayName is what ToString
        /// shows.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        public string DisplayName
        {
            get { return m_displayName; }
        }

        public List<Rating> Ratings
        {
            get { return m_ratings; }
        }

        /// <summary>
        /// Descriptor names, in the data file's order.
        /// </summary>
        public List<string> ContentDescriptors
        {
            get { return m_contentDescriptors; }
        }

        internal Dictionary<string, string> DescriptorCodes
        {
            get { return m_descriptorCodes; }
        }

        public override string ToString()
        {
            return m_displayName;
        }
    }

    public class Rating
    {
        private string m_name;
        private string m_displayName;

        public Rating(string name, string displayName)
        {
            m_name = name;
            m_displayName = displayName;
        }

        /// <summary>
        /// The value AgeRatingDataItem.Rating holds; DisplayName is only for showing.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        public string DisplayName
        {
            get { return m_displayName; }
        }

        public override string ToString()
        {
            return m_displayName;
        }
    }

    public class Country
    {
        private string m_code;
        private string m_name;
        private List<RatingSystem> m_ratingSystems = new List<RatingSystem>();

        public Country(string code, string name)
        {
            m_code = code;
            m_name = name;
        }

        public string Code
        {
            get { return m_code; }
        }

        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// The systems whose ratings count in this country.
        /// </summary>
        public List<RatingSystem> RatingSystems
        {
            get { return m_ratingSystems; }
        }

        public override string ToString()
        {
            // A country named "Name" with code "XX" gives "Name (XX)".
            return String.Format("{0} ({1})", m_name, m_code);
        }
    }
}
