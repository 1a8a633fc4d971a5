using System;
using System.Collections.Generic;
using System.IO;
using AgeRating.Data;

namespace AgeRating
{
    /// <summary>
    /// The rating systems and countries, read once from the embedded age_rating_data.xml.
    /// </summary>
    public static class AgeRatingResources
    {
        private static Dictionary<string, RatingSystem> ms_ratingSystems;
        private static List<Country> ms_countries;

        private static void EnsureLoaded()
        {
            if (ms_ratingSystems != null)
            {
                return;
            }
            Dictionary<string, RatingSystem> systems = new Dictionary<string, RatingSystem>();
            List<Country> countries = new List<Country>();
            using (Stream stream = typeof(AgeRatingResources).Assembly.GetManifestResourceStream("AgeRating.Data.age_rating_data.xml"))
            {
                AgeRatingDataFile.Read(stream, systems, countries);
            }
            ms_countries = countries;
            ms_ratingSystems = systems;
        }

        /// <summary>
        /// By system name; the indexer throws for a name that is not there.
        /// </summary>
        public static Dictionary<string, RatingSystem> RatingSystems
        {
            get
            {
                EnsureLoaded();
                return ms_ratingSystems;
            }
        }

        public static List<Country> Countries
        {
            get
            {
                EnsureLoaded();
                return ms_countries;
            }
        }

        /// <summary>
        /// Null when no country has that code.
        /// </summary>
        public static Country GetCountryByCode(string code)
        {
            foreach (Country country in Countries)
            {
                if (country.Code == code)
                {
                    return country;
                }
            }
            return null;
        }

        /// <summary>
        /// Null when no system shows that name.
        /// </summary>
        public static RatingSystem GetRatingSystemFromDisplayName(string displayName)
        {
            foreach (RatingSystem system in RatingSystems.Values)
            {
                if (system.DisplayName == displayName)
                {
                    return system;
                }
            }
            return null;
        }

        /// <summary>
        /// The rating of the system that shows that name, or null.
        /// </summary>
        public static Rating GetRatingFromDisplayName(RatingSystem ratingSystem, string displayName)
        {
            foreach (Rating rating in ratingSystem.Ratings)
            {
                if (rating.DisplayName == displayName)
                {
                    return rating;
                }
            }
            return null;
        }

        /// <summary>
        /// The code stored for a descriptor name of the system, or null when the system has no
        /// such descriptor.
        /// </summary>
        public static string GetCodeFromDescriptor(RatingSystem ratingSystem, string descriptor)
        {
            string code;
            if (ratingSystem.DescriptorCodes.TryGetValue(descriptor, out code))
            {
                return code;
            }
            return null;
        }
    }
}
